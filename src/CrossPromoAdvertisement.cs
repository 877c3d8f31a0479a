/*
 * Shows the icon and title of the promo game chosen for the current platform, hides itself when
 * the promo should not appear, and opens that game's store page on press. It stays subscribed to
 * the player's IAP flag from Awake to OnDestroy, so a purchase hides it at once.
 */
#region USING_STATEMENTS

using UnityEngine;
using UnityEngine.UI;
#endregion

/// <summary>
/// Cross promo advertisement.
/// Attach this script to a GameObject that holds the cross promo UI for any of the applicable games.
/// </summary>
public class CrossPromoAdvertisement : MonoBehaviour
{
    #region SERIALIZED_MEMBERS

    [SerializeField]
    private CrossGameType gameType_Android;
    [SerializeField]
    private CrossGameType gameType_iOS;
    [SerializeField]
    private Image gameImage;
    [SerializeField]
    private Text gameTitleText;
    #endregion // SERIALIZED_MEMBERS

    #region PROPERTIES

    /// <summary>
    /// Android uses gameType_Android; every other platform uses gameType_iOS.
    /// </summary>
    private CrossGameType gameType
    {
        get
        {
            if (Constants.OPERATING_TYPE == OperatingType.Android)
            {
                return gameType_Android;
            }
            else
            {
                return gameType_iOS;
            }
        }
    }
    #endregion // PROPERTIES

    private void Awake()
    {
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP += OnValueChanged_PurchasedAnyIAP;

        bool shouldShow = gameType.ShouldShowPromo();
        // Awake runs before the first OnEnable, so deactivating here also skips that first
        // Refresh.
        gameObject.SetActive(shouldShow);
    }

    private void OnDestroy()
    {
        GameController.PlayerData.onValueChanged_PurchasedAnyIAP -= OnValueChanged_PurchasedAnyIAP;
    }

    /// <summary>
    /// A change back to false shows the object again without checking ShouldShowPromo.
    /// </summary>
    private void OnValueChanged_PurchasedAnyIAP(bool value)
    {
        gameObject.SetActive(!value);
    }

    private void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        Sprite iconSprite = gameType.GetIcon();
        string title = gameType.GetTitle();

        GUIUtil.SetImageSprite(gameImage, iconSprite);
        GUIUtil.SetText(gameTitleText, title);
    }

    public void OnPress_OpenPromoLink()
    {
        string link = gameType.GetGameLink();

        Application.OpenURL(link);
    }
}
