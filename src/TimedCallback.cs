/*
 * Runs a callback after a delay: InstantiateTimer adds a new TimedCallback component to one shared
 * container GameObject, and that component's Update counts down and fires at most once.
 */
using UnityEngine;

public class TimedCallback : MonoBehaviour
{
    /// <summary>
    /// Created on first use and reused by every timer; each timer is its own component on it.
    /// </summary>
    private static GameObject timerContainer = null;

    private GameObject callbackCheck;
    private System.Action<object[]> callback;
    private float timerDurationRemaining;
    private object[] callbackInfo;

    void Update()
    {
        timerDurationRemaining -= Time.deltaTime;
        if (timerDurationRemaining <= 0)
        {
            // Skips the callback when the guard object is null or destroyed; the component is
            // removed either way.
            if (callbackCheck != null)
            {
                callback(callbackInfo);
            }

            Destroy(this);
        }
    }

    public static void InstantiateTimer(System.Action<object[]> callback, float timerDuration, GameObject callbackCheck, params object[] callbackInfo)
    {
        if (timerContainer == null)
        {
            timerContainer = new GameObject();
        }

        TimedCallback timerComponent = timerContainer.AddComponent<TimedCallback>();

        timerComponent.callbackCheck = callbackCheck;
        timerComponent.callback = callback;
        timerComponent.timerDurationRemaining = timerDuration;
        timerComponent.callbackInfo = callbackInfo;
    }
}
