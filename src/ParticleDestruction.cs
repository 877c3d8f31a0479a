/*
 * At start, schedules its object's destruction after the particle duration plus the constant start
 * lifetime.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleDestruction : MonoBehaviour
{
  private void Start()
  {
    ParticleSystem system = GetComponent<ParticleSystem>();
    Destroy(gameObject, system.main.duration + system.main.startLifetime.constant);
  }
}
