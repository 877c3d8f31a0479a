// The first-play tutorial. The screens that reach a step show it (ShowStep) and hide it when it is done (HideStep);
// the first shown step starts the tutorial, and hiding the step the data sheet names (end_tutorial_after_step)
// ends it for good: PlayerData.didPlayTutorial is set and saved. Each step's overlay is the child named after it.
using UnityEngine;

public class Tutorial : Singleton<Tutorial>
{
    private const int DefaultLastStep = 13;

    public static int Step;

    public static bool IsActive { get { return Exists && Instance.active; } }

    // A player who has not played the tutorial gets it; while it is pending GameController does not save.
    public static bool ShouldPlay
    {
        get { return !IsActive && GameController.PlayerData != null && !GameController.PlayerData.didPlayTutorial; }
    }

    // Once the tutorial is over, its scene is unloaded on the next scene switch.
    public bool WillGetDeleted { get { return completed && TSSceneManager.HasSceneLoaded(Constants.C_SCENE_TUTORIAL); } }

    private bool completed;
    private bool active;
    private string shownStep;

    private static int LastStep
    {
        get
        {
            int step;
            return GameController.DataSheet != null && GameController.DataSheet.Settings.TryGetInt(Constants.C_END_TUTORIAL_AFTER_STEP, out step) ? step : DefaultLastStep;
        }
    }

    public void ShowStep(string stepName, int step)
    {
        if (GameController.PlayerData != null && GameController.PlayerData.didPlayTutorial)
        {
            return;
        }
        active = true;
        Step = step;
        shownStep = stepName;
        SetOverlay(stepName, true);
    }

    public void ShowCurrentStep()
    {
        if (!string.IsNullOrEmpty(shownStep))
        {
            SetOverlay(shownStep, true);
        }
    }

    public void HideStep(string stepName)
    {
        SetOverlay(stepName, false);
        if (shownStep == stepName)
        {
            shownStep = null;
        }

        if (active && Step >= LastStep)
        {
            active = false;
            completed = true;
            GameController.PlayerData.didPlayTutorial = true;
            Singleton<GameController>.Instance.SavePlayerData();
        }
    }

    private void SetOverlay(string stepName, bool show)
    {
        Transform overlay = transform.Find(stepName);
        if (overlay != null)
        {
            overlay.gameObject.SetActive(show);
        }
        Debug.Log("Tutorial: " + (show ? "show " : "hide ") + stepName + " (step " + Step + ")");
    }
}
