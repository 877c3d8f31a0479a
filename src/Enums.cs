/*
 * Shared enums for platform, game state, pivots, packs, powerups, track parts, popups, currency,
 * HTTP methods, quests, daily challenges, scene loading, audio sub-item picking, ads and cheats,
 * plus the CheckpointObject struct. Many start with a None member at 0, so an unset field reads as
 * None. PowerupType takes its values from DataPowerupPack constants, and DailyChallengeState
 * starts at -1. Those two do not follow plain zero-based numbering.
 */
using UnityEngine;

public enum ResourceType
{
	NONE,
	SHARED,
	IP_SPECIFIC
}

public enum OperatingType
{
	Android, 
	IOS,
	Adhoc
}
public enum GameState
{
	Playing,
	Paused,
	Finished,
}


public enum PivotEnum {
		/// <summary>
		/// The grid is laid out row by row, so value is row times 3 plus column. Center is 1*3+1 =
		/// 4 and BottomRight is 8.
		/// </summary>
		TopLeft,Top,TopRight,
		Left,Center,Right,
		BottomLeft,Bottom,BottomRight
}

public enum PackType
{
	Character, Ride, CharacterRide, Other
}

/// <summary>
/// Identifier texts equal the POWERUP_ constants in RewardIdentifiers; change both together.
/// Values are tied to the DataPowerupPack type constants, so casting between the two keeps
/// matching.
/// </summary>
public enum PowerupType
{
	/// <summary>
	/// None takes 0 implicitly, because it is first and has no explicit value.
	/// </summary>
	[Identifier("None")] None,
	[Identifier("PU_Shield")] Shield = DataPowerupPack.POWERUP_TYPE_SHIELD,
	[Identifier("PU_CoinDoubler")] CoinDoubler = DataPowerupPack.POWERUP_TYPE_COINDOUBLER,
	/// <summary>
	/// The member is named Turbo, but its text is "PU_SuperTurbo", the same as
	/// RewardIdentifiers.POWERUP_TURBO.
	/// </summary>
	[Identifier("PU_SuperTurbo")] Turbo = DataPowerupPack.POWERUP_TYPE_TURBO,
	[Identifier("PU_SuperHero")] SuperHero = DataPowerupPack.POWERUP_TYPE_SUPERHERO
}

public enum FixtureType
{
	None, Support, Ornament, Pickup, TrackEnd
}

public enum KnotType
{
	None, Open, Closed, Invisible
}

public enum PopupEventType
{
	None,
	InstantBuyPopup,
	PreviewPopup
}

public enum PopupActionType {
	None,
	Close,
	Yes,
	No,
	ExtraAction1
}
public enum CurrencyType{
	None,
	Gold,
	Diamonds,
	XP
}
/// <summary>
/// NONE is 0, so an unset method is not mistaken for GET.
/// </summary>
public enum HttpRequestMethod{
	NONE,
	GET,
	POST,
	PUT,
	DELETE
}


/// <summary>
/// Values follow position from None at 0, so inserting a quest type renumbers every member after
/// it.
/// </summary>
public enum QuestType {
	None,
	RACES,
	RANK,
	STARS,
	BRONZESTARS,
	SILVERSTARS,
	GOLDSTARS,
	RECORDS,
	STUNTS,
	FRONTFLIPS,
	BACKFLIPS,
	GOLD,
	DIAMONDS,
	BUMP,
	MULTIPLIERS,
	BEACHBALL,
	RIDE,
	CHARACTER,
	WORLDLEVEL,
	TARGETLEVEL,
	LEVELS,
	DC,
	DCWIN,
	MATCHCHECKPOINTS,
	DCDISTANCE,
	CHECKPOINT,
	SIGNS,
	PLANKS,
	XP,
	AIRTIME,
	RELATIVE_LOCKED_LEVEL
}

public enum QuestDuration {
	None,
	SHORT,
	MEDIUM,
	LONG
}

public enum QuestRewardType{
	None,
	DIAMONDS,
	GOLD,
	XP
}

public enum DailyQuestGrandPrizeChestType
{ 
	None, 
	BRONZE, 
	SILVER, 
	GOLD, 
	PLATINUM 
}

public enum DailyChallengeType
{ 
	TimeChallenge,
	ScoreChallenge
}

public enum DailyChallengeState
{ 
	/// <summary>
	/// Because None is -1, NotYetStarted is 0, and an unset DailyChallengeState reads as
	/// NotYetStarted, not None.
	/// </summary>
	None = -1,
	NotYetStarted,
	LoadingRace,
	Racing,
	CompletedRace,
	CompletedAllRaces,
	CheckingForNewChallenge
}

public enum PlayerControlType
{
	Buttons,
	Tilt
}

public enum GameType
{
	Original,
	USA,
	ThrillRush
}

public enum DataSelectableType
{
	Ride,
	Character
}

public enum LevelSelectionType
{
	None,
	Normal,
	Endless,
	DailyChallenge,
	UserCreated,
	UserCreatedNoAd,
	LevelEditorCreate,
	LevelEditorEdit
}

public enum CLICK_DC_GAMEOVER
{ 
	None,
	Retry, 
	End, 
	Checkpoint 
}

/// <summary>
/// Serializable lets the struct be stored as a field in serialized data. As a struct it is copied
/// by value, so changing a copy taken from a list leaves the stored element unchanged.
/// </summary>
[System.Serializable]
public struct CheckpointObject
{
	public float timestamp;
	public string checkpointID;
}

public enum DC_SUBMITSCORE_STATUS
{ 
	None,
	Fail, 
	CheckpointFail,
	Timeout,
	Finish 
}

public enum LoadSceneShowingState { 
	Off, 
	Started,
	PopupWaitBeforeShow, 
	PopupFadingIn,
	PopupShowing, 
	PopupDoneShowing, 
	PopupFadingOut, 
	WaitAfterPopupReady,
	Done 
}

public enum AudioPickSubItemMode {
	Disabled,
	Random,
	RandomNotSameTwice,	// not same twice chance
	Sequence,
	SequenceWithRandomStart, // starts with one than select in order
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens
}

public enum AudioSubItemType {
	Clip,
	Item
}


public enum OrbitAxis {
	X,Y,Z
}

public enum InterstitialProvider
{
	None,
	AdMob,
	Chartboost
}

public enum CheatStatus
{
	DisableCheat,
	ForcedEnabled,
	ForcedDisabled
}
