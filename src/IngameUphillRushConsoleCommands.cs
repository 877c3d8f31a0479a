using UnityEngine;

/// <summary>
/// Empty component; it has no fields or methods yet.
/// </summary>
public class IngameUphillRushConsoleCommands : MonoBehaviour
{
}
