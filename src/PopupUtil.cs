/// <summary>
/// Static entry points that forward popup requests, named by the string identifier constants, to
/// the scene's PopupController singleton. Each Show overload fills the controller's yes, no, cancel
/// and extra-action slots from its own callbacks and passes null for the slots it lacks. When no
/// controller instance exists, Show runs one fallback callback directly so the caller's flow
/// continues. In that case Close and CloseAll do nothing, and IsShowingAnyPopup reports false.
/// </summary>
public class PopupUtil
{
	/// <summary>
	/// Identifier strings passed through Show and Close to the controller; changing a value changes
	/// which identifier the controller receives.
	/// </summary>
	public const string POPUP_INSTALL_CORRUPT = "installIsCorruptAndroid";
	public const string POPUP_ERROR_NO_INTERNET = "error_nointernet";
	public const string POPUP_ERROR_DOWNLOADING_MATCH = "failed_download_ghost";
	public const string POPUP_ERROR_GENERIC = "error_generic";
	public const string POPUP_ERROR_LEVEL_CREATOR_NOT_FOUND = "levelcreator_levelnotfound";
	public const string POPUP_ERROR_LEVEL_CREATOR_INVALID_KEY = "levelcreator_invalidkey";
				
	public const string POPUP_VIP_SUBSCRIPTION = "PopupVIPSubscription";
	public const string POPUP_PURCHASE_DIAMONDS = "purchase_notenoughdiamonds";
	public const string POPUP_PURCHASE_GOLD = "purchase_notenoughgold";
	public const string POPUP_FACEBOOK_CONNECT_REWARD_PREVIEW = "FacebookConnectRewardPreview";
	public const string POPUP_FACEBOOK_CONNECT_REWARD_GIVE = "FacebookConnectRewardGive";
	public const string POPUP_FACEBOOK_LOGIN_SUCCES = "facebook_login_success";
	public const string POPUP_FACEBOOK_LOGIN_FAILED = "facebook_login_failed";
	public const string POPUP_REPLACE_QUEST = "PopupReplaceQuest";
	public const string POPUP_PLAY_LEVEL = "PopupPlayLevelBefore";
	public const string POPUP_SAVED_LEVEL = "PopupLevelSaved";
	public const string POPUP_RATE_LEVEL = "PopupRateLevel";
	public const string POPUP_SHARE_LEVEL_WARNING = "share_warning";

	public const string POPUP_DOWNLOADING_MATCH = "downloading_match_with_x";
	public const string POPUP_DAILYCHALLENGE_ENDED = "dailychallenge_ended";
	public const string POPUP_SKIP_TUTORIAL = "PopupSkipTutorial";
	public const string POPUP_LOADING_MATCH_LIST = "multiplayer_loading_match_list";
	public const string POPUP_LOADING_LEVEL_CREATOR = "levelcreator_downloading";
	public const string POPUP_SOCIAL_LOGIN = "social_logging_in";


	public const string POPUP_UCL_APP_UPDATE = "PopupUCLAppUpdate";
	public const string POPUP_APP_UPDATE = "PopupAppUpdate";
	
	public const string POPUP_ERROR_IAP_PURCHASE_PENDING = "iap_error_existingpurchasepending";
	public const string POPUP_ERROR_IAP_PRODUCT_UNAVAILABLE = "iap_error_productunavailable";
	public const string POPUP_ERROR_IAP_PURCHASE_UNAVAILABLE = "iap_error_purchasingunavailable";
	public const string POPUP_ERROR_IAP_SAVE_FAILED = "iap_error_savefailed";
	
	/// <summary>
	/// Single-callback form: onClose goes in the fifth controller argument, with null for the yes
	/// and no slots.
	/// </summary>
	public static void Show(string identifier, System.Action onClose = null, bool animated = true)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.ShowNewPopup(identifier, true, null, null, onClose, null);
		}
		else if (onClose != null)
		{
			// Without a controller the popup is skipped and onClose runs at once, so callers
			// waiting on it still continue.
			onClose();
		}
	}
	
	/// <summary>
	/// Yes/no form; no close or extra-action callback is forwarded.
	/// </summary>
	public static void Show(string identifier, System.Action onYes, System.Action onNo, bool animated = true)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.ShowNewPopup(identifier, true, onYes, onNo, null, null);
		}
		else if (onNo != null)
		{
			// With no controller, onNo runs immediately, treating the skipped popup as a decline;
			// onYes is never invoked on this path.
			onNo();
		}
	}
	
	/// <summary>
	/// Adds onCancel to the yes/no form; the extra-action slot stays null.
	/// </summary>
	public static void Show(string identifier, System.Action onYes, System.Action onNo, System.Action onCancel, bool animated = true)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.ShowNewPopup(identifier, true, onYes, onNo, onCancel, null);
		}
		else if (onCancel != null)
		{
			// Fallback prefers onCancel, else onNo, and at most one runs; for example Show(id,
			// yes, null, null) with no controller runs nothing.
			onCancel();
		}
		else if (onNo != null) 
		{
			onNo();
		}
	}

	/// <summary>
	/// Same as the three-callback form but also forwards onExtraAction, which the fallback never
	/// runs.
	/// </summary>
	public static void Show(string identifier, System.Action onYes, System.Action onNo, System.Action onCancel, System.Action onExtraAction, bool animated = true)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.ShowNewPopup(identifier, true, onYes, onNo, onCancel, onExtraAction);
		}
		else if (onCancel != null)
		{
			onCancel();
		}
		else if (onNo != null) 
		{
			onNo();
		}
	}	

	/// <summary>
	/// Does nothing when no controller exists.
	/// </summary>
	public static void CloseAll(bool animated)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.CloseAllPopups(animated);
		}
	}

	/// <summary>
	/// actionType defaults to Close and is forwarded unchanged; nothing happens without a
	/// controller.
	/// </summary>
	public static void Close(string identifier, bool animated = true, PopupActionType actionType = PopupActionType.Close)
	{
		if (SingleSceneSingleton<PopupController>.Instance != null)
		{
			SingleSceneSingleton<PopupController>.Instance.ClosePopup(identifier, animated, actionType);
		}
	}

	public static bool IsShowingAnyPopup
	{
		get 
		{
			// The null check short-circuits, so with no controller this returns false instead of
			// reading the missing instance.
			return SingleSceneSingleton<PopupController>.Instance != null && SingleSceneSingleton<PopupController>.Instance.IsShowingAnyPopup;
		}
	}
}
