// The game's track building block (level editor and race); TrackPiece derives from it. Plain pieces (pickups,
// props) are Pieces; track pieces add the curve, mesh and snapping.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Piece : MonoBehaviour
{
	/// <summary>
	/// Every enabled piece, kept in OnEnable/OnDisable; the level editor saves and clears these.
	/// </summary>
	public static List<Piece> Blocks = new List<Piece>();

	/// <summary>
	/// The piece the level editor works on (moved by the manipulator, deleted by DeleteSelected).
	/// </summary>
	public static Piece Selected;

	/// <summary>
	/// The placed piece as a track file stores it (set by TrackManager when it spawns the piece).
	/// </summary>
	public PieceData Data;

	/// <summary>
	/// A persistent piece (start, finish) stays when the editor deletes or clears pieces.
	/// </summary>
	public bool Persistent;

	/// <summary>
	/// The point of the piece, in its own space, that lands where the editor drops it.
	/// </summary>
	public Vector3 LocalPivotPosition;

	[NonSerialized]
	public TrackContainer trackContainer;

	/// <summary>
	/// The parts of this piece that TrackManager resets when the track is reused, fixtures included.
	/// </summary>
	public List<ResettableComponent> ResettableComponents
	{
		get { return new List<ResettableComponent>(GetComponentsInChildren<ResettableComponent>(true)); }
	}

	public virtual void OnEnable()
	{
		if (!Blocks.Contains(this))
			Blocks.Add(this);
	}

	public virtual void OnDisable()
	{
		Blocks.Remove(this);
	}

	public virtual void Rebuild() { }

	public virtual void Snap() { }

	public virtual void Disconnect() { }

	/// <summary>
	/// Unlinks the selected piece from its neighbours, destroys it and hides the manipulator.
	/// </summary>
	public static void DeleteSelected()
	{
		Piece piece = Selected;
		Selected = null;
		if (piece == null)
			return;
		piece.Disconnect();
		Destroy(piece.gameObject);
		if (SingleSceneSingleton<Manipulator>.Exists)
			SingleSceneSingleton<Manipulator>.Instance.Hide();
	}
}
