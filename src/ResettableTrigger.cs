/*
 * Forwards a component reset to the assigned trigger's OnReset.
 */
using UnityEngine;

public class ResettableTrigger : ResettableComponent
{
	[SerializeField]
	private Triggerable trigger;

	public override void ResetComponent()
	{
		trigger.OnReset();
	}
}
