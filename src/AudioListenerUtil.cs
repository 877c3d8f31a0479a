using UnityEngine;

/// <summary>
/// Utility class to simply centralize gathering of the audio listener for the game.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class AudioListenerUtil : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance; the last one to wake wins.
    /// </summary>
    private static AudioListener audioListener;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
    {
        audioListener = GetComponent<AudioListener>();
	}

    /// <summary>
    /// Gets the Object.
    /// </summary>
    public static AudioListener Get()
    {
        // A destroyed listener compares equal to null here, which triggers a scene-wide search.
        if (audioListener == null)
        {
            audioListener = FindObjectOfType<AudioListener>();
        }
        return audioListener;
    }
}
