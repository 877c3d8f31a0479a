/*
 * Builds the icon rows for a pack's rewards. PackContentsLineData pairs a pack with a flag. When
 * the flag is set, every character or ride prize goes into the first row, and coin doubler, shield
 * and super hero amounts become powerup icons in the second row, which is hidden if none were
 * made. When the flag is clear, prizes alternate between the two rows and no powerups appear. Each
 * new data value destroys the icons spawned for the previous one, which are tracked in a list
 * created in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackContentsLineData
{
	public readonly DataIAPPack pack;

	public readonly bool includePowerups;

	public PackContentsLineData(DataIAPPack pack, bool includePowerups)
	{
		this.pack = pack;
		this.includePowerups = includePowerups;
	}
}

public class PackContentsDoubleLine : DataDrivenUI<PackContentsLineData>
{
	[SerializeField]
	private RideDisplay rideDisplayPrefab;

	[SerializeField]
	private CharacterDisplay characterDisplayPrefab;

	[SerializeField]
	private PowerupDisplay powerupDisplayPrefab;

	[SerializeField]
	private RectTransform firstDisplayContainer;
	[SerializeField]
	private RectTransform secondDisplayContainer;

	/// <summary>
	/// Holds every icon this component spawned so the next data change can destroy them; it must
	/// exist before the first data change, which is why it is created in Awake.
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

	protected override void OnValueChanged_Data(PackContentsLineData oldValue, PackContentsLineData newValue)
	{
		// Cleanup depends on a previous value existing; with no previous value the list has either
		// just been created or was cleared when the last value was removed.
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
			var rewards = DataSheet.Rewards.GetById(newValue.pack.packRewardKey);
			var otherPrizesString = rewards.rewardData.otherPrizes;
			var otherPrizes = otherPrizesString.DatasheetSplit();
			var totalOtherPrizes = otherPrizes.Length;
			if (Data.includePowerups)
			{
				for (int i = 0; i < otherPrizes.Length; i++)
				{
					var firstRowHeight = firstDisplayContainer.sizeDelta.y;
					var otherPrize = otherPrizes[i];
					DataCharacter dataCharacter;
					// Each prize key is tried as a character first, then as a ride; a key matching
					// neither spawns nothing and is skipped.
					if (DataSheet.Characters.TryGetCharacter(otherPrize, out dataCharacter))
					{
						var characterDisplayInstance = Instantiate(characterDisplayPrefab, firstDisplayContainer);
						characterDisplayInstance.SetData(dataCharacter);
						// Each icon's preferred width is set from the row's height.
						characterDisplayInstance.SetPreferredWidth(firstRowHeight);
						displayInstances.Add(characterDisplayInstance.gameObject);
					}
					else
					{
						DataRide dataRide;
						if (DataSheet.Rides.TryGetRide(otherPrize, out dataRide))
						{
							var rideDisplayInstance = Instantiate(rideDisplayPrefab, firstDisplayContainer);
							rideDisplayInstance.SetData(dataRide);
							rideDisplayInstance.SetPreferredWidth(firstRowHeight);
							displayInstances.Add(rideDisplayInstance.gameObject);
						}
					}
				}
				// The icons spawned so far are all prize icons, so comparing this count after the
				// powerup checks tells whether any powerup icon was added. For example, two prizes
				// with coin doubler amount 3 and shield 0 give counts 2 and then 3, so the second
				// row is shown.
				int countCharacters = displayInstances.Count;

				if (rewards.rewardData.coinDoublerAmount > 0)
				{
					var secondRowHeight = secondDisplayContainer.sizeDelta.y;
					var coinDoublerDisplayInstance = Instantiate(powerupDisplayPrefab, secondDisplayContainer);
					coinDoublerDisplayInstance.SetData(new PowerupDisplayData(PowerupType.CoinDoubler, rewards.rewardData.coinDoublerAmount));
					displayInstances.Add(coinDoublerDisplayInstance.gameObject);
				}

				if (rewards.rewardData.shieldAmount > 0)
				{
					var secondRowHeight = secondDisplayContainer.sizeDelta.y;
					var shieldDisplayInstance = Instantiate(powerupDisplayPrefab, secondDisplayContainer);
					shieldDisplayInstance.SetData(new PowerupDisplayData(PowerupType.Shield, rewards.rewardData.shieldAmount));
					displayInstances.Add(shieldDisplayInstance.gameObject);
				}
                
                if(rewards.rewardData.superHeroAmount>0)
				{
					var superHeroDisplayInstance = Instantiate(powerupDisplayPrefab, secondDisplayContainer);
					superHeroDisplayInstance.SetData(new PowerupDisplayData(PowerupType.SuperHero, rewards.rewardData.superHeroAmount));
					displayInstances.Add(superHeroDisplayInstance.gameObject);

				}
				var hasSpawnedPowerups = displayInstances.Count!=countCharacters;
				secondDisplayContainer.gameObject.SetActive(hasSpawnedPowerups);
				
			}
			else 
			{
				for (int i = 0; i < otherPrizes.Length; i++)
				{
					// The row is picked by the prize's index, not by how many icons were made.
					// With prizes A, B, C, A and C go to the first row and B to the second; if B
					// matched nothing, the second row stays empty.
					var rowContainer = i % 2 != 0 ? secondDisplayContainer : firstDisplayContainer;
					var displayHeight = rowContainer.sizeDelta.y;
					var otherPrize = otherPrizes[i];
					DataCharacter dataCharacter;
					if (DataSheet.Characters.TryGetCharacter(otherPrize, out dataCharacter))
					{
						var characterDisplayInstance = Instantiate(characterDisplayPrefab, rowContainer);
						characterDisplayInstance.SetData(dataCharacter);
						characterDisplayInstance.SetPreferredWidth(displayHeight);
						displayInstances.Add(characterDisplayInstance.gameObject);
					}
					else
					{
						DataRide dataRide;
						if (DataSheet.Rides.TryGetRide(otherPrize, out dataRide))
						{
							var rideDisplayInstance = Instantiate(rideDisplayPrefab, rowContainer);
							rideDisplayInstance.SetData(dataRide);
							rideDisplayInstance.SetPreferredWidth(displayHeight);
							displayInstances.Add(rideDisplayInstance.gameObject);
						}
					}
				}
			}
		}
	}
}
