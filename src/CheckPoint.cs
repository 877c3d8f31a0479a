// The game's track checkpoint: reaching it makes it the point the rider restarts from. StartLine and FinishLine
// derive from it.
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
	/// <summary>
	/// "containerIndex-pieceID", given by TrackManager when it caches the track's checkpoints.
	/// </summary>
	public string Id;

	private Piece ownerPiece;

	/// <summary>
	/// The piece this checkpoint belongs to (the piece it sits on).
	/// </summary>
	public Piece owner
	{
		get { return ownerPiece != null ? ownerPiece : (ownerPiece = GetComponentInParent<Piece>()); }
	}

	/// <summary>
	/// The rider passed it: the race restarts here from now on.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		SingleSceneSingleton<LevelManager>.Instance.SetCheckPoint(Id, transform.position, transform.rotation);
	}
}
