/*
 * Runs the settings screen: it fills its controls from PlayerData when it appears and writes user
 * changes straight back into PlayerData. ViewWillAppear refreshes the control-type radio, the
 * volume sliders, the Facebook connect/invite state and the ID texts. It then subscribes to the
 * radio group and registers its back action. ViewWillDisappear undoes both, saves the player data
 * and resets the back-button flag, so EnableBackButton has to be called again before each
 * appearance. Volume handlers apply audio right away but leave saving to the disappear step,
 * whereas a control-type change saves immediately.
 */
using UnityEngine;
using TSGUI;
using TSGUI.Extensions;
using UnityEngine.UI;
using Newtonsoft.Json;
using SpilGames.Unity;
using Opencoding.Console;
using CodeStage.AntiCheat;

public sealed class SettingsViewController : TSViewController
{
    [Header("Sliders")] 
	[SerializeField] Slider sliderMusic;
    [SerializeField] Slider sliderSoundFX;

	[Header("Radio buttons")]
    [SerializeField] TSRadioButtonGroup radioGroupControls;

	[Header("Texts")]
    [SerializeField] Text textBuildVersion;
	[SerializeField] Text textUserId;
	[SerializeField] Text textDeviceId;

    [Header("GameObjects")]
    [SerializeField] GameObject objectConnectToFacebook;
    [SerializeField] GameObject objectInviteFriends;
    [SerializeField] GameObject objectBlackOverlay;

	[Header("Buttons")]
    [SerializeField] Button buttonRestorePurchases;
    [SerializeField] Button backButton;

	System.Action externalBackButtonAction;
	/// <summary>
	/// Set by EnableBackButton, read in ViewWillAppear and reset to false in ViewWillDisappear.
	/// </summary>
	bool enableBackButton;

    #region Properties
    private PlayerData PlayerData { get { return GameController.PlayerData; } }
    private ParsedDataSheet DataSheet { get { return GameController.DataSheet; } }
    public SocialNetworkWrapper SocialNetwork { get { return SocialNetworkWrapper.Instance; } }
    #endregion

    void Awake ()
    {
        // The translated text is upper-cased and a space is appended, and the result is used as
        // the format string; the version therefore fills whatever placeholder the translation
        // contains.
        string buildVersionText = TSLocalization.GetTranslation("menu_settings_buildversion_txt", true).ToUpper();
        textBuildVersion.text = string.Format(buildVersionText + ' ', UnityEngine.Application.version.ToString());
    }

	public void EnableBackButton(bool enableBackButton)
	{
		this.enableBackButton = enableBackButton;
	}

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        // Runs before the radio handler is attached, so setting the saved index cannot reach
        // OnControlsRadioButtonSelected through this subscription.
        UpdateUserValues();
        // Added on every appearance and removed in ViewWillDisappear, which keeps a single
        // subscription while the view is visible.
        radioGroupControls.OnOptionSelected += OnControlsRadioButtonSelected;

        if (externalBackButtonAction == null)
            externalBackButtonAction = OnBackButtonClick;

        PlayerStatsViewController.CurrentBackAction = externalBackButtonAction;

        bool isIosDevice = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS;
        bool isTutorialPlaying = Tutorial.IsActive || Tutorial.ShouldPlay;
        // Shown only on iOS or tvOS, and only when no tutorial is active or waiting to play.
        buttonRestorePurchases.gameObject.SetActive(isIosDevice && isTutorialPlaying == false);

        // The back button reference may be unassigned, so it is null-checked.
        if (backButton != null)
            backButton.gameObject.SetActive(enableBackButton);
    }

    public override void ViewWillDisappear(bool animated)
    {
        radioGroupControls.OnOptionSelected -= OnControlsRadioButtonSelected;

        if (PlayerStatsViewController.CurrentBackAction == externalBackButtonAction)
            PlayerStatsViewController.CurrentBackAction = null;

		// Saving on every exit also persists volume changes, since the slider handlers do not
		// save.
		GameController.Instance.SavePlayerData(false, null);

		// Hides the back button next time unless EnableBackButton(true) is called again.
		enableBackButton = false;

        // If a tutorial is running, its current step is shown again once settings closes.
        if (Tutorial.IsActive)
            Tutorial.Instance.ShowCurrentStep();

        base.ViewWillDisappear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);

        UREvents.SetCurrentScreen("Settings");
    }

    #region UI Events
    private void OnControlsRadioButtonSelected(int option)
    {
        // An option other than 0 or 1 leaves the control type unchanged but still saves.
        if (option == 0)
            PlayerData.activeControlType = PlayerControlType.Buttons;
        else if (option == 1)
            PlayerData.activeControlType = PlayerControlType.Tilt;

        GameController.Instance.SavePlayerData(false, null);
    }

    private void UpdateUserValues()
    {
      // Without player data the refresh is skipped entirely and the widgets keep their previous
      // values.
      if (PlayerData == null)
        return;

      switch (PlayerData.activeControlType)
      {
        case PlayerControlType.Buttons:
          radioGroupControls.SetSelectedIndex(0);
          break;
        case PlayerControlType.Tilt:
          radioGroupControls.SetSelectedIndex(1);
          break;
      }
      // connect with facebook
      bool isFBLoggedIn = (SocialNetwork == null)?false:SocialNetwork.IsLoggedInToNetwork(TSSocialNetwork.Facebook);
      // A Facebook session with no login token is logged out, so the screen offers Connect instead
      // of Invite.
      if (isFBLoggedIn && string.IsNullOrEmpty(PlayerData.LoginToken))
      {
        SocialNetwork.LogoutOfNetwork(TSSocialNetwork.Facebook);
        isFBLoggedIn = false;
      }
      objectConnectToFacebook.SetActive(!isFBLoggedIn);
      objectInviteFriends.SetActive(isFBLoggedIn);
      // music sfx sliders
      sliderMusic.value = PlayerData.musicVolume;
      sliderSoundFX.value = PlayerData.sfxVolume;

      // The ID texts show only when the SDK instance exists, and either text field may be
      // unassigned.
      if (SpilGames.Unity.Spil.Instance != null)
      {
        if (textUserId != null)
        {
          textUserId.text = "User ID: " + PlayerData.SpilUserId;
          textUserId.enabled = true;
        }

        if (textDeviceId != null)
        {
          textDeviceId.text = "Device ID: " + PlayerData.DeviceId;
          textDeviceId.enabled = true;
        }
      }
      else
      {
        if (textUserId != null)
        {
          textUserId.enabled = false;
        }

        if (textDeviceId != null)
        {
          textDeviceId.enabled = false;
        }
      }
    }

    void FacebookLoginResponse(bool success, string errorMessage)
    {
      // The success flag and error message are ignored; the refresh re-reads the login state
      // either way.
      UpdateUserValues();
    }

    #region TSView Events
    public void OnBackButtonClick()
    {
        NavigationController.PopViewController(true);
    }

    public void OnConnectWithFacebookButtonClick()
    {
        // With no network a popup is shown and no login is attempted.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupUtil.Show("error_nointernet", null, true);
            return;
        }
        SocialNetwork.LoginToNetwork(TSSocialNetwork.Facebook, FacebookLoginResponse);
    }

    public void OnInviteFriendsButtonClick()
    {
        Debug.LogWarning("Button Invite Friends not implemented");
    }

    public void OnRestorePurchasesButtonClick()
    {
        // The overlay blocks input until the restore callback fires, whether or not the restore
        // succeeded.
        objectBlackOverlay.SetActive(true);
        UnityIAP.Instance.RestorePurchases((success) =>
        {
            objectBlackOverlay.SetActive(false);
        });
    }

    public void OnPrivacyPolicyButtonClick()
    {
        string link = "http://www.gamepublisher.example/mobile-apps-privacy-policy/";
        Application.OpenURL(link);
    }

    public void OnTermsOfUseButtonClick()
    {
        string link = "http://www.gamepublisher.example/terms-of-use/";
        Application.OpenURL(link);
    }

	public void OnPrivacyPolicySettingsButtonClick()
	{
		SpilGames.Unity.Spil.Instance.ShowPrivacyPolicySettings();
	}

	public void OnMusicVolumeSliderValueChanged(float value)
    {
        // An unchanged value returns early, so setting a slider to its stored volume in
        // UpdateUserValues, if that raises this handler, changes nothing.
        if (PlayerData.musicVolume == value)
            return;

        PlayerData.musicVolume = value;

        PlayerAudioSettingApplier.UpdateAudioVolume();
    }

    public void OnSFXVolumeSliderValueChanged(float value)
    {
        if (PlayerData.sfxVolume == value)
            return;

        PlayerData.sfxVolume = value;

        PlayerAudioSettingApplier.UpdateAudioVolume();
    }

    public void OnCopyTextContentToClipboard(Text textfield)
    {
        // Copies the field's whole text, label prefix included, for example "User ID: " followed
        // by the ID.
        NativeMethods.CopyTextToClipboard(textfield.text);
    }
    #endregion
    #endregion
}
