/*
 * Keeps the in-game HUD in step with the running level and opens the in-game popups and menus.
 * Start registers this controller with the LevelManager and waits for PlayerData before the first
 * refresh; after that, Update copies gold, the timer, distance or trial score and the delayed
 * score into the UI each frame. Level events such as stunts, gold and checkpoints trigger tweened
 * popups, and ScoreEffectContainer decides whether each popup slides in or bounces. Modal views
 * are pushed onto the NavigationController. Button handlers mostly set InputController flags, and
 * purchase or prize popups pause and stop the level and then resume it through close callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public sealed class GameHUDViewController : TSViewController
{
	/// <summary>
	/// Each getter looks its singleton up again on every access, so nothing is cached here and
	/// every read reflects whatever instance is current at that moment.
	/// </summary>
	private PlayerData PlayerData { get { return GameController.PlayerData; } }
	private ParsedDataSheet Datasheet { get { return GameController.DataSheet; } }
	private GameController GameController { get { return Singleton<GameController>.Instance; } }
	private LevelManager LevelManager { get { return SingleSceneSingleton<LevelManager>.Instance; } }
	private InputController InputController { get { return Singleton<InputController>.Instance; } }

	/// <summary>
	/// Runs a three-phase popup (in, bounce, out) and tracks the phase in playState, which
	/// PlayEffectsForContainer reads to decide whether a new event should slide in or only bounce.
	/// </summary>
	[System.Serializable]
	public class ScoreEffectContainer
	{
		/// <summary>
		/// Runtime state written only by the Play methods and the out-finished callback, so it is
		/// hidden rather than set in the inspector.
		/// </summary>
		[HideInInspector]
		public PlayState playState;

		[SerializeField]
		private List<TSEffectsGroup> inEffects = new List<TSEffectsGroup>();

		[SerializeField]
		private List<TSEffectsGroup> bounceEffects = new List<TSEffectsGroup>();

		[SerializeField]
		private List<TSEffectsGroup> outEffects = new List<TSEffectsGroup>();

		/// <summary>
		/// Out effects that have not yet reported finishing; -1 until PlayOutEffects first runs.
		/// </summary>
		private int outEffectsRemaining = -1;

		/// <summary>
		/// Each group's tweens are reset before Play so it restarts from its first frame, even if
		/// it was stopped part-way through an earlier run.
		/// </summary>
		public void PlayInEffects()
		{
			playState = PlayState.In;
			for(int i = 0; i < inEffects.Count; ++i)
			{
				TSEffectsGroup tsGroup = inEffects[i];
				tsGroup.ResetTweensManual();
				tsGroup.Play();
			}
		}

		public void PlayBounceEffects()
		{
			playState = PlayState.Bounce;
			for(int i = 0; i < bounceEffects.Count; ++i)
			{
				TSEffectsGroup tsGroup = bounceEffects[i];
				tsGroup.ResetTweensManual();
				tsGroup.Play();
			}
		}

		/// <summary>
		/// Sets the counter before starting any group, so every finish callback decrements a count
		/// that is already in place.
		/// </summary>
		public void PlayOutEffects()
		{
			outEffectsRemaining = outEffects.Count;
			playState = PlayState.Out;
			for(int i = 0; i < outEffects.Count; ++i)
			{
				TSEffectsGroup tsGroup = outEffects[i];
				// Removing the listener before adding it keeps a repeated PlayOutEffects from
				// stacking a second listener, which would decrement the counter twice for one
				// finish.
				tsGroup.onFinished.RemoveListener(OnOutEffectFinished);
				tsGroup.ResetTweensManual();
				tsGroup.Play();
				tsGroup.onFinished.AddListener(OnOutEffectFinished);
			}

			// With an empty out list no finish callback will ever arrive, so the state goes
			// straight back to None.
			if(outEffectsRemaining == 0) playState = PlayState.None;
		}

		private void OnOutEffectFinished()
		{
			--outEffectsRemaining;
			// The state check matters when a bounce starts while out effects are still running.
			// Example: two out effects, one finishes (count 1), a new event calls
			// PlayBounceEffects (state Bounce); when the second finishes the count reaches 0 but
			// the state stays Bounce.
			if(outEffectsRemaining == 0 && playState == PlayState.Out) playState = PlayState.None;
		}
	}

	/// <summary>
	/// One entry per suggestion panel, picked by index in ShowBetterUI; rideImage is optional and
	/// only gets a sprite for indexes 0 and 1.
	/// </summary>
	[System.Serializable]
	public class BetterUIContainer
	{
		public List<TSEffectsGroup> panelInEffects;
		public List<TSEffectsGroup> panelOutEffects;
		public Image rideImage;
	}

	/// <summary>
	/// Views this HUD pushes on top of itself; IsShowingBlockingView checks some of them.
	/// </summary>
	[Header("ViewController Variables")]
	[SerializeField]
	private PausedViewController pauseViewController;

	[SerializeField]
	private GameOverNoLivesViewController gameOverViewController;

	[SerializeField]
	private ResultsViewController resultsNormalViewController;

	[SerializeField]
	private ResultsViewController resultsOtherViewController;

	[SerializeField]
	private IngameDailyChallengeViewController ingameDailyChallengeViewController;

	[SerializeField]
	private SequenceViewController finishedSequenceViewController;

	[SerializeField]
	private LevelEditorViewController levelEditorViewController;

	[SerializeField]
	private PowerupViewController powerupViewController;

	[SerializeField]
	private TestCompleteViewController testCompleteViewController;

	[SerializeField]
	private RewatchDailyChallengeViewController rewatchDailyChallengeViewcontroller;

	[SerializeField]
	private DailyQuestViewController dailyQuestViewcontroller;

	[SerializeField]
	private SuperPrizeViewController superPrizeView;

	[Header("Gameobjects")]
	[SerializeField]
	private GameObject turboButtonGameObject;

	[SerializeField]
	private GameObject buyTurboPowerupCollider;
	[SerializeField]
	private GameObject useTurboPowerupCollider;

	[Header("Powerup Button Colors")]
	[SerializeField]
	private Color notEnoughDiamondsColor = Color.gray;

	[SerializeField]
	private Color notEnoughDiamondsIconColor = Color.gray;

	[SerializeField]
	private CanvasGroup textAirTimeCanvasGroup;

	[SerializeField]
	private GameObject airTimeScoreParent;

	[SerializeField]
	private GameObject scoreTextIcon;

	[Header("Images")]
	[SerializeField]
	private Image imageIconDiamondPowerup;

	[SerializeField]
	private Image imagePowerupCooldown;

	[SerializeField]
	private Image imageIconGoldObstacles;

	[SerializeField]
	private Image imageIconGoldTopLeft;

	[SerializeField]
	private Image imagePowerupButton;

	[SerializeField]
	private Image imagePowerupIcon;

	[SerializeField]
	private Image imageIconAirTimeScore;

	[Header("Texts")]
	[SerializeField]
	private Text textPowerupCounter;

	/// <summary>
	/// Shows elapsed time in most modes and remaining time in the two daily modes (see Update).
	/// </summary>
	[SerializeField]
	private ImageNumberTimer imageGameTime;

	/// <summary>
	/// Shows the checkpoint time difference; the overload of OnCheckpointReached with no arguments
	/// hides it.
	/// </summary>
	[SerializeField]
	private ImageNumberTimer imageGameTimeComparison;

	[SerializeField]
	private Text textGameScore;

	[SerializeField]
	private Text textGoldAmount;

	[SerializeField]
	private Text textAirTimeAmount;

	[SerializeField]
	private Text textAirScoreAmount;

	[SerializeField]
	private Text textObstacleBonus;
	[SerializeField]
	private Text textObstacleBonusMultiplier;
	[SerializeField]
	private Text textDelayedScore;

	[SerializeField]
	private List<TSEffectsGroup> countdownEffects;

	[SerializeField]
	private List<TSEffectsGroup> checkpointEffects;

	/// <summary>
	/// Each container keeps its own playState, so obstacle, air-time and gold popups animate
	/// independently.
	/// </summary>
	[SerializeField]
	private ScoreEffectContainer obstacleBonusEffects;

	[SerializeField]
	private ScoreEffectContainer airtimeBonusEffects;

	[SerializeField]
	private List<TSEffectsGroup> lastSecondsCountdownEffects;

	[SerializeField]
	private ScoreEffectContainer goldEffects;

	[SerializeField]
	private ParticleSystem delayedScoreParticleEffect;

	[Header("Effects")]
	[SerializeField]
	private List<BetterUIContainer> betterUIContainers = new List<BetterUIContainer>();

	[Header("Sprite References")]
	[SerializeField]
	private Sprite iconGoldMediumNormal;
	[SerializeField]
	private Sprite iconGoldMediumDoubled;
	[SerializeField]
	private Sprite iconScore;

	[Header("Misc References")]
	[SerializeField]
	private GameObject rotateLeftButton;
	[SerializeField]
	private GameObject rotateRightButton;

	[SerializeField]
	private GhostIndicator ghostIndicator;

	[Header("External objects")]
	[SerializeField]
	private IAPInstantBuyCurrencyPopupView instantBuyDiamondsView;
	[SerializeField]
	private IAPStoreView storeIAPPopupView;

	[SerializeField]
	private Text timeBonusText;
	[SerializeField]
	private Text winBonusText;

	/// <summary>
	/// Stored by PlayStartCountdown and cleared after its one call in OnReadyFinished.
	/// </summary>
	private Action onStartCountdownFinished = null;
	/// <summary>
	/// Kept so InterruptStartCountdown can stop the timer before it reaches OnReadyFinished.
	/// </summary>
	private Coroutine interruptableStartCountdownCoroutine = null;
	/// <summary>
	/// This coroutine is started on the LevelManager, not on this component, so it has to be
	/// stopped through the LevelManager as well.
	/// </summary>
	private Coroutine powerupCooldownRoutine = null;
	/// <summary>
	/// Handles to pending fade-out timers; a new popup stops the old timer so the popup stays up
	/// for a full multiplierDuration after the latest event.
	/// </summary>
	private Coroutine obstacleBonusFadeOutDelayRoutine = null;
	private Coroutine goldFadeOutDelayRoutine = null;
	/// <summary>
	/// Set by PlayStartCountdown and consumed by Update once the NavigationController is out of
	/// transition.
	/// </summary>
	private bool shouldPlayStartCountDown = false;
	private bool didClickBetterUI = false;
	/// <summary>
	/// True between ViewWillDisappear and the next ViewWillAppear; Update does nothing while it is
	/// set.
	/// </summary>
	private bool willDisappear = false;

	/// <summary>
	/// -1 means no suggestion panel is open; ShowBetterUI refuses to open another until
	/// HideBetterUI resets it.
	/// </summary>
	private int currentBetterIndex = -1;

	/// <summary>
	/// The cached values below let Update rewrite a text only when its value changes; -1 differs
	/// from a first distance or gold of 0, so the first frame always writes.
	/// </summary>
	private int lastFurthestDistanceRounded = -1;

	private int cachedGoldAmount = -1;

	/// <summary>
	/// Air time from the previous OnAirTimeChanged call, used to detect when the threshold is
	/// crossed in either direction.
	/// </summary>
	private float lastAirTime = 0;

	private float lastTimeInSeconds = -1;

	/// <summary>
	/// Air-time threshold in seconds at which the air-time popup appears.
	/// </summary>
	private float timeMark = 1;

	/// <summary>
	/// Without a LevelManager in the scene the HUD never registers itself and never refreshes here.
	/// </summary>
	private IEnumerator Start()
	{
		if(!SingleSceneSingleton<LevelManager>.Exists) yield break;
		SingleSceneSingleton<LevelManager>.Instance.gameHUDViewController = this;

		// The visuals and powerup visuals read PlayerData, so they wait until it exists.
		while(PlayerData == null)
		{
			yield return null;
		}

		UpdateVisuals();
		UpdatePowerupVisuals();
	}

	/// <summary>
	/// Sets up the score text, icons, rotate buttons and air-time block for the current game mode.
	/// DailyChallenge shows "0 m"; DailyScoreChallenge shows "0" with the score icon and the
	/// air-time score. In UserCreated the text is filled with "0 m", but whether it is shown
	/// depends only on showScore and the score-challenge flag. The console cheat overrides
	/// showScore either way.
	/// </summary>
	private void UpdateVisuals()
	{
		bool showScore = GameController.GameMode == GameMode.DailyChallenge;
		if(UphillRushConsoleCommands.CHEAT_SHOW_SCORE == CheatStatus.ForcedDisabled)
		{
			showScore = false;
		}
		else if(UphillRushConsoleCommands.CHEAT_SHOW_SCORE == CheatStatus.ForcedEnabled)
		{
			showScore = true;
		}

		bool isUserCreated = GameController.GameMode == GameMode.UserCreated;
		bool isDailyScoreChallenge = GameController.GameMode == GameMode.DailyScoreChallenge;
		
		if(textGameScore != null)
		{
			textGameScore.gameObject.SetActive(isDailyScoreChallenge || showScore);
			if(showScore || isUserCreated)
			{
				textGameScore.text = "0 m";
			}
			else if(isDailyScoreChallenge)
			{
				textGameScore.text = "0";
			}
		}

		if(scoreTextIcon)
		{
			scoreTextIcon.SetActive(isDailyScoreChallenge);
		}

		imageIconGoldObstacles.sprite = (!isDailyScoreChallenge) ?
			iconGoldMediumNormal :
			iconScore;

		// Rotate buttons are shown only for button controls; for other control types both are
		// hidden.
		bool usingButtonControls = PlayerData.activeControlType == PlayerControlType.Buttons;

		if(rotateLeftButton != null)
		{
			rotateLeftButton.SetActive(usingButtonControls);
		}

		if(rotateRightButton != null)
		{
			rotateRightButton.SetActive(usingButtonControls);
		}

		// Tutorial constraint
		if(Tutorial.Step == 2)
		{
			rotateLeftButton.SetActive(false);
			rotateRightButton.SetActive(false);
		}

		if(airTimeScoreParent != null)
		{
			airTimeScoreParent.SetActive(isDailyScoreChallenge);
		}
	}

	/// <summary>
	/// True when one of six result, game-over or daily views is top of the local stack. The pause,
	/// powerup, test-complete, level-editor, sequence and super-prize views are not counted.
	/// </summary>
	public bool IsShowingBlockingView()
	{
		return NavigationController.LocalTopViewController == resultsNormalViewController ||
			NavigationController.LocalTopViewController == resultsOtherViewController ||
			NavigationController.LocalTopViewController == gameOverViewController ||
			NavigationController.LocalTopViewController == ingameDailyChallengeViewController ||
			NavigationController.LocalTopViewController == rewatchDailyChallengeViewcontroller ||
			NavigationController.LocalTopViewController == dailyQuestViewcontroller;
	}

	public void ShowRotateButtons()
	{
		rotateLeftButton.SetActive(true);
		rotateRightButton.SetActive(true);
	}

	/// <summary>
	/// In DailyScoreChallenge the obstacle icon keeps the score sprite set by UpdateVisuals, so
	/// only the top-left gold icon changes. SetNativeSize resizes each image to its new sprite.
	/// </summary>
	public void SetCoinDoublerActive(bool enabled)
	{
		if(GameController.GameMode != GameMode.DailyScoreChallenge)
		{
			imageIconGoldObstacles.sprite = (enabled) ?
				iconGoldMediumDoubled :
				iconGoldMediumNormal;

			imageIconGoldObstacles.SetNativeSize();
		}

		imageIconGoldTopLeft.sprite = (enabled) ?
			iconGoldMediumDoubled :
			iconGoldMediumNormal;

		imageIconGoldTopLeft.SetNativeSize();
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		willDisappear = false;
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);

		if(ghostIndicator != null) ghostIndicator.ShowIndicator();

		// Reports the current screen name, built from the game mode string.
		UREvents.SetCurrentScreen("Ingame " + GameController.GetGameModeString());
	}

	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);

		willDisappear = true;

		if(ghostIndicator != null) ghostIndicator.HideIndicator();
	}

	/// <summary>
	/// Reacts only when the value changes. Example: 0.4 then 1.2 crosses the threshold, so the in
	/// effects play with "1s"; the whole seconds also change from 0 to 1, so a bounce plays in the
	/// same call. Exactly 1.0 plays the in effects but no bounce, because the second check needs a
	/// value strictly above timeMark.
	/// </summary>
	public void OnAirTimeChanged(float seconds)
	{
		if(seconds == lastAirTime)
			return;

		// On falling back under the threshold, the popup is hidden one second later rather than at
		// once; HideAirTime skips this if the air time has risen again by then.
		if(seconds < timeMark && lastAirTime >= timeMark)
			TimedCallback.InstantiateTimer(HideAirTime, 1, gameObject);

		if(seconds >= timeMark && lastAirTime < timeMark)
		{
			airtimeBonusEffects.PlayInEffects();
			int airSeconds = (int)seconds;
			textAirTimeAmount.text = string.Format("{0}s", airSeconds);

			if (GameController.GameMode == GameMode.DailyScoreChallenge)
				textAirScoreAmount.text = (airSeconds * LevelManager.scoreManager.TrialScorePerAirSecond).ToString();
				
		}
		if(seconds > timeMark)
		{
			int airSeconds = (int)seconds;
			int airSecondsOld = (int)lastAirTime;

			if(airSeconds != airSecondsOld)
			{
				airtimeBonusEffects.PlayBounceEffects();
				textAirTimeAmount.text = string.Format("{0}s", airSeconds);

				if (GameController.GameMode == GameMode.DailyScoreChallenge)
					textAirScoreAmount.text = (airSeconds * LevelManager.scoreManager.TrialScorePerAirSecond).ToString();

			}
		}

		lastAirTime = seconds;
	}

	/// <summary>
	/// The timer's args are not used; the guard reads lastAirTime at the moment the timer fires.
	/// </summary>
	private void HideAirTime(object[] args)
	{
		if(lastAirTime > timeMark)
			return;

		airtimeBonusEffects.PlayOutEffects();
	}

	private void Update()
	{
		if(willDisappear)
			return;

		if(!SingleSceneSingleton<LevelManager>.Exists) return;

		// The start countdown requested by PlayStartCountdown waits here until the navigation
		// transition ends, so it does not start behind an animating view.
		if(NavigationController != null && !NavigationController.IsInTransition && shouldPlayStartCountDown)
		{
			PlayStartCountdownInternal();
			shouldPlayStartCountDown = false;
		}

		if (GameController.GameMode == GameMode.DailyScoreChallenge)
		{
			long trialScore = SingleSceneSingleton<LevelManager>.Instance.CurrentTrialScore;
			textGameScore.text = trialScore.ToString();
		}

		// Gold is truncated to int before the comparison, so fractional changes do not trigger a
		// rewrite.
		int currentGoldAmount = (int)LevelManager.scoreManager.Gold;

		if (cachedGoldAmount != currentGoldAmount && textGoldAmount != null)
		{
			cachedGoldAmount = currentGoldAmount;
			textGoldAmount.text = cachedGoldAmount.ToString();
		}

		bool isUserCreated = GameController.GameMode == GameMode.UserCreated;

		float timeInSeconds;
		// Daily modes count down: e.g. a 60-second league timer with GameTime 12.5 shows 47.5.
		if(GameController.GameMode == GameMode.DailyChallenge || GameController.GameMode == GameMode.DailyScoreChallenge)
		{
			// We do this here instead of the LevelManager because we need a visual
			// countdown.
			timeInSeconds = DailyChallengeModel.GetTimerDuration(Singleton<DailyChallengeController>.Instance.league) - LevelManager.GameTime;
		}
		else
		{
			timeInSeconds = LevelManager.GameTime;
		}

		if(imageGameTime != null && lastTimeInSeconds != timeInSeconds)
		{
			imageGameTime.SetToTime(timeInSeconds);
			lastTimeInSeconds = timeInSeconds;
		}

		int furthestDistanceRounded = Mathf.RoundToInt(LevelManager.FurthestDistance);

		// Unlike UpdateVisuals, UserCreated counts here, so its distance text is kept current.
		bool showScore = GameController.GameMode == GameMode.DailyChallenge || isUserCreated;
		if(UphillRushConsoleCommands.CHEAT_SHOW_SCORE == CheatStatus.ForcedDisabled)
		{
			showScore = false;
		}
		else if(UphillRushConsoleCommands.CHEAT_SHOW_SCORE == CheatStatus.ForcedEnabled)
		{
			// With the cheat forced on, the number shown is the player's current x offset from the
			// track start rather than the furthest distance reached. In DailyScoreChallenge it
			// then overwrites the trial score written above whenever the distance changes.
			showScore = true;

			Vector3 trackStart = Vector3.zero;
			Vector3 playerPos = Vector3.zero;
			if(SingleSceneSingleton<TrackManager>.Instance != null)
			{
				trackStart = SingleSceneSingleton<TrackManager>.Instance.GetStartingPosition();
			}
			if(SingleSceneSingleton<LevelManager>.Instance != null && SingleSceneSingleton<LevelManager>.Instance.PhysicalPlayer != null)
			{
				playerPos = SingleSceneSingleton<LevelManager>.Instance.PhysicalPlayer.Rigidbody.position;
			}

			furthestDistanceRounded = Mathf.RoundToInt(playerPos.x - trackStart.x);
		}

		if(showScore && furthestDistanceRounded != lastFurthestDistanceRounded)
		{
			lastFurthestDistanceRounded = furthestDistanceRounded;
			textGameScore.text = lastFurthestDistanceRounded + " m";
		}

		if(textDelayedScore != null)
		{
			// Shows the delayed coin score in most modes and the delayed trial score in
			// DailyScoreChallenge.
			long currentDelayedScore = GameController.GameMode != GameMode.DailyScoreChallenge ?
				LevelManager.scoreManager.DelayedCoinScore :
				LevelManager.scoreManager.DelayedTrialScore;
			textDelayedScore.text = currentDelayedScore.ToString();
		}
	}

	/// <summary>
	/// Sets the gold text to the given value, stops a running cooldown and clears its fill so
	/// UpdatePowerupVisuals no longer treats the powerup as cooling down.
	/// </summary>
	public void Reset(long score)
	{
		if(textGoldAmount != null)
		{
			textGoldAmount.text = score.ToString();
		}

		if(powerupCooldownRoutine != null) SingleSceneSingleton<LevelManager>.Instance.StopCoroutine(powerupCooldownRoutine);

		if(imagePowerupCooldown != null)
		{
			imagePowerupCooldown.fillAmount = 0;
		}

		UpdatePowerupVisuals();
	}

	/// <summary>
	/// Any mode other than Normal, or an active tutorial, hides the turbo button and skips the
	/// rest. With no powerups left the diamond price is shown. The button counts as activatable if
	/// a powerup is owned or enough diamonds are held for one, and it is tinted white only while
	/// the level is Playing.
	/// </summary>
	public void UpdatePowerupVisuals()
	{
		bool isTutorialOrTestRide = Tutorial.IsActive || GameController.GameMode != GameMode.Normal;

		if(turboButtonGameObject != null)
		{
			turboButtonGameObject.SetActive(!isTutorialOrTestRide);
		}

		if(isTutorialOrTestRide)
		{
			return;
		}

		int powerupCount = PlayerData.Powerups.GetSelectedPowerupCount();
		bool showDiamondPrice = powerupCount == 0;
		bool gameStarted = LevelManager.GameState == GameState.Playing;

		string identifier = PlayerData.Powerups.GetSelectedPowerupIdentifier();

		DataPowerup powerup = Datasheet.Powerups.GetPowerupByIdentifier(identifier);

		if(powerup == null)
		{
			return;
		}

		if(imageIconDiamondPowerup != null)
		{
			imageIconDiamondPowerup.gameObject.SetActive(showDiamondPrice);
		}

		if(textPowerupCounter != null)
		{
			if(!showDiamondPrice)
			{
				textPowerupCounter.text = powerupCount.ToString();
			}

			textPowerupCounter.gameObject.SetActive(!showDiamondPrice);
		}

		bool powerupIsActivatable = !showDiamondPrice || PlayerData.Currencies.HasEnoughDiamondsForValue(powerup.diamondCost);

		if(imagePowerupButton != null)
		{
			if(powerupIsActivatable && gameStarted)
			{
				imagePowerupButton.color = Color.white;
			}
			else
			{
				imagePowerupButton.color = notEnoughDiamondsColor;
			}
		}

		if(imagePowerupIcon != null)
		{
			if(powerupIsActivatable && gameStarted)
			{
				imagePowerupIcon.color = Color.white;
			}
			else
			{
				imagePowerupIcon.color = notEnoughDiamondsIconColor;
			}
		}

		// Any fill above 0 counts as cooldown; this line needs imagePowerupCooldown to be
		// assigned.
		bool isOnCooldown = imagePowerupCooldown.fillAmount != 0;

		if(buyTurboPowerupCollider != null)
		{
			// The buy collider also appears when diamonds are short; OnButtonBuyPowerupPress then
			// opens a purchase popup instead of buying.
			buyTurboPowerupCollider.SetActive(showDiamondPrice && !isOnCooldown && gameStarted);
		}

		if(useTurboPowerupCollider != null)
		{
			useTurboPowerupCollider.SetActive(!showDiamondPrice && !isOnCooldown && gameStarted);
		}
	}

	public void ShowPowerups(Action onPowerupSelected)
	{
		// The callback is handed to the powerup view before it is pushed, so the view can call it
		// when a choice is made.
		powerupViewController.onPowerupSelectedCallback = onPowerupSelected;
		NavigationController.PushViewController(powerupViewController, true);
	}

	public void ShowDailyChallengeStartScreen(Action onClickedStartButton)
	{
		ingameDailyChallengeViewController.OnClickedStartButtonCallback = onClickedStartButton;
		ingameDailyChallengeViewController.SetIsResultsScreen(false);
		NavigationController.PushViewController(ingameDailyChallengeViewController, true);
	}

	/// <summary>
	/// Events for powerups other than the selected one are ignored. The refresh and the cleared
	/// press flag come first, and a cooldown starts only while a powerup is still selected.
	/// </summary>
	public void OnPowerupUsed(string powerupIdentifier)
	{
		if(PlayerData.Powerups.GetSelectedPowerupIdentifier() != powerupIdentifier)
			return;

		UpdatePowerupVisuals();
		InputController.menuPowerupUsed = false;

		if(string.IsNullOrEmpty(PlayerData.Powerups.GetSelectedPowerupIdentifier()))
		{
			return;
		}

		// Restarts rather than overlaps: at most one cooldown coroutine runs, always on the
		// LevelManager.
		if(powerupCooldownRoutine != null)
		{
			SingleSceneSingleton<LevelManager>.Instance.StopCoroutine(powerupCooldownRoutine);
		}

		powerupCooldownRoutine = SingleSceneSingleton<LevelManager>.Instance.StartCoroutine(PowerupCooldownRoutine());
	}

	/// <summary>
	/// A fixed 15-second cooldown drains the fill linearly from 1 to 0: at 6 s, normTime is 0.4 and
	/// the fill is 0.6. The loop yields once more after normTime reaches 1, then clears and hides
	/// the image and refreshes the button state.
	/// </summary>
	private IEnumerator PowerupCooldownRoutine()
	{
		imagePowerupCooldown.gameObject.SetActive(true);
		imagePowerupCooldown.fillAmount = 1;
		UpdatePowerupVisuals();
		float duration = 15;
		float startTime = Time.time;
		float normTime = 0;

		do
		{
			// The check keeps a duration of 0 from dividing by zero and ends the cooldown at once.
			if(duration > 0)
				normTime = Mathf.Min((Time.time - startTime) / duration, 1);
			else
				normTime = 1;

			imagePowerupCooldown.fillAmount = Mathf.Lerp(1, 0, normTime);

			yield return null;

		} while(normTime != 1);

		imagePowerupCooldown.fillAmount = 0;
		imagePowerupCooldown.gameObject.SetActive(false);
		UpdatePowerupVisuals();
	}

	/// <summary>
	/// Any open suggestion panel is closed first. Observing a replay takes priority over every game
	/// mode. The else branch covers all modes other than Normal and the two daily modes.
	/// </summary>
	public void ShowGameResults(bool reachedNewHighscore, bool isPlayerDead)
	{
		HideBetterUI();

		if(GameController.IsObserving)
		{
			NavigationController.PushViewController(rewatchDailyChallengeViewcontroller, true);
		}
		else if(GameController.GameMode == GameMode.Normal)
		{
			resultsNormalViewController.SetHighScoreAchieved(reachedNewHighscore);
			resultsNormalViewController.PlayResultsAnimation = true;
			resultsNormalViewController.SetResultsReasonText(isPlayerDead);
			NavigationController.PushViewController(resultsNormalViewController, true);
		}
		else if(GameController.GameMode == GameMode.DailyChallenge)
		{
			ingameDailyChallengeViewController.SetIsResultsScreen(true);
			NavigationController.PushViewController(ingameDailyChallengeViewController, true);
		}
		else if(GameController.GameMode == GameMode.DailyScoreChallenge)
		{
			ingameDailyChallengeViewController.SetIsResultsScreen(true);
			// The sequence view is set up to lead into the daily results view and is pushed
			// instead of it.
			finishedSequenceViewController.Setup(ingameDailyChallengeViewController, NavigationController);

			float timerDuration = DailyChallengeModel.GetTimerDuration(Singleton<DailyChallengeController>.Instance.league);
			// The time bonus is the remaining time truncated to whole seconds: 60 − 47.8 gives
			// "12".
			timeBonusText.text = ((int)(timerDuration - LevelManager.GameTime)).ToString();
			if (winBonusText != null)
			{
				// The win bonus comes from the settings sheet only on a new high score; otherwise
				// it shows 0.
				winBonusText.text = string.Empty + (reachedNewHighscore ? GameController.DataSheet.Settings.GetInt("winscoretrialbonus") : 0);
			}
			NavigationController.PushViewController(finishedSequenceViewController, true);
		}
		else
		{
			resultsOtherViewController.SetHighScoreAchieved(reachedNewHighscore);
			resultsOtherViewController.PlayResultsAnimation = true;
			resultsOtherViewController.SetResultsReasonText(isPlayerDead);
			NavigationController.PushViewController(resultsOtherViewController, true);
		}
	}

	/// <summary>
	/// Does nothing unless the HUD is the top view, so it cannot stack on top of another popup.
	/// </summary>
	public void ShowTestComplete()
	{
		if(NavigationController.TopViewController == this)
		{
			HideBetterUI();
			NavigationController.PushViewController(testCompleteViewController, true);
		}
	}

	public void ShowGameOver(GameOverReason reason)
	{
		if(NavigationController.TopViewController == this)
		{
			HideBetterUI();

			// Daily challenges get no game-over view. The early return also skips hiding the ghost
			// indicator below.
			if(GameController.GameMode == GameMode.DailyChallenge)
			{
				return;
			}

			gameOverViewController.SetGameOverReason(reason);
			NavigationController.PushViewController(gameOverViewController, true);
		}

		// Runs even when the HUD is not the top view.
		if(ghostIndicator != null) ghostIndicator.gameObject.SetActive(false);
	}

	public void ShowPause()
	{
		HideBetterUI();
		NavigationController.PushViewController(pauseViewController, true);
	}

	public void ShowLevelEditor()
	{
		HideBetterUI();
		NavigationController.PushViewController(levelEditorViewController, true);
	}

	public void PlayLastSecondsCountdown()
	{
		for(int i = 0; i < lastSecondsCountdownEffects.Count; ++i)
		{
			lastSecondsCountdownEffects[i].ResetTweensManual();
			lastSecondsCountdownEffects[i].Play();
		}
	}

	/// <summary>
	/// Only records the request; Update starts it. A second call before it starts replaces the
	/// stored callback.
	/// </summary>
	public void PlayStartCountdown(Action onStartCountdownFinished)
	{
		shouldPlayStartCountDown = true;
		this.onStartCountdownFinished = onStartCountdownFinished;
	}

	private void PlayStartCountdownInternal()
	{
		// 1.8 seconds comes from the TSTimeTween that is animating on the container that holds text
		interruptableStartCountdownCoroutine = StartCoroutine(InterruptableStartCountdown(1.8f));
		for(int i = 0; i < countdownEffects.Count; ++i)
		{
			TSEffectsGroup effect = countdownEffects[i];
			effect.ResetTweensManual();
			effect.Play();
		}
	}

	private IEnumerator InterruptableStartCountdown(float duration)
	{
		yield return CoroutineUtil.WaitForSecondsRealtime(duration);
		OnReadyFinished();
	}

	/// <summary>
	/// Stops only the timer, so the countdown effects keep playing but OnReadyFinished and the
	/// stored callback are not run by it.
	/// </summary>
	public void InterruptStartCountdown()
	{
		if(interruptableStartCountdownCoroutine != null) StopCoroutine(interruptableStartCountdownCoroutine);
	}

	/// <summary>
	/// Public, so it can also be called directly; the callback is cleared after running, so a
	/// single countdown request invokes it at most once.
	/// </summary>
	public void OnReadyFinished()
	{
		if(onStartCountdownFinished != null)
		{
			onStartCountdownFinished();
		}

		onStartCountdownFinished = null;

		UpdatePowerupVisuals();
	}

	/// <summary>
	/// A null ghost hides the indicator instead of pointing it at nothing.
	/// </summary>
	public void SetGhostTarget(GhostPlayer ghostPlayer)
	{
		if(ghostIndicator == null) return;

		if(ghostPlayer != null)
		{
			ghostIndicator.gameObject.SetActive(true);
			ghostIndicator.SetGhostTarget(ghostPlayer);
		}
		else
		{
			ghostIndicator.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens at most one panel at a time and ignores indexes past the list. Index 0 shows the
	/// recommended ride for the selected level and index 1 the main selected skin; any other index
	/// loads the bare folder path. If no sprite loads, the image keeps its previous sprite.
	/// </summary>
	public void ShowBetterUI(int indexToShow)
	{
		if(currentBetterIndex != -1) return;
		if(indexToShow >= betterUIContainers.Count) return;

		currentBetterIndex = indexToShow;

		BetterUIContainer betterUIContainer = betterUIContainers[currentBetterIndex];
		if(betterUIContainer.rideImage != null)
		{
			string rideId = null;
			if(currentBetterIndex == 0)
			{
				rideId = GameController.DataSheet.Levels.GetRecommendedRideById(PlayerData.selectedLevelIndex);
			}
			else if(currentBetterIndex == 1)
			{
				rideId = PlayerData.RideSkinSelections.mainSelectedSkin.identifier;
			}

			string textureIdentifier = "GUI/Rides/Large/" + rideId;
			Sprite rideSprite = URResources.Load<Sprite>(ResourceType.IP_SPECIFIC, textureIdentifier);
			if(rideSprite != null)
			{
				betterUIContainer.rideImage.sprite = rideSprite;
			}
		}

		for(int i = 0; i < betterUIContainer.panelInEffects.Count; ++i)
		{
			betterUIContainer.panelInEffects[i].Play();
		}
	}

	/// <summary>
	/// Plays the out effects of the open panel and frees the slot for the next ShowBetterUI.
	/// </summary>
	public void HideBetterUI()
	{
		if(currentBetterIndex == -1) return;
		if(currentBetterIndex >= betterUIContainers.Count) return;

		BetterUIContainer betterUIContainer = betterUIContainers[currentBetterIndex];

		for(int i = 0; i < betterUIContainer.panelOutEffects.Count; ++i)
		{
			betterUIContainer.panelOutEffects[i].Play();
		}

		currentBetterIndex = -1;
	}

	/// <summary>
	/// Without a time difference the comparison timer is hidden; the checkpoint effects play either
	/// way.
	/// </summary>
	public void OnCheckpointReached()
	{
		if(imageGameTimeComparison != null)
		{
			imageGameTimeComparison.gameObject.SetActive(false);
		}

		for(int i = 0; i < checkpointEffects.Count; ++i)
		{
			TSEffectsGroup effect = checkpointEffects[i];
			effect.ResetTweensManual();
			effect.Play();
		}
	}

	public void OnCheckpointReached(float timeDifference)
	{
		if(imageGameTimeComparison != null)
		{
			imageGameTimeComparison.gameObject.SetActive(true);
			imageGameTimeComparison.SetToTime(timeDifference);
		}

		for(int i = 0; i < checkpointEffects.Count; ++i)
		{
			TSEffectsGroup effect = checkpointEffects[i];
			effect.ResetTweensManual();
			effect.Play();
		}
	}

	/// <summary>
	/// Ignored while this component is disabled. The stunt text is translated and upper-cased, and
	/// a multiplier of 3 shows as "×3". The pending fade-out is stopped so the popup stays up for a
	/// full interval after this stunt.
	/// </summary>
	public void OnPlayerStunt(string stuntText, int multiplier)
	{
		if(!enabled) return;

		textObstacleBonus.text = TSLocalization.GetTranslation(stuntText).ToUpper();
		textObstacleBonusMultiplier.text = "×" + multiplier;

		if(obstacleBonusFadeOutDelayRoutine != null)
			StopCoroutine(obstacleBonusFadeOutDelayRoutine);

		obstacleBonusFadeOutDelayRoutine = PlayEffectsForContainer(obstacleBonusEffects);
	}

	/// <summary>
	/// Same as OnPlayerStunt, except the translated text keeps its case.
	/// </summary>
	public void OnObstacleDestroyed(string bonusText, int multiplier)
	{
		if(!enabled) return;

		textObstacleBonus.text = TSLocalization.GetTranslation(bonusText);
		textObstacleBonusMultiplier.text = "×" + multiplier;

		if(obstacleBonusFadeOutDelayRoutine != null)
			StopCoroutine(obstacleBonusFadeOutDelayRoutine);

		obstacleBonusFadeOutDelayRoutine = PlayEffectsForContainer(obstacleBonusEffects);
	}

	/// <summary>
	/// Ignored while disabled. It writes the given total directly; Update may still rewrite the
	/// text when its own cached gold value changes. Combo gold also plays the delayed-score
	/// particles.
	/// </summary>
	public void OnGoldEarned(long totalGoldAmount, bool isFromCombo)
	{
		if(!enabled) return;

		textGoldAmount.text = totalGoldAmount.ToString();

		if(goldFadeOutDelayRoutine != null)
			StopCoroutine(goldFadeOutDelayRoutine);

		goldFadeOutDelayRoutine = PlayEffectsForContainer(goldEffects);

		if(isFromCombo) delayedScoreParticleEffect.Play();
	}

	/// <summary>
	/// If a reward screen is open, the level resumes only after it closes.
	/// </summary>
	private void OnBuyCurrencyPopupClosed()
	{
		if(SingleSceneSingleton<RewardManager>.Instance.RewardScreenIsShowing == false)
		{
			LevelManager.ResumeGame();
		}
		else
		{
			StartCoroutine(ResumeGameAfterRewardScreen());
		}
	}

	private IEnumerator ResumeGameAfterRewardScreen()
	{
		while(SingleSceneSingleton<RewardManager>.Instance.RewardScreenIsShowing)
		{
			yield return null;
		}

		LevelManager.ResumeGame();
	}

	/// <summary>
	/// A container in None slides in; one already in any other phase only bounces, so quick
	/// repeated events don't restart the slide. Returns null when this object is inactive, because
	/// a coroutine can't start there; no out effects are then scheduled and the container keeps its
	/// In or Bounce state.
	/// </summary>
	private Coroutine PlayEffectsForContainer(ScoreEffectContainer effectContainer)
	{
		// It's important that the effect is on the same gameobject as this script or you'll end up in a state that kills the coroutine that we use
		// Example situation: The effect is scaling down and appearing small on the screen because the viewcontroller is animating away and all containers will be scaled to 0
		// TL;DR: intended design is to have the container and effect be on the same gameobject

		switch(effectContainer.playState)
		{
			case PlayState.None:
				effectContainer.PlayInEffects();
				break;
			case PlayState.In:
			case PlayState.Bounce:
			case PlayState.Out:
				effectContainer.PlayBounceEffects();
				break;
		}

		if(gameObject.activeInHierarchy)
			return StartCoroutine(PlayOutEffectDelayedRoutine(effectContainer));
		else
			return null;
	}

	/// <summary>
	/// The popup stays up for the score manager's multiplierDuration, then plays its out effects.
	/// </summary>
	private IEnumerator PlayOutEffectDelayedRoutine(ScoreEffectContainer effectContainer)
	{
		yield return CoroutineUtil.WaitForSeconds(SingleSceneSingleton<LevelManager>.Instance.scoreManager.multiplierDuration);
		effectContainer.PlayOutEffects();
	}

	/// <summary>
	/// Only reacts while a suggestion panel is open and a LevelManager exists. It pauses and stops
	/// the level, sets navigation tokens so the main menu opens on ride selection (via the world
	/// map in Normal mode), and then loads the main menu scene.
	/// </summary>
	public void OnBetterRideUIPress()
	{
 		if(currentBetterIndex == -1 || SingleSceneSingleton<LevelManager>.Instance == null)
		{
			return;
		}

		// Avoid double click on the views behind HUD when clicking quickly
		if(didClickBetterUI)
		{
			return;
		}
		didClickBetterUI = true;

		// We have to pause our game to make sure that TS animations updating do not get updated
		GameController.PauseGame();
		// Stop the game so that all game code is stopped from running
		SingleSceneSingleton<LevelManager>.Instance.StopGame(GameState.Paused);

		// Make sure that when we go back to the main menu the screen will navigate the player to the correct ViewController
		if(GameController.GameMode == GameMode.Normal)
		{
			PlayerData.navigateToToken = NavigateToType.Worldmap;
			PlayerData.navigateToTokenTwo = NavigateToType.Select_Ride;
		}
		else
		{
			PlayerData.navigateToToken = NavigateToType.Select_Ride;
		}

		Singleton<GameController>.Instance.LoadMainMenuScene(false, true);
	}

	/// <summary>
	/// Both press and release interrupt the start countdown.
	/// </summary>
	public void OnButtonMenuPress(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuPressedMenu = isDown;
			InterruptStartCountdown();
		}
	}

	/// <summary>
	/// Always buys the fixed turbo identifier, whichever powerup is selected. A non-consumable only
	/// logs a warning and the purchase continues.
	/// </summary>
	public void OnButtonBuyPowerupPress()
	{
		string powerupToBuy = "PU_SuperTurbo";

		DataPowerup powerup = Datasheet.Powerups.GetPowerupByIdentifier(powerupToBuy);

		if(powerup == null)
		{
			Debug.LogError("Unable to find powerup " + powerupToBuy);
			return;
		}

		if(powerup.isConsumable == false)
		{
			Debug.LogWarning("Powerup is not a consumable! Powerup selected : " + powerupToBuy);
		}

		int priceInDiamonds = powerup.diamondCost;

		// With too few diamonds, the limited-offer store popup opens when the store view is
		// assigned and that offer's cooldown is active; otherwise the instant diamond popup opens.
		// The level is paused and stopped, and OnBuyCurrencyPopupClosed resumes it.
		if(PlayerData.Currencies.HasEnoughDiamondsForValue(priceInDiamonds) == false)
		{
			string storeIAPKey = Datasheet.StoreItems.GetStoreIAPByLimitedOffeyKey("limited_offer_diamonds");
			bool hasLimitedOffer = storeIAPPopupView != null && PlayerData.CooldownTimes.IsOnCooldown("limited_offer_diamonds");
			if (hasLimitedOffer)
			{
				storeIAPPopupView.ShowPurchaseButton(storeIAPKey, "Ingame", OnBuyCurrencyPopupClosed);
			}
			else
			{
				instantBuyDiamondsView.ShowBuyDiamondsPopup(priceInDiamonds, OnBuyCurrencyPopupClosed);
			}
			GameController.PauseGame();
			LevelManager.StopGame(GameState.Paused);
			return;
		}

		string reason = SpilWalletUtil.Reason_ItemBought;
		// Adds one powerup, deducts its price, sends the wallet event, selects the powerup and
		// sets the use flag so InputController sees it as pressed.
		PlayerData.Powerups.AddPowerupCount(powerup.type, 1, reason, "Ingame", true, false);
		PlayerData.Currencies.AddDiamonds(-priceInDiamonds, reason, "Ingame", string.Empty, true, true, true);
		SpilWalletUtil.SendWalletEvent(reason);
		PlayerData.Powerups.SelectPowerup(powerup.type);
		InputController.menuPowerupUsed = true;
	}

	/// <summary>
	/// These handlers copy the button's held state into InputController: true on press, false on
	/// release.
	/// </summary>
	public void OnButtonPowerupPress(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuPowerupUsed = isDown;
		}
	}

	public void OnButtonPowerupPressTutorial(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuPowerupUsedTutorial = isDown;
		}
	}

	public void OnButtonMoveLeft(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuMoveBackward = isDown;
		}
	}

	public void OnButtonMoveRight(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuMoveForward = isDown;
		}
	}

	public void OnButtonRotateLeft(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuRotateLeft = isDown;
		}
	}

	public void OnButtonRotateRight(bool isDown)
	{
		if(InputController != null)
		{
			InputController.menuRotateRight = isDown;
		}
	}

	/// <summary>
	/// Ignored during the tutorial, during navigation transitions or without a prize view. It
	/// pauses and stops the level, clears input so a held button isn't carried over, and resumes
	/// the level through the view's close callback.
	/// </summary>
	public void OnSuperPrizeButtonClick()
	{
		if(Tutorial.IsActive) return;

		if(NavigationController == null || NavigationController.IsInTransition || superPrizeView == null)
			return;

		GameController.PauseGame();
		// Stop the game so that all game code is stopped from running
		SingleSceneSingleton<LevelManager>.Instance.StopGame(GameState.Paused);

		// Make sure to start with no input
		InputController.ResetInput();

		superPrizeView.Prepare("HUD", delegate
		{
			SingleSceneSingleton<LevelManager>.Instance.ResumeGame();
		});

		NavigationController.PushViewController(superPrizeView, true);
	}

	/// <summary>
	/// Back closes the instant diamond popup first, then the store popup. In the level editor it
	/// raises the menu flag instead of navigating; otherwise it falls through to the base
	/// behaviour.
	/// </summary>
	public override void Back()
	{
		if(!SingleSceneSingleton<LevelManager>.Exists)
		{
			return;
		}

		if(instantBuyDiamondsView != null && instantBuyDiamondsView.IsShowing)
		{
			instantBuyDiamondsView.Hide();
		}
		else if(storeIAPPopupView != null && storeIAPPopupView.IsShowing)
		{
			storeIAPPopupView.Hide();
		}
		else if(SingleSceneSingleton<LevelManager>.Instance.IsLevelEditor && InputController != null)
		{
			InputController.menuPressedMenu = true;
		}
		else
		{
			base.Back();
		}
	}
}
