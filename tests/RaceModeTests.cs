// The race's other modes and parts on the fixture of RaceTests.cs: the daily challenge against the game
// server stand-in, the level editor, the screenshot camera, track props and the ride's animation helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using ExtensionMethods;
using TSGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceModeTests : RaceTest
{
	static DailyChallengeController Challenge => Singleton<DailyChallengeController>.Instance;
	static int Gold => Player.Currencies.currencyData.goldAmount;
	static int Xp => Player.Experience.experienceData.experience;
	GameServer server;

	void StartServer()
	{
		server = GameServer.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		server?.Stop();
		base.Dispose();
	}

	// Frames run until done; real time passes too, for the server's answers.
	static void Until(Func<bool> done) => Assert.True(EngineLoop.RunUntil(() => { if (done()) return true; Thread.Sleep(2); return false; }, 2000));

	// Another player's run of the day, as their game sends it to the server.
	void Submit(string user, float score) =>
		new HttpClient().PostAsync(server.Url + "dailychallenge/submitscore", new StringContent(
			"{\"leaderboardIdentifier\":\"Bronze\",\"score\":" + score + ",\"UserId\":\"" + user + "\",\"PlayerName\":\"" + user + "\"}")).Result.EnsureSuccessStatusCode();

	// What the main menu's daily challenge button does: the day's race, the league's board, then matchmaking.
	static void Matchmake()
	{
		bool found = false;
		Challenge.HasValidGameversionForTrackpieces((valid, error) => Challenge.InitializeDailyChallengeMode(() => Challenge.StartMatchmakingSearch(() => found = true, null), null));
		Until(() => found);
	}

	// The league's board as the game fetches it, asked again until the run sent last has reached the server.
	static void Refresh(int rows)
	{
		for (int tries = 0; tries < 20 && Challenge.Leaderboard.Count < rows; tries++)
		{
			bool fetched = false;
			Challenge.InitializeDailyChallengeMode(() => fetched = true, null);
			Until(() => fetched);
		}
	}

	[Fact]
	public void DailyChallengeRacesTheMatchedOpponentAndTheScoreRanks()
	{
		StartServer();
		Submit("Rival", 400f);
		Matchmake();
		Assert.Equal("Rival", Challenge.Opponent.PlayerName);
		Challenge.InsertEndlessTrackForSelectedDailyChallengeRace();
		StartButton(LevelSelectionType.DailyChallenge).OnStartDailyChallengeWithGoldButtonClicked();
		Assert.Equal(GameMode.DailyChallenge, Game.GameMode);
		Assert.True(EngineLoop.RunUntil(() => Top<IngameDailyChallengeViewController>() != null, 900));
		var screen = Top<IngameDailyChallengeViewController>();
		Assert.Equal("400", Child<Text>(screen, "scoreTextOpponent").text);

		screen.OnStartButtonClick();
		Assert.True(EngineLoop.RunUntil(() => Race.GameState == GameState.Playing, 600));
		int gold = Gold, xp = Xp;
		Assert.True(RideUntil(() => Race.GameState == GameState.Finished, 4000));
		Assert.InRange(Race.GameTime, 60f, 60.1f);
		int distance = (int)Race.FurthestDistance;
		Assert.InRange(distance, 1000, 1200);
		Assert.Equal(screen, Top<IngameDailyChallengeViewController>());
		Assert.Equal(distance.ToString(), Child<Text>(screen, "scoreTextPlayer").text);
		Until(() => Challenge.DailyChallengeState == DailyChallengeState.CompletedRace);
		Assert.Equal((gold + 500, xp + 50), (Gold, Xp)); // Bronze's winner reward and experience

		Refresh(2);
		Assert.Equal(new[] { Player.DeviceId, "Rival" }, Challenge.Leaderboard.Select(r => r.UserId));
		Assert.Equal(distance, (int)Challenge.Leaderboard[0].Score);
		Assert.Equal(DailyChallengeState.CompletedRace, Challenge.DailyChallengeState);
	}

	[Fact]
	public void ADailyRaceOfTheLeaguesThreeTracksWithoutAnOrderDrawsOneAndStarts()
	{
		StartServer();
		Matchmake();
		Challenge.SelectedRace.EndlessTrackFilenames = Challenge.SelectedRace.EndlessTrackFilenames.Take(3).ToArray();
		Challenge.SelectedRace.RandomId = new int[0];
		Challenge.InsertEndlessTrackForSelectedDailyChallengeRace();
		StartButton(LevelSelectionType.DailyChallenge).OnStartDailyChallengeWithGoldButtonClicked();
		// On a worker, so a draw that never ends fails the test instead of hanging it.
		var loading = System.Threading.Tasks.Task.Run(() => EngineLoop.RunUntil(() => Top<IngameDailyChallengeViewController>() != null, 900));
		Assert.True(loading.Wait(TimeSpan.FromSeconds(60)) && loading.Result);
		Assert.Equal(new[] { 0, 1, 2, 0, 1, 2, 0 }, TrackManager.EndlessIndexOrder.Take(7));
	}

	[Fact]
	public void ADailyRaceShortOfTheLeaguesTargetPaysTheLoserExperienceOnly()
	{
		StartServer();
		Matchmake();
		Assert.Null(Challenge.Opponent);
		Challenge.InsertEndlessTrackForSelectedDailyChallengeRace();
		StartButton(LevelSelectionType.DailyChallenge).OnStartDailyChallengeWithGoldButtonClicked();
		Assert.True(EngineLoop.RunUntil(() => Top<IngameDailyChallengeViewController>() != null, 900));
		Top<IngameDailyChallengeViewController>().OnStartButtonClick();
		int gold = Gold, xp = Xp;
		Assert.True(EngineLoop.RunUntil(() => Challenge.DailyChallengeState == DailyChallengeState.CompletedRace, 4500)); // the rider stays at the start
		Assert.Equal((gold, xp + 10), (Gold, Xp));
	}

	[Fact]
	public void TheEndedChallengesFinalRankPaysItsPrizeOnceAndTheRewardsPopupShowsIt()
	{
		StartServer();
		Submit("Rival", 2000f);
		Matchmake();
		Challenge.SubmitLeaderboardScore(1000);
		Refresh(2);
		server.UtcNow = () => DateTime.UtcNow.AddDays(1);
		int gold = Gold, xp = Xp;
		Matchmake();
		Matchmake();
		Assert.Equal((gold + 200, xp + 20), (Gold, Xp)); // Bronze, ranks 2 to 10
		var popup = new GameObject("DailyChallengeRewards").AddComponent<DailyChallengeRewardsPopupViewController>();
		selection.NavigationController.PushViewController(popup, false); // as the loading screen pushes it
		EngineLoop.Step(1);
		Assert.Equal("2", Child<Text>(popup, "textRank").text);
		Assert.Equal("200 gold, 20 xp", Child<Text>(popup, "textReward").text);
	}

	[Fact]
	public void TheLeaderboardScreenShowsTheDaysRowsAndThePlayersOwnRank()
	{
		StartServer();
		Submit("Rival", 400f);
		Matchmake();
		Challenge.SubmitLeaderboardScore(300);
		// The run reaches the server (as another player's game would see it) on the way back to the menu.
		Until(() => new HttpClient().PostAsync(server.Url + "dailychallenge/scores", new StringContent("{\"leaderboardIdentifier\":\"Bronze\",\"endRange\":10}"))
			.Result.Content.ReadAsStringAsync().Result.Contains(Player.DeviceId));
		var board = new GameObject("DailyChallenge").AddComponent<DailyChallengeViewController>();
		selection.NavigationController.PushViewController(board, false); // as the menu opens on it back from the daily race
		// Within seconds, long before the controller's 30 s refresh.
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return Child<Text>(board, "textOwnRank").text != ""; }, 600));
		Assert.Equal("1. Rival 400\n2. " + Challenge.Player.PlayerName + " 300", Child<Text>(board, "textLeaderboard").text);
		Assert.Equal("2", Child<Text>(board, "textOwnRank").text);
	}

	[Fact]
	public void TheLeagueFollowsThePlayersLevelAndMatchmakingTakesTheNearestScoreInReach()
	{
		Assert.Equal(new[] { DailyChallengeLeague.Bronze, DailyChallengeLeague.Bronze, DailyChallengeLeague.Silver, DailyChallengeLeague.Gold, DailyChallengeLeague.Gold },
			new[] { 1, 2, 3, 5, 10 }.Select(DailyChallengeModel.GetHighestUnlockedLeague));
		StartServer();
		Submit("Near", 300f);
		Submit("Closest", 650f);
		Submit("Far", 1200f);
		Matchmake();
		Assert.Equal("Closest", Challenge.Opponent.PlayerName); // nearest the Bronze target of 500; Far is out of reach

		Challenge.SubmitLeaderboardScore(1000);
		Refresh(4);
		Matchmake();
		Assert.Equal("Far", Challenge.Opponent.PlayerName); // now nearest the player's own 1000
		Assert.Equal(new[] { "Far", Player.DeviceId, "Closest", "Near" }, Challenge.Leaderboard.Select(r => r.UserId));
		Assert.Equal(new[] { 1, 2, 3, 4 }, Challenge.Leaderboard.Select(r => r.Rank));

		server.UtcNow = () => DateTime.UtcNow.AddDays(1);
		Matchmake();
		Assert.Equal(2, Challenge.LastRank.Rank);
		Assert.Null(Challenge.Opponent);
	}

	[Fact]
	public void TheScoreChallengesFinishSequenceStaysItsTimeThenShowsTheResults()
	{
		var results = new GameObject("Results").AddComponent<TSViewController>();
		var sequence = Wire(new GameObject("Sequence").AddComponent<SequenceViewController>(), "totalDuration", 1f);
		var transition = new GameObject("In").AddComponent<TSEffectsGroup>();
		transition.transform.SetParent(sequence.transform);
		Wire(transition, "effects", new List<TSEffectsGroup.Effect> { new TSEffectsGroup.Effect() });
		Wire<TSViewController>(sequence, "transitionInEffects", new List<TSEffectsGroup> { transition });
		var finish = new GameObject("Finish").AddComponent<TSNavigationController>();
		finish.allowTransitionQueueing = true;
		sequence.Setup(results, finish);
		finish.PushViewController(sequence, true);
		EngineLoop.Step(5);
		Assert.False(sequence.IsCompleted);
		Assert.False(EngineLoop.RunUntil(() => finish.TopViewController == results, 60)); // not before its 1 s, after the 0.25 s transition
		Assert.True(EngineLoop.RunUntil(() => finish.TopViewController == results, 30));
		Assert.True(sequence.IsCompleted);
	}

	[Fact]
	public void TheWorldPickerOpensTheEditorWhereATrackSavedAsLocalNLoadsAgain()
	{
		var start = StartButton(LevelSelectionType.LevelEditorCreate);
		var worlds = Child<SelectWorldViewController>(start, "selectWorldViewController");
		worlds.SetValues(SelectWorldType.Level_Editor);
		start.OnStartLevelButtonNormalClicked();
		Assert.Equal(worlds, selection.NavigationController.TopViewController);
		Assert.False(worlds.transform.Find("backButton").gameObject.activeSelf);

		worlds.OnWorldClicked(2);
		Assert.Equal(GameMode.UserCreated, Game.GameMode);
		Assert.True(EngineLoop.RunUntil(() => Top<LevelEditorViewController>() != null && !TSSceneManager.HasSceneLoaded("LoadingScreen"), 600));
		// The editor's own world picker: world 0 is world 1's background there.
		var picker = new GameObject("SelectWorld").AddComponent<SelectWorldViewController>();
		picker.SetValues(SelectWorldType.Level_Editor);
		picker.OnWorldClicked(0);
		Assert.True(EngineLoop.RunUntil(() => !picker.transform.Find("switchPanel").gameObject.activeSelf, 300));
		Assert.True(TSSceneManager.HasSceneLoaded("GameBackground_World_1"));
		Assert.False(TSSceneManager.HasSceneLoaded("GameBackground_World_0"));
		picker.OnWorldClicked(2);
		var tracks = SingleSceneSingleton<TrackManager>.Instance;
		tracks.SpawnPieceAt(URResources.Load<Piece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/Straight"), new Vector3(20f, 0f, 0f));
		for (int i = 1; i <= 10; i++) new Track { WorldIndex = 3 }.SaveAs("local_" + i); // ten tracks built before
		tracks.Save();
		Assert.Contains("local_11", Track.GetAllLocalTrackNames());
		Assert.Equal(3, JsonUtility.FromJson<Track>(Track.LoadJson("local_10", TrackFileLocation.LocalFolder)).WorldIndex);

		Player.selectedLocalTrackName = "local_11";
		Game.LoadUserCreatedScene(false, true);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "GameUserCreated" && Race != null && Race.GameState == GameState.Playing, 900));
		Assert.Equal(new[] { "Finish", "Start", "Straight" }, UnityEngine.Object.FindObjectsOfType<Piece>().Select(p => p.name).OrderBy(n => n));
		Assert.Equal(2, JsonUtility.FromJson<Track>(Track.LoadJson("local_11", TrackFileLocation.LocalFolder)).WorldIndex);
	}

	[Fact]
	public void APieceSnapsToTheNearestOtherPieceAndLetsGoOfBothEndsWhenMovedAwayOrDisconnected()
	{
		var start = StartButton(LevelSelectionType.LevelEditorCreate);
		var worlds = Child<SelectWorldViewController>(start, "selectWorldViewController");
		worlds.SetValues(SelectWorldType.Level_Editor);
		start.OnStartLevelButtonNormalClicked();
		worlds.OnWorldClicked(2);
		Assert.True(EngineLoop.RunUntil(() => Top<LevelEditorViewController>() != null && !TSSceneManager.HasSceneLoaded("LoadingScreen"), 600));
		var tracks = SingleSceneSingleton<TrackManager>.Instance;
		TrackPiece Spawn(float x, float length)
		{
			tracks.SpawnPieceAt(URResources.Load<Piece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/Straight"), Vector3.zero);
			var piece = (TrackPiece)Piece.Selected;
			piece.transform.localScale = new Vector3(length / 20f, 1f, 1f);
			piece.transform.position = new Vector3(x, 50f, 0f);
			return piece;
		}
		TrackPiece first = TrackPiece.Pieces.Find(p => p.name == "Start"); // from 0 to 10
		var straight = Spawn(10.5f, 20f);
		straight.Snap();
		var next = Spawn(30.5f, 20f);
		next.Snap();
		Assert.Equal((first, next, straight), (straight.Neighbors[0], straight.Neighbors[1], next.Neighbors[0]));
		Assert.Equal(10f, straight.transform.position.x);

		straight.transform.position = new Vector3(17f, 46f, 0f); // 8 from the start, 5 from the finish: out of reach
		straight.Snap();
		Assert.Equal(new TrackPiece[] { null, null, null, null }, new[] { straight.Neighbors[0], straight.Neighbors[1], first.Neighbors[1], next.Neighbors[0] });

		straight.transform.position = new Vector3(10.5f, 50f, 0f);
		straight.Snap();
		Assert.Equal((first, next), (straight.Neighbors[0], straight.Neighbors[1]));
		straight.Disconnect();
		Assert.Equal(new TrackPiece[] { null, null, null, null }, new[] { straight.Neighbors[0], straight.Neighbors[1], first.Neighbors[1], next.Neighbors[0] });

		var shortPiece = Spawn(-2.5f, 1f); // 1 long, its end 1.5 before the start
		shortPiece.Snap();
		Assert.Equal(first, shortPiece.Neighbors[1]);
		Assert.Equal(-1f, shortPiece.transform.position.x, 3);
	}

	[Fact]
	public void ScreenshotModeDetachesTheCameraMovesItByDragAndPutsItBack()
	{
		StartRace();
		RideUntil(() => false, 60);
		hud.OnButtonMoveRight(false);
		var view = new GameObject("Screenshot");
		view.SetActive(false);
		var shot = view.AddComponent<ScreenshotViewController>();
		UnityEngine.Object.DestroyImmediate(shot.GameHUD.gameObject);
		shot.GameHUD = hud;
		nav.PushViewController(shot, false);
		Transform camera = Race.MainCamera.transform;
		Assert.Null(camera.parent);
		Assert.False(hud.gameObject.activeSelf);

		Vector3 at = camera.position;
		shot.Input.OnBeginDrag(new PointerEventData(null) { position = new Vector2(600, 300) });
		shot.Input.OnDrag(new PointerEventData(null) { position = new Vector2(60, 300) });
		EngineLoop.Step(5);
		Assert.Equal(at.x + 10f, camera.position.x, 3);

		shot.OnBackButtonClick();
		EngineLoop.Step(1);
		Assert.Equal(Race.transform, camera.parent);
		Assert.True(hud.gameObject.activeSelf);
		Assert.Equal(Rider.x, camera.position.x, 3);
	}

	[Fact]
	public void APropOnTheTrackFiresWhenTheRiderPassesAndResetsOnRetry()
	{
		StartRace();
		Piece straight = UnityEngine.Object.FindObjectsOfType<Piece>().First(p => p.name == "Straight");
		var prop = new GameObject("Fireworks");
		prop.transform.SetParent(straight.transform, false);
		prop.transform.position = new Vector3(20f, 0f, 0f);
		prop.AddComponent<BoxCollider>();
		var effect = prop.AddComponent<TriggerableParticleSystem>();
		prop.AddComponent<Trigger>().Targets.Add(effect);
		Wire(prop.AddComponent<ResettableTrigger>(), "trigger", (Triggerable)effect);
		Assert.False(effect.ParticleSystem.isPlaying);

		Assert.True(RideUntil(() => effect.ParticleSystem.isPlaying, 300));
		Assert.InRange(Rider.x, 19f, 22f);
		Crash();
		Top<GameOverNoLivesViewController>().OnRetryButtonClick();
		Assert.False(effect.ParticleSystem.isPlaying);
	}

	[Fact]
	public void TextureAnimatorsOfDifferentTileCountsEachShowOneOfTheirTiles()
	{
		new GameObject("UpdatableManager").AddComponent<UpdatableManager>();
		var (water, lava) = (new Material(), new Material());
		var longer = Wire(Wire(new GameObject("Water").AddComponent<TextureAnimator>(), "materialToAnimate", water), "fps", 60f); // updated first
		var shorter = Wire(Wire(new GameObject("Lava").AddComponent<TextureAnimator>(), "materialToAnimate", lava), "fps", 60f);
		Wire(longer, "tileOffsets", new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0) });
		Wire(shorter, "tileOffsets", new[] { new Vector2(0, 1), new Vector2(1, 1) });
		for (int i = 0; i < 8; i++)
		{
			EngineLoop.Step(1);
			Assert.Equal(new Vector2(water.mainTextureOffset.x % 2, 1), lava.mainTextureOffset);
		}
	}

	[Fact]
	public void WheelsTurnWithTheDistanceRiddenAndTheSpringFollowsTheSeat()
	{
		StartRace();
		new GameObject("UpdatableManager").AddComponent<UpdatableManager>();
		Transform body = Race.PhysicalPlayer.transform;
		var wheels = new GameObject("Wheels");
		wheels.transform.SetParent(body, false);
		var animation = wheels.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "Pedal" };
		Wire(Wire(Wire(wheels.AddComponent<BicycleAnimationController>(), "animationComponent", animation), "physicalPlayer", Race.PhysicalPlayer), "unitDistance", 2f);
		var seat = new GameObject("Seat").transform;
		seat.SetParent(body, false);
		var rider = new GameObject("RiderBody").AddComponent<SpringDynamics>();
		Wire(Wire(Wire(rider, "target", seat), "linearLimit", 0.5f), "linearSpring", 10f);
		EngineLoop.Step(1);

		float x = Rider.x;
		RideUntil(() => false, 90);
		Assert.InRange(animation["Pedal"].normalizedTime, (Rider.x - x) / 2f - 0.3f, (Rider.x - x) / 2f + 0.3f);
		Assert.True(rider.transform.position.x < seat.position.x);
		Assert.InRange(Vector3.Distance(rider.transform.position, seat.position), 0.01f, 0.5f);
	}

	[Fact]
	public void AQuaternionNormalizesInPlaceAndAHitOnAConvexColliderGetsTheHitNormalsFrame()
	{
		var rotation = new Quaternion(0f, 0f, 0f, 2f);
		rotation.Normalize();
		Assert.Equal(1f, rotation.w);

		var collider = new GameObject("Rock").AddComponent<MeshCollider>();
		collider.sharedMesh = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
		var hit = new RaycastHit { collider = collider, triangleIndex = -1, normal = new Vector3(0f, 0f, -1f), point = Vector3.one }; // a convex collider names no triangle
		Matrix4x4 frame = hit.Frame();
		Assert.Equal(new Vector4(0f, 0f, -1f, 0f), frame.GetColumn(1));
		Assert.Equal(new Vector4(1f, 1f, 1f, 1f), frame.GetColumn(3));
	}
}
