/*
 * Requires a Collider on the same object; its trigger-enter callback is empty.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BetterRideTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
	}
}
