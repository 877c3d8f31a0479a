/*
 * View controller that takes over the main camera while shown. ViewWillAppear finds and detaches
 * the camera and caches canvas groups, ViewDidAppear saves the HUD's active state and applies
 * RenderGameHUD, and ViewWillDisappear restores the HUD and reattaches the camera. Setting
 * RenderGameHUD or KeepTransform passes the change straight to the HUD or the input handler.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TSGUI;

public sealed class ScreenshotViewController : TSViewController
{
    public ScreenshotModeInput Input;
    public Text LogMessageText;
    public ScreenshotModeSettingsPanel ExtraSettingsPanel;

    [Header("Disabled elements")]
    public GameHUDViewController GameHUD;

    public CanvasGroup CanvasGroup;
    private CanvasGroup GameHUDCanvasGroup;

    private bool previousGameHUDActiveState;

    #region Managed View State
    /// <summary>
    /// Both start false, so the HUD is hidden when the view first appears.
    /// </summary>
    private bool _RenderGameHUD;
    private bool _KeepTransform;
    #endregion

    private PlayerData PlayerData
    {
        get
        {
            return global::GameController.PlayerData;
        }
    }

    private GameController GameController
    {
        get
        {
            return Singleton<GameController>.Instance;
        }
    }

    private ParsedDataSheet DataSheet
    {
        get
        {
            return global::GameController.DataSheet;
        }
    }

    private LevelManager LevelManager
    {
        get
        {
            return SingleSceneSingleton<LevelManager>.Instance;
        }
    }

    public bool RenderGameHUD
    {
        get { return this._RenderGameHUD; }
        set
        {
            this._RenderGameHUD = value;
            // Needs GameHUDCanvasGroup, which ViewWillAppear caches.
            this.UpdateGameHUDVisibility();
        }
    }

    public bool KeepTransform
    {
        get { return this._KeepTransform; }
        set
        {
            this._KeepTransform = value;
            this.Input.KeepTransformOnReattach = value;
        }
    }

    /// <summary>
    /// Shows the latest message when a text is assigned and always writes it to the Unity log.
    /// </summary>
    public void Log(string Msg)
    {
        if (this.LogMessageText != null)
        {
            this.LogMessageText.text = Msg;
        }
        Debug.Log(Msg);
    }

    public void LogFormat(string Format, params object[] Params)
    {
        this.Log(String.Format(Format, Params));
    }

    public void Start()
    {
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        this.Input.MainCamera = FindObjectOfType<MainCamera>();
        // Detaching right after lookup records the camera's parent and rotation before any input
        // arrives.
        this.Input.DetachCamera();

        this.CanvasGroup = this.GetComponent<CanvasGroup>();
        this.GameHUDCanvasGroup = this.GameHUD.GetComponent<CanvasGroup>();

        // The panel reads sensitivity and toggles through this reference.
        this.ExtraSettingsPanel.Main = this;

        this.LogMessageText.text = string.Empty;
    }

    private void UpdateGameHUDVisibility()
    {
        this.GameHUDCanvasGroup.alpha = this._RenderGameHUD ? 1f : 0f;
        this.GameHUD.gameObject.SetActive(_RenderGameHUD);
    }

    public override void ViewDidAppear(bool animated)
    {
        // Saved before hiding so ViewWillDisappear can restore it.
        this.previousGameHUDActiveState = this.GameHUD.gameObject.activeSelf;
        // The HUD stays non-interactive while this view is shown.
        this.GameHUDCanvasGroup.interactable = false;
        this.UpdateGameHUDVisibility();
    }

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);

        // Restores full visibility and interactivity whatever RenderGameHUD was.
        this.GameHUDCanvasGroup.interactable = true;
        this.GameHUDCanvasGroup.alpha = 1f;
        this.GameHUD.gameObject.SetActive(this.previousGameHUDActiveState);

        // Keeps or resets the camera pose according to KeepTransform.
        this.Input.ReattachCamera();
    }

    public void OnBackButtonClick()
    {
        this.Back();
    }

    public void OnPictureButtonClick()
    {
    }

    public void OnUploadButtonClick()
    {
    }

    public void ToggleExtraSettings()
    {
        this.ExtraSettingsPanel.SetActive(!this.ExtraSettingsPanel.Active);
    }

    public override void Back()
    {
        // Does nothing outside a navigation controller.
        if (this.NavigationController != null)
        {
            this.NavigationController.PopViewController(true);
        }
    }
}
