/*
 * A popup that behaves exactly like PopupViewController, adding nothing.
 */
using TSGUI;
using UnityEngine;
using UnityEngine.UI;

public class TemporaryPopupViewController : PopupViewController
{
}
