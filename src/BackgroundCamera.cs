// The game's backdrop camera in a race scene: it renders the world background and rises by Offset, the height the
// chained tracks of the endless and daily modes have climbed (set by TrackManager), so the backdrop follows the run.
using UnityEngine;

public class BackgroundCamera : SingleSceneSingleton<BackgroundCamera>
{
	public Vector3 Offset;

	private Vector3 startPosition;

	protected override void Awake()
	{
		base.Awake();
		startPosition = transform.localPosition;
	}

	private void LateUpdate()
	{
		transform.localPosition = startPosition + Offset;
	}
}
