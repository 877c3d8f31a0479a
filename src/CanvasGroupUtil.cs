using UnityEngine;

/// <summary>
/// CanvasGroup utility component makes it a bit easier to use CanvasGroups in a 'gameplay' context.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupUtil : MonoBehaviour {
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Fade length in seconds of unscaled time.
    /// </summary>
    private const float fadeDuration = 0.1f;
    private bool isSwitchingAlphaState;
    private float startAlpha;
    private float targetAlpha;
    private float startFadeTime;

	/// <summary>
	/// Sets up references.
	/// </summary>
	private void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Unscaled Update so it works if the timeScale==0.  This is because you may want to animate something while the game is paused.
	/// </summary>
	private void Update() {
        // if currently not in the process of changing alpha state, then don't do anything.
        if (!isSwitchingAlphaState) {
            return;
        }

        // targetAlpha is 1 for open, 0f for close.
        // compute the alpha value by the passed in time and lerp the value over the fade duration.
        float timeDelta = Time.unscaledTime - startFadeTime;

        // if we are not done with the animation continue
        if (timeDelta < fadeDuration) {
            // lerp the alpha.
            float timeRatio = timeDelta / fadeDuration;
            // Start 0.2, target 1, 0.05 s elapsed gives a ratio of 0.5 and an alpha of 0.6.
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, timeRatio);
            // Raycasts come back on only while fading towards a visible target.
            if (targetAlpha > 0.8 && !canvasGroup.blocksRaycasts) {
                canvasGroup.blocksRaycasts = true;
            }
        }
        else {
            // if we are done with the animation, then set the current alpha state, stop switching alphas and
            // disable the gameobject if the target alpha is 0f, so it makes it easier to use.
            canvasGroup.alpha = targetAlpha;
            isSwitchingAlphaState = false;
            // Also when the first frame of a Show came only after the whole fade time.
            if (targetAlpha > 0.8) {
                canvasGroup.blocksRaycasts = true;
            }

            // Only a completed Hide deactivates the object.
            if (targetAlpha == 0f) {
                gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// On the case that we ever want to hide this canvas group, for use with a button or animation.
    /// </summary>
    public void Hide() {
        isSwitchingAlphaState = true;
        // Starting from the current alpha lets a new fade pick up smoothly from one that was
        // interrupted.
        startAlpha = canvasGroup.alpha;
        targetAlpha = 0f;
        startFadeTime = Time.unscaledTime;
        // Input is blocked at once rather than after the fade.
        canvasGroup.blocksRaycasts = false;// disable it while fading.
    }

    /// <summary>
    /// On the case that we ever want to show this canvas group, for use with a button or animation.
    /// </summary>
    public void Show() {
        isSwitchingAlphaState = true;
        startAlpha = canvasGroup.alpha;
        targetAlpha = 1f;
        // Update does not run on an inactive object, so it has to be activated for the fade to
        // play.
        startFadeTime = Time.unscaledTime;

        //enable game object
        gameObject.SetActive(true);
    }
}
