/*
 * Fills one pack row in a list from a DataIAPPack. It hands the pack to a PackContentsDoubleLine
 * with powerups excluded and counts the pack's other prizes for the amount banner. It also sets
 * the localized title and promo text, and shows the sale badge while the pack's limited-offer key
 * is on cooldown in player data. Pressing preview first reports the click to the selection table,
 * then either pushes the pack contents screen for starter packs or passes the pack to the
 * selection view controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackCell : DataDrivenEnhancedCell<DataIAPPack>
{

	[SerializeField]
	private PackContentsDoubleLine packContents;
	[SerializeField]
	private GameObject highlightEffectsContainer;
	[SerializeField]
	private GameObject amountContainer;
	[SerializeField]
	private GameObject onSaleContainer;
	

	[SerializeField]
	private Text amountText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text promotionalText;

	private PlayerData PlayerData
	{
		get { return GameController.PlayerData; }
	}

	private ParsedDataSheet DataSheet
	{
		get { return GameController.DataSheet; }
	}

	protected override void OnValueChanged_Data(DataIAPPack oldValue, DataIAPPack newValue)
	{
        // A null pack leaves the row's previous contents and texts in place.
        if (newValue == null)
            return;
        packContents.SetData(new PackContentsLineData(newValue, false));
        var rewards = DataSheet.Rewards.GetById(newValue.packRewardKey);
        var otherPrizesString = rewards.rewardData.otherPrizes;
        var otherPrizes = otherPrizesString.DatasheetSplit();
        amountContainer.SetActive(data.shouldShowBanner);

        // The banner shows how many entries the reward's otherPrizes string splits into; for
        // example, three split entries show "3".
        amountText.text = otherPrizes.Length.ToString();

        highlightEffectsContainer.SetActive(data.highlightCell);
        descriptionText.text = TSLocalization.GetTranslation(data.titleKey, true);
        promotionalText.text = TSLocalization.GetTranslation(data.promotionalTextKey, true);

		//on sale
	   
	    {
		    bool isOffer = PlayerData.CooldownTimes.IsOnCooldown(data.limitedOfferKey);
		    onSaleContainer.SetActive(isOffer);
	    }
    }

    


    // ------------------------------------------------------------------------
    // Callbacks

    public void OnPress_PreviewPackContents()
    {
        ViewControllerReferencer.SelectionViewController.tableView.OnCellClicked(dataIndex);
        if (data.IsStarterPack())
        {
            ViewControllerReferencer.PackContentsViewController.pack.value = data;
            ViewControllerReferencer.SelectionViewController.NavigationController.PushViewController(ViewControllerReferencer.PackContentsViewController, true);
            
        }
        else
        {
            ViewControllerReferencer.SelectionViewController.OnPackPreviewButtonClick(data);

        }

    }
}
