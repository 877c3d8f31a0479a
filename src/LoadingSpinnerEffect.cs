/*
 * Plays two effect groups with a stagger each time the object is enabled: circleOne at once, and
 * circleTwo after half a second. Update counts the delay down in unscaled time and the coroutine
 * polls it every frame, so Time.timeScale does not affect the stagger.
 */
using System.Collections;
using TSGUI;
using UnityEngine;

public class LoadingSpinnerEffect : MonoBehaviour
{
    [SerializeField] private TSEffectsGroup circleOne;
    [SerializeField] private TSEffectsGroup circleTwo;

    private Coroutine animationRoutine;
    private float delayForCircleTwo = 0.5f;

    private void OnEnable()
    {
        // Resetting here restarts the full stagger each time the object is shown again.
        delayForCircleTwo = 0.5f;
        if (animationRoutine != null)
        {
            StopCoroutine(animationRoutine);
        }
        animationRoutine = StartCoroutine(AnimationRoutine());
    }

    private void OnDisable()
    {
        if (animationRoutine != null)
        {
            StopCoroutine(animationRoutine);
        }
        animationRoutine = null;
    }

    private IEnumerator AnimationRoutine()
    {
        circleOne.Play(true);

        while (delayForCircleTwo > 0f)
        {
            yield return null;
        }

        circleTwo.Play(true);
    }

    private void Update()
    {
        if (delayForCircleTwo > 0f)
        {
            delayForCircleTwo -= Time.unscaledDeltaTime;
        }
    }
}
