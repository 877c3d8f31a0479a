/*
 * Signs the local user in to Google Play Games. The attempt is skipped when one was already made,
 * both in saved player data and in this session. Otherwise a coroutine waits for the platform's
 * callback before reporting the result.
 */
using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialAuth : Singleton<SocialAuth> {
	bool localDidAttemptAuthentication = false;
	bool? authenticateRoutineResult;
	private PlayerData PlayerData => GameController.PlayerData;

	/// <summary>
	/// Falls back to the session flag when there is no player data, and in that case the setter
	/// does nothing; otherwise the setter never stores false after a session attempt.
	/// </summary>
	public bool DidAttemptAuthenticationBefore {
		get {
			// if we can't save the data then wtf to do
			if (PlayerData != null) {
				return PlayerData.didAttemptAuthentication;
			} else {
				return localDidAttemptAuthentication;
			}
		}
		set {
			if (PlayerData != null) {
				PlayerData.didAttemptAuthentication = value || localDidAttemptAuthentication;
			}
		}
	}

	public Coroutine Authenticate(bool forced, Action<bool> callback) {
		if (!forced && DidAttemptAuthenticationBefore && localDidAttemptAuthentication) {
			callback?.Invoke(Social.localUser.authenticated);
			return null;
		}

		if (Social.localUser.authenticated) {
			callback?.Invoke(Social.localUser.authenticated);
			return null;
		}

		return StartCoroutine(AuthenticateRoutine(forced, callback));
	}

	IEnumerator AuthenticateRoutine(bool forced, Action<bool> callback) {
		if (!Constants.IS_EDITOR) {
			PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
			PlayGamesPlatform.Activate();
		}

		authenticateRoutineResult = null;

		// Asks for a silent sign-in unless forced; OnAuthenticate fills the nullable result that
		// the loop below polls each frame.
		PlayGamesPlatform.Instance.Authenticate(OnAuthenticate, !forced);

		while (!this.authenticateRoutineResult.HasValue) {
			yield return null;
		}

		var isAuthenticated = this.authenticateRoutineResult.Value;
		if (!isAuthenticated) {
			Debug.LogWarning("Unable to authenticate user (Social Platform)");
		}

		callback?.Invoke(this.authenticateRoutineResult.Value);

	}

	void OnAuthenticate(bool success) {
		DidAttemptAuthenticationBefore = true;
		localDidAttemptAuthentication = true;
		
		this.authenticateRoutineResult = success;
	}
}
