/*
 * Abstract base for one social network session, holding its network, the player's id, name and
 * picture, and per-frame and focus hooks that do nothing by default.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public abstract class BaseSocialNetwork {
	public readonly TSSocialNetwork socialNetwork;

	public abstract string PlayerIdentifier { get;  protected set; }
	public abstract string PlayerRealName { get; protected set; }
	public abstract Texture2D PlayerPicture { get; protected set; }
	

	public BaseSocialNetwork(TSSocialNetwork network) {
		this.socialNetwork = network;
	}

	public abstract void Login(Action<BaseSocialNetwork, string> loginCallback);
	public abstract void Logout();
	
	public abstract void GetProfilePictureForPlayer(Action<bool, IGraphResult> ProfilePhotoCallback, string playerId = null);

	/// <summary>
	/// Called each frame only while the session is still logging in; Update takes over once it is
	/// active.
	/// </summary>
	public virtual void LoadingUpdate() {

	}
	
	public virtual void Update() {

	}

	public virtual void OnApplicationFocus(bool isFocused) {

	}
}
