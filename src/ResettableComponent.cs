// The game's resettable track part: a track reused in the endless modes or restarted is put back to its start
// state through ResetComponent (TrackManager.ResetTrack, via Piece.ResettableComponents).
using UnityEngine;

public abstract class ResettableComponent : MonoBehaviour
{
	protected virtual void OnEnable() { }

	public abstract void ResetComponent();
}
