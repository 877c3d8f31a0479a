/*
 * Opens the Tapjoy offerwall on request, waiting behind an overlay until the wall reports that it
 * is available or until a timeout shows an error. Availability arrives through a value-change
 * subscription on TapjoyWrapper, which is made only when TapjoyWrapper says the offerwall should
 * be shown. A request made before the wall is available sets a pending flag. The availability
 * callback resolves that flag by opening the wall, or Update resolves it with the timeout error.
 * The handler also credits cached Tapjoy diamonds when the app regains focus.
 */
using UnityEngine;
using TSUtils;

public class TapjoyOfferwallHandler : MonoBehaviour
{
    [SerializeField] private GameObject objectPurchasingOverlay = null;

    // State
    private bool offerWallAvailable = false;
    private bool openOfferWallWhenAvailable = false;
    private float tapjoyButtonClickTimestamp = 0f;
    private string cachedReason = string.Empty;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }

    private void OnEnable()
    {
        if (TapjoyWrapper.ShouldShowOfferwall)
        {
            Singleton<TapjoyWrapper>.Instance.offerWallAvailable.onValueChangeImmediate += OnOfferWallAvailable;
        }
    }

    private void OnDisable()
    {
        Singleton<TapjoyWrapper>.Instance.offerWallAvailable.onValueChangeImmediate -= OnOfferWallAvailable;
    }

    private void Update()
    {
        // For example, a tap at Time.time 10 with no availability yet shows the generic error once
        // Time.time passes 10 plus the timeout, and then clears the request.
        if (openOfferWallWhenAvailable && tapjoyButtonClickTimestamp + TapjoyWrapper.TAPJOY_AUTO_OPEN_TIMEOUT < Time.time)
        {
            PopupUtil.Show("error_generic", null, true);

            CancelAutoOpenOfferwall();
        }
    }

    private void OnApplicationFocus(bool isFocused)
    {
        if (isFocused && PlayerData.cachedAmountTapjoyDiamondsToReward > 0)
        {
            Singleton<TapjoyWrapper>.Instance.AddCachedTapjoyDiamondsToUphillRush();
        }
    }

    private void ShowOverlay()
    {
        objectPurchasingOverlay.gameObject.SetActive(true);
    }

    private void HideOverlay()
    {
        objectPurchasingOverlay.gameObject.SetActive(false);
    }

    public void RequestAndOpenOfferwall(string reason)
    {
        ShowOverlay();

        cachedReason = reason;

        tapjoyButtonClickTimestamp = Time.time;

        if (offerWallAvailable)
        {
            OpenOfferwall();
        }
        else
        {
            openOfferWallWhenAvailable = true;
        }
    }

    private void CancelAutoOpenOfferwall()
    {
        openOfferWallWhenAvailable = false;

        tapjoyButtonClickTimestamp = 0f;
        cachedReason = string.Empty;

        HideOverlay();
    }

    private void OpenOfferwall()
    {
        if (string.IsNullOrEmpty(cachedReason))
        {
            cachedReason = "Unknown Reason";
        }

        FabricEvents.LogShowVideoAdEvent(cachedReason);
        UREvents.TrackShowOfferWallEvent(cachedReason);

        Singleton<TapjoyWrapper>.Instance.OpenOfferWall();
        
        // Clearing the pending request after opening stops Update from raising the timeout error
        // and hides the overlay.
        CancelAutoOpenOfferwall();
    }

    private void UpdateOfferWallAvailability(bool available)
    {
        offerWallAvailable = available;

        // A request made while the wall was unavailable is fulfilled here as soon as the wall
        // becomes available.
        if (offerWallAvailable && openOfferWallWhenAvailable)
        {
            OpenOfferwall();
        }
    }

    private void OnOfferWallAvailable(bool oldValue, bool newValue)
    {
        UpdateOfferWallAvailability(newValue);
    }
}
