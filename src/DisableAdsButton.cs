/*
 * Shows an ads-disabling purchase button only while player data reports that no in-app purchase
 * has been made, and opens the purchase popup when pressed.
 */
using UnityEngine;

public class DisableAdsButton : MonoBehaviour
{
    [SerializeField]
    private IAPInstantBuyCurrencyPopupView iapPurchase = null;
    [SerializeField]
    private bool correctForSafeAreaBottomMargin = true;
    
    private void Awake()
    {
        // Subscribes before hiding, so the button stays hidden until a change event arrives.
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP += OnValueChanged_PurchasedAnyIAP;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Removes the handler that Awake added.
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP -= OnValueChanged_PurchasedAnyIAP;
    }

    private void OnValueChanged_PurchasedAnyIAP(bool value)
    {
        // Visible exactly while no purchase has been made.
        gameObject.SetActive(!value);
    }

    public void OnPress_DisableAds()
    {
        iapPurchase.ShowDisableIAPPack();
    }
}
