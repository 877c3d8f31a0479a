/*
 * Any collider entering this object's trigger calls Trigger() on every entry in Targets, in list
 * order.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent( typeof( Collider ) )]
public class Trigger : MonoBehaviour
{
	public List<Triggerable> Targets;


	private void OnTriggerEnter( Collider other )
	{
		for( int i = 0; i < Targets.Count; ++i )
		{
			Targets[i].Trigger();
		}
	}
}
