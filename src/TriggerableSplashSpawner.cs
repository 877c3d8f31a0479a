using ExtensionMethods;
using UnityEngine;

public class TriggerableSplashSpawner : Triggerable
{
	public GameObject Splash;

	public float Force;


	public override void OnStart()
	{
		base.OnStart();

		// The splash spawns unrotated; only its velocity follows the piece's direction.
		GameObject go = Instantiate( Splash, transform.position, Quaternion.identity );
		Rigidbody rb = go.GetComponent<Rigidbody>();
		// Splashes without a Rigidbody spawn but are not launched.
		if( rb )
		{
			rb.velocity = Force * transform.localToWorldMatrix.Tangent();
		}
	}
}
