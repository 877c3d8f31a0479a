// Panel of the selection screen for upgrading one stat (1-3, as UpgradeModel) of the character or ride on show:
// its value now and after the next level, and the next level's gold price. Buying spends the gold through the
// player's unlock models, refreshes and tells the caller; short of gold it hands the price to the caller (the
// instant-buy popup). Only an owned item can be upgraded; level 20 is the top, as the stat rows show it.
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectionBoostView : BoostView
{
    private const int MaxUpgradeLevel = 20;
    private const string Location = "Boost View";

    [SerializeField] private StatUpgradeDescription statDescription = new StatUpgradeDescription();
    [SerializeField] private Text textGoldCost;
    [SerializeField] private GameObject objectUpgradeButton;
    [SerializeField] private GameObject objectMaxed;

    public event Action OnBoostViewCloseRequest;

    private DataSelectable data;
    private PlayerSelectableUnlock unlock;
    private int statNumber;
    private Action onUpgraded;
    private Action<int> onNotEnoughGold;

    private bool IsCharacter { get { return data is DataCharacter; } }

    private UpgradeRecord Record
    {
        get { return UpgradeModel.GetUpgradeRecord(data.identifier, IsCharacter ? DataSelectableType.Character : DataSelectableType.Ride, statNumber); }
    }

    public void Show(DataSelectable data, PlayerSelectableUnlock unlock, int statNumber, Action onUpgraded, Action<int> onNotEnoughGold)
    {
        if (!(data is DataCharacter) && !(data is DataRide))
        {
            return;
        }
        this.data = data;
        this.unlock = unlock;
        this.statNumber = statNumber;
        this.onUpgraded = onUpgraded;
        this.onNotEnoughGold = onNotEnoughGold;
        gameObject.SetActive(true);
        Refresh();
        StartCoroutine(ShowRoutine());
    }

    private bool IsMaxed(UpgradeRecord record)
    {
        return record.nextUpgradeRecord == null || record.upgradeLevel >= MaxUpgradeLevel;
    }

    private void Refresh()
    {
        UpgradeRecord record = Record;
        bool maxed = IsMaxed(record);
        statDescription.SetTitle(RecommendedStatBlocksController.GetStatName(IsCharacter, statNumber));
        statDescription.SetValues(record.statValueOne, maxed ? record.statValueOne : record.nextUpgradeRecord.statValueOne);
        textGoldCost.text = record.goldCost.ToString();
        objectMaxed.SetActive(maxed);
        objectUpgradeButton.SetActive(!maxed && unlock != null);
    }

    // The upgrade button.
    public void OnPress_UpgradeWithGold()
    {
        if (!IsShowing || unlock == null || IsMaxed(Record))
        {
            return;
        }
        int cost = Record.goldCost;
        if (!PlayerData.Currencies.HasEnoughGoldForValue(cost))
        {
            if (onNotEnoughGold != null)
            {
                onNotEnoughGold(cost);
            }
            return;
        }
        string reason = SpilWalletUtil.Reason_ItemBought;
        bool upgraded;
        if (IsCharacter)
        {
            upgraded = PlayerData.CharacterUnlocks.PurchaseStatWithGold(data.identifier, (CharacterStatType)(statNumber - 1), reason, Location);
        }
        else
        {
            upgraded = PlayerData.Currencies.AddGold(-cost, reason, Location, data.identifier);
            if (upgraded)
            {
                ((PlayerRideUnlock)unlock).UpgradeStat((RideStatType)(statNumber - 1));
                SpilWalletUtil.QueueWalletInventoryEvent(reason, Location, data.identifier, 1, 1, SpilWalletUtil.TrackingItemType.Permanent);
                SpilWalletUtil.SendWalletEvent(reason);
            }
        }
        if (!upgraded)
        {
            return;
        }
        Refresh();
        if (onUpgraded != null)
        {
            onUpgraded();
        }
    }

    // The close button.
    public void OnPress_Close()
    {
        if (OnBoostViewCloseRequest != null)
        {
            OnBoostViewCloseRequest();
        }
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
    }
}
