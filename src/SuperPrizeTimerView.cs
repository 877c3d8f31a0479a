/*
 * Shows a countdown to the super prize, refreshing every frame while UpdateViewAutomatically is
 * true, and swaps between the ready and not-ready object sets once the prize can be claimed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time until the super prize is awarded.
/// </summary>
public class SuperPrizeTimerView : MonoBehaviour
{
	[SerializeField] private GameObject mainContainer = null;
	[SerializeField] private GameObject[] notReadyObjects = new GameObject[0];
	[SerializeField] private GameObject[] readyObjects = new GameObject[0];
	[SerializeField] private Text superPrizeTimeLeftText = null;

	public bool UpdateViewAutomatically { get; set; }

	void Awake()
	{
		UpdateViewAutomatically = true;
		UpdateView();
	}

	void Update()
	{
		if (UpdateViewAutomatically)
		{
			UpdateView();
		}
	}

	private void UpdateView()
	{
		var isEnabled = SuperPrize.IsSuperPrizeEnabled && !Tutorial.IsActive;
		GUIUtil.SetActive(mainContainer, isEnabled);

		// During a tutorial the container is hidden but the text and objects still update; only a
		// disabled prize skips them.
		if (!SuperPrize.IsSuperPrizeEnabled)
		{
			return;
		}

		var timeLeft = Singleton<SuperPrize>.Instance.GetTimeLeftForPrize();
		var timeLeftString = TimeToStringUtil.SecondsToStringMMSS(timeLeft);
		GUIUtil.SetText(superPrizeTimeLeftText, timeLeftString);

		// Zero time left is not enough, because the prize flag is set only after the timestamp
		// check passes.
		var didReachSuperPrizeTime = timeLeft <= 0 && Singleton<SuperPrize>.Instance.IsSuperPrizeReady;
		GUIUtil.SetActive(notReadyObjects, !didReachSuperPrizeTime);
		GUIUtil.SetActive(readyObjects, didReachSuperPrizeTime);
	}
}
