/*
 * Plays an effect when a particle reports reaching this object, at most once per cooldown, counted
 * in unscaled time so it ignores Time.timeScale.
 */
using TSGUI;
using UnityEngine;
using static DataWares;


public class ParticleToTarget : MonoBehaviour
{

    [SerializeField] private TSEffectsGroup effect;
    [SerializeField] private float effectPlayCooldownTime = 0.075f;
    private float activeEffectCooldown;

    public Transform GetTargetTransform() 
    { 
        return transform;
    }

    public void OnParticleReachedTarget()
    {
        // With the default 0.075 s, hits closer together than that are dropped.
        if(activeEffectCooldown <= 0)
        {
            effect.Play();
            activeEffectCooldown = effectPlayCooldownTime;

        }
      
    }

    private void Update()
    {
        if(activeEffectCooldown > 0)
        {
            activeEffectCooldown -= Time.unscaledDeltaTime;
        }    
    }

}
