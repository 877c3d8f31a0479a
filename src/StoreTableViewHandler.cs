// The store's list (EnhancedScroller delegate): the data sheet's diamond items (sold for real money), its gold
// items (sold for diamonds), then the active packs the player has not bought (StorePackViewCell). The three cell
// types are the store's tabs: SnapToCellType scrolls to a type's first cell; SetAutoNavigateTo snaps there
// when the store next shows.
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    // A diamond or gold item's cell; its buy button buys through the handler.
    public class StoreItemCell : EnhancedScrollerCellView
    {
        [SerializeField] private Text textAmount;
        [SerializeField] private Text textPrice;
        [SerializeField] private Text textDiscount;

        private StoreTableViewHandler handler;
        private DataStoreItem item;

        public void SetData(StoreTableViewHandler handler, DataStoreItem item)
        {
            this.handler = handler;
            this.item = item;
            textAmount.text = item.value.ToString();
            textDiscount.text = item.discount;
            if (item.costDiamonds > 0)
            {
                textPrice.text = item.costDiamonds.ToString();
                return;
            }
            Product product = UnityIAP.GetProductByIAPId(handler.ProductOf(item));
            textPrice.text = product != null ? product.metadata.localizedPriceString : TSLocalization.GetTranslation("common_buy_btn", true);
        }

        public void OnPress_Buy()
        {
            handler.Buy(item);
        }
    }

    private const int CellTypeDiamonds = 0;
    private const int CellTypeGold = 1;
    private const int CellTypePacks = 2;
    private const string Location = "Store";

    public IAPInstantBuyCurrencyPopupView instantBuyDiamondsPopupView;

    [SerializeField] private EnhancedScroller scroller;
    [SerializeField] private StoreItemCell itemCellPrefab;
    [SerializeField] private StorePackViewCell packCellPrefab;
    [SerializeField] private float itemCellSize = 100f;
    [SerializeField] private float packCellSize = 300f;
    [SerializeField] private float snapTweenTime = 0.3f;

    // DataStoreItem or DataIAPPack, in list order.
    private readonly List<object> rows = new List<object>();
    private int autoNavigateTo = -1;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    private void OnEnable()
    {
        scroller.Delegate = this;
        ReloadData();
        if (autoNavigateTo >= 0)
        {
            SnapToCellType(autoNavigateTo, true);
            autoNavigateTo = -1;
        }
    }

    public void SetAutoNavigateTo(int type)
    {
        autoNavigateTo = type;
        if (isActiveAndEnabled)
        {
            SnapToCellType(type, true);
            autoNavigateTo = -1;
        }
    }

    public void SnapToCellType(int type, bool instant)
    {
        int index = rows.FindIndex(row => CellTypeOf(row) == type);
        if (index < 0)
        {
            return;
        }
        scroller.JumpToDataIndex(index, 0f, 0f, true, instant ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.linear, instant ? 0f : snapTweenTime);
    }

    public void ReloadData()
    {
        rows.Clear();
        if (DataSheet == null || PlayerData == null)
        {
            return;
        }
        rows.AddRange(DataSheet.StoreItems.data.FindAll(i => i != null && i.category == "diamonds" && !string.IsNullOrEmpty(i.iap)));
        rows.AddRange(DataSheet.StoreItems.data.FindAll(i => i != null && i.category == "gold" && i.costDiamonds > 0));
        rows.AddRange(DataSheet.IAPPacks.data.FindAll(p => p != null && p.active && !PlayerData.Packs.DidBuyPack(p.id)));
        scroller.ReloadData();
    }

    private static int CellTypeOf(object row)
    {
        DataStoreItem item = row as DataStoreItem;
        if (item == null)
        {
            return CellTypePacks;
        }
        return item.category == "gold" ? CellTypeGold : CellTypeDiamonds;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return rows.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return CellTypeOf(rows[dataIndex]) == CellTypePacks ? packCellSize : itemCellSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        DataStoreItem item = rows[dataIndex] as DataStoreItem;
        if (item != null)
        {
            StoreItemCell itemCell = scroller.GetCellView(itemCellPrefab) as StoreItemCell;
            itemCell.SetData(this, item);
            return itemCell;
        }
        StorePackViewCell packCell = scroller.GetCellView(packCellPrefab) as StorePackViewCell;
        packCell.data = new StorePackViewCellData((DataIAPPack)rows[dataIndex], this);
        return packCell;
    }

    // While the item's limited offer runs it sells through the offer product.
    private string ProductOf(DataStoreItem item)
    {
        bool offerRunning = !string.IsNullOrEmpty(item.limitedOfferIap) && PlayerData.CooldownTimes.IsOnCooldown(item.limitedOfferKey);
        return offerRunning ? item.limitedOfferIap : item.iap;
    }

    // Gold items are paid with diamonds (short of diamonds the instant-buy popup opens); diamond items with real
    // money through UnityIAP, granted through RewardManager.
    private void Buy(DataStoreItem item)
    {
        if (item.costDiamonds > 0)
        {
            string reason = SpilWalletUtil.Reason_ItemBought;
            if (!PlayerData.Currencies.AddDiamonds(-item.costDiamonds, reason, Location, item.identifier))
            {
                instantBuyDiamondsPopupView.ShowBuyDiamondsPopup(item.costDiamonds);
                return;
            }
            PlayerData.Currencies.AddGold(item.value, reason, Location);
            SpilWalletUtil.SendWalletEvent(reason);
            return;
        }
        StoreViewController store = GetComponentInParent<StoreViewController>();
        if (store != null)
        {
            store.ShowPurchasingOverlay();
        }
        UnityIAP.Purchase(ProductOf(item), result =>
        {
            if (store != null)
            {
                store.HidePurchasingOverlay();
            }
            if (result != TransactionResult.Succesfull)
            {
                UnityIAP.ShowErrorPopupForMessage(result);
                return;
            }
            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAP, new DataReward { diamondAmount = item.value }, Location);
        });
    }
}
