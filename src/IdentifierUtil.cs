/*
 * Classifies identifier strings by their three-character prefix via StartsWithFast; null or empty
 * input never counts as a match for any kind.
 */
using StringExt;

public class IdentifierUtil
{
	public static bool IsCharacterId(string inputString)
	{
		if (string.IsNullOrEmpty(inputString))
		{
			return false;
		}
		return inputString.StartsWithFast("CH_");
	}

	public static bool IsRideId(string inputString)
	{
		if (string.IsNullOrEmpty(inputString))
		{
			return false;
		}
		return inputString.StartsWithFast("RI_");
	}

	public static bool IsPrizeWheelId(string inputString)
	{
		if (string.IsNullOrEmpty(inputString))
		{
			return false;
		}
		return inputString.StartsWithFast("PW_");
	}
}
