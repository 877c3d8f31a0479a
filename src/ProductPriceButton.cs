/*
 * Drives a buy button's labels from a pack's current and previous IAP keys. The data object
 * records both keys and the press callback. The button listens to the IAP service's initialized
 * flag: once it is true, the button shows store-localized prices, and otherwise a translated
 * generic buy label. The old-price container appears only when the two keys differ.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ProductPriceButtonData {
    public readonly string newIapKey;
    public readonly string oldIapKey;
    public readonly System.Action buttonPressCallback;

    public bool containsOldPrice {
        // Equal keys mean there is no second price to show; for a pack whose old and new keys
        // match, only the new price is filled in.
        get { return !oldIapKey.Equals(newIapKey);  }
    }

    public ProductPriceButtonData(DataIAPPack pack, System.Action buttonPressCallback) {
        newIapKey = pack.GetNewIAPPrice();
        oldIapKey = pack.GetOldIAPPrice();
        this.buttonPressCallback = buttonPressCallback;

    }
}
public class ProductPriceButton : DataDrivenUI<ProductPriceButtonData> {
    private const string BUY_LOCALIZATION_KEY = "common_buy_btn";

    [SerializeField]
    private GameObject oldPriceContainer;
    [SerializeField]
    private Text oldPriceText;
    [SerializeField]
    private Text newPriceText;

    protected override void OnValueChanged_Data(ProductPriceButtonData oldValue, ProductPriceButtonData newValue)
    {
        if (oldValue != null)
        {
            Singleton<UnityIAP>.Instance.isInitialized.onValueChange -= OnValueChanged_UnityIAP_Initialized;
        }
        if(newValue != null)
        {
            Singleton<UnityIAP>.Instance.isInitialized.onValueChangeImmediate += OnValueChanged_UnityIAP_Initialized;
        }
    }

    private void OnValueChanged_UnityIAP_Initialized(bool oldValue, bool newValue)
    {
        if (newValue)
        {
            SetFieldsInitialized();

        }
        else
        {
            SetFieldsNotInitialized();
        }
    }

    private void SetFieldsNotInitialized() {
        // Before the store is ready no prices are known, so the old price is hidden and the button
        // shows a plain buy label.
        oldPriceContainer.SetActive(false);
        newPriceText.text = TSLocalization.GetTranslation(BUY_LOCALIZATION_KEY, true);
    }

    private void SetFieldsInitialized()
    {
        // Products are fetched by IAP id and their metadata price strings copied as-is, so
        // formatting and currency come from the store.
        if (Data.containsOldPrice)
        {
            oldPriceContainer.SetActive(true);
            var newPriceProduct = UnityIAP.GetProductByIAPId(Data.newIapKey);
            var oldPriceProduct = UnityIAP.GetProductByIAPId(Data.oldIapKey);

            var newPriceString = newPriceProduct.metadata.localizedPriceString;
            var oldPriceString = oldPriceProduct.metadata.localizedPriceString;


            newPriceText.text = newPriceString;
            oldPriceText.text = oldPriceString;
        }
        else
        {
            oldPriceContainer.SetActive(false);
            var newPriceProduct = UnityIAP.GetProductByIAPId(Data.newIapKey);
            var newPriceString = newPriceProduct.metadata.localizedPriceString;
            newPriceText.text = newPriceString;
        }

    }

    public void OnPress_BuyButton() {
        // Runs the action the owner supplied, such as PackPurchasePanel's purchase method.
        Data.buttonPressCallback();

    }
}
