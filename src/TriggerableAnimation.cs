/*
 * Plays the assigned Animation when started and stops it when stopped.
 */
using UnityEngine;

public class TriggerableAnimation : Triggerable
{
	public Animation Animation;

	public override void OnStart()
	{
		Animation.Play();
		Debug.Log( "ANIMATE!" );
	}

	public override void OnStop()
	{
		Animation.Stop();
	}
}
