using System;
using UnityEngine;

/// <summary>
/// Every emitter is spawned as a child of this object, at the source position with no rotation, so
/// all reward particles share this parent's space.
/// </summary>
public class UIParticleMoveToPlayer : SingleSceneSingleton<UIParticleMoveToPlayer> {

	protected override void Awake() {
		SetInstance(this);
	}

	/// <summary>
	/// The target's own OnParticleReachedTarget is passed as the per-particle callback, so each
	/// arriving particle notifies the target.
	/// </summary>
	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, ParticleToTarget toTarget) {
		ParticleToTargetEmitter _particleEmitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		_particleEmitter.SetTarget(toTarget.transform, toTarget.OnParticleReachedTarget);
		_particleEmitter.Play();
	}

	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, Transform to, System.Action onSingleParticleReachedTarget = null) {
		ParticleToTargetEmitter _particleEmitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		_particleEmitter.SetTarget(to, onSingleParticleReachedTarget);
		_particleEmitter.Play();
	}

	/// <summary>
	/// Emission is set before the target and before Play, so the emitter starts with these counts
	/// instead of the prefab's.
	/// </summary>
	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, int totalAmount, int amountPerFrame, Transform from, Transform to, System.Action onSingleParticleReachedTarget = null) {
		ParticleToTargetEmitter _particleEmitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		_particleEmitter.SetEmission(totalAmount, amountPerFrame);
		_particleEmitter.SetTarget(to, onSingleParticleReachedTarget);
		_particleEmitter.Play();
	}
}
