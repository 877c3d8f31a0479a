// The player's save: the root object (PlayerData) that DataManager loads, saves as JSON and merges with the
// server copy. Its parts are the Player*Model classes. (PlayerData.cs holds two of its records.)
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public PlayerCurrencyModel Currencies = new PlayerCurrencyModel();
    public PlayerCharacterUnlockModel CharacterUnlocks = new PlayerCharacterUnlockModel();
    public PlayerRideUnlockModel RideUnlocks = new PlayerRideUnlockModel();
    public PlayerSkinSelectionModel CharacterSkinSelections = new PlayerSkinSelectionModel();
    public PlayerSkinSelectionModel RideSkinSelections = new PlayerSkinSelectionModel();
    public PlayerCooldownTimesModel CooldownTimes = new PlayerCooldownTimesModel();
    public PlayerExperienceModel Experience = new PlayerExperienceModel();
    public PlayerPowerupModel Powerups = new PlayerPowerupModel();
    public PlayerLevelScoresModel LevelScores = new PlayerLevelScoresModel();
    public PlayerSuperPrizeModel SuperPrize = new PlayerSuperPrizeModel();
    public PlayerPackModel Packs = new PlayerPackModel();
    public PlayerTryOutModel TryOuts = new PlayerTryOutModel();
    public PlayerWorldmapUnlocksModel WorldmapUnlocks = new PlayerWorldmapUnlocksModel();
    public PlayerDailyLoginModel DailyLogins = new PlayerDailyLoginModel();
    public PlayerAchievementModel Achievements = new PlayerAchievementModel();
    public PlayerStatisticsModel PlayerStatistics = new PlayerStatisticsModel();
    public PlayerSuperHeroPowerupSelectionModel PlayerSuperHeroPowerupSelection = new PlayerSuperHeroPowerupSelectionModel();
    public URQuestManagerSaveData QuestManagerSaveData;

    public int selectedLevelIndex;
    public int SelectedWorldIndex;
    public string selectedLocalTrackName = string.Empty;
    public NavigateToType navigateToToken;
    public NavigateToType navigateToTokenTwo;
    public NavigateToType userCreatedSource;

    public float musicVolume = 1f;
    public float sfxVolume = 1f;
    public PlayerControlType activeControlType;

    public bool didPlayTutorial;
    public bool didAttemptAuthentication;
    public bool CanShowPopups;
    public bool HasSeenUserRateAppToday;
    public bool HasUsedForcedTryoutToday;
    public bool HasUsedFreeTurboThisGameversion;
    public bool HasVIPSubscription;

    public int NumberOfTimesStartedAnyRace;
    public int NumberOfTimesStartedNormalRace;
    public int NumberOfTimesStartedDailyChallenge;
    public int normalFreeStartCounter;
    public int cachedAmountTapjoyDiamondsToReward;
    public int PromotypeToShowIndex;
    public int PreviewPackToShowIndex;

    public string starterPackGameVersion = string.Empty;
    public List<int> lastBoughtOffersPerGameVersion = new List<int>();
    // Set by the first character the player picks (PlayerSkinSelectionModel.SelectSkin), not by the starting one.
    public Sex FirstChosenCharacterSex = Sex.Unknown;
    public string DeviceId = string.Empty;
    public string SpilUserId = string.Empty;

    [SerializeField] private string loginToken = string.Empty;
    [SerializeField] private bool purchasedAnyIAP;

    [field: NonSerialized] public event Action<bool> onValueChanged_PurchasedAnyIAP;

    public string LoginToken { get { return loginToken; } }

    public void SetLoginToken(string token)
    {
        loginToken = token ?? string.Empty;
    }

    public bool PurchasedAnyIAP
    {
        get { return purchasedAnyIAP; }
        set
        {
            purchasedAnyIAP = value;
            if (onValueChanged_PurchasedAnyIAP != null) { onValueChanged_PurchasedAnyIAP(value); }
        }
    }

    // The VIP offer shows when the data sheet turns it on and the player has no subscription.
    public bool ShouldShowVIP { get { return !HasVIPSubscription && GameController.DataSheet.Settings.GetBool("show_vip_button"); } }

    // The subscription (when the store reports one) unlocks every ride and character.
    public bool CurrentVIPSubscriptionUnlocks(string identifier)
    {
        return HasVIPSubscription && (IdentifierUtil.IsCharacterId(identifier) || IdentifierUtil.IsRideId(identifier));
    }
}
