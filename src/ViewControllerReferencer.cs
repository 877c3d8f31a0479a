/*
 * Holds serialized references to seven menu view controllers on one scene object and exposes each
 * through a static property. The first instance to run Awake becomes Instance; any later one
 * destroys its own game object.
 */
using UnityEngine;

public class ViewControllerReferencer : MonoBehaviour {
	public static ViewControllerReferencer Instance { get; private set; }

	[SerializeField] LevelSelectionViewController levelSelectViewController;
	[SerializeField] MainMenuViewController mainMenuViewController;
	[SerializeField] PackPreviewViewController packPreviewViewController;
	[SerializeField] PlayerStatsViewController playerStatsViewController;
	[SerializeField] PackContentsViewController packContentsViewController;
	[SerializeField] SelectionViewController selectionViewController;
	[SerializeField] StoreViewController storeViewController;

	private void Awake() {
		if (Instance != null) {
			// This removes the whole game object, not just this component, so anything else on it
			// goes too.
			Destroy(gameObject);
			return;
		}
		else {
			Instance = this;
		}
	}

	/// <summary>
	/// These read Instance with no null check, so they only work once an instance has run Awake.
	/// </summary>
	public static LevelSelectionViewController LevelSelectViewController => Instance.levelSelectViewController;
	public static MainMenuViewController MainMenuViewController => Instance.mainMenuViewController;
	public static PackPreviewViewController PackPreviewViewController => Instance.packPreviewViewController;
	public static PlayerStatsViewController PlayerStatsViewController => Instance.playerStatsViewController;
	public static PackContentsViewController PackContentsViewController => Instance.packContentsViewController;
	public static SelectionViewController SelectionViewController => Instance.selectionViewController;
	public static StoreViewController StoreViewController => Instance.storeViewController;

}
