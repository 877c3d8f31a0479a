using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TSGUI
{
    /// <summary>
    /// A group of tweens played together on the frame loop in unscaled time (so they run while the
    /// game is paused). Each effect eases its target's scale and, when the target has a CanvasGroup,
    /// its alpha, after its delay and over its duration. Play runs the group forward (or backward),
    /// and once the longest effect has ended onFinished is raised, never inside Play itself. A group
    /// switched off while playing stops without finishing.
    /// </summary>
    public class TSEffectsGroup : MonoBehaviour
    {
        [Serializable]
        public class Effect
        {
            public Transform target;
            public float delay;
            public float duration = 0.25f;
            public Vector3 fromScale = Vector3.one;
            public Vector3 toScale = Vector3.one;
            public float fromAlpha = 1f;
            public float toAlpha = 1f;
        }

        [SerializeField]
        private List<Effect> effects = new List<Effect>();

        public UnityEvent onFinished = new UnityEvent();

        private bool playing;
        private bool forward = true;
        private float elapsed;

        private float Length
        {
            get
            {
                float length = 0f;
                foreach (Effect effect in effects) length = Mathf.Max(length, effect.delay + effect.duration);
                return length;
            }
        }

        /// <summary>
        /// Puts the effects in their start state before the group is first played.
        /// </summary>
        public void Init()
        {
            ResetTweensManual();
        }

        /// <summary>
        /// Stops the group without finishing and puts every effect back at its start.
        /// </summary>
        public void ResetTweensManual()
        {
            playing = false;
            elapsed = 0f;
            Apply(0f);
        }

        public void Play(bool forward = true)
        {
            this.forward = forward;
            elapsed = 0f;
            playing = true;
            Apply(forward ? 0f : Length);
        }

        void Update()
        {
            if (!playing) return;

            elapsed += Time.unscaledDeltaTime;
            float length = Length;
            Apply(forward ? elapsed : length - elapsed);
            if (elapsed >= length)
            {
                playing = false;
                onFinished.Invoke();
            }
        }

        private void Apply(float time)
        {
            foreach (Effect effect in effects)
            {
                if (effect.target == null) continue;
                float t = effect.duration <= 0f ? (time >= effect.delay ? 1f : 0f) : Mathf.Clamp01((time - effect.delay) / effect.duration);
                effect.target.localScale = Vector3.LerpUnclamped(effect.fromScale, effect.toScale, t);
                CanvasGroup canvasGroup = effect.target.GetComponent<CanvasGroup>();
                if (canvasGroup != null) canvasGroup.alpha = Mathf.Lerp(effect.fromAlpha, effect.toAlpha, t);
            }
        }
    }
}
