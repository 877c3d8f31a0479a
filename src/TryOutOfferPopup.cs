// Popup offering, after a try-out race, the character or ride just tried out (PlayerData.TryOuts.
// LatestTryingOutIdentifier) for diamonds, at the data sheet's offer percentage of its diamond price. Bought,
// the item is unlocked, the popup closes and the caller gets the identifier; short of diamonds the caller gets
// the price (the diamond popup). Closing drops the offer.
using System;
using UnityEngine;
using UnityEngine.UI;

public class TryOutOfferPopup : BoostView
{
    private const string Location = "Try Out Offer";

    [SerializeField] private Text textName;
    [SerializeField] private Image imageItem;
    [SerializeField] private Text textPrice;
    [SerializeField] private Text textFullPrice;

    private string identifier;
    private int price;
    private Action<string> onPurchased;
    private Action<int> onNotEnoughDiamonds;

    public void Show(Action<string> onPurchased, Action<int> onNotEnoughDiamonds)
    {
        identifier = PlayerData.TryOuts.LatestTryingOutIdentifier;
        if (string.IsNullOrEmpty(identifier))
        {
            return;
        }
        this.onPurchased = onPurchased;
        this.onNotEnoughDiamonds = onNotEnoughDiamonds;
        bool isCharacter = IdentifierUtil.IsCharacterId(identifier);
        int fullPrice = isCharacter ? DataSheet.Characters.GetDiamondCost(identifier) : DataSheet.Rides.GetDiamondCost(identifier);
        int percentage = DataSheet.Settings.GetInt(isCharacter ? Constants.C_CHARACTER_OFFER_DIAMOND_PRICE_PERCENTAGE : Constants.C_RIDE_OFFER_DIAMOND_PRICE_PERCENTAGE, 100);
        price = Mathf.RoundToInt(fullPrice * percentage / 100f);
        textName.text = SelectionRecommendedDisplay.GetLocalizedName(identifier);
        imageItem.sprite = SelectionRecommendedDisplay.GetLargeImage(identifier);
        textPrice.text = price.ToString();
        textFullPrice.text = fullPrice.ToString();
        gameObject.SetActive(true);
        StartCoroutine(ShowRoutine());
    }

    // The buy button.
    public void OnPress_Buy()
    {
        if (!IsShowing)
        {
            return;
        }
        if (!PlayerData.Currencies.HasEnoughDiamondsForValue(price))
        {
            if (onNotEnoughDiamonds != null)
            {
                onNotEnoughDiamonds(price);
            }
            return;
        }
        string reason = SpilWalletUtil.Reason_ItemBought;
        bool bought;
        if (IdentifierUtil.IsCharacterId(identifier))
        {
            bought = PlayerData.CharacterUnlocks.PurchaseCharacterCustomAmount(identifier, price, false, reason, Location);
        }
        else
        {
            bought = PlayerData.Currencies.AddDiamonds(-price, reason, Location, identifier) && PlayerData.RideUnlocks.UnlockRide(identifier, reason, Location);
            if (bought)
            {
                SpilWalletUtil.SendWalletEvent(reason);
            }
            else
            {
                SpilWalletUtil.ResetWalletQueue(reason);
            }
        }
        if (!bought)
        {
            return;
        }
        string boughtIdentifier = identifier;
        Action<string> purchased = onPurchased;
        Hide();
        if (purchased != null)
        {
            purchased(boughtIdentifier);
        }
    }

    // The close button.
    public void OnPress_Close()
    {
        Hide();
    }

    public override void Hide()
    {
        StopAllCoroutines();
        base.Hide();
        onPurchased = null;
        onNotEnoughDiamonds = null;
        PlayerData.TryOuts.LatestTryingOutIdentifier = null;
        Singleton<GameController>.Instance.SavePlayerData(false);
    }
}
