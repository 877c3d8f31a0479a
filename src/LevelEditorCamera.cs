// The game's level-editor camera: placed near the start piece by TrackManager; kept inside the editor area.
using UnityEngine;

public class LevelEditorCamera : SingleSceneSingleton<LevelEditorCamera>
{
	private void LateUpdate()
	{
		if (!LevelEditorBounds.Exists)
			return;
		Bounds bounds = LevelEditorBounds.Instance.Bounds;
		Vector3 p = transform.position, min = bounds.min, max = bounds.max;
		transform.position = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), p.z);
	}
}
