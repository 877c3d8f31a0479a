using UnityEngine;

/// <summary>
/// This class makes your current active Audio Listener move with this game object.  To use make sure the Audio Listener is on a child
/// of the game object, and put this component on the game object.
/// </summary>
public class AudioListenerMover : MonoBehaviour {
    [SerializeField]
    private bool copyPosition = true;
    [SerializeField]
    private bool copyRotation = true;
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
        // The listener is fetched every frame, so a replaced or destroyed listener is picked up on
        // the next frame.
        AudioListener audioListener = AudioListenerUtil.Get();
        if (audioListener != null) {
            // With both flags off, nothing is copied.
            if (copyPosition && copyRotation) {
                audioListener.transform.SetPositionAndRotation(transform.position, transform.rotation);
            }
            else if (copyPosition) {
                audioListener.transform.position = transform.position;
            }
            else if (copyRotation) {
                audioListener.transform.rotation = transform.rotation;
            }
        }
	}
}
