using UnityEngine;

/// <summary>
/// Calls into the platform. On this standalone player the clipboard is the system copy buffer.
/// </summary>
public static class NativeMethods
{
    public static void CopyTextToClipboard(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }
}
