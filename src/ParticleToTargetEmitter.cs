/*
 * Emits a fixed number of particles from a ParticleSystem over several frames and pulls each one
 * to a target Transform along an AnimationCurve. Callers use SetTarget, optionally SetEmission,
 * then Play, which rebuilds the per-particle arrays and starts a coroutine. Each frame the
 * coroutine emits up to emitPerFrame particles and reads the live ones. It gives each array index
 * a randomized start delay, moves started particles toward the target by the curve value, and
 * writes them back. The first particle whose curve value reaches 1 fires a one-shot callback. All
 * timing uses unscaled time.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParticleToTargetEmitter : MonoBehaviour
{
    #region Internal Classes

    /// <summary>
    /// Per-slot state, indexed by a particle's position in the GetParticles array rather than by
    /// particle identity.
    /// </summary>
    public class ParticleTiming
    {
        public bool InUse;
        public bool IsFinished;
        public Vector3 initialPosition;
        public float startTime;
        public float timeToStartMoving;

        /// <summary>
        /// Rolled once in the constructor, so a delay changes only when Initialize creates new
        /// instances, as every Play does.
        /// </summary>
        private float randomizedWaitToStartMove;

        public ParticleTiming(float timeToStartMovingMin, float timeToStartMovingMax)
        {
            // Equal bounds skip Random.Range. With both at 0, particles start moving on the frame
            // they are first seen.
            if (timeToStartMovingMin == timeToStartMovingMax)
            {
                randomizedWaitToStartMove = timeToStartMovingMin;
            }
            else
            {
                randomizedWaitToStartMove = UnityEngine.Random.Range(timeToStartMovingMin, timeToStartMovingMax);
            }
        }

        public void StartMove(float curTime, Vector3 initialPosition)
        {
            this.initialPosition = initialPosition;
            // startTime stays 0 until this call, and the routine treats 0 as "not moving yet".
            startTime = curTime;
        }

        public void StartUse(float curTime)
        {
            InUse = true;
            // Stored as an absolute unscaled time, e.g. seen at 10.0 with a 0.25 delay gives
            // 10.25.
            timeToStartMoving = curTime + randomizedWaitToStartMove;
        }

        public void Finish()
        {
            IsFinished = true;
        }
    }

    #endregion

    #region Settings

    /// <summary>
    /// totalEmitCount also sizes the particle and timing arrays. emitPerFrame is a per-frame cap,
    /// not a rate.
    /// </summary>
    [Header("Emission")]
    [SerializeField] private int totalEmitCount = 1;
    [SerializeField] private int emitPerFrame = 1;

    [Header("Move Settings")]
    [SerializeField] private float travelDuration = 1.0f;

    #endregion

    [Header("References")]
    [SerializeField] private ParticleSystem pSystem;
    /// <summary>
    /// Also switches the movement mode: tracking eases from the current position instead of
    /// following a fixed path from the start point.
    /// </summary>
    [SerializeField] private bool updateTargetPositionEveryFrame = false;
    [SerializeField] private AnimationCurve curve;
	/// <summary>
	/// Bounds in unscaled seconds for how long each particle waits after it is first seen before it
	/// starts moving.
	/// </summary>
	[SerializeField] private float timeUntilParticleMoveMin;
	[SerializeField] private float timeUntilParticleMoveMax;

    private Transform target;
    /// <summary>
    /// Invoked once at most, then cleared, so a new SetTarget is needed to get it again.
    /// </summary>
    private Action onSingleParticleReachedTarget = null;

    #region Caches
    private ParticleSystem.Particle[] particleCache;
    private ParticleToTargetEmitter.ParticleTiming[] particleTimings;

    #endregion

    private int emitCountLeft;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Setups the emission of the particle. 
    /// This method can be called after initialization has been done.
    /// </summary>
    /// <param name="amountToEmit">Amount to emit.</param>
    /// <param name="emitPerFrame">The create particle count, per frame.</param>
    public void SetEmission(int amountToEmit, int emitPerFrame)
    {
        this.totalEmitCount = amountToEmit;
        this.emitPerFrame = emitPerFrame;

        // Reallocates the arrays for the new count. Play calls Initialize again before starting.
        Initialize();
    }

    private void Initialize()
    {
        emitCountLeft = totalEmitCount;
        // GetParticles fills at most this many entries, so the timing indices never exceed the
        // array.
        particleCache = new ParticleSystem.Particle[totalEmitCount];
        particleTimings = new ParticleTiming[totalEmitCount];
        for (int i = 0; i < particleTimings.Length; i++)
        {
			particleTimings[i] = new ParticleTiming(timeUntilParticleMoveMin, timeUntilParticleMoveMax);
        }
    }

    public void SetTarget(Transform target, Action onSingleParticleReachedTarget)
    {
        this.target = target;
        this.onSingleParticleReachedTarget = onSingleParticleReachedTarget;
    }

    /// <summary>
    /// SetTarget must be called first, because target.position is read as soon as the routine
    /// starts. Each Play starts a fresh run of totalEmitCount particles.
    /// </summary>
    public Coroutine Play()
    {
        // Fresh timings clear the previous run's InUse and IsFinished flags and reroll the delays.
        Initialize();
        return StartCoroutine(MoveParticlesToRoutine());
    }

    #region Emission & Movement

    public IEnumerator MoveParticlesToRoutine()
    {
        // Read once here, and again each frame only when tracking is on.
        Vector3 targetPosition = target.position;

        float progress = 0f;
        float relativeProgress = 0f;
        int particleCount = 0;
        // particleCount starts at 0, so the first pass runs on emitCountLeft alone. The loop ends
        // once everything is emitted and the system reports no live particles, so finished
        // particles are held until the system removes them.
        while (particleCount > 0 || emitCountLeft > 0)
        {
            if (emitCountLeft > 0)
            {
                // Example: 10 to emit at 4 per frame gives 4, then 4, then 2 left: -2 after a full
                // frame, so 4 + (-2) = 2 are emitted.
                int leftAfterFullFrame = emitCountLeft - emitPerFrame;
                int emitCount = leftAfterFullFrame <= 0 ? emitPerFrame + leftAfterFullFrame : emitPerFrame;
                pSystem.Emit(emitCount);
                emitCountLeft -= emitCount;
            }

            particleCount = pSystem.GetParticles(particleCache);
            float currentUnscaledTime = Time.unscaledTime;
            if (updateTargetPositionEveryFrame)
            {
                targetPosition = target.position;
            }

            ParticleTiming currentTiming;
            // The first pass claims newly seen indices and schedules their delayed start. The
            // second pass moves them.
            for (int i = 0; i < particleCount; i++)
            {
                currentTiming = particleTimings[i];
                if(!currentTiming.InUse)
                {
                    currentTiming.StartUse(currentUnscaledTime);
                }
            }

            for (int i = 0; i < particleCount; i++)
            {
                currentTiming = particleTimings[i];
                if(currentTiming.IsFinished)
                {
                    continue;
                }

                // Particles that have not started moving wait until their scheduled time, then
                // record where they are.
                if(currentTiming.startTime == 0f)
                {
                    if(currentTiming.timeToStartMoving > currentUnscaledTime)
                    {
                        continue;
                    }

                    // This start point is the fixed origin for the non-tracking path.
                    currentTiming.StartMove(currentUnscaledTime, particleCache[i].position);
                }

                // progress grows past 1 after travelDuration. LerpUnclamped lets a curve above 1
                // or below 0 overshoot.
                progress = (currentUnscaledTime - currentTiming.startTime) / travelDuration;
                relativeProgress = curve.Evaluate(progress);
                if(updateTargetPositionEveryFrame)
                {
                    // Each frame covers 30% of the curve value of the remaining distance, e.g. a
                    // curve value of 0.5 moves 15% closer, so the particle keeps homing as the
                    // target moves.
                    particleCache[i].position = Vector3.LerpUnclamped(particleCache[i].position, targetPosition, relativeProgress * 0.3f);
                }
                else
                {
                    particleCache[i].position = Vector3.LerpUnclamped(currentTiming.initialPosition, targetPosition, relativeProgress);
                }

                // A finished particle is skipped on later frames and keeps the position last
                // written.
                if (relativeProgress >= 1f)
                {
                    currentTiming.Finish();

                    if (onSingleParticleReachedTarget != null)
                    {
                        onSingleParticleReachedTarget();
                        // Cleared so only the first arriving particle triggers the callback. Play
                        // does not restore it.
                        onSingleParticleReachedTarget = null;
                    }
                }
            }
            
            // GetParticles gives struct copies, so changed positions take effect only when written
            // back.
            pSystem.SetParticles(particleCache, particleCount);                
            yield return null;
        }
    }

    #endregion
}
