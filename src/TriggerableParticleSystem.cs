/*
 * Starts the assigned particle system when the trigger starts and stops it when the trigger stops.
 */
using UnityEngine;

public class TriggerableParticleSystem : Triggerable {

    public ParticleSystem ParticleSystem;

    public override void OnStart()
    {
        ParticleSystem.Play();
    }

    public override void OnStop()
    {
        ParticleSystem.Stop();
    }
}
