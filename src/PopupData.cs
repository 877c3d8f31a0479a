/*
 * Serializable set of strings describing one popup, keyed by identifier.
 */
using UnityEngine;

[System.Serializable]
public class PopupData
{
	public string identifier;
	public string title;
	public string message;
	public string yesMessage;
	public string noMessage;
	public string closeMessage;
}
