// Popup before a race offering to try out, for this race, the ride or character the level recommends. A forced
// offer is free when the data sheet says so (forced_recommended_tryout_for_free); any other try-out costs
// tryoutpopup_diamonds_cost diamonds, and the instant-buy popup tops up a shortfall. Accepting closes the popup
// and hands over to the caller (which starts the try-out); declining hands over to the caller's decline.
using System;
using UnityEngine;
using UnityEngine.UI;

public class TryOutRecommandedRideOrCharacterPopup : BoostView
{
    private const string Location = "Recommended Try Out Popup";

    [SerializeField] private Text textName;
    [SerializeField] private Image imageItem;
    [SerializeField] private Text textPrice;
    [SerializeField] private GameObject objectFree;
    [SerializeField] private GameObject objectPrice;
    [SerializeField] private IAPInstantBuyCurrencyPopupView instantBuyCurrencyPopupView;

    private string identifier;
    private int price;
    private Action onAccept;
    private Action onDecline;

    public void ShowRide(string rideIdentifier, bool forced, Action onAccept, Action onDecline)
    {
        Show(rideIdentifier, forced, onAccept, onDecline);
    }

    public void ShowCharacter(string characterIdentifier, bool forced, Action onAccept, Action onDecline)
    {
        Show(characterIdentifier, forced, onAccept, onDecline);
    }

    private void Show(string identifier, bool forced, Action onAccept, Action onDecline)
    {
        this.identifier = identifier;
        this.onAccept = onAccept;
        this.onDecline = onDecline;
        bool free = forced && DataSheet.Settings.GetBool(Constants.C_FORCED_TRYOUT_POPUP_FOR_FREE);
        price = free ? 0 : DataSheet.Settings.GetInt(Constants.C_TRYOUT_DIAMONDS_COST);
        textName.text = SelectionRecommendedDisplay.GetLocalizedName(identifier);
        imageItem.sprite = SelectionRecommendedDisplay.GetLargeImage(identifier);
        textPrice.text = price.ToString();
        objectFree.SetActive(price <= 0);
        objectPrice.SetActive(price > 0);
        gameObject.SetActive(true);
        StartCoroutine(ShowRoutine());
    }

    // The try-out button.
    public void OnPress_Accept()
    {
        if (!IsShowing)
        {
            return;
        }
        if (price > 0)
        {
            string reason = SpilWalletUtil.Reason_ItemBought;
            if (!PlayerData.Currencies.AddDiamonds(-price, reason, Location, identifier))
            {
                instantBuyCurrencyPopupView.ShowBuyDiamondsPopup(price);
                return;
            }
            SpilWalletUtil.SendWalletEvent(reason);
        }
        Action accept = onAccept;
        Hide();
        if (accept != null)
        {
            accept();
        }
    }

    // The no-thanks button; the caller closes the popup.
    public void OnPress_Decline()
    {
        if (IsShowing && onDecline != null)
        {
            onDecline();
        }
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
        onAccept = null;
        onDecline = null;
    }
}
