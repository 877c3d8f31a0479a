using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TSGUI
{
    /// <summary>
    /// A screen of the UI. A TSNavigationController shows it and calls the lifecycle methods
    /// (ViewWillAppear, ViewDidAppear, ViewWillDisappear, ViewDidDisappear) around its transitions;
    /// subclasses override them and call the base. A transition plays the view's in or out effect
    /// groups and lasts until they have all finished (at once when not animated or when there are none).
    /// </summary>
    public class TSViewController : MonoBehaviour
    {
        [SerializeField]
        private List<TSEffectsGroup> transitionInEffects = new List<TSEffectsGroup>();
        [SerializeField]
        private List<TSEffectsGroup> transitionOutEffects = new List<TSEffectsGroup>();

        private Action finishRunningTransition;

        public TSNavigationController NavigationController { get; internal set; }

        public bool IsInTransition { get; private set; }

        public virtual void ViewWillAppear(bool animated) { }
        public virtual void ViewDidAppear(bool animated) { }
        public virtual void ViewWillDisappear(bool animated) { }
        public virtual void ViewDidDisappear(bool animated) { }

        /// <summary>
        /// Back on the top view of a navigation controller pops it.
        /// </summary>
        public virtual void Back()
        {
            if (NavigationController != null && NavigationController.LocalTopViewController == this)
            {
                NavigationController.PopViewController(true);
            }
        }

        public void StartTransitionIn(bool animated = true)
        {
            StartTransition(true, animated, null);
        }

        public void StartTransitionOut(bool animated = true)
        {
            StartTransition(false, animated, null);
        }

        /// <summary>
        /// A transition still running is finished first, so its callback is never lost.
        /// </summary>
        internal void StartTransition(bool transitionIn, bool animated, Action onDone)
        {
            finishRunningTransition?.Invoke();

            if (transitionIn) gameObject.SetActive(true);
            List<TSEffectsGroup> effects = transitionIn ? transitionInEffects : transitionOutEffects;
            foreach (TSEffectsGroup other in transitionIn ? transitionOutEffects : transitionInEffects)
            {
                if (other != null) other.ResetTweensManual();
            }

            List<TSEffectsGroup> playing = new List<TSEffectsGroup>();
            if (animated)
            {
                playing = effects.FindAll(effect => effect != null && effect.isActiveAndEnabled);
            }

            int remaining = playing.Count;
            UnityAction onEffectFinished = null;
            Action finish = () =>
            {
                foreach (TSEffectsGroup effect in playing) effect.onFinished.RemoveListener(onEffectFinished);
                finishRunningTransition = null;
                IsInTransition = false;
                onDone?.Invoke();
            };
            onEffectFinished = () =>
            {
                if (--remaining == 0) finish();
            };

            if (remaining == 0)
            {
                finish();
                return;
            }

            IsInTransition = true;
            finishRunningTransition = finish;
            foreach (TSEffectsGroup effect in playing)
            {
                effect.onFinished.AddListener(onEffectFinished);
                effect.ResetTweensManual();
                effect.Play(true);
            }
        }
    }
}
