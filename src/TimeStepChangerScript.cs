/*
 * On enable, sets the physics fixed timestep to a configured value (0.03 seconds by default) and
 * the time scale to 1. On destroy it can ask GameController to reset the time scale.
 */
using UnityEngine;

public class TimeStepChangerScript : MonoBehaviour
{
    [SerializeField]
    private float newTimeStep = 0.03f;
    [SerializeField]
    private bool resetTimestepOnDestroy = true;

    private void OnEnable()
    {
        if (Time.fixedDeltaTime != newTimeStep)
        {
            Time.fixedDeltaTime = newTimeStep;
        }

        Time.timeScale = 1.0f;
    }

    void OnDestroy()
    {
        // Skipped when GameController has no instance.
        if (resetTimestepOnDestroy && Singleton<GameController>.Instance != null)
        {
            Singleton<GameController>.Instance.ResetTimeScale();
        }
    }
}
