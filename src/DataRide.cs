using UnityEngine;

/// <summary>
/// Data-sheet row of a ride: the character it is fixed to (if any), a character icon shown instead of
/// the ride, and its starting stat levels, which index the acceleration, speed and strength sheets.
/// </summary>
[System.Serializable]
public class DataRide : DataSelectable
{
	public string fixedCharacter = string.Empty;
	public string characterIconOverride = string.Empty;
	public int startingAcceleration = 1;
	public int startingSpeed = 1;
	public int startingStrength = 1;

	protected override string ImageFolder { get { return "GUI/Rides/"; } }

	public Sprite GetLargeImage()
	{
		return Resources.Load<Sprite>(GetLargeImagePath());
	}
}
