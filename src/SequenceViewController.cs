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

	public override void ViewWillAppear(bool animated) {
		base.ViewWillAppear(animated);
	}

	/// <summary>
	/// The deadline uses unscaled time, so the screen still advances when Time.timeScale is 0; with
	/// totalDuration 2 at unscaledTime 10 it moves on after 12.
	/// </summary>
	public override void ViewDidAppear(bool animated) { 
		unscaledTimeToDisappear = Time.unscaledTime + totalDuration;
	}

	/// <summary>
	/// The check is not latched, so it fires again on every later frame while this object stays
	/// active.
	/// </summary>
	private void Update() {
		if (Time.unscaledTime > unscaledTimeToDisappear) {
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
