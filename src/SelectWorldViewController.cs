/*
 * Lets the player pick a world and, depending on the mode passed to SetValues, either starts the
 * level editor or swaps the additively loaded background scene in place. A background swap runs as
 * a coroutine: it shows a cover panel and plays the in-effects, unloads the old scene, loads the
 * new one, frees unused assets, and then plays the out-effects and hides the panel. While the view
 * is visible it registers its own back handler with PlayerStatsViewController. On disappearing it
 * clears that handler only if it is still the registered one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

using TSGUI;

public class SelectWorldViewController : TSViewController
{
    /// <summary>
    /// Cached so that the same delegate instance is registered and later compared by reference in
    /// ViewWillDisappear.
    /// </summary>
    System.Action externalBackButtonAction;
    SelectWorldType selectWorldType;

    [Header("GameObject")]
    [SerializeField] GameObject backButton;
    [SerializeField] GameObject switchPanel;
    
    [Header("Effects")]
    [SerializeField] List<TSEffectsGroup> backgroundInEffects = new List<TSEffectsGroup>();
    [SerializeField] List<TSEffectsGroup> backgroundOutEffects = new List<TSEffectsGroup>();

    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }

    public void SetValues(SelectWorldType selectWorldType)
    {
        this.selectWorldType = selectWorldType;

        // The back button shows only in level-editor mode.
        if (this.selectWorldType == SelectWorldType.Level_Editor)
            backButton.SetActive(true);
        else
            backButton.SetActive(false);
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        // Created once and reused, so the reference check in ViewWillDisappear still matches after
        // the view appears again.
        if (externalBackButtonAction == null)
            externalBackButtonAction = OnExternalBackButtonClick;

        PlayerStatsViewController.CurrentBackAction = externalBackButtonAction;
    }

    public override void ViewWillDisappear(bool animated)
    {
        // Leaves the shared back action alone if another view has replaced it in the meantime.
        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction)
            PlayerStatsViewController.CurrentBackAction = null;

        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        UREvents.SetCurrentScreen("Select World");
    }

    void OnExternalBackButtonClick()
    {
        NavigationController.PopViewController(true);
    }

    public void OnWorldClicked (int worldIndex)
    {
        // Captured before it is overwritten, so ReloadBackground knows which scene to unload.
        int oldWorldIndex = PlayerData.SelectedWorldIndex;
        PlayerData.SelectedWorldIndex = worldIndex;

        // Any other mode only stores the selection.
        switch (selectWorldType)
        {
            case SelectWorldType.Menu_Create:
                LoadLevelEditor();
                break;
            case SelectWorldType.Level_Editor:
                ReloadBackground(oldWorldIndex, PlayerData.SelectedWorldIndex);
                break;
        }
    }

    void LoadLevelEditor ()
    {
        GameController.Instance.InitializeUserCreatedGameMode();
        GameController.Instance.LoadGameEditorScene(true, true);
    }

    void ReloadBackground(int oldWorld, int newWorld)
    {
        // Clicking the world that is already selected does nothing, so the same scene is not
        // unloaded and reloaded.
        if (oldWorld == newWorld)
            return;

        StartCoroutine(ReloadBackgroundRoutine(oldWorld, newWorld));
    }

    IEnumerator ReloadBackgroundRoutine(int oldWorld, int newWorld)
    {
        switchPanel.SetActive(true);

        // One frame passes after activating the panel before the in-effects start.
        yield return null;

        foreach (TSEffectsGroup effectsGroup in backgroundInEffects)
            effectsGroup.Play(true);

        yield return CoroutineUtil.WaitForSeconds(0.5f);

        // Index 0 maps to world 1's scene; for example, old 0 and new 3 unloads
        // GameBackground_World_1 and loads GameBackground_World_3.
        if (oldWorld == 0)
            oldWorld = 1;
        if (newWorld == 0)
            newWorld = 1;

        string oldScene = "GameBackground_World_" + oldWorld;
        string newScene = "GameBackground_World_" + newWorld;

        // Low-end devices use separate scene variants, so both names get the suffix.
        if (GameController.IsLowEndDevice)
        {
            oldScene += "_lowend";
            newScene += "_lowend";
        }

        // The completion callbacks clear these flags and the loops poll them once per frame, so
        // the unload fully finishes before the load begins.
        bool isWaitingForSceneUnload = true;
        TSSceneManager.UnloadScene(oldScene, true,
            () =>
            {
                isWaitingForSceneUnload = false;
            });

        while (isWaitingForSceneUnload)
            yield return null;

        bool isWaitingForSceneLoad = true;
        TSSceneManager.LoadScene(newScene, true, LoadSceneMode.Additive, 
            () =>
            {
                isWaitingForSceneLoad = false;
            });

        while (isWaitingForSceneLoad)
            yield return null;

        yield return CoroutineUtil.WaitForSeconds(0.3f);

        // Runs after the new scene is in, releasing assets left unreferenced by the unloaded scene
        // before the out-effects play.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return CoroutineUtil.WaitForSeconds(0.3f);

        foreach (TSEffectsGroup effectsGroup in backgroundOutEffects)
            effectsGroup.Play(true);

        yield return CoroutineUtil.WaitForSeconds(0.3f);

        switchPanel.SetActive(false);
    }
}
