/// <summary>
/// Data-sheet row of a track piece: whether players may use it in the level editor.
/// </summary>
[System.Serializable]
public class DataTrackPiece
{
	public string identifier = string.Empty;
	public bool visibleForUser;
}
