/*
 * Drives the selection list: it builds the entries for the current selection type, acts as the
 * scroller's delegate for counts, sizes and cell views, and reacts to taps from cells. ReloadTable
 * fills selectables and starts a coroutine. The coroutine plays the out transition if the table is
 * visible, reloads the scroller, selects and jumps to the current entry, then plays the in
 * transition. Cells call IsSelected and IsUnlocked while drawing, so playerSelectedCellIdentifier
 * is set before cells are rebuilt. Selection and unlock rules come from SelectionViewController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using ExtensionMethods;
using UnityEngine;
using TSGUI;
using UnityEngine.UI;

public sealed class SelectableTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
	#region Editor variables

	[SerializeField]
    private TSEffectsGroup transitionInEffect;
    [SerializeField]
    private TSEffectsGroup transitionOutEffect;
    [SerializeField]
    private PackPurchasePanel packPurchasePanel;
    [SerializeField]
    private SelectionViewController selectionViewController;

    [SerializeField]
    private float characterCellViewSize = 100f;
    [SerializeField]
    private SelectableTableViewCell characterCellPrefab;
    [SerializeField]
    private float rideCellViewSize = 100f;
    [SerializeField]
    private SelectableTableViewCell rideCellPrefab;
    [SerializeField]
    private float packCellViewSize = 100f;
    [SerializeField]
    private SelectableTableViewCell iapCellPrefab;
    [SerializeField]
    private EnhancedScroller enhancedScroller;
    [SerializeField]
    private PackCell packCellPrefab;

	#endregion

	/// <summary>
	/// Backing list for the scroller, where data index n is selectables[n]. It is rebuilt by
	/// ReloadTable.
	/// </summary>
	private List<DataSelectable> selectables = new List<DataSelectable>();

	/// <summary>
	/// Identifier of the entry that shows the selected indicator, compared by IsSelected.
	/// </summary>
	private string playerSelectedCellIdentifier;

	/// <summary>
	/// Set once a reload has shown the table, so later reloads and PlayOutEffect play the out
	/// transition. It is cleared on disable, so the next reload resets the in tweens instead.
	/// </summary>
	private bool isShowingView;

	private readonly List<PackType> characterFilter = new List<PackType>{PackType.Character, PackType.CharacterRide};
    private readonly List<PackType> rideFilter = new List<PackType>{PackType.Ride, PackType.CharacterRide};
    /// <summary>
    /// Pack types collected for any selection type other than character or ride.
    /// </summary>
    private readonly List<PackType> allFilter = new List<PackType> { PackType.Character, PackType.Ride, PackType.CharacterRide };

    #region Helpers

    private PlayerData PlayerData => GameController.PlayerData;
	private ParsedDataSheet DataSheet => GameController.DataSheet;



	#endregion

	/// <summary>
	/// Turns scrolling on or off for both the ScrollRect and the scroller. The ScrollRect comes
	/// from the scroller's property or, if that is null, from the scroller's own game object.
	/// </summary>
	public void SetScrolling(bool enabled)
	{
		ScrollRect scroller = null;
		if (enhancedScroller.ScrollRect != null) 
		{
			scroller = enhancedScroller.ScrollRect;
		} 
		else 
		{
			scroller = enhancedScroller.GetComponent<ScrollRect>();
		}

		scroller.enabled = enabled;
		enhancedScroller.enabled = enabled;
	}
    
    public void PlayOutEffect()
    {
        if (isShowingView)
        {
            transitionOutEffect.Play(true);
        }
    }

    public void PlayShowEffect()
    {
        transitionInEffect.Play(true);
    }

    /// <summary>
    /// Registers as delegate on every enable so the scroller asks this object for counts, sizes and
    /// cells.
    /// </summary>
    private void OnEnable()
	{
		enhancedScroller.Delegate = this;
	}

	private void OnDisable()
	{
		isShowingView = false;
	}

    /// <summary>
    /// Character and ride modes list the available entries that either show when not purchased or
    /// are already unlocked, and other modes list active packs. A VIP entry, if the player data
    /// asks for one, goes after the characters or rides and before the packs. The scroller reload
    /// is deferred to a coroutine, and onTableReloaded runs at its end.
    /// </summary>
    public void ReloadTable(System.Action onTableReloaded = null)
    {
        selectables.Clear();

        var packIds = new List<int>();

        switch (selectionViewController.SelectionType)
        {
            case SelectionType.Character:
                var availableCharacters = GameController.DataSheet.Characters.AvailableCharacters;
                availableCharacters = availableCharacters.Where(i => i.showIfNotPurchased || IsUnlocked(i.identifier)).ToList();
                foreach (var availableCharacter in availableCharacters)
                {
                    selectables.Add(availableCharacter);
                }
                break;
            case SelectionType.Ride:
                var availableRides = GameController.DataSheet.Rides.AvailableRides;
                availableRides = availableRides.Where(i => i.showIfNotPurchased || IsUnlocked(i.identifier)).ToList();
                foreach (var availableRide in availableRides)
                {
                    selectables.Add(availableRide);
                }
                break;
            default:
                packIds = DataSheet.IAPPacks.GetActivePacksIdsForTypes(allFilter);
                break;
        }

        if (PlayerData.ShouldShowVIP)
        {
            selectables.Add(new DataSelectableVIP());
        }

        for (int i = 0; i < packIds.Count; i++)
        {
            selectables.Add(new DataSelectablePack(packIds[i]));
        }

        // Set here, ahead of the coroutine, so cells built by the reload see the current
        // selection.
        playerSelectedCellIdentifier = selectionViewController.GetCurrentSelectedSkinIdentifier();
        packPurchasePanel.SetData(playerSelectedCellIdentifier);
        StartCoroutine(ReloadDelayed(onTableReloaded));
    }

    /// <summary>
    /// When the table is already visible, plays the out transition and waits 0.2 s of real time
    /// before swapping content; otherwise it resets the in tweens. One-frame yields separate
    /// marking the view as shown, reloading the data and jumping to the selected cell.
    /// </summary>
    private IEnumerator ReloadDelayed(System.Action onTableReloaded)
    {
        if (this.isShowingView)
        {
            transitionOutEffect.Play(true);
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
        }
        else
        {
            this.transitionInEffect.ResetTweensManual();
        }

        this.isShowingView = true;
        yield return null;

        enhancedScroller.ReloadData();
        enhancedScroller.RefreshActiveCellViews();
        yield return null;

        var id = selectionViewController.GetCurrentSelectedSkinIdentifier();

        // Falls back to the main selected skin when no current one is set.
        if (string.IsNullOrEmpty(id))
        {
            id = selectionViewController.GetMainSelectedSkinIdentifier();
        }

        var selectable = selectionViewController.GetDataSelectable(id);
        // Selects with false as the second argument, where a tap passes true, then jumps with no
        // tween.
        selectionViewController.DidSelect(selectable, false);
        JumpToCell(id, true);

        transitionInEffect.Play(true);

        if (onTableReloaded != null)
        {
            onTableReloaded.Invoke();
        }
    }
    
    /// <summary>
    /// Uses the main selected skin rather than the current one that ReloadTable uses, and only
    /// redraws the cells already visible.
    /// </summary>
    public void UpdateSelectedIcon()
	{
		playerSelectedCellIdentifier = selectionViewController.GetMainSelectedSkinIdentifier();
		enhancedScroller.RefreshActiveCellViews();
	}

	/// <summary>
	/// Identifiers not in the list map to index 0, so a jump lands on the first cell instead of
	/// failing.
	/// </summary>
	private int GetCellIndexByIdentifier(string identifier)
	{
        var cellDataIndex = selectables.FindIndex(i => i.identifier == identifier);
        if (cellDataIndex == -1)
        {
            cellDataIndex = 0;
        }
        return cellDataIndex;
    }

	/// <summary>
	/// Passes 0.5 for both the scroller and the cell offset with a linear tween. The tween lasts
	/// 0.5 s, or 0 s when instant.
	/// </summary>
	private void JumpToCell(string identifier, bool instant)
	{
		var cellIndex = GetCellIndexByIdentifier(identifier);
		float jumpInSecs = instant ? 0.0f : 0.5f;
		enhancedScroller.JumpToDataIndex(cellIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.linear, jumpInSecs);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return selectables.Count;
    }

    /// <summary>
    /// Out-of-range indices get size 0. Characters and rides use their own sizes, and every other
    /// entry, VIP or pack, uses the pack size.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
	    if (!this.selectables.IsInRange(dataIndex))
	    {
		    return 0;
	    }

	    var data = selectables[dataIndex];

	    if (data is DataCharacter)
        {
            return characterCellViewSize;
        }


        if (data is DataRide)
        {
            return rideCellViewSize;
        }


        return packCellViewSize;
    }

    /// <summary>
    /// Chooses a prefab by data type. VIP entries use the IAP cell prefab, as do pack entries whose
    /// cellPackIndex is 4. Other packs use a PackCell that only receives the pack row, with no
    /// SetData call and no owner.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
	    var selectable = selectables[dataIndex];

        SelectableTableViewCell cellView;

        if (selectable is DataCharacter)
        {
            cellView = scroller.GetCellView(characterCellPrefab) as SelectableTableViewCell;
            cellView.SetData(this, selectable);
            return cellView;
        }

        if (selectable is DataRide)
        {
            cellView = scroller.GetCellView(rideCellPrefab) as SelectableTableViewCell;
            cellView.SetData(this, selectable);
            return cellView;
        }

        if (selectable is DataSelectableVIP)
        {
            cellView = scroller.GetCellView(iapCellPrefab) as SelectableTableViewCell;
            cellView.SetData(this, selectable);
            return cellView;
        }

        var cellPack = selectable as DataSelectablePack;
        if (cellPack.cellPackIndex == 4 )
        {
            cellView = scroller.GetCellView(iapCellPrefab) as SelectableTableViewCell;
            cellView.SetData(this, selectable);
            return cellView;
        }
        var pack = DataSheet.IAPPacks.GetById(cellPack.cellPackIndex);
        var packCell = scroller.GetCellView(packCellPrefab) as PackCell;
        packCell.data = pack;
        return packCell;
    }

    /// <summary>
    /// Plain string equality, so a null identifier matches while no selection is set.
    /// </summary>
    public bool IsSelected(string identifier)
    {
	    return playerSelectedCellIdentifier == identifier;
    }

    /// <summary>
    /// An entry counts as unlocked when the controller returns an unlock record for it.
    /// </summary>
    public bool IsUnlocked(string identifier)
    {
	    return this.selectionViewController.GetUnlockSelectable(identifier) != null;
    }

    /// <summary>
    /// Index overload that only records the tapped entry's identifier on the shared selection
    /// controller, without selecting it.
    /// </summary>
    public void OnCellClicked(int dataIndex)
    {
        var data = selectables[dataIndex];
        ViewControllerReferencer.SelectionViewController.currentViewingPackIdentifier = data.identifier;
    }

	/// <summary>
	/// Reached from cells after their click throttle. It updates the purchase panel, tweens to the
	/// cell over 0.5 s and selects the entry with true as the second argument.
	/// </summary>
	public void OnCellClicked(DataSelectable selectable)
	{
        packPurchasePanel.SetData(selectable.identifier);
		JumpToCell(selectable.identifier, false);
		selectionViewController.DidSelect(selectable, true);
    }
}
