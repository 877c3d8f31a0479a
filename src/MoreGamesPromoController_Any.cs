/*
 * Keeps a promo object visible only while remote settings allow the banner and the player has
 * neither the no-ads setting nor a purchase.
 */
using UnityEngine;

public class MoreGamesPromoController_Any : MonoBehaviour
{
    private void OnEnable()
    {
        if (RemoteSettingsUtil.ShouldShowPromoBanner && !SpilHelper.UserHasNoAdsSetting())
            return;

        gameObject.SetActive(false);
    }

    private void Awake()
    {
        // Subscribed before the check so that later purchase changes still toggle the object.
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP += OnValueChanged_PurchasedAnyIAP;
        if (!RemoteSettingsUtil.ShouldShowPromoBanner || GameController.PlayerData.PurchasedAnyIAP)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP -= OnValueChanged_PurchasedAnyIAP;
    }

    private void OnValueChanged_PurchasedAnyIAP(bool value)
    {
        gameObject.SetActive(!value);
    }
}
