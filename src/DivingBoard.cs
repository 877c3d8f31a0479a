/*
 * Each physics step, pushes every rigidbody that stays in this trigger upward by Strength.
 */
using UnityEngine;

public class DivingBoard : MonoBehaviour
{
  public float Strength;

  private void OnTriggerStay(Collider collider)
  {
    if(collider.attachedRigidbody)
    {        
      collider.attachedRigidbody.AddForce(Vector3.up * Strength);
    }
  }
}
