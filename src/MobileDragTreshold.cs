using UnityEngine;
using UnityEngine.EventSystems;

public class MobileDragTreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Start()
    {
        if (eventSystem == null)
            eventSystem = GetComponent<EventSystem>();

        SetDragThreshold();
    }

    ///<summary>
    /// This function takes a centimeters-based value and uses the screen-dpi to get the
    /// amount of pixels equal to this cm on the target device.
    ///</summary>
    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // dpi / 2.54 gives pixels per cm; 0.5 cm at 320 dpi is 62.99, truncated to 62 pixels.
            eventSystem.pixelDragThreshold =
                (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }


}
