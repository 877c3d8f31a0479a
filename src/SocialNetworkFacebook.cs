/*
 * Runs a Facebook login and trades the SDK access token for a game server login token. Login
 * either calls the SDK at once or, while the SDK is still initializing, sets a flag that
 * InitCallback acts on. AuthCallback then posts the token to the server, and LoadingUpdate polls
 * that request until OnLoginRequestFinished stores the token, grants a first-connection reward and
 * raises the callback. Once the SDK reports a login, Update fetches the player's id, short name
 * and own picture.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;

public sealed class SocialNetworkFacebook : BaseSocialNetwork {
	public SocialNetworkFacebook(TSSocialNetwork network) : base(network) {
		isFBLoggingIn = false;
	
		if (!FB.IsInitialized) {
			FB.Init(InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp();
		}
	}

	public override string PlayerIdentifier { get; protected set; }
	public override string PlayerRealName { get; protected set; }
	public override Texture2D PlayerPicture { get; protected set; }


	/// <summary>
	/// Held only until RaiseLoginCallback, which clears it so each login answers once.
	/// </summary>
	Action<BaseSocialNetwork, string> loginCallback = null;

	bool didCallLogin;
	/// <summary>
	/// True while an SDK login call is pending; focus loss during that time is not treated as a
	/// cancel.
	/// </summary>
	bool isFBLoggingIn;
	bool hasSentIdRequest;
	bool hasSentProfilePictureRequest;
	WebRequest<LoginResponse> activeLoginRequest;

	// used to grab all permissions this user has 
	//  but can still fail if any of these permissions didn't exist on the app
	readonly List<string> facebookLoginOptions = new List<string>() {
		"public_profile",
	};

	public override void Login(Action<BaseSocialNetwork, string> loginCallback) {
		this.loginCallback = loginCallback;
		isFBLoggingIn = false;

		if (!FB.IsInitialized) {
			// The SDK is not ready yet, so InitCallback performs the login when initialization
			// finishes.
			didCallLogin = true;
		} else {
			isFBLoggingIn = true;
			FB.LogInWithReadPermissions(facebookLoginOptions, AuthCallback);
		}
	}

	public override void Logout() {
		GameController.PlayerData.SetLoginToken(string.Empty);
	}

	[Serializable]
	public class LoginResponse {
		public int Id;
		public string FacebookId;
		public string Name;
		public string LoginToken;
		public bool IsNewConnection;
	}

	void InitCallback() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
			if (didCallLogin) {
				didCallLogin = false;

				// Without a saved server token a fresh SDK login runs. With one, the editor
				// reports success at once, and a device reuses the current SDK token if it is
				// still logged in.
				if (string.IsNullOrEmpty(GameController.PlayerData.LoginToken)) {
					isFBLoggingIn = true;
					FB.LogInWithReadPermissions(facebookLoginOptions, AuthCallback);
				} else {
					if (Application.isEditor) {
						RaiseLoginCallback(null);
					} else {
						if (FB.IsLoggedIn == false) { 
							isFBLoggingIn = true;
							FB.LogInWithReadPermissions(facebookLoginOptions, AuthCallback);
						} else {
							facebookAccessTokenData = AccessToken.CurrentAccessToken;
							if (GameController.debugMessagesActive) {
								Debug.Log(facebookAccessTokenData);
							}

							RaiseLoginCallback(null);
						}
					}
				}
			}

		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	void RaiseLoginCallback(string errorMsg) {
		Debug.Log("RaiseLoginCallback error = " + errorMsg);
		activeLoginRequest = null;

		isFBLoggingIn = false;

		loginCallback?.Invoke(this, errorMsg);
		loginCallback = null;
	}

	private AccessToken facebookAccessTokenData;
	
	void OnHideUnity(bool isUnityShown) {
		Debug.LogError("FB called OnHideUnity: " + isUnityShown);
	}

	void AuthCallback(ILoginResult result) {
		isFBLoggingIn = false;
		// Only a logged-in, errorless, uncancelled result proceeds; a result with no error that
		// fails otherwise is also reported as user_cancelled.
		if (FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
			facebookAccessTokenData = AccessToken.CurrentAccessToken;

			if (GameController.debugMessagesActive) {
				Debug.Log(facebookAccessTokenData.UserId);
				foreach (string perm in facebookAccessTokenData.Permissions) {
					Debug.Log(perm);
				}
			}

			LoginToServer();
		} else if (string.IsNullOrEmpty(result.Error) || result.Cancelled) {
			RaiseLoginCallback("user_cancelled");
		} else {
			Debug.Log("User login failed! Error = " + result.Error);
			
			RaiseLoginCallback(result.Error);
		}
	}

	void LoginToServer() {
		var request = new LoginRequest() {
			access_token = facebookAccessTokenData.TokenString
		};
		// Not awaited here: LoadingUpdate polls it each frame while this session sits in the
		// wrapper's loading list.
		activeLoginRequest = new WebRequest<LoginResponse>("login", HttpRequestMethod.POST, request);
	}

	public override void LoadingUpdate() {
		base.LoadingUpdate();
		if (activeLoginRequest != null) {
			if (activeLoginRequest.IsDone()) {
				OnLoginRequestFinished();
			}
		}
	}

	public override void Update() {
		if (FB.IsLoggedIn) {
			// The request flags are reset in each callback, so a lookup that leaves the value
			// unset is sent again on a later frame.
			if (string.IsNullOrEmpty(this.PlayerIdentifier) && hasSentIdRequest == false) {
				GetFacebookOwnIdAndName();
			}
			if (this.PlayerPicture == null && hasSentProfilePictureRequest == false) {
				GetOwnFacebookProfilePicture();
			}
		}
	}

	void OnLoginRequestFinished() {
		var response = activeLoginRequest.GetResponse();

		if (string.IsNullOrEmpty(response.Error) && response.content != null) {
			GameController.PlayerData.SetLoginToken(response.content.LoginToken);

			if (response.content.IsNewConnection) {
				// The reward location is Menu when the active scene is MainMenu and Ingame
				// otherwise.
				bool wasInMenu = TSSceneManager.IsActiveScene("MainMenu");
	            var location = wasInMenu == false ? "Ingame" : "Menu";
				var rewardData = GameController.DataSheet.Rewards.GetById("facebook_connected").rewardData;
				SingleSceneSingleton<RewardManager>.Instance.Reward(RewardSource.FacebookConnect, rewardData, location);

				PopupUtil.Show("FacebookConnectRewardGive");
			} else {
				PopupUtil.Show("facebook_login_success");
			}
			RaiseLoginCallback(null);
		} else {
			// A rejected SDK token clears the saved token and restarts the SDK login, keeping the
			// callback pending.
			if (response.Error == "invalid_access_token") {
				GameController.PlayerData.SetLoginToken(null);
				isFBLoggingIn = true;
				FB.LogInWithReadPermissions(facebookLoginOptions, AuthCallback);
			} else {
				RaiseLoginCallback(response.Error);
			}
		}

		// Cleared last so that LoadingUpdate does not process the same finished request again.
		this.activeLoginRequest = null;
	}

	public override void OnApplicationFocus(bool isFocused) {
		// Losing focus while the server request is active and no SDK login is pending ends the
		// login as user_cancelled.
		if (isFocused == false && isFBLoggingIn == false) {
			if (this.activeLoginRequest != null) {
				RaiseLoginCallback("user_cancelled");
			}
		}
	}
	
	public override void GetProfilePictureForPlayer(Action<bool, IGraphResult> ProfilePhotoCallback, string playerId) {
		if (string.IsNullOrEmpty(playerId)) {
			Debug.LogError("No playerid set!");
			return;
		}

		FBAPIUtil.GetProfilePictureForFacebookId(playerId, ProfilePhotoCallback);
	}

	void GetOwnFacebookProfilePicture() {
		hasSentProfilePictureRequest = true;

		// The Graph API path me stands for the logged-in user, so this fetches the player's own
		// picture.
		FBAPIUtil.GetProfilePictureForFacebookId("me", (success, result) => {
			if (success && string.IsNullOrEmpty(result.Error) && result.Texture != null) {
				PlayerPicture = result.Texture;
			}
			hasSentProfilePictureRequest = false;
		});
	}
	
	void GetFacebookOwnIdAndName() {
		hasSentIdRequest = true;

		FB.API("/me?fields=id,first_name,last_name", HttpMethod.GET, result => {
			if (FBAPIUtil.IsValidResult(result)) {
				var firstname = string.Empty;
				var id = string.Empty;
				var lastName = string.Empty;
				if (result.ResultDictionary.TryGetValue("first_name", out firstname)) {
					PlayerRealName += firstname;
				}

				if (result.ResultDictionary.TryGetValue("last_name", out lastName) && lastName.Length > 0) {
					// Keeps only the last name's initial; for example, Ana and Lopez give "Ana
					// L.".
					PlayerRealName = $"{PlayerRealName} {lastName[0]}.";
				}

				if (result.ResultDictionary.TryGetValue("id", out id)) {
					PlayerIdentifier = id;
				}
			}
			hasSentIdRequest = false;
		});
	}
}
