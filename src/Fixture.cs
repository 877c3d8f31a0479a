// The game's track fixture: an object (support, ornament, pickup, track end) that a track segment places along
// the piece it is built into (TrackPiece.UpdateFixtures).
using UnityEngine;

public class Fixture : MonoBehaviour
{
	/// <summary>
	/// Shown only in the level editor (e.g. building aids), left out of a race.
	/// </summary>
	public bool InEditorOnly;
}
