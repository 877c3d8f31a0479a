/*
 * Destroys its own GameObject Delay seconds after Start runs.
 */
using UnityEngine;

public class SelfDestruction : MonoBehaviour
{
	public float Delay;


	private void Start()
	{
		Destroy( this.gameObject, Delay );
	}
}
