// The game's level-editor area: the box the player builds in. TrackManager lifts the edited track and the editor
// camera to its centre height, and the camera stays inside it.
using UnityEngine;

public class LevelEditorBounds : SingleSceneSingleton<LevelEditorBounds>
{
	public Bounds Bounds = new Bounds(new Vector3(0f, 50f, 0f), new Vector3(400f, 100f, 100f));
}
