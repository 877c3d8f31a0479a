/*
 * Spawns particle emitters as children of this scene singleton, placed at a source transform's
 * position, and aims their particles at a target. Each overload instantiates a fresh emitter, sets
 * its target and callback, then plays it; they differ only in the callback source and whether
 * emission amounts are set first.
 */
using System;
using UnityEngine;

public class UIParticleMoveToPlayer : SingleSceneSingleton<UIParticleMoveToPlayer> {

	protected override void Awake() {
		SetInstance(this);
	}

	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, ParticleToTarget toTarget) {
		ParticleToTargetEmitter emitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		// The callback comes from the target component itself.
		emitter.SetTarget(toTarget.transform, toTarget.OnParticleReachedTarget);
		emitter.Play();
	}

	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, Transform from, Transform to, System.Action onSingleParticleReachedTarget = null) {
		ParticleToTargetEmitter emitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		emitter.SetTarget(to, onSingleParticleReachedTarget);
		emitter.Play();
	}

	public void PlayParticleFromTo(ParticleToTargetEmitter particlePrefab, int totalAmount, int amountPerFrame, Transform from, Transform to, System.Action onSingleParticleReachedTarget = null) {
		ParticleToTargetEmitter emitter = Instantiate(particlePrefab, from.position, Quaternion.identity, transform);
		emitter.SetEmission(totalAmount, amountPerFrame);
		emitter.SetTarget(to, onSingleParticleReachedTarget);
		emitter.Play();
	}
}
