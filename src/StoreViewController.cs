/*
 * Runs the currency store screen, where a tab bar selection scrolls a table to the matching
 * section. A purchasing overlay blocks back navigation, and the offerwall opens through a separate
 * handler. While the screen is visible, its own pop action is the shared back action of
 * PlayerStatsViewController, and it is removed again when the screen disappears. The tab bar
 * handler is added and removed in the same pair of calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class StoreViewController : TSGUI.TSViewController
{
    [SerializeField] private StoreTableViewHandler tableViewHandler = null;
    [SerializeField] private TabBarMenuHandler storeTabBar = null;
    [SerializeField] private Image imagePurchasingOverlay = null;
    [SerializeField] private TapjoyOfferwallHandler tapjoyOfferwallView = null;

    // For Offerwall
    private Action externalBackButtonAction;

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        storeTabBar.gameObject.SetActive(true);
        // Subscribed here and removed in ViewWillDisappear. An appearance without the matching
        // disappearance would add the handler twice, and each tab change would snap twice.
        storeTabBar.onTabBarSelectionChanged += StoreTabBar_onTabBarSelectionChanged;

        // The delegate is created once and kept, so ViewWillDisappear can compare the shared back
        // action against this same value.
        if (externalBackButtonAction == null)
        {
            externalBackButtonAction = OnExternalBackButtonClick;
        }

        PlayerStatsViewController.CurrentBackAction = externalBackButtonAction;
    }

    private void StoreTabBar_onTabBarSelectionChanged(int index)
    {
        tableViewHandler.SnapToCellType(index, false);
    }

    public override void ViewWillDisappear(bool animated)
    {
        // The shared back action is cleared only while it is still this screen's. A different
        // screen that has since set its own is left untouched.
        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction)
        {
            PlayerStatsViewController.CurrentBackAction = null;
        }

        storeTabBar.gameObject.SetActive(false);
        storeTabBar.onTabBarSelectionChanged -= StoreTabBar_onTabBarSelectionChanged;

        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        // Send UR Event.
        UREvents.SetCurrentScreen("Currency Store");
    }

    private void OnExternalBackButtonClick()
    {
        NavigationController.PopViewController(true);
    }

    public void SetAutoNavigateTo(int type)
    {
        tableViewHandler.SetAutoNavigateTo(type);
    }

    public void NavigateTo(int type, bool instant = true)
    {
        tableViewHandler.SnapToCellType(type, instant);
    }

    public void ShowPurchasingOverlay()
    {
        imagePurchasingOverlay.gameObject.SetActive(true);
    }

    public void HidePurchasingOverlay()
    {
        imagePurchasingOverlay.gameObject.SetActive(false);
    }

    public override void Back()
    {
        // While a purchase is in progress, Back is swallowed. Otherwise it first closes the
        // instant diamond popup if that is showing, and only then leaves the store.
        if (imagePurchasingOverlay.gameObject.activeSelf)
        {
            return;
        }
        
        if (tableViewHandler.instantBuyDiamondsPopupView.IsShowing)
        {
            tableViewHandler.instantBuyDiamondsPopupView.Hide();
            return;
        }
        
        base.Back();
    }

    public void ShowOfferwall()
    {
        tapjoyOfferwallView.RequestAndOpenOfferwall("Offer Wall Button ( Store Screen )");
    }
}
