// The game's reward manager (one per scene, reached through GameController.Rewards): grants a reward from the
// data to the player (gold, diamonds, XP, powerups, rides, characters, the contents of a bought pack) through
// the player models, reports its source, saves, and shows the reward screen that the source calls for on its
// own navigation controller, one screen after another.
using System;
using System.Collections.Generic;
using TSGUI;
using UnityEngine;

public class RewardManager : SingleSceneSingleton<RewardManager>
{
    private const string ICON_RESOURCE_PATH = "RewardIcons/";

    // The data sheet reward that each rewarded-ad placement pays.
    private static readonly Dictionary<string, string> adPlacementRewards = new Dictionary<string, string>
    {
        { "ad_watchToEarn_MainMenu", "advertisement_watchvideo" },
        { "ad_watchToEarn_Selection", RewardIdentifiers.REWARD_AD_SELECTION_SCREEN },
    };

    private class RewardScreen
    {
        public TSViewController view;
        public Action prepare;
        public Action onClosed;
    }

    [SerializeField] private TSNavigationController navigationController = null;
    [SerializeField] private MultipleRewardsViewController rewardsScreen = null;
    [SerializeField] private PackRewardViewController packRewardScreen = null;
    [SerializeField] private SimpleChestRewardViewController chestRewardScreen = null;
    [SerializeField] private TapjoyRewardViewController offerWallRewardScreen = null;

    /// <summary>
    /// The chest that the next grand prize reward opens in (set by the daily quest screen).
    /// </summary>
    public DailyQuestGrandPrizeChestType activeRewardChestType;

    private readonly Queue<RewardScreen> waitingScreens = new Queue<RewardScreen>();
    private RewardScreen shownScreen;
    private Action doubleShownRewards;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public bool RewardScreenIsShowing { get { return shownScreen != null || waitingScreens.Count > 0; } }

    protected override void Awake()
    {
        base.Awake();
        foreach (TSViewController screen in new TSViewController[] { rewardsScreen, packRewardScreen, chestRewardScreen, offerWallRewardScreen })
        {
            if (screen != null) screen.gameObject.SetActive(false);
        }
        if (rewardsScreen != null) rewardsScreen.onRewardsDoubled += OnRewardsDoubled;
    }

    /// <summary>
    /// A reward the data names by its source: the daily bonus of the player's login day, or the reward
    /// of a rewarded-ad placement.
    /// </summary>
    public void Reward(RewardSource source, string location = "", string placement = "", string itemId = "", Action onDone = null, int doubledTimes = 0, bool canDouble = true)
    {
        DataReward reward = null;
        if (source == RewardSource.DailyBonus)
        {
            reward = DataSheetManager.DailyBonusModel.GetDailyBonus(PlayerData.DailyLogins.DailyLoginCount);
        }
        else if (source == RewardSource.RewardDoubler)
        {
            string rewardId;
            DataRewards row = DataSheet.Rewards.GetById(adPlacementRewards.TryGetValue(placement, out rewardId) ? rewardId : "advertisement_watchvideo");
            reward = row != null ? row.rewardData : null;
        }

        if (reward == null)
        {
            Debug.LogError("RewardManager: no reward in the data for " + source + " " + placement);
            onDone?.Invoke();
            return;
        }
        Reward(source, reward, string.IsNullOrEmpty(location) ? placement : location, itemId, onDone, doubledTimes, canDouble);
    }

    /// <summary>
    /// Grants the reward, saves, and queues the source's reward screen; onDone runs once that screen has
    /// closed (at once when the source shows none).
    /// </summary>
    public void Reward(RewardSource source, DataReward reward, string location, string itemId = "", Action onDone = null, int doubledTimes = 0, bool canDouble = true)
    {
        Grant(source, reward, location, itemId);
        Debug.LogFormat("RewardManager: {0} reward at {1}: {2}", source, location, reward);
        ShowRewardScreen(source, reward, location, itemId, onDone, doubledTimes, canDouble);
    }

    private void Grant(RewardSource source, DataReward reward, string location, string itemId)
    {
        GrantWithoutSaving(source, reward, location, itemId);
        SpilWalletUtil.SendWalletEvent(source.ToString());
        Singleton<GameController>.Instance.SavePlayerData(true, success => PlayerData.Currencies.RaiseUpdateCurrencyEventManually());
    }

    private void GrantWithoutSaving(RewardSource source, DataReward reward, string location, string itemId)
    {
        string reason = source.ToString();
        PlayerData player = PlayerData;
        if (reward.goldAmount > 0) player.Currencies.AddGold(reward.goldAmount, reason, location, itemId, true, false);
        if (reward.diamondAmount > 0) player.Currencies.AddDiamonds(reward.diamondAmount, reason, location, itemId, true, false);
        if (reward.xpAmount > 0) player.Experience.AddExperience(reward.xpAmount);
        if (reward.coinDoublerAmount > 0) player.Powerups.AddPowerupCount(RewardIdentifiers.POWERUP_COINDOUBLER, reward.coinDoublerAmount, reason, location, true, false);
        if (reward.shieldAmount > 0) player.Powerups.AddPowerupCount(RewardIdentifiers.POWERUP_SHIELD, reward.shieldAmount, reason, location, true, false);
        if (reward.superHeroAmount > 0) player.Powerups.AddPowerupCount(RewardIdentifiers.POWERUP_SUPERHERO, reward.superHeroAmount, reason, location, true, false);
        if (!reward.HasOtherPrize()) return;

        foreach (string prize in reward.otherPrizes.DatasheetSplit())
        {
            DataIAPPack pack;
            if (prize.Length == 0) continue;
            if (prize == RewardIdentifiers.REWARD_ALLCHARACTERS)
            {
                player.CharacterUnlocks.UnlockAllCharacters(reason, location);
            }
            else if (prize == RewardIdentifiers.REWARD_ALLRIDES)
            {
                foreach (DataRide ride in DataSheet.Rides.AvailableRides) player.RideUnlocks.UnlockRide(ride.identifier, reason, location);
            }
            else if (IdentifierUtil.IsCharacterId(prize))
            {
                player.CharacterUnlocks.UnlockCharacter(prize, reason, location);
            }
            else if (IdentifierUtil.IsRideId(prize))
            {
                player.RideUnlocks.UnlockRide(prize, reason, location);
            }
            else if (TryGetPack(prize, out pack))
            {
                // A pack prize is a completed purchase: the pack is recorded and its contents granted.
                if (!player.Packs.DidBuyPack(pack.id)) player.Packs.data.Add(new PlayerPackData(pack.id, DateTime.UtcNow.Ticks));
                DataRewards contents = DataSheet.Rewards.GetById(pack.packRewardKey);
                if (contents != null) GrantWithoutSaving(source, contents.rewardData, location, itemId);
            }
            // A daily challenge league is only shown: leagues open with the player's level.
            else if (!prize.StartsWith(RewardIdentifiers.REWARD_DAILYCHALLENGELEAGUE_PREFIX) && !Enum.IsDefined(typeof(DailyChallengeLeague), prize))
            {
                Debug.LogWarning("RewardManager: nothing grants the prize " + prize);
            }
        }
    }

    private bool TryGetPack(string prize, out DataIAPPack pack)
    {
        int packId;
        pack = null;
        if (prize.StartsWith(RewardIdentifiers.REWARD_PACK_PREFIX) && int.TryParse(prize.Substring(RewardIdentifiers.REWARD_PACK_PREFIX.Length), out packId))
        {
            pack = DataSheet.IAPPacks.GetById(packId);
        }
        return pack != null;
    }

    private void ShowRewardScreen(RewardSource source, DataReward reward, string location, string itemId, Action onDone, int doubledTimes, bool canDouble)
    {
        List<SingleReward> rewards = reward.CreateRewardCollection();
        RewardScreen screen = new RewardScreen { onClosed = onDone };
        DataIAPPack pack = null;
        switch (source)
        {
            // No screen: the super prize chest and the Facebook popup show these themselves, and an
            // achievement reward comes in the background.
            case RewardSource.SuperPrize:
            case RewardSource.FacebookConnect:
            case RewardSource.Achievement:
                break;
            case RewardSource.DailyQuestGrandPrizeChest:
                DailyQuestGrandPrizeChestType chestType = activeRewardChestType;
                activeRewardChestType = DailyQuestGrandPrizeChestType.None;
                screen.view = chestRewardScreen;
                screen.prepare = () => chestRewardScreen.SetRewards(chestType, rewards);
                break;
            case RewardSource.OfferWall:
                screen.view = offerWallRewardScreen;
                screen.prepare = () => offerWallRewardScreen.SetRewards(source, rewards, doubledTimes);
                break;
            default:
                if (reward.HasOtherPrize() && Array.Exists(reward.otherPrizes.DatasheetSplit(), prize => TryGetPack(prize, out pack)))
                {
                    DataRewards contents = DataSheet.Rewards.GetById(pack.packRewardKey);
                    screen.view = packRewardScreen;
                    screen.prepare = () =>
                    {
                        packRewardScreen.SetRewards(contents != null ? contents.rewardData.CreateRewardCollection() : rewards, false);
                        packRewardScreen.SetData(pack);
                    };
                    break;
                }
                // Bought and ad-paid rewards are not doubled again.
                bool offerDouble = canDouble && doubledTimes == 0 && source != RewardSource.IAP && source != RewardSource.IAPPack
                    && source != RewardSource.RewardDoubler && Amounts(reward, 1).CreateRewardCollection().Count > 0;
                screen.view = rewardsScreen;
                screen.prepare = () =>
                {
                    rewardsScreen.SetRewards(rewards, offerDouble);
                    rewardsScreen.ShowDailyBonusGrid(source == RewardSource.DailyBonus);
                    doubleShownRewards = offerDouble ? () => DoubleRewards(reward, location, itemId) : null;
                };
                break;
        }

        if (screen.view == null || rewards.Count == 0 || navigationController == null || navigationController.rootViewController == null)
        {
            onDone?.Invoke();
            return;
        }
        waitingScreens.Enqueue(screen);
    }

    /// <summary>
    /// The watched ad pays the shown reward's amounts once more (its items are not given twice).
    /// </summary>
    private void DoubleRewards(DataReward reward, string location, string itemId)
    {
        Grant(RewardSource.RewardDoubler, Amounts(reward, 1), location, itemId);
        DataReward doubled = Amounts(reward, 2);
        doubled.otherPrizes = reward.otherPrizes;
        rewardsScreen.SetRewards(doubled.CreateRewardCollection(), false);
    }

    private static DataReward Amounts(DataReward reward, int times)
    {
        return new DataReward(reward.diamondAmount * times, reward.goldAmount * times, reward.xpAmount * times, reward.scoreAmount * times,
            reward.coinDoublerAmount * times, reward.shieldAmount * times, reward.superHeroAmount * times, string.Empty);
    }

    private void OnRewardsDoubled()
    {
        Action doubleRewards = doubleShownRewards;
        doubleShownRewards = null;
        doubleRewards?.Invoke();
    }

    /// <summary>
    /// Shows the waiting screens one at a time, each once the one before has closed.
    /// </summary>
    private void Update()
    {
        if (navigationController == null || navigationController.IsInTransition || navigationController.LocalTopViewController != navigationController.rootViewController)
        {
            return;
        }

        if (shownScreen != null)
        {
            RewardScreen closed = shownScreen;
            shownScreen = null;
            doubleShownRewards = null;
            closed.onClosed?.Invoke();
        }

        if (waitingScreens.Count > 0)
        {
            shownScreen = waitingScreens.Dequeue();
            shownScreen.prepare();
            navigationController.PushViewController(shownScreen.view, true);
        }
    }

    /// <summary>
    /// The icon of a reward: a ride or character by its data sheet image, anything else (a currency, a
    /// powerup, a prize type) from RewardIcons/&lt;size&gt;/&lt;icon&gt; in Resources.
    /// </summary>
    public static Sprite GetSprite(SpriteSize size, string rewardType, string icon)
    {
        ParsedDataSheet sheet = GameController.DataSheet;
        string path = null;
        if (sheet != null && rewardType == RewardIdentifiers.CHARACTER && sheet.Characters.HasCharacter(icon))
        {
            path = size == SpriteSize.Large ? sheet.Characters.GetLargeImagePath(icon) : sheet.Characters.GetSmallImagePath(icon);
        }
        else if (sheet != null && rewardType == RewardIdentifiers.RIDE && sheet.Rides.HasRide(icon))
        {
            path = size == SpriteSize.Large ? sheet.Rides.GetLargeImagePath(icon) : sheet.Rides.GetSmallImagePath(icon);
        }
        if (string.IsNullOrEmpty(path))
        {
            path = ICON_RESOURCE_PATH + size + "/" + icon;
        }
        return Resources.Load<Sprite>(path);
    }
}
