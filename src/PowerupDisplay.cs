/*
 * Shows one powerup's sprite, localized name and amount from an immutable type-and-amount pair
 * that ItemDisplay passes in on change.
 */
using UnityEngine;
using TSGUI;
using UnityEngine.UI;

public class PowerupDisplayData
{
	public readonly int amount;
	public readonly PowerupType powerupType;

	public PowerupDisplayData(PowerupType powerupType, int amount)
	{
		this.powerupType = powerupType;
		this.amount = amount;
	}
}

public class PowerupDisplay : ItemDisplay<PowerupDisplayData>
{
	[SerializeField] Image powerupImage = null;
	[SerializeField] Text powerupName = null;
	[SerializeField] Text amountText = null;

	#region Data Set

	protected override void OnValueChanged_Data(PowerupDisplayData oldValue, PowerupDisplayData newValue)
	{
		// Null data leaves the previous sprite and texts on screen.
		if (null == newValue) return;

		powerupImage.sprite = newValue.powerupType.GetPowerupSprite();
		// Name and amount labels are optional; the image is not.
		if (null != powerupName) powerupName.text = TSLocalization.GetTranslation(newValue.powerupType.GetPowerupTitleLocalizationKey(), true);
		if (null != amountText) amountText.text = Data.amount.ToString();
	}

	#endregion
}
