/*
 * Shows a ride's shading material and large image whenever its data changes; a null value leaves
 * both unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RideDisplay : ItemDisplay<DataRide>
{
	[SerializeField]
	private Image rideImage;

	protected override void OnValueChanged_Data(DataRide oldValue, DataRide newValue)
	{
		if (newValue == null)
		{
			return;
		}

		rideImage.material =  newValue.shadingType.GetMaterial();
		rideImage.sprite = newValue.GetLargeImage();
    }
}
