using UnityEngine;

/// <summary>
/// Handles spawning snow effect for limbs hitting the track
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class LimbSplash : MonoBehaviour
{
    [SerializeField] ParticleSystem limbSplashEffect;
    [SerializeField] Rigidbody hips;

    ParticleSystem.EmitParams splashParams;

    private void Awake()
    {
        // Do a quick up check
        if (hips == null)
        {
            // RequireComponent guarantees a Rigidbody here, so an unassigned hips falls back to
            // it.
            hips = GetComponent<Rigidbody>();
        }
    }

    /// <summary>
    /// Spawn the snow splash depending on how hard the collision is
    /// </summary>
    /// <param name="collisionInfo">Information about the collision</param>
    private void OnCollisionStay(Collision collisionInfo)
    {
        //Spawn snow at contact points
        for (int i = 0; i < collisionInfo.contacts.Length; i++)
        {
            // Layer check to only spawn snow on slope
            if (collisionInfo.gameObject.layer != UphillRushHash.LAYER_TRACK)
            {
                return;
            }

            // Filter collision with random range
            if(Random.value > 0.2f * (1 - Mathf.Exp(-hips.velocity.magnitude)))
            {
                // Returning ends the loop, so one failed roll skips the remaining contacts. Spray
                // chance is 0.2 * (1 - e^-speed): zero at rest, about 0.126 at speed 1, never
                // above 0.2.
                return;
            }

            // Grab contact point
            ContactPoint contact = collisionInfo.contacts[i];

            // Spawn snow particle using contact normal as velocity
            splashParams.position = contact.point;
            // Particles leave the track at speed 2 along the contact normal.
            splashParams.velocity = contact.normal * 2;
            limbSplashEffect.Emit(splashParams, 1);
        }
    }
}
