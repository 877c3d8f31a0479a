/*
 * Shows a popup: on Awake it copies configured strings into whichever text fields are assigned,
 * and each button handler tells the scene's PopupController to close the active popup with the
 * chosen action. Back picks that action from which labels exist.
 */
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class PopupViewController : TSViewController
{
	// Serialized vars
	[SerializeField] PopupData popupData = null;
	[SerializeField] Text titleText = null;
	[SerializeField] Text messageText = null;
	[SerializeField] Text yesText = null;
	[SerializeField] Text noText = null;
	[SerializeField] Text closeText = null;

	private PopupController PopupController { get { return SingleSceneSingleton<PopupController>.Instance; } }


#region Public Methods

	/// <summary>
	/// Null or empty strings leave a label's current text unchanged; popupData is read
	/// unconditionally, so it must be assigned.
	/// </summary>
	protected virtual void Awake()
	{
		// Display the configured strings for each text element that is present.
		if (null != titleText && !string.IsNullOrEmpty(popupData.title)) titleText.text = popupData.title;
		if (null != messageText && !string.IsNullOrEmpty(popupData.message)) messageText.text = popupData.message;
		if (null != yesText && !string.IsNullOrEmpty(popupData.yesMessage)) yesText.text = popupData.yesMessage;
		if (null != noText && !string.IsNullOrEmpty(popupData.noMessage)) noText.text = popupData.noMessage;
		if (null != closeText && !string.IsNullOrEmpty(popupData.closeMessage)) closeText.text = popupData.closeMessage;
	}

	public virtual void OnYes()
	{
		PopupController.CloseActivePopup(true, PopupActionType.Yes);
	}

	public virtual void OnNo()
	{
		PopupController.CloseActivePopup(true, PopupActionType.No);
	}

	public virtual void OnClose()
	{
		PopupController.CloseActivePopup(true, PopupActionType.Close);
	}
	
	public virtual void OnExtraAction()
	{
		PopupController.CloseActivePopup(true, PopupActionType.ExtraAction1);
	}

	public override void Back()
	{
		// Back presses are ignored while a transition is running.
		if (IsInTransition) return;

		// Chooses by which labels are assigned: close first, then no, then yes, and close again
		// when none are.
		if (null != closeText) OnClose();
		else if (null != noText) OnNo();
		else if (null != yesText) OnYes();
		else OnClose();
	}

	#endregion

	#region Question Management

	public virtual bool IsAllowedToShow { get { return true; } }

	#endregion
}
