// The game's level-editor piece list (the table of pieces the player can place); TrackManager keeps a reference
// to it for the editor screen.
using UnityEngine;

public class LevelEditorTableViewHandler : MonoBehaviour
{
}
