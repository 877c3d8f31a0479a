// The game's triggerable track prop: a Trigger the rider passes starts it (OnStart); it stops (OnStop) after
// Duration seconds unless it is AlwaysOn or Duration is 0, and OnReset stops it when the track is reused.
using System.Collections;
using UnityEngine;

public class Triggerable : MonoBehaviour
{
	/// <summary>
	/// Never stopped: not by Duration, not by a reset (an AlwaysOn animator is not paused at start either).
	/// </summary>
	public bool AlwaysOn;

	/// <summary>
	/// Seconds it runs once triggered; 0 runs until it is reset.
	/// </summary>
	public float Duration;

	private Coroutine stopRoutine;

	public virtual void Start() { }

	public void Trigger()
	{
		CancelStop();
		OnStart();
		if (!AlwaysOn && Duration > 0f)
			stopRoutine = StartCoroutine(StopAfterDuration());
	}

	public virtual void OnStart() { }

	public virtual void OnStop() { }

	public virtual void OnReset()
	{
		CancelStop();
		if (!AlwaysOn)
			OnStop();
	}

	private IEnumerator StopAfterDuration()
	{
		yield return new WaitForSeconds(Duration);
		stopRoutine = null;
		OnStop();
	}

	private void CancelStop()
	{
		if (stopRoutine != null)
			StopCoroutine(stopRoutine);
		stopRoutine = null;
	}
}
