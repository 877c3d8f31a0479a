using UnityEngine;

/// <summary>
/// A reward that bonuses players after a certain amount of time.
/// Player has to stay in the game for a certain amount of time.
/// </summary>
public class SuperPrize : Singleton<SuperPrize>
{
	public static bool IsSuperPrizeEnabled { get { return DataSheet.Settings.GetBool("super_prize_enabled"); } }
	private static ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
	private static PlayerData PlayerData { get { return GameController.PlayerData; } }

	/// <summary>
	/// True if the player enough to claim the prize.
	/// </summary>
	public bool IsSuperPrizeReady { get; private set; }

	private float unsavedTimePlaying = 0;
	private int skipUpdateFramesBecausePause = 0;

	void Start()
	{
		PlayerData.SuperPrize.ResetTime();
	}

	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			// Skips the next five Update calls after a pause, so the frames right after resuming
			// add no play time.
			skipUpdateFramesBecausePause = 5;
		}
	}

	void OnApplicationFocus(bool isFocused)
	{
		if (isFocused)
		{
			ValidateTimestamp();
		}
	}
	void Update()
	{
		if (skipUpdateFramesBecausePause > 0)
		{
			skipUpdateFramesBecausePause--;
			return;
		}

		// Once the prize is ready, play time stops counting until it is claimed.
		if (IsSuperPrizeReady) { return; }
		if (!IsSuperPrizeEnabled) { return; }

		unsavedTimePlaying += Time.unscaledDeltaTime;

		// Save the time if enough time has been played, or if the player has reached the prize
		const float minimumSavePlayTimeInSeconds = 10f;
		var shouldSaveTimePlaying = false;
		// Batches writes: time moves into PlayerData only after at least 10 s have built up, not
		// on every frame.
		if (unsavedTimePlaying >= minimumSavePlayTimeInSeconds)
		{
			PlayerData.SuperPrize.AddTime(unsavedTimePlaying);
			unsavedTimePlaying = 0f;
			shouldSaveTimePlaying = true;
		}
		// Runs after the flush and adds unsavedTimePlaying, so the total is the same either way.
		var didReachSuperPrizeTime = CheckDidReachSuperPrizeTime();

		// Once ready, Update returns early, so the reach-triggered save happens only once.
		if (shouldSaveTimePlaying || didReachSuperPrizeTime)
		{
			Singleton<GameController>.Instance.SavePlayerData();
		}
	}

	private bool CheckDidReachSuperPrizeTime()
	{
		if (!IsSuperPrizeEnabled)
		{
			return false;
		}

		var targetTime = DataSheet.Settings.GetInt("super_prize_target_seconds");
		var totalTimePlayed = PlayerData.SuperPrize.SuperPrizeTime + unsavedTimePlaying;
		if (totalTimePlayed < targetTime)
		{
			return false;
		}

		// The player seem to reach the time target, but we need to validate the timestamp just in case
		var timestampIsValid = ValidateTimestamp();
		if (!timestampIsValid)
		{
			return false;
		}

		// If we get here, the player meets all the criteria for claiming the super prize!
		IsSuperPrizeReady = true;
		return true;
	}

	private bool ValidateTimestamp()
	{
		// Skipping validation when ready keeps a failed check from wiping an earned prize.
		if (IsSuperPrizeReady)
		{
			return true;
		}


		// Reset progress if time has been tinkered with
		var validateIsSuccessful = PlayerData.SuperPrize.ValidateSavedTime();
		// A failed check resets progress and saves it straight away.
		if (validateIsSuccessful == false)
		{
			PlayerData.SuperPrize.ResetTime();
			Singleton<GameController>.Instance.SavePlayerData();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Ask/force the player to claim the super prize.
	/// </summary>
	public bool ClaimSuperPrize(string location)
	{
		if (!IsSuperPrizeReady)
		{
			return false;
		}

		var rewards = DataSheet.Rewards.GetById("superprize_reward");

		SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.SuperPrize, rewards.rewardData, location);

		// Update states
		IsSuperPrizeReady = false;
		PlayerData.SuperPrize.ResetTime();
		unsavedTimePlaying = 0;
		return true;
	}

	public float GetTimeLeftForPrize()
	{
		var targetTime = DataSheet.Settings.GetInt("super_prize_target_seconds");
		var totalTimePlayed = PlayerData.SuperPrize.SuperPrizeTime + unsavedTimePlaying;
		// Goes negative past the target, e.g. target 600, played 605 gives -5.
		return targetTime - totalTimePlayed;
	}

	public void SuperPrizeTo10sCheat()
	{
		var targetTime = DataSheet.Settings.GetInt("super_prize_target_seconds");
		PlayerData.SuperPrize.ResetTime();
		// With a target of 600 this saves 590, leaving 10 s.
		PlayerData.SuperPrize.AddTime(targetTime - 10);
		unsavedTimePlaying = 0;
	}
}
