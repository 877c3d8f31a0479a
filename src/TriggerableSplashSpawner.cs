/*
 * Spawns a Splash copy at this object's position, unrotated, when started, and launches it if it
 * has a Rigidbody.
 */
using ExtensionMethods;
using UnityEngine;

public class TriggerableSplashSpawner : Triggerable
{
	public GameObject Splash;

	public float Force;


	public override void OnStart()
	{
		base.OnStart();

		GameObject splashObject = Instantiate( Splash, transform.position, Quaternion.identity );
		Rigidbody splashBody = splashObject.GetComponent<Rigidbody>();
		if( splashBody )
		{
			// The velocity is Force times the Tangent() of this transform's local-to-world matrix.
			splashBody.velocity = Force * transform.localToWorldMatrix.Tangent();
		}
	}
}
