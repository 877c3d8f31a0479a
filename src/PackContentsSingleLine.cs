/*
 * Lays out a pack's character and ride prizes as icons in one row, sizing each icon's preferred
 * width from the row's height, which is read once before the loop. Icons from the previous pack
 * are destroyed before new ones are spawned, and a null pack leaves the row empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackContentsSingleLine : DataDrivenUI<DataIAPPack>
{
	[SerializeField]
	private RideDisplay rideDisplayPrefab;

	[SerializeField]
	private CharacterDisplay characterDisplayPrefab;

	[SerializeField]
	private RectTransform displayContainer;

	/// <summary>
	/// Tracks spawned icons so they can be destroyed on the next pack change.
	/// </summary>
	private List<GameObject> displayInstances;

	private ParsedDataSheet DataSheet
	{
		get { return GameController.DataSheet; }
	}

	// ------------------------------------------------------------------------
	// Unity methods

	private void Awake()
	{
		displayInstances = new List<GameObject>();
	}

	// ------------------------------------------------------------------------
	// Callbacks

	protected override void OnValueChanged_Data(DataIAPPack oldValue, DataIAPPack newValue)
	{
		if (oldValue != null)
		{
			foreach (var displayInstance in displayInstances)
			{
				Destroy(displayInstance);
			}
			displayInstances.Clear();
		}

		if (newValue != null)
		{
			var rewards = DataSheet.Rewards.GetById(newValue.packRewardKey);
			var otherPrizesString = rewards.rewardData.otherPrizes;
			var otherPrizes = otherPrizesString.DatasheetSplit();

			var displayHeight = displayContainer.sizeDelta.y;
			foreach (var otherPrize in otherPrizes)
			{
				DataCharacter dataCharacter;
				// Each split prize key is looked up as a character, then as a ride; keys matching
				// neither produce no icon, so the icon count can be lower than the number of
				// prizes.
				if (DataSheet.Characters.TryGetCharacter(otherPrize, out dataCharacter))
				{
					var characterDisplayInstance = Instantiate(characterDisplayPrefab, displayContainer);
					characterDisplayInstance.SetData(dataCharacter);
					characterDisplayInstance.SetPreferredWidth(displayHeight);
					displayInstances.Add(characterDisplayInstance.gameObject);
				}
				else
				{
					DataRide dataRide;
					if (DataSheet.Rides.TryGetRide(otherPrize, out dataRide))
					{
						var rideDisplayInstance = Instantiate(rideDisplayPrefab, displayContainer);
						rideDisplayInstance.SetData(dataRide);
						rideDisplayInstance.SetPreferredWidth(displayHeight);
						displayInstances.Add(rideDisplayInstance.gameObject);
					}
				}
			}
		}
	}
}
