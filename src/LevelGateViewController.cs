/*
 * Fills in the current and required level texts and runs an animated in transition at full
 * opacity; OnFinishedOut later hides the object.
 */
using UnityEngine;
using TSGUI;
using UnityEngine.UI;

public class LevelGateViewController : TSViewController {
	public bool IsShowing { get; private set; }

	[SerializeField] CanvasGroup canvasGroup;
	[SerializeField] Text textCurrentLevel;
	[SerializeField] Text textRequiredLevel;

	public void StartTransitionIn(int currentLevel, int requiredLevel) {
		IsShowing = true;
		textCurrentLevel.text = currentLevel.ToString();
		textRequiredLevel.text = requiredLevel.ToString();
		canvasGroup.alpha = 1;
		StartTransitionIn(true);
	}

	public void StartTransitionOut() {
		StartTransitionOut(true);
	}

	/// <summary>
	/// IsShowing stays true through the out transition until this runs.
	/// </summary>
	public void OnFinishedOut() {
		IsShowing = false;
		gameObject.SetActive(false);
	}
}
