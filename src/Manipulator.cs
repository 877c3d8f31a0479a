// The game's level-editor manipulator: the handle that sits on the selected piece (Piece.Selected) for moving it.
using UnityEngine;

public class Manipulator : SingleSceneSingleton<Manipulator>
{
	private void LateUpdate()
	{
		if (Piece.Selected != null)
			transform.position = Piece.Selected.transform.position;
	}

	/// <summary>
	/// Lets go of the selected piece, so the handle has nothing to show.
	/// </summary>
	public void Hide()
	{
		Piece.Selected = null;
	}
}
