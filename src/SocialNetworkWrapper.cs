/*
 * Coordinates social network sessions, keeping those still logging in apart from active ones.
 * LoginToNetwork refuses a network that is already active or logging in, creates a session, queues
 * it as loading and starts its login. OnLoginResponse then moves the session to the active list on
 * success and, after an online player data sync, invokes the caller's callback. Update drives
 * loading and active sessions each frame, and the getters read the first active session of a given
 * network.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class SocialNetworkWrapper : Singleton<SocialNetworkWrapper> {
	/// <summary>
	/// Only one pending login callback is kept; a newer LoginToNetwork call replaces it.
	/// </summary>
	Action<bool, string> loginCallback = null;

	List<BaseSocialNetwork> activeSocialNetworks = new List<BaseSocialNetwork>();
	List<BaseSocialNetwork> loadingSocialNetworks = new List<BaseSocialNetwork>();

	void Update() {
		for (int i = 0; i < loadingSocialNetworks.Count; i++) {
			loadingSocialNetworks[i].LoadingUpdate();
		}
		
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			activeSocialNetworks[i].Update();
		}
	}

	/// <summary>
	/// Only loading sessions see focus changes, which lets a login in progress react to the app
	/// losing focus.
	/// </summary>
	void OnApplicationFocus(bool isFocused) {
		for (int i = 0; i < loadingSocialNetworks.Count; i++) {
			loadingSocialNetworks[i].OnApplicationFocus(isFocused);
		}
	}
	
	public void LoginToNetwork(TSSocialNetwork network, Action<bool, string> response) {
		if (IsLoggedInToNetwork(network)) {
			Debug.LogError("Unable to login to network, because we are already logged in!");
			response.Invoke(false, "already_loggedin");
			return;
		}

		if (IsLoggingInToNetwork(network)) {
			Debug.LogError("Unable to login to network, because we are already logging in!");
			response.Invoke(false, "already_loggingin");
			return;
		}
		
		BaseSocialNetwork socialNetwork = null;
		// refrence to add/remove from platform list
		switch (network) {
			case TSSocialNetwork.Facebook:
				socialNetwork = new SocialNetworkFacebook(TSSocialNetwork.Facebook);
				break;
		}

		// Reached for any network without a case above; the caller's response is not invoked.
		if (socialNetwork == null) {
			Debug.LogError("Unsupported network login!");
			return;
		}

		this.loginCallback = response;
		
		// Added before Login so that LoadingUpdate polls the session's server request and
		// OnLoginResponse can find it to remove.
		this.loadingSocialNetworks.Add(socialNetwork);
		
		socialNetwork.Login(OnLoginResponse);
		PopupUtil.Show("social_logging_in");
	}

	public void LogoutOfAllNetworks() {
		for (int i = 0; i < loadingSocialNetworks.Count; i++) {
			loadingSocialNetworks[i].Logout();
		}
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			activeSocialNetworks[i].Logout();
		}
		loadingSocialNetworks.Clear();
		activeSocialNetworks.Clear();
	}

	/// <summary>
	/// Returns early unless the network is active; matching sessions are logged out, which for
	/// Facebook clears the saved login token, and then removed.
	/// </summary>
	public void LogoutOfNetwork(TSSocialNetwork network) {
		if (IsLoggedInToNetwork(network) == false) {
			return;
		}

		for (int i = 0; i < loadingSocialNetworks.Count; i++) {
			if (loadingSocialNetworks[i].socialNetwork == network) {
				loadingSocialNetworks[i].Logout();
				loadingSocialNetworks.RemoveAt(i);
			}
		}
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				activeSocialNetworks[i].Logout();
				activeSocialNetworks.RemoveAt(i);
			}
		}
	}
	void OnLoginResponse(BaseSocialNetwork socialNetwork, string response) {
		// An empty or null response means success; user_cancelled fails without the failure popup.
		var success = string.IsNullOrEmpty(response);

		if (!success && response != "user_cancelled") {
			PopupUtil.Show("facebook_login_failed");
		}
		
		PopupUtil.Close("social_logging_in");

		loadingSocialNetworks.Remove(socialNetwork);

		if (success) {
			activeSocialNetworks.Add(socialNetwork);

			// The callback waits for the sync but is given the login result, whatever the sync
			// reports.
			DataManager.Instance.SyncOnlinePlayerData(syncSuccess => {
				loginCallback?.Invoke(success, response);
			});
		} else {
			loginCallback?.Invoke(success, response);
		}
	}

	/// <summary>
	/// Returns an empty string when no active session matches.
	/// </summary>
	public string GetIdentifierFromNetwork(TSSocialNetwork network) {
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				return activeSocialNetworks[i].PlayerIdentifier;
			}
		}
		return string.Empty;
	}
	public string GetNameFromNetwork(TSSocialNetwork network) {
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				return activeSocialNetworks[i].PlayerRealName;
			}
		}
		return string.Empty;
	}
	
	public Texture2D GetProfilePictureFromNetwork(TSSocialNetwork network) {
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				return activeSocialNetworks[i].PlayerPicture;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Does nothing when no active session of that network exists.
	/// </summary>
	public void GetProfilePictureForPlayerFromNetwork(TSSocialNetwork network, Action<bool, IGraphResult> callback,string playerId) {
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				activeSocialNetworks[i].GetProfilePictureForPlayer(callback, playerId);
				break;
			}
		}
	}

	public bool IsLoggedInToNetwork(TSSocialNetwork network) {
		for (int i = 0; i < activeSocialNetworks.Count; i++) {
			if (activeSocialNetworks[i].socialNetwork == network) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Keeps LoginToNetwork from starting a second session for a network that is already logging
	/// in.
	/// </summary>
	public bool IsLoggingInToNetwork(TSSocialNetwork network) {
		for (int i = 0; i < loadingSocialNetworks.Count; i++) {
			if (loadingSocialNetworks[i].socialNetwork == network) {
				return true;
			}
		}
		return false;
	}
}
