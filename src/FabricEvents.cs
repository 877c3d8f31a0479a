/*
 * Reports player actions as custom analytics events through Answers.LogCustom, each event carrying
 * one string parameter under a fixed key. Every method follows the same steps: clear the shared
 * static dictionary, add its single entry, then log, so the map passed on holds only that event's
 * value.
 */
using Fabric.Answers;
using System.Collections.Generic;

public static class FabricEvents
{
	const string C_PARAMETER_NAME = "name";

	const string C_PARAMETER_TYPE = "type";

	/// <summary>
	/// Reused by all methods instead of allocating per call; without the Clear, a repeated key
	/// would make Add throw and other keys would carry over.
	/// </summary>
	static Dictionary<string, object> parameters = new Dictionary<string, object>();

	public static void LogTryoutRide(string rideName)
	{
		parameters.Clear();
		parameters.Add(C_PARAMETER_NAME, rideName);
		Answers.LogCustom("TryOutRide", parameters);
	}

	public static void LogTryoutCharacter(string characterName)
	{
		parameters.Clear();
		parameters.Add(C_PARAMETER_NAME, characterName);
		Answers.LogCustom("TryOutCharacter", parameters);
	}

	public static void LogPlayerHasSelectedLockedCharacterOrRide(string selectableName)
	{
		parameters.Clear();
		parameters.Add(C_PARAMETER_NAME, selectableName);
		Answers.LogCustom("LockedContentPreview", parameters);
	}

	public static void LogStartedLevelFromMenu(GameMode gameMode)
	{
		parameters.Clear();
		// Any mode not listed keeps the "Unkown" label, and both daily modes share one label, e.g.
		// DailyScoreChallenge sends type "Daily Challenge".
		string gameModeLabel = "Unkown";
		switch (gameMode)
		{
		case GameMode.Normal:
			gameModeLabel = "Normal";
			break;
		case GameMode.Bonus:
			gameModeLabel = "Bonus";
			break;
		case GameMode.UserCreated:
			gameModeLabel = "User Created";
			break;
		case GameMode.DailyChallenge:
		case GameMode.DailyScoreChallenge:
			gameModeLabel = "Daily Challenge";
			break;
		}
		parameters.Add(C_PARAMETER_TYPE, gameModeLabel);
		Answers.LogCustom("Started Level Type From Menu", parameters);
	}

	public static void LogClickedSubscriptionPopup(string actionString)
	{
		parameters.Clear();
		parameters.Add("action", actionString);
		Answers.LogCustom("Subscription Popup Actions", parameters);
	}

    public static void LogShowVideoAdEvent(string location)
    {
        parameters.Clear();
        // The key here is "Location" with a capital L, unlike the lowercase keys used above.
        parameters.Add("Location", location);
        Answers.LogCustom("Show Video Ad", parameters);
    }

    public static void LogShowOfferWallEvent(string location)
    {
        parameters.Clear();
        parameters.Add("Location", location);
        Answers.LogCustom("Show Offer Wall", parameters);
    }

}
