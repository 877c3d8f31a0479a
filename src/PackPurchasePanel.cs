/*
 * Offers the pack that unlocks a given character or ride. The panel's data is an item key; if that
 * item is still locked, its cellPackIndex selects a DataIAPPack. The pack is stored in a private
 * event variable whose change handler shows or hides the container and fills the title, contents
 * and price button. The price button calls into the purchase flow, which on success grants the
 * pack's rewards, records analytics, clears the key and returns to skin selection.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PackPurchasePanel : DataDrivenUI<string>
{
    [SerializeField]
    private GameObject packPurchaseContainer;
    [SerializeField]
    private Text packNameText;
    [SerializeField]
    private PackContentsDoubleLine packContents;
    [SerializeField]
    private ProductPriceButton productPriceButton;

    private readonly EventVariable<PackPurchasePanel, DataIAPPack> pack;

    // ------------------------------------------------------------------------
    protected PackPurchasePanel()
    {
        // Starts with no pack; the change handler is attached only while the component is enabled.
        pack = new EventVariable<PackPurchasePanel, DataIAPPack>(this, null, false);
    }

    // ------------------------------------------------------------------------

    private ParsedDataSheet DataSheet
    {
        get { return GameController.DataSheet; }
    }

    private PlayerData PlayerData
    {
        get { return GameController.PlayerData; }
    }

    // ------------------------------------------------------------------------
    // Unity methods

    protected override void OnEnable()
    {
        base.OnEnable();

        pack.onValueChangeImmediate += OnValueChanged_Pack;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Removing the handler here keeps repeated enable cycles from attaching it more than once.
        pack.onValueChangeImmediate -= OnValueChanged_Pack;
    }

    // ------------------------------------------------------------------------

    protected override void OnValueChanged_Data(string oldValue, string newValue)
    {
        DataCharacter character;
        DataRide ride;
        // Stays -1 when the key is neither a character nor a ride, or when the item is already
        // unlocked. A failed pack lookup clears the pack, which hides the purchase container.
        int targetPackId = -1;
        if (DataSheet.Characters.TryGetCharacter(newValue, out character))
        {
            if (!GameController.PlayerData.CharacterUnlocks.HasUnlocked(newValue))
            {
                targetPackId = character.cellPackIndex;
            }
        }
        else if (DataSheet.Rides.TryGetRide(newValue, out ride))
        {
            if (!GameController.PlayerData.RideUnlocks.HasUnlocked(newValue))
            {
                targetPackId = ride.cellPackIndex;
            }
        }
        DataIAPPack targetPack;
        if (DataSheet.IAPPacks.TryGetPack(targetPackId, out targetPack))
        {
            pack.value = targetPack;
        }
        else
        {
            pack.value = null;
        }
    }

    private void OnValueChanged_Pack(DataIAPPack oldValue, DataIAPPack newValue)
    {
        packPurchaseContainer.SetActive(newValue != null);

        if (newValue == null)
            return;

        packNameText.text = TSLocalization.GetTranslation(newValue.titleKey, true);
        packContents.SetData(new PackContentsLineData(newValue, false));
        productPriceButton.SetData(new ProductPriceButtonData(newValue, OnPress_PurchasePack));
    }

    // ------------------------------------------------------------------------
    // Callbacks

    public void OnPress_PreviewPack()
    {
        if (pack.value.IsStarterPack())
        {
            ViewControllerReferencer.PackContentsViewController.pack.value = pack.value;
            ViewControllerReferencer.SelectionViewController.NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController, true);
        }
        else
        {
            ViewControllerReferencer.SelectionViewController.OnPackPreviewButtonClick(pack.value);

        }
    }

        public void OnPress_PurchasePack()
        {
            // The store purchase uses the pack's iap field as its key; the result arrives in
            // OnIAPPurchaseCallback.
            var key = pack.value.iap;
            UnityIAP.Purchase(key, OnIAPPurchaseCallback);
        }


        private void OnIAPPurchaseCallback(TransactionResult transactionResult)
        {
            if (transactionResult != TransactionResult.Succesfull)
            {
                UnityIAP.ShowErrorPopupForMessage(transactionResult);
                return;
            }


            var rewardString = DataIAPPackModel.GetPackRewardString(pack.value.id);
            // The granted reward carries only the pack's reward string as otherPrizes and is
            // passed to the reward manager with PurchaseCompleted as its completion callback.
            var reward = new DataReward()
            {
                otherPrizes = rewardString
            };
            SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.IAPPack, reward, "Store", rewardString, PurchaseCompleted, 0, false);

            // Pack fields are read before SetData below, because that call re-runs the key lookup
            // and may replace or clear the pack.
            string iapName = pack.value.iap;

            UREvents.TrackBoughtItemInPopup(iapName, "StarterPackPopup", PopupEventType.PreviewPopup);
            UREvents.TrackIAPPurchase(iapName, "StarterPackPopup", "Pack Preview");


            SetData(string.Empty);

        ViewControllerReferencer.SelectionViewController.OnSelectSkinButtonClick();

    }


    private void PurchaseCompleted()
    {
        ViewControllerReferencer.SelectionViewController.OnSelectSkinButtonClick();
    }
}
