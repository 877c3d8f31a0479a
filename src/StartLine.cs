/*
 * Any collider entering makes the start line's position and rotation the level checkpoint, with
 * null as the checkpoint object, if owner is set.
 */
using UnityEngine;

public sealed class StartLine : CheckPoint
{
	public override void OnTriggerEnter (Collider other)
	{
		if (owner != null)
		{
			SingleSceneSingleton<LevelManager>.Instance.SetCheckPoint(null, this.transform.position, this.transform.rotation);
		}
		else
		{
			Debug.LogError( "Piece containing startline does not have an owner! Please set the reference in the prefab." );
		}
	}
}
