/*
 * Survives scene loads and waits until player data, the social wrapper and the popup scene are
 * ready, plus one more second. If a login token is saved, it restores a Facebook login, and it
 * destroys itself when there is no token or after the login answers.
 */
using System.Collections;
using UnityEngine;

public class SocialLoginTrigger : MonoBehaviour {
	string popupSceneName = "PopupScene";
	private PlayerData PlayerData => GameController.PlayerData;
	private ParsedDataSheet DataSheet => GameController.DataSheet;

	private SocialNetworkWrapper SocialNetworkWrapper => SocialNetworkWrapper.Instance;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start() {
		while (PlayerData == null) {
			yield return null;
		}

		while (!SocialNetworkWrapper.Exists) {
			yield return null;
		}

		while (!TSSceneManager.HasSceneLoaded(popupSceneName)) {
			yield return CoroutineUtil.WaitForSeconds(0.1f);
		}

		yield return CoroutineUtil.WaitForSeconds(1);

		if (!string.IsNullOrEmpty(PlayerData.LoginToken)) {
			// should auto login
			if (SocialNetworkWrapper.IsLoggingInToNetwork(TSSocialNetwork.Facebook) == false) { 
				// Together with the check above, skips the auto login when a Facebook login is
				// already running or done.
				if (SocialNetworkWrapper.IsLoggedInToNetwork(TSSocialNetwork.Facebook) == false) {
					SocialNetworkWrapper.LoginToNetwork(TSSocialNetwork.Facebook, OnFacebookLoggedIn);
				}
			}
		} else {
			Destroy(this.gameObject);
		}
	}

	void OnFacebookLoggedIn(bool success, string response) {
		Destroy(this.gameObject);
	}
}
