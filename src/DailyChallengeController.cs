// The online daily challenge: the league the player races in, the day's race from the game server (its endless tracks
// and their order), matchmaking against another player's run of the day (its ghost), the leaderboard and score
// submission, the race's pay (winner or loser), and, once a new challenge has begun, the final rank of the one the player
// last raced and its prize.
// Routes (POST, under the game server's base URL): dailychallenge/endlessfilenames, scores, submitscore, ghost, lastrank.
// The leaderboard of a league is named after the league ("Gold"); the server keeps one per day.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyChallengeController : Singleton<DailyChallengeController>
{
    private const string ROUTE = "dailychallenge/";
    private const string ENDLESS_POOL_PATH = "Track Data/Endless/Endless_Level_0";
    private const int ENDLESS_ORDER_LENGTH = 64;
    private const int LEADERBOARD_SIZE = 10;
    private const int MATCHMAKING_RANGE = 100;
    private const float SCORE_REFRESH_SECONDS = 30f;
    private const string PREFS_LAST_DAY = "dailychallenge_last_day";
    private const string PREFS_LAST_LEAGUE = "dailychallenge_last_league";

    // The score requests name the player (guests have no login token): the player's DeviceId.
    [Serializable]
    private class RankedScoresRequest : ScoresRequest { public string UserId; }

    [Serializable]
    private class RunSubmitRequest : SubmitScoreRequest { public string UserId; public string PlayerName; public string JSONGhostData; }

    private readonly Dictionary<string, RecordingContainerBinary> downloadedGhosts = new Dictionary<string, RecordingContainerBinary>();
    private DailyChallengePlayer player;
    private Coroutine getScoreRoutine;
    private int[] pendingEndlessIndexOrder;

    public DailyChallengeLeague league { get; private set; } = DailyChallengeLeague.Bronze;
    public DailyChallengeState DailyChallengeState { get; private set; } = DailyChallengeState.None;
    public DailyChallengeRaceData SelectedRace { get; private set; }
    public DailyChallengePlayer Opponent { get; private set; }
    public RecordingContainerBinary OpponentGhost { get; private set; }
    public List<DailyChallengeScoreRankResponse> Leaderboard { get; private set; } = new List<DailyChallengeScoreRankResponse>();
    public DailyChallengeScoreRankResponse OwnScore { get; private set; }
    public DailyChallengeLastRankData LastRank { get; private set; }
    public DataReward LastRankPrize { get; private set; }

    // How long one challenge runs; challenges start at UTC midnight and follow each other.
    public TimeSpan ChallengeTimeSpan
    {
        get
        {
            ParsedDataSheet sheet = GameController.DataSheet;
            return TimeSpan.FromHours(sheet != null ? sheet.Settings.GetInt(Constants.C_DAILYCHALLENGE_RESET_IN_HOURS, 24) : 24);
        }
    }

    public DailyChallengePlayer Player
    {
        get
        {
            string id = GameController.PlayerData != null ? GameController.PlayerData.DeviceId : string.Empty;
            if (player == null || player.UserId != id)
            {
                player = new DailyChallengePlayer { UserId = id, PlayerName = "Guest " + (id.Length > 6 ? id.Substring(0, 6) : id) };
            }
            return player;
        }
    }

    // Proposes a race (endless tracks of this build in a random order) that the server takes if the day has none yet,
    // and gets the day's race. Calls back (valid, hasError): valid when this build is at least the app version that set
    // the race, so it has the race's track pieces; hasError when no race could be had.
    public void HasValidGameversionForTrackpieces(Action<bool, bool> callback)
    {
        int trackCount = 0;
        foreach (DailyChallengeLeague each in Enum.GetValues(typeof(DailyChallengeLeague)))
        {
            trackCount = Math.Max(trackCount, each.GetTrackSize());
        }
        SOEndlessLevelTracks pool = URResources.Load<SOEndlessLevelTracks>(ResourceType.IP_SPECIFIC, ENDLESS_POOL_PATH);
        var proposal = new DailyChallengeUploadEndlessFileNamesRequest
        {
            EndlessTrackFilenames = pool != null ? pool.GetPoolsTracksInRandomOrder(trackCount) : new string[0],
            RandomId = new int[ENDLESS_ORDER_LENGTH],
            AppVersion = Application.version
        };
        for (int i = 0; i < proposal.RandomId.Length; i++)
        {
            proposal.RandomId[i] = UnityEngine.Random.Range(0, trackCount);
        }

        StartCoroutine(Send<DailyChallengeDownloadRaceResponse>("endlessfilenames", proposal, response =>
        {
            DailyChallengeRaceData race = response != null && response.RaceData != null && response.RaceData.Count > 0 ? response.RaceData[0] : null;
            if (race != null)
            {
                SelectedRace = race;
            }
            if (callback != null)
            {
                callback(race != null && IsVersionAtLeast(Application.version, race.AppVersion), race == null);
            }
        }));
    }

    // Takes the league from the player's level and starts the score routine: first, when the player last raced an
    // earlier challenge, its final rank (LastRank) is asked for; then the leaderboard is fetched now and every
    // SCORE_REFRESH_SECONDS. The first fetch calls onInitialized, or onError when it fails or no race is known.
    public void InitializeDailyChallengeMode(Action onInitialized, Action onError)
    {
        StopGetScoreRoutine();
        if (SelectedRace == null || GameController.PlayerData == null)
        {
            if (onError != null) { onError(); }
            return;
        }
        league = DailyChallengeModel.GetHighestUnlockedLeague();
        getScoreRoutine = StartCoroutine(GetScoreRoutine(onInitialized, onError));
    }

    public void StopGetScoreRoutine()
    {
        if (getScoreRoutine != null)
        {
            StopCoroutine(getScoreRoutine);
            getScoreRoutine = null;
        }
    }

    private IEnumerator GetScoreRoutine(Action onInitialized, Action onError)
    {
        string lastDay = PlayerPrefs.GetString(PREFS_LAST_DAY, string.Empty);
        if (lastDay.Length > 0 && lastDay != SelectedRace.DayIdentifier)
        {
            DailyChallengeState = DailyChallengeState.CheckingForNewChallenge;
            var rankRequest = new DailyChallengeLastRankRequest { GuestUserId = Player.UserId, LeaderboardIdentifier = PlayerPrefs.GetString(PREFS_LAST_LEAGUE, string.Empty), DayIdentifier = lastDay };
            DailyChallengeLastRankResponse rank = null;
            yield return Send<DailyChallengeLastRankResponse>("lastrank", rankRequest, response => rank = response);
            if (rank == null)
            {
                DailyChallengeState = DailyChallengeState.None;
                if (onError != null) { onError(); }
                yield break;
            }
            LastRank = rank.lastRankDataList.Count > 0 ? rank.lastRankDataList[0] : null;
            // The prize of the final rank in the ended challenge's league (none when no row covers the rank), paid
            // once: the challenge is forgotten below.
            LastRankPrize = LastRank != null ? GameController.DataSheet.DailyChallengeRewards.GetRewardByRankAndLeague(LastRank.Rank, LastRank.LeaderboardIdentifier.ParseIdentifierEnum<DailyChallengeLeague>()) : null;
            if (LastRankPrize != null) { GameController.Rewards.Reward(RewardSource.DailyChallenge, LastRankPrize, "Daily Challenge"); }
            PlayerPrefs.DeleteKey(PREFS_LAST_DAY);
            PlayerPrefs.DeleteKey(PREFS_LAST_LEAGUE);
        }

        bool first = true;
        while (true)
        {
            DailyChallengeScoreRanksResponse scores = null;
            yield return Send<DailyChallengeScoreRanksResponse>("scores", ScoresRequestFor(1, LEADERBOARD_SIZE), response => scores = response);
            if (scores != null)
            {
                Leaderboard = scores.scores;
                OwnScore = scores.ownScore;
                Player.Score = scores.ownScore != null ? scores.ownScore.Score : 0f;
            }
            if (first)
            {
                first = false;
                if (scores == null)
                {
                    DailyChallengeState = DailyChallengeState.None;
                    if (onError != null) { onError(); }
                    yield break;
                }
                DailyChallengeState = scores.ownScore != null ? DailyChallengeState.CompletedRace : DailyChallengeState.NotYetStarted;
                if (onInitialized != null) { onInitialized(); }
            }
            yield return new WaitForSecondsRealtime(SCORE_REFRESH_SECONDS);
        }
    }

    // The opponent is the other player of the league's board whose score is nearest the player's own (before the
    // player has one: the league's target), within the league's largest score difference; their ghost is downloaded
    // (once, then cached). With no such player the race is against the target (Opponent null). onFailed when the
    // leaderboard cannot be had.
    public void StartMatchmakingSearch(Action onFound, Action onFailed)
    {
        StartCoroutine(MatchmakingRoutine(onFound, onFailed));
    }

    private IEnumerator MatchmakingRoutine(Action onFound, Action onFailed)
    {
        Opponent = null;
        OpponentGhost = null;
        DailyChallengeScoreRanksResponse scores = null;
        yield return Send<DailyChallengeScoreRanksResponse>("scores", ScoresRequestFor(1, MATCHMAKING_RANGE), response => scores = response);
        if (scores == null || SelectedRace == null)
        {
            if (onFailed != null) { onFailed(); }
            yield break;
        }

        float reference = scores.ownScore != null ? scores.ownScore.Score : DailyChallengeModel.GetTargetValue(league);
        float maxDifference = DailyChallengeModel.GetMaxScoreDifference(league);
        DailyChallengeScoreRankResponse nearest = null;
        foreach (DailyChallengeScoreRankResponse row in scores.scores)
        {
            float difference = Math.Abs(row.Score - reference);
            if (row.UserId != Player.UserId && difference <= maxDifference && (nearest == null || difference < Math.Abs(nearest.Score - reference)))
            {
                nearest = row;
            }
        }

        if (nearest != null)
        {
            Opponent = new DailyChallengePlayer { UserId = nearest.UserId, PlayerName = nearest.PlayerName, Score = nearest.Score };
            string key = league + "/" + SelectedRace.DayIdentifier + "/" + nearest.UserId;
            RecordingContainerBinary ghost;
            if (!downloadedGhosts.TryGetValue(key, out ghost))
            {
                GhostResponse answer = null;
                var ghostRequest = new DailyChallengeGhostRequest { UserId = nearest.UserId, League = league.ToString(), DayIdentifier = SelectedRace.DayIdentifier };
                yield return Send<GhostResponse>("ghost", ghostRequest, response => answer = response);
                // A run sent without a recording has no ghost; the race is then against the opponent's score alone.
                ghost = answer != null ? ToGhost(answer.JSONGhostData) : null;
                if (ghost != null) { downloadedGhosts[key] = ghost; }
            }
            OpponentGhost = ghost;
        }
        DailyChallengeState = DailyChallengeState.LoadingRace;
        if (onFound != null) { onFound(); }
    }

    // The race's tracks go to the game controller for the race scene; their order goes to the track manager once
    // there is one (the indices taken within the league's track count).
    public void InsertEndlessTrackForSelectedDailyChallengeRace()
    {
        if (SelectedRace == null) { return; }
        Singleton<GameController>.Instance.SetEndlessTrackData(SelectedRace.EndlessTrackFilenames);
        pendingEndlessIndexOrder = SelectedRace.RandomId != null && SelectedRace.RandomId.Length > 0 ? SelectedRace.RandomId : null;
    }

    // Follows the daily race: once it runs, the opponent's ghost rides along; when the distance race is over, its
    // distance is sent (the score race is sent from its game-over screen).
    private void Update()
    {
        if ((DailyChallengeState != DailyChallengeState.LoadingRace && DailyChallengeState != DailyChallengeState.Racing) || !Singleton<GameController>.Exists) { return; }
        GameMode mode = Singleton<GameController>.Instance.GameMode;
        if (mode != GameMode.DailyChallenge && mode != GameMode.DailyScoreChallenge) { return; }
        if (pendingEndlessIndexOrder != null && SingleSceneSingleton<TrackManager>.Exists)
        {
            int trackCount = league.GetTrackSize();
            // The chain opens on the first track and a track never follows itself (the chain moves the slot behind the
            // rider, not the one being ridden).
            var order = new List<int> { 0 };
            foreach (int id in pendingEndlessIndexOrder)
            {
                if (order[order.Count - 1] != id % trackCount) { order.Add(id % trackCount); }
            }
            SingleSceneSingleton<TrackManager>.Instance.InsertEndlessIndexOrder(order.ToArray());
            pendingEndlessIndexOrder = null;
        }
        LevelManager race = SingleSceneSingleton<LevelManager>.Instance;
        if (race == null) { return; }
        if (DailyChallengeState == DailyChallengeState.LoadingRace && race.GameState == GameState.Playing)
        {
            if (OpponentGhost != null) { race.AddGhost(OpponentGhost); }
            DailyChallengeState = DailyChallengeState.Racing;
        }
        else if (DailyChallengeState == DailyChallengeState.Racing && race.GameState == GameState.Finished && mode == GameMode.DailyChallenge)
        {
            SubmitLeaderboardScore((long)race.FurthestDistance);
        }
    }

    // Sends the score, with the race's recording as its ghost, to the league's board of the day; the server keeps each
    // player's best. The day and league are kept to ask for the final rank once the day is over. A score above the
    // opponent's (with none, the league's target) pays the league's winner reward and experience, any other the
    // loser's experience.
    public void SubmitLeaderboardScore(long score)
    {
        bool won = score > (Opponent != null ? Opponent.Score : DailyChallengeModel.GetTargetValue(league));
        DataReward reward = won ? DailyChallengeModel.GetRewardWinner(league) : new DataReward();
        reward.xpAmount += won ? DailyChallengeModel.GetExperienceWinner(league) : DailyChallengeModel.GetExperienceLoser(league);
        GameController.Rewards.Reward(RewardSource.DailyChallenge, reward, "Daily Challenge");
        var request = new RunSubmitRequest { leaderboardIdentifier = league.ToString(), score = score, UserId = Player.UserId, PlayerName = Player.PlayerName };
        RecordingContainerBinary recording = SingleSceneSingleton<LevelManager>.Exists ? SingleSceneSingleton<LevelManager>.Instance.Recording : null;
        if (recording != null)
        {
            request.JSONGhostData = JsonUtility.ToJson(new SerializedGhostData { Data = RecordingContainerBinary.ToByteArray(recording) });
        }
        if (SelectedRace != null)
        {
            PlayerPrefs.SetString(PREFS_LAST_DAY, SelectedRace.DayIdentifier);
            PlayerPrefs.SetString(PREFS_LAST_LEAGUE, league.ToString());
        }
        Player.Score = Math.Max(Player.Score, score);
        DailyChallengeState = DailyChallengeState.CompletedRace;
        StartCoroutine(Send<BoolResponse>("submitscore", request, null));
    }

    public void ClearDownloadedGhostCache()
    {
        downloadedGhosts.Clear();
    }

    private RankedScoresRequest ScoresRequestFor(int startRange, int endRange)
    {
        return new RankedScoresRequest { leaderboardIdentifier = league.ToString(), startRange = startRange, endRange = endRange, includeSelf = true, UserId = Player.UserId };
    }

    private static RecordingContainerBinary ToGhost(string json)
    {
        SerializedGhostData data = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<SerializedGhostData>(json);
        if (data == null || data.Data == null || data.Data.Length == 0) { return null; }
        try { return RecordingContainerBinary.ToObject(data.Data); }
        catch (Exception ex) { Debug.LogWarning("DailyChallengeController: unreadable ghost: " + ex.Message); return null; }
    }

    // "1.10.0" is at least "1.9.2"; versions that do not parse must be equal.
    private static bool IsVersionAtLeast(string version, string required)
    {
        Version mine, wanted;
        if (Version.TryParse(version, out mine) && Version.TryParse(required, out wanted)) { return mine >= wanted; }
        return string.IsNullOrEmpty(required) || version == required;
    }

    // One request to the game server; the callback gets the content, or null when the request failed.
    private static IEnumerator Send<T>(string route, BaseRequest request, Action<T> callback) where T : class
    {
        var webRequest = new WebRequest<T>(ROUTE + route, HttpRequestMethod.POST, request, true);
        while (!webRequest.IsDone()) { yield return null; }
        WebResponse<T> response = webRequest.GetResponse();
        if (response.content == null) { Debug.LogWarning("DailyChallengeController: " + route + " failed: " + response.Error); }
        if (callback != null) { callback(response.content); }
    }
}
