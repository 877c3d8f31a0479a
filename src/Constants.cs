/// <summary>
/// Holds the program's fixed values in one static-style class that is never instantiated: build
/// switches for game variant, platform and daily-challenge mode, scene names, resource paths, and
/// the string keys under which datasheet settings, remote settings, audio, effects and store
/// categories are looked up. Most members are const, and their values are copied into calling code
/// when it is compiled. The static readonly and plain static fields are set once, when the class is
/// first initialized, and are read at run time. Two properties compute a value on every read: the
/// level-editor bounds and the superhero character identifier, which follows the player's current
/// sex selection. Two string arrays name the scenes that belong to the menu and to the game.
/// </summary>
public class Constants {
    public const int C_FIXED_CHARACTER_WIDTH = 256;

    /// <summary>
    /// This is static readonly rather than const, so it is read from this class at run time.
    /// Callers therefore pick up a changed value when this class is rebuilt, without themselves
    /// being recompiled.
    /// </summary>
    public static readonly bool IS_EDITOR = false;
    /// <summary>
    /// These enum values are fixed for the whole build. Switching the game variant, target platform
    /// or daily-challenge mode means editing these lines.
    /// </summary>
    public static readonly GameType GAME_TYPE = GameType.ThrillRush;
    public static readonly OperatingType OPERATING_TYPE = OperatingType.Android;
    public static readonly DailyChallengeType DAILYCHALLENGE_TYPE = DailyChallengeType.TimeChallenge;

    // Analytics.
    public const string C_ANALYTICS_PARAMETER_SPILUSERID = "spil_user_id";

    /// <summary>
    /// The application identifier is read from Unity when the class's static fields are first
    /// initialized. It is an ordinary writable static field, not a const, so it reflects whatever
    /// identifier the running build reports.
    /// </summary>
    public static string C_APPID_ANDROID = UnityEngine.Application.identifier;
    /// <summary>
    /// The store app identifiers are plain static strings, so any code can reassign them at run
    /// time, unlike the const keys in this class.
    /// </summary>
    public static string C_APPID_IOS_ORIGINAL = "1139172614";
    public static string C_APPID_IOS_USA = "1410177131";
    public static string C_APPID_IOS_THRILLRUSH = "";

    public const int C_LEVELEDITOR_MAXPIECES = 100;
    /// <summary>
    /// Every read builds a new Rect from its minimum and maximum corners: x from -100 to 900 and y
    /// from 0 to 300. That gives a width of 1000 and a height of 300, with the left edge 100 units
    /// below zero.
    /// </summary>
    public static UnityEngine.Rect C_LEVELEDITOR_BOUNDS {
        get {
            return UnityEngine.Rect.MinMaxRect(-100, 0, 900, 300);
        }
    }

    /// <summary>
    /// The expression 60 * 60 is folded to 3600 at compile time and stored as a float, so no cast
    /// is needed when it is compared with float times.
    /// </summary>
    public const float C_MAX_FASTESTTIME_FOR_UNLOCK      = 60 * 60;
    public const int C_MAX_TIMEOUT_WEBREQUESTS           = 10;
    /// <summary>
    /// Unlike the key strings further down, these are numeric limits and thresholds used directly
    /// as values.
    /// </summary>
    public const int C_TotalStatCount                    = 20;
    public const float C_DAILYQUEST_AIRBORNE_THRESHOLD_IN_SECONDS = 0.6f;
    public const float C_DAILYQUEST_AIRBORNE_THRESHOLD_DISTANCE = 2f;

    // Sexes.
    public const string C_IDENTIFIER_MALE = "male";
    public const string C_IDENTIFIER_FEMALE = "female";

    // Paths.
    public const string STARTPIECE_PATH = "Track Data/Pieces/Start";

    // Scene names.
    public const string C_SCENE_LAUNCHSCENE                = "LaunchScene";
    public const string C_SCENE_MAINMENU                   = "MainMenu";
    public const string C_SCENE_LEVELSELECTION             = "Level_selection";
    public const string C_SCENE_LEVELSELECTION_WORLD_1     = "Level_selection_world1";
    public const string C_SCENE_LEVELSELECTION_WORLD_2     = "Level_selection_world2";
    public const string C_SCENE_LEVELSELECTION_WORLD_3     = "Level_selection_world3";
    public const string C_SCENE_EDITOR                     = "LevelEditor";
    public const string C_SCENE_EDITOR_TEST                = "EditorTest";
    public const string C_SCENE_GAMETEST                   = "GameTest";
    public const string C_SCENE_GAMEENDLESS                = "GameEndless";
    public const string C_SCENE_GAMEUSERCREATED            = "GameUserCreated";
    public const string C_SCENE_TUTORIAL                   = "Tutorial";
    public const string C_SCENE_CHARACTERRIDEINMENU        = "CharacterRideInMenu";
    public const string C_SCENE_DEBUGSCENE                 = "DebugScene";

    //
    // Scenes are loaded/unloaded based on menu or game.
    //
    public static readonly string[] MENU_SCENE_UNLOADS = new string[] {
        C_SCENE_MAINMENU,
        "GUI",
        "PopupScene",
        C_SCENE_CHARACTERRIDEINMENU,
        C_SCENE_LEVELSELECTION,
        C_SCENE_LEVELSELECTION_WORLD_1,
        C_SCENE_LEVELSELECTION_WORLD_2,
        C_SCENE_LEVELSELECTION_WORLD_3
    };

    /// <summary>
    /// The readonly modifier only keeps this field pointing at the same array; individual elements
    /// can still be assigned. Scenes without a named constant here, such as the backgrounds, the
    /// low-end backgrounds and the in-game GUI variants, are written as literals, so renaming one
    /// of those scenes means editing its literal here. "PopupScene" appears in both this list and
    /// the menu list.
    /// </summary>
    public static readonly string[] GAME_SCENE_UNLOADS = new string[] {
        C_SCENE_EDITOR,
        C_SCENE_GAMETEST,
        C_SCENE_GAMEENDLESS,
        C_SCENE_GAMEUSERCREATED,
        "PopupScene",
        "GameBackground_World_1",
        "GameBackground_World_2",
        "GameBackground_World_3",
        "GameBackground_World_1_lowend",
        "GameBackground_World_2_lowend",
        "GameBackground_World_3_lowend",
        "IngameGUI_Multiplayer",
        "IngameGUI_Normal",
        "IngameGUI_UserCreated",
        "IngameGUI_Observer",
        "IngameGUI_DailyChallenge"
    };

    // Paths.
    public const string C_PATH_PLAYER_CHARACTERS           = "Player/Characters/";
    /// <summary>
    /// Both paths end in a slash, so a character or ride identifier can be appended directly to
    /// form a resource path.
    /// </summary>
    public const string C_PATH_PLAYER_RIDES                = "Player/Rides/";

    // DataSheets keys.
    public const string C_DATASHEET_INITIAL                = "datasheet_initial";
    /// <summary>
    /// Each of these constants is only the name of a setting. The value itself comes from whatever
    /// store is queried with this text, so editing a string changes which setting is read, while
    /// renaming the constant does not.
    /// </summary>
    public const string C_DATASHEET_INITIAL_VERSION        = "raw_SavedDataSheetVersion";
    public const string C_FORCE_CONTINUE_BUTTON_TO_LOAD_NEXT_LEVEL = "force_continue_button_to_load_next_level";
    public const string C_SHOW_RIDE_SELECTION_AFTER_LEVELS = "show_ride_selection_after_levels";
    /// <summary>
    /// The constant's name and its key text differ here. Lookups use the text,
    /// "show_forced_recommended_ride_or_character_after_levels", not the constant name.
    /// </summary>
    public const string C_SHOW_CHAR_OR_RIDE_TRYOUT_AFTER_X_LEVELS = "show_forced_recommended_ride_or_character_after_levels";
    public const string C_FORCED_RECOMMENDED_CHAR_OR_RIDE_MALE = "forced_recommended_ride_or_character_male";
    public const string C_FORCED_RECOMMENDED_CHAR_OR_RIDE_FEMALE = "forced_recommended_ride_or_character_female";
    public const string C_FORCED_TRYOUT_POPUP_FOR_FREE = "forced_recommended_tryout_for_free";
    public const string C_END_TUTORIAL_AFTER_STEP          = "end_tutorial_after_step";
	public const string C_DIAMONDS_LIMITED_OFFER_KEY       = "limited_offer_diamonds";
	public const string C_PACK_LIMITED_OFFER_KEY_1         = "limited_offer_pack_1";
	public const string C_LIMITED_TIME_OFFER_IS_OVER_GIRLS = "limited_time_is_over_girl_pack_id";
	public const string C_LIMITED_TIME_OFFER_IS_OVER_BOYS  = "limited_time_is_over_boy_pack_id";
    public const string C_WORLDMAP_PACK_IDENTIFIER_BOYS = "worldmap_boys_pack_id";
    public const string C_WORLDMAP_PACK_IDENTIFIER_GIRLS = "worldmap_girls_pack_id";
    public const string C_PACKPREVIEW_ORDER_BY_ID          = "packpreview_order_by_id";
    public const string C_POPUPS_UNLOCK_ON_LEVEL_COMPLETE  = "popups_unlock_on_level_complete";
    public const string C_SINGLE_STUNTS_REWARD             = "single_stunt_reward";
    public const string C_DAILYCHALLENGE_RETRY_FOR_FREE    = "dailychallenge_retry_for_free";

	// Ghost settings.
    public const string C_GHOST_OVERRIDE_ENABLED           = "ghost_override_charride_enabled";
    /// <summary>
    /// These key strings keep their "ghost_override" prefix, while the enabling switch above uses a
    /// different suffix ("_charride_enabled"). Each key must match its stored name exactly.
    /// </summary>
    public const string C_GHOST_OVERRIDE_CHARACTERS        = "ghost_override_characters";
    public const string C_GHOST_OVERRIDE_RIDES             = "ghost_override_rides";

	// Special cooldown keys.
	public const string C_COOLDOWN_WORLDMAP_PACK_TEASE     = "worldmap_pack_tease";

	// Level finished settings keys.
	public const string C_POWERUPS_ACTIVATE_RANDOM_REWARDING_FEATURE = "powerups_activate_random_rewarding_video";
	public const string C_SHOW_AD_WHEN_RETURNING_TO_MAIN_MENU        = "show_ad_when_returning_to_menu";
    public const string C_SHOW_AD_AFTER_GAME_RESULTS                 = "show_ad_after_game_results";
    /// <summary>
    /// These keys name stored identifiers of a character and a ride, not the identifiers
    /// themselves.
    /// </summary>
    public const string C_FALLBACK_CHARACTER_ID                      = "fallback_character_identifier";
    public const string C_FALLBACK_RIDE_ID                           = "fallback_ride_identifier";
    public const string C_SHOW_VIP                                   = "show_vip_button";

	// Forced Recommended Character setting keys.
	public const string C_SETTING_PACKPREVIOUS_PRIORITIZE            = "all_pack_preview_id_priority";

	// No Diamonds view settings.
	public const string C_SETTING_NO_DIAMONDS_PACK_SHOWN_ID              = "no_diamonds_pack_shown_id";
	public const string C_SETTING_NO_DIAMONDS_SHOW_PURCHASE_DIAMONDS     = "no_diamonds_show_purchase_diamonds";


    // Reward ads per level card.
	public const string PROMO_ORDER_PER_LEVEL                            = "promotypes_order_per_level";

    //Rewarded ad card cross promo
	public const string PROMO_ORDER_REWARDED_ADS                         = "promotypes_rewarded_ads_order";
    /// <summary>
    /// The constants in this group do not all share the C_ prefix. Their key strings are
    /// independent of that naming and must be matched exactly.
    /// </summary>
    public const string C_SETTING_SHOW_CROSS_PROMO_ADS                   = "show_cross_promo_ads";
    public const string CROSS_PROMO_VIDEO_COUTNDOWN                      = "crosspromo_video_countdown";

    // Tryout popup settings.
    public const string C_TRYOUT_DIAMONDS_COST                           = "tryoutpopup_diamonds_cost";
    public const string C_TRYOUT_DIAMONDS_COST_ADS_NO_INTERNET           = "tryoutpopup_diamonds_cost_no_internet";

    // Restart popup settings.
    public const string C_RESTART_FROM_CHECKPOINT_DIAMONDS_COST          = "restart_from_checkpoint_diamonds_cost";
    /// <summary>
    /// The restart keys count two different things, full restarts and restarts from a checkpoint,
    /// each held under its own key.
    /// </summary>
    public const string C_FREE_FULL_RESTARTS_PER_RACE                    = "free_full_restarts_per_race";
    public const string C_FREE_RESTARTS_FROM_CHECKPOINT_PER_RACE         = "free_restarts_from_checkpoint_per_race";
    public const string SUPERHERO_POWERUP_FREE_TRIALS = "superhero_free_trials";
    public const string VIP_LEVEL_UNLOCKS = "vip_level_unlocks";
    public const string AMOUNT_OF_TRIES_BEFORE_SKIP_CHECKPOINT = "amount_of_tries_before_skip_checkpoint";
    
    // Dailychallenge settings.
    public const string C_MAX_TIME_IN_SECONDS_DAILYCHALLENGE             = "dailychallenge_max_time_in_seconds";

    // Dailyscore settings.
    public const string SCORE_FIRST_DAILYSCORE = "winscoretrialbonus";
    /// <summary>
    /// This key's text, "score_per_airtime_second", has no daily prefix, even though it sits under
    /// the daily score group.
    /// </summary>
    public const string C_SCORE_AIRTIME_SECOND  = "score_per_airtime_second";

    // Score milestone settings.
    public const string C_ENDLESS_MILESTONE_REWARD                       = "endless_milestone_reward";
    /// <summary>
    /// The stunt keys live next to the milestone reward key, and each one is looked up by its own
    /// exact text.
    /// </summary>
    public const string C_STUNT_FRONT_360                                = "stunt_front360";
    public const string C_STUNT_BACK_360                                 = "stunt_back360";

    // Character offer diamond price settings.
    public const string C_CHARACTER_OFFER_DIAMOND_PRICE_PERCENTAGE       = "character_offer_diamonds_percentage";

    // Ride offer diamond price settings.
    public const string C_RIDE_OFFER_DIAMOND_PRICE_PERCENTAGE            = "ride_offer_diamonds_percentage";

    // Selection screen watch ad for diamonds settings
    public const string C_AD_WATCH_FOR_DIAMONDS_SELECTIONSCREEN          = "ad_watchToEarn_Selection";

    // Dailychallenge settings.
    public const string C_DAILYCHALLENGE_RESET_IN_HOURS                  = "dailychallenge_server_reset_after_hours";

    /// <summary>
    /// Banners and interstitials each have their own switch key, so one can be read without the
    /// other.
    /// </summary>
    public const string C_ADS_BANNER_ENABLED                             = "ads_banner_enabled";
    public const string C_ADS_INTERSTITIAL_ENABLED                       = "ads_interstitial_enabled";

	// Superprize settings.
	public const string C_SETTING_SUPERPRIZE_ENABLED = "super_prize_enabled";
	public const string C_SETTING_SUPERPRIZE_TARGET_SECONDS = "super_prize_target_seconds";
	/// <summary>
	/// Unlike its neighbours, this is a number used directly rather than a key to look up: a
	/// cooldown of 10 seconds, going by its name.
	/// </summary>
	public const int C_SUPERPRIZE_SAVE_COOLDOWN_SECONDS = 10;
    public const string C_SETTING_GAMES_BETWEEN_VIP_POPUP = "games_between_vip_popup";

    public const string C_DAILYQUEST_ENABLED = "dailyquest_enabled";

#region DAILYQUEST_SETTINGS
    /// <summary>
    /// In these five daily-quest keys the constant names carry a C_DQ_QUEST prefix that the key
    /// strings themselves do not use.
    /// </summary>
    public const string C_DQ_QUEST_COOLDOWN_IN_DAYS = "quest_cooldown_in_days";
    public const string C_DQ_QUEST_MAX_QUESTTYPES = "max_questtypes_amount";
    public const string C_DQ_QUEST_AMOUNT_REPLACED_PER_DAY = "amount_of_quests_replaced_per_day";
    public const string C_DQ_QUEST_AMOUNT_OF_CLUES_REQUIRED = "amount_of_clues_required_for_grand_prize";
    public const string C_DQ_QUEST_MAX_AMOUNT_CLUES_PER_DAY = "max_amount_of_clues_per_day";
#endregion

#region SUPERHERO_EVENT
    /// <summary>
    /// These are concrete asset identifiers compared against content IDs, not setting keys. Their
    /// "CH_" and "RI_" prefixes distinguish character entries from ride entries.
    /// </summary>
    public const string SUPERHERO_BOY_IDENTIFIER = "CH_SuperheroMan_Skin01";
    public const string SUPERHERO_BOY_RIDE_IDENTIFIER = "RI_SuperheroMan_Skin01";
    public const string SUPERHERO_GIRL_IDENTIFIER = "CH_SuperheroGirl_Skin01";

    /// <summary>
    /// The selection is read from GameController.PlayerData on every access, so the result follows
    /// the player's current choice. That player data and its skin selections must already exist
    /// when this is read. Only Sex.Male returns the boy identifier; every other value returns the
    /// girl identifier.
    /// </summary>
    public static string SUPERHERO_CH_SEX {
        get {
            if (GameController.PlayerData.CharacterSkinSelections.GetSelectedSex() == Sex.Male) {
                return SUPERHERO_BOY_IDENTIFIER;
            } else {
                return SUPERHERO_GIRL_IDENTIFIER;
            }
        }
    }
    #endregion
    public const string RIDE_OPAQUE_HQ = "Uphill Rush/Opaque HQ";

    // Audio.
    public const string C_AUDIO_LEVEL_COMPLETE             = "sfx_game_levelcompleted";
    /// <summary>
    /// The sound effect key uses an "sfx_" prefix and the music key a "music_" prefix. Both must
    /// match the audio entry names exactly, including case.
    /// </summary>
    public const string C_AUDIO_MUSIC_LEVEL_COMPLETE       = "music_LevelComplete";

    /// <summary>
    /// The item category strings are lowercase, and any comparison with them is case sensitive
    /// unless a caller chooses otherwise.
    /// </summary>
    public const string C_ITEM_CATEGORY_GOLD               = "gold";
    public const string C_ITEM_CATEGORY_DIAMONDS           = "diamonds";
    public const string C_ITEM_CATEGORY_PACK               = "pack";

	// Selection screen cell types
	public const string CELL_TYPE_DEFAULT                  = "default";
	public const string CELL_TYPE_OFFERWALL                = "offerwall";
    public const string CELL_TYPE_VIP                      = "vip";
    public const string CELL_TYPE_PACK                     = "pack";

    // VFX.
    public const string C_PICKUP_DIAMOND                   = "pickup_diamond";

    // Destructable.
    public const string C_DEST_BOY                         = "des_boy";
    /// <summary>
    /// Each destructible key pairs a "des_" prefix with the object it names.
    /// </summary>
    public const string C_DEST_GIRL                        = "des_girl";
    public const string C_DEST_BEACHBALL                   = "des_beachball";
    public const string C_DEST_SIGN                        = "des_sign";
    public const string C_DEST_PLANKS                      = "des_planks";

    // Remote settings keys.
    public const string C_DISABLEPOPUPS_REMOTESETTINGS_KEY = "DisablePackPopupsWhenComingBackToMenu";
    /// <summary>
    /// The remote settings keys use PascalCase, unlike the lowercase, underscore-separated keys
    /// above. Each must be spelled exactly as it is stored remotely.
    /// </summary>
    public const string C_DISABLEFREERIDENOTIFICATION_REMOTESETTINGS_KEY = "DisableFreeRideNotification";
    public const string C_DATASHEET_REMOTESETTINGS_KEY     = "DatasheetIdentifier";
    public const string C_NR_OF_RACES_AFTER_ADS_ENABLED_REMOTESETTINGS_KEY = "NumberOfRacesUntilAdsAreEnabled";
    public const string C_IAP_PLAYERS_ARE_ABLE_TO_SEE_REWARD_ADS_REMOTESETTINGS_KEY = "IAPPlayersAreAbleToSeeRewardAds";
    public const string C_HOURS_UNTIL_CLAIM_YOUR_REWARD_NOTIFICATION_TRIGGERS_REMOTESETTINGS_KEY = "HoursUntilDailyQuestClaimYourRewardNotificationTriggers";

    // Condition types.
    public const string C_CONDITION_WORLD1                 = "WORLD_1";
    /// <summary>
    /// The condition identifiers are uppercase with an underscore before the world number. The
    /// values run from WORLD_1 to WORLD_3, matching the three level-selection world scenes.
    /// </summary>
    public const string C_CONDITION_WORLD2                 = "WORLD_2";
    public const string C_CONDITION_WORLD3                 = "WORLD_3";

	// Language keys.
	public const string LANGUAGE_GERMAN                    = "de";
	/// <summary>
	/// German is given as a bare language code, while this entry adds a region after an underscore
	/// ("hi" for the language, "IN" for the region). Any comparison against these codes must
	/// therefore expect both forms.
	/// </summary>
	public const string LANGUAGE_INDIA                     = "hi_IN";
}
