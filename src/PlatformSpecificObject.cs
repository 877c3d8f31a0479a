/*
 * Sets the object's active state once on Awake. defaultState is applied first, and androidOverride
 * replaces it unless it is None. If both are None, the object is left as it is.
 */
using UnityEngine;

public class PlatformSpecificObject : MonoBehaviour
{
	private void Awake()
	{
		bool? isActive = null;
		if (this.defaultState == PlatformSpecificObject.ObjectState.Enabled)
		{
			isActive = true;
		}
		else if (this.defaultState == PlatformSpecificObject.ObjectState.Disabled)
		{
			isActive = false;
		}
		// There is no platform test here, so a non-None androidOverride wins on every build.
		if (this.androidOverride == PlatformSpecificObject.ObjectState.Enabled)
		{
			isActive = true;
		}
		else if (this.androidOverride == PlatformSpecificObject.ObjectState.Disabled)
		{
			isActive = false;
		}
		if (isActive != null)
		{
			gameObject.SetActive(isActive.Value);
		}
	}

	public PlatformSpecificObject.ObjectState androidOverride;

	public PlatformSpecificObject.ObjectState iosOverrride;

	public PlatformSpecificObject.ObjectState tvosOverride;

	public PlatformSpecificObject.ObjectState defaultState = PlatformSpecificObject.ObjectState.Enabled;

	public enum ObjectState
	{
		None,
		Enabled,
		Disabled
	}
}
