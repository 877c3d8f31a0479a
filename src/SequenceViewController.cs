using UnityEngine;
using TSGUI;

public class SequenceViewController : TSViewController {
	public bool IsCompleted { get => isCompleted; private set => isCompleted = value; }

	[SerializeField] float totalDuration;

	TSViewController nextViewController;
	TSNavigationController navigationController;

	float unscaledTimeToDisappear;
	bool isCompleted;

	public void Setup(TSViewController nextView, TSNavigationController navController = null) {
		nextViewController = nextView;
		navigationController = navController;
	}

	/// <summary>
	/// No deadline until the view has appeared, so its in transition does not move on already.
	/// </summary>
	public override void ViewWillAppear(bool animated) {
		base.ViewWillAppear(animated);
		isCompleted = false;
		unscaledTimeToDisappear = float.MaxValue;
	}

	/// <summary>
	/// The deadline uses unscaled time, so the screen still advances when Time.timeScale is 0; with
	/// totalDuration 2 at unscaledTime 10 it moves on after 12.
	/// </summary>
	public override void ViewDidAppear(bool animated) { 
		unscaledTimeToDisappear = Time.unscaledTime + totalDuration;
	}

	/// <summary>
	/// Latched by isCompleted, so it fires once per showing even while this object stays active.
	/// </summary>
	private void Update() {
		if (!isCompleted && Time.unscaledTime > unscaledTimeToDisappear) {
			isCompleted = true;
			if (navigationController != null) {
				navigationController.PopAndPushViewController(nextViewController, true);
			}
			else {
				NavigationController.PopAndPushViewController(nextViewController, true);
			}
		}
	}
}
