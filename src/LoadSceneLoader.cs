/*
 * Switches scenes behind a loading popup. StartLoadRoutine marks a transition as running and
 * additively loads the LoadingScreen scene. It then polls until that scene's instance has
 * registered itself in Awake, and calls Load, which starts unloading the old scenes. Each frame,
 * Update runs a timer-gated state machine that waits for the unloads, starts additive loads of the
 * new scenes, and waits for them and every registered SceneInitializer. It then raises the static
 * events and the switch callback, and finally unloads the loading scene. The static IsLoading and
 * IsLoadingFromOtherScene flags are read by other loaders during this sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TSGUI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lives in the additively loaded LoadingScreen scene. From Started it steps through the states
/// PopupWaitBeforeShow, PopupFadingIn, PopupShowing, PopupDoneShowing and PopupFadingOut, then
/// unloads its own scene.
/// </summary>
public class LoadSceneLoader : MonoBehaviour
{
	/// <summary>
	/// Name of the scene holding this component; StartLoadRoutine loads it additively and
	/// RemovePopupScene unloads it by this name.
	/// </summary>
	public const string LoadingSceneName = "LoadingScreen";
	
	// Popup.
    [Serializable]
    public class LoadingPopupObject
    {
        public List<TSEffectsGroup> inEffects;
        public List<TSEffectsGroup> outEffects;
        public float showDuration;
        public float fadeDuration;
    }
    [SerializeField]
    private LoadingPopupObject loadingPopupObject = null;
    [SerializeField]
    private float waitBeforeShowDuration = 1.0f;

    private bool showLoadingPopup = false;

    [SerializeField]
    private TSNavigationController NavigationController = null;
    [SerializeField]
    private DailyChallengeRewardsPopupViewController rewardsViewController = null;

	/// <summary>
	/// Set in Awake by the loading scene's instance and cleared by RemovePopupScene;
	/// StartLoadRoutine and AddSceneInitializer both act through it.
	/// </summary>
	private static LoadSceneLoader ActiveLoadSceneLoader = null;
	/// <summary>
	/// True from when the new scenes start loading until they and all registered initializers are
	/// ready.
	/// </summary>
	public static bool IsLoading = false;
	/// <summary>
	/// True from StartLoadRoutine until the sequence hands off to RemovePopupScene; the other
	/// loaders check it to skip their start-scene loading during a transition.
	/// </summary>
	public static bool IsLoadingFromOtherScene = false;

	public static Action<string[]> OnScenesHaveBeenUnloaded;
	public static Action<string[]> OnScenesHaveBeenLoaded;

	// Fade In, load, fade out.
	private List<AsyncOperation> asyncUnloadingScenes = new List<AsyncOperation>();
	private string[] scenesToLoad = null;
	private string[] scenesToUnload = null;
    private Action<string> onSceneSwitchedCallback = null;
	
	private LoadSceneShowingState showingLogoState;
	private List<AsyncOperation> asyncLoadingOperations = new List<AsyncOperation>();
	/// <summary>
	/// Starts at -1 so the first pass through Started sets it to 0 and runs the popup sequence; the
	/// second pass raises it to 1, which ends the sequence.
	/// </summary>
	private int currentLogoShowingIndex = -1;

    /// <summary>
    /// Countdown in unscaled seconds; UpdateShowAllLogos advances the state machine only after it
    /// has reached zero or below, so each state's delay elapses before the next step.
    /// </summary>
    private float waitingTimeRemaining = 0.0f;

	private List<SceneInitializer> activeSceneInitializers = new List<SceneInitializer>();
	private PlayerData PlayerData { get { return GameController.PlayerData; } }

	public static System.Collections.IEnumerator StartLoadRoutine(string[] scenesToUnload, string[] scenesToLoad, bool showLoadingPopup, Action<string> onSceneSwitched = null)
	{
		IsLoadingFromOtherScene = true;

		// The load is not awaited here; the loop below instead polls until the new instance's
		// Awake has set ActiveLoadSceneLoader.
		SceneManager.LoadSceneAsync(LoadingSceneName, LoadSceneMode.Additive);

		while (ActiveLoadSceneLoader == null)
		{
			yield return null;
		}

		ActiveLoadSceneLoader.Load(scenesToUnload, scenesToLoad, showLoadingPopup, onSceneSwitched);
	}

	/// <summary>
	/// Lets a scene being loaded make the loader wait for it in PopupShowing. With no active loader
	/// it goes to the splash screen shower while splash screens still run, and is otherwise not
	/// registered.
	/// </summary>
	public static void AddSceneInitializer(SceneInitializer initializer)
	{
		if (ActiveLoadSceneLoader != null)
		{
			ActiveLoadSceneLoader.activeSceneInitializers.Add(initializer);
		}
		else if (!SplashScreenShower.IsDoneWithSplashScreens)
		{
			SplashScreenShower.AddSceneInitializer(initializer);
		}
	}

	void Awake()
	{
		ActiveLoadSceneLoader = this;
	}

	public void Load(string[] scenesToUnload, string[] scenesToLoad, bool showLoadingPopup, Action<string> onSceneSwitched = null)
	{
		this.scenesToLoad = scenesToLoad;
		this.scenesToUnload = scenesToUnload;
        this.showLoadingPopup = showLoadingPopup;
        onSceneSwitchedCallback = onSceneSwitched;

        activeSceneInitializers.Clear();
		
		showingLogoState = LoadSceneShowingState.Started;
        // The frame rate is lowered for the transition and set to 60 again in RemovePopupScene.
        Application.targetFrameRate = 30;

		for (int i = 0; i < scenesToUnload.Length; ++i)
		{
			if (string.IsNullOrEmpty(scenesToUnload[i]))
			{
				continue;
			}
            // PopupScene is never unloaded by a transition, so it stays open across scene
            // switches.
            if (scenesToUnload[i] == "PopupScene")
            {
                continue;
            }
			
			Scene sceneToUnload = SceneManager.GetSceneByName(scenesToUnload[i]);
			// Names of scenes that are not open are skipped.
			if (sceneToUnload.IsValid() && sceneToUnload.isLoaded)
			{
				AsyncOperation unloadingOperation = SceneManager.UnloadSceneAsync(sceneToUnload);
				asyncUnloadingScenes.Add(unloadingOperation);
				if (GameController.debugMessagesActive)
				{
					Debug.Log("Unloading scene " + scenesToUnload[i]);
				}
			}
		}
    }
	
	private void UpdateShowAllLogos()
	{
        if (waitingTimeRemaining > 0.0f)
        {
            if( 
                showingLogoState == LoadSceneShowingState.PopupShowing ||
                showingLogoState == LoadSceneShowingState.PopupDoneShowing
                )
            {
                waitingTimeRemaining -= Time.unscaledDeltaTime;
            }
            else
            {
                waitingTimeRemaining -= Time.unscaledDeltaTime;
            }
        }
        else
        {
            // Once currentLogoShowingIndex has reached 1 the sequence is over and control passes
            // to RemovePopupScene.
            if (
                showingLogoState >= LoadSceneShowingState.Started &&
                showingLogoState <= LoadSceneShowingState.PopupFadingOut &&
                currentLogoShowingIndex < 1
                )
            {
                UpdateShowPopup();
            }
            else
            {
                StartCoroutine(RemovePopupScene());
                IsLoadingFromOtherScene = false;
            }
        }
	}

	public void ResetTimeScale()
	{
        if (Singleton<GameController>.Instance != null)
        {
            Singleton<GameController>.Instance.ResetTimeScale();
        }
	}
	
	private void UpdateShowPopup()
	{
		switch (showingLogoState)
		{
		case LoadSceneShowingState.Started:
		{
			// Increase index.
			++currentLogoShowingIndex;
			
			if (currentLogoShowingIndex >= 1)
			{
				showingLogoState = LoadSceneShowingState.WaitAfterPopupReady;
			}
			else
            {
                // Worked timing with waitBeforeShowDuration 1, fadeDuration 1 and showDuration 2:
                // about 1 s before the in effects start and 1 s fading in. Then at least 2 s
                // showing plus 0.5 s extra, 0.5 s after the out effects, and 0.5 s after the
                // switch callback.
                waitingTimeRemaining = waitBeforeShowDuration;
                showingLogoState = LoadSceneShowingState.PopupWaitBeforeShow;
            }
			break;
		}

		case LoadSceneShowingState.PopupWaitBeforeShow:
		{
                if (showLoadingPopup)
                {
                    // In a daily challenge that is still checking for a new challenge, the rewards
                    // view is pushed instead of playing the in effects.
                    if (Singleton<GameController>.Instance.GameMode == GameMode.DailyChallenge
                        && Singleton<DailyChallengeController>.Instance.DailyChallengeState == DailyChallengeState.CheckingForNewChallenge)
                    {
                        if (NavigationController != null && rewardsViewController != null)
                        {
                            NavigationController.PushViewController(rewardsViewController, true);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < loadingPopupObject.inEffects.Count; ++i)
                        {
                            loadingPopupObject.inEffects[i].Play(true);
                        }
                    }

                    // Only set when the popup is shown; without it the state advances on the next
                    // frame.
                    waitingTimeRemaining = loadingPopupObject.fadeDuration;
                }

                showingLogoState = LoadSceneShowingState.PopupFadingIn;
			break;
		}
		
		case LoadSceneShowingState.PopupFadingIn:
		{
			// Wait for the popup to fade in and previous scene to unload.
			for (int i = 0; i < asyncUnloadingScenes.Count; ++i)
			{
				if (!asyncUnloadingScenes[i].isDone)
				{
					return;
				}
			}
            
			asyncUnloadingScenes.Clear();
			
            if (OnScenesHaveBeenUnloaded != null)
			{
				OnScenesHaveBeenUnloaded(scenesToUnload);
			}
			
            for (int i = 0; i < scenesToLoad.Length; ++i)
            {
                if (string.IsNullOrEmpty(scenesToLoad[i]))
                {
                    continue;
                }
                AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(scenesToLoad[i], LoadSceneMode.Additive);

				if (GameController.debugMessagesActive)
					Debug.Log("loading scene " + scenesToLoad[i]);
				
				// LoadSceneAsync returns null for a scene missing from build settings; that name
				// is logged and left out of the wait list.
				if (loadingOperation == null)
				{
					Debug.LogError("Could not find scene \"" + scenesToLoad[i] + "\", did you add it to build settings?");
				}		
				else
				{
					asyncLoadingOperations.Add(loadingOperation);
				}
			}
			
            // Clear loaded resources.
            ResourceLoader.Instance.ClearCache();
            Resources.UnloadUnusedAssets();
			
			IsLoading = true;

			// Minimum time the popup stays up, even if loading finishes sooner.
			waitingTimeRemaining = loadingPopupObject.showDuration;
			showingLogoState = LoadSceneShowingState.PopupShowing;
			break;
		}
		
		case LoadSceneShowingState.PopupShowing:
		{
			// Wait for the popup to be shown and the new scene loaded.
			for (int i = 0; i < asyncLoadingOperations.Count; ++i)
			{
				if (!asyncLoadingOperations[i].isDone)
				{
					return;
				}
				
				// Only the first entry of scenesToLoad is made the active scene, once its load is
				// done.
				if (i == 0 && !TSSceneManager.IsActiveScene(scenesToLoad[i]))
				{
                    Scene newScene = SceneManager.GetSceneByName(scenesToLoad[i]);
					if (newScene.IsValid())
					{
                    	SceneManager.SetActiveScene(newScene);
					}
					else
					{
						Debug.LogError("Unable to retrieve scene " + scenesToLoad[i]);
					}
				}
			}
			asyncLoadingOperations.Clear();

			for (int i = 0; i < activeSceneInitializers.Count; ++i)
			{
				if (!activeSceneInitializers[i].IsInitialized)
				{
					return;
				}

				// Decrementing i keeps the loop on the element that shifted into this slot;
				// initialized entries are dropped, so later frames recheck only the remaining
				// ones.
				activeSceneInitializers.RemoveAt(i--);
			}
			
			if (OnScenesHaveBeenLoaded != null)
			{
				OnScenesHaveBeenLoaded(scenesToLoad);
			}
			
			IsLoading = false;
			
            // Adds half a second to whatever remains of showDuration.
            waitingTimeRemaining += 0.5f;
			showingLogoState = LoadSceneShowingState.PopupDoneShowing;
			break;
		}
		
		case LoadSceneShowingState.PopupDoneShowing:
		{
            if (showLoadingPopup)
            { 
                for (int i = 0; i < loadingPopupObject.outEffects.Count; ++i)
                {
                    loadingPopupObject.outEffects[i].Play(true);
                }

                waitingTimeRemaining = loadingPopupObject.fadeDuration * 0.5f;
            }

            showingLogoState = LoadSceneShowingState.PopupFadingOut;
			break;
		}
		
		case LoadSceneShowingState.PopupFadingOut:
		{
			// Clean up old stuff, this is when game controller intializes new scene.
            if (onSceneSwitchedCallback != null)
            {
                // The callback receives the first name in scenesToLoad, after the out effects have
                // started.
                onSceneSwitchedCallback(scenesToLoad[0]);
            }

            waitingTimeRemaining = loadingPopupObject.fadeDuration * 0.5f;

            // Returning to Started raises the index to 1, which moves to WaitAfterPopupReady and
            // ends the sequence.
            showingLogoState = LoadSceneShowingState.Started;
			break;
		}
		}
	}
	
	private System.Collections.IEnumerator RemovePopupScene()
	{	
		// Cleared first so a following StartLoadRoutine waits for the next loading scene's
		// instance instead of using this one.
		ActiveLoadSceneLoader = null;

		AsyncOperation unloadingSceneOperation = SceneManager.UnloadSceneAsync(LoadingSceneName);
        Application.targetFrameRate = 60;

		// A null operation means the scene could not be unloaded; the state is set to Done at once
		// so Update stops driving it.
		if (unloadingSceneOperation == null)
		{
			showingLogoState = LoadSceneShowingState.Done;
			yield break;
		}
		
		while (unloadingSceneOperation != null && !unloadingSceneOperation.isDone)
		{
			yield return null;
		}
		
		showingLogoState = LoadSceneShowingState.Done;
	}
	
	/// <summary>
	/// Fades linearly by unscaled time, so it also runs while the time scale is 0. With
	/// fadeDuration 0.5, alpha is halfway after 0.25 s, and it is set exactly to targetValue after
	/// the loop.
	/// </summary>
	private System.Collections.IEnumerator FadeAlpha(CanvasGroup image, float sourceValue, float targetValue, float fadeDuration)
	{
		float startTime = Time.unscaledTime;
		float endTime = startTime + fadeDuration;
		
		while (Time.unscaledTime < endTime)
		{
			float lerpValue = (Time.unscaledTime - startTime) / fadeDuration;
			image.alpha = Mathf.Lerp(sourceValue, targetValue, lerpValue);
			yield return CoroutineUtil.WaitForEndOfFrame;
		}
		
		image.alpha = targetValue;
	}
	
	/// <summary>
	/// Same as the CanvasGroup version, but writes the alpha into the image color and keeps its RGB
	/// values.
	/// </summary>
	private System.Collections.IEnumerator FadeAlpha(UnityEngine.UI.Image image, float sourceValue, float targetValue, float fadeDuration)
	{
		float startTime = Time.unscaledTime;
		float endTime = startTime + fadeDuration;
		
		while (Time.unscaledTime < endTime)
		{
			float lerpValue = (Time.unscaledTime - startTime) / fadeDuration;
			image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(sourceValue, targetValue, lerpValue));
			yield return CoroutineUtil.WaitForEndOfFrame;
		}
		
		image.color = new Color(image.color.r, image.color.g, image.color.b, targetValue);
		
	}

	void Update ()
	{
		// Update does nothing in the Off and Done states.
		if (showingLogoState != LoadSceneShowingState.Off && showingLogoState != LoadSceneShowingState.Done)
		{
			UpdateShowAllLogos();
		}
	}
}
