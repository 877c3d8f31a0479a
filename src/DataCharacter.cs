using UnityEngine;

/// <summary>
/// Data-sheet row of a playable character: its sex, the ride it is fixed to (if any) and its starting
/// stat levels, which index the balance, boost and special upgrade sheets.
/// </summary>
[System.Serializable]
public class DataCharacter : DataSelectable
{
	public Sex sex;
	public string fixedRide = string.Empty;
	public int startingBalance = 1;
	public int startingBoost = 1;
	public int startingSpecial = 1;

	protected override string ImageFolder { get { return "GUI/Characters/"; } }

	public Sprite GetLargeImage()
	{
		return Resources.Load<Sprite>(GetLargeImagePath());
	}
}
