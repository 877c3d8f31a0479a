using System;
using System.Collections.Generic;
using UnityEngine;

namespace TSGUI
{
    /// <summary>
    /// A stack of view controllers. The root is shown at Start. A push shows the new top over the
    /// previous one, which stays in place under it; a pop removes the top, shows the one below and
    /// switches the popped view off. Each change calls, in order: the old top's ViewWillDisappear,
    /// the new top's ViewWillAppear, both transitions, then the old top's ViewDidDisappear and the
    /// new top's ViewDidAppear. While a transition runs, further changes are queued when
    /// allowTransitionQueueing is set and dropped otherwise (a push with ignoreCheck goes ahead).
    /// Another navigation controller can be pushed on top; popping at its root pops it off again.
    /// </summary>
    public class TSNavigationController : MonoBehaviour
    {
        public TSViewController rootViewController;
        public bool allowTransitionQueueing;

        private readonly List<TSViewController> stack = new List<TSViewController>();
        private readonly Queue<Action> queuedChanges = new Queue<Action>();
        private TSNavigationController parentNavigationController;
        private TSNavigationController childNavigationController;
        private int runningTransitions;

        public TSViewController LocalTopViewController => stack.Count > 0 ? stack[stack.Count - 1] : null;

        public TSViewController TopViewController => childNavigationController != null ? childNavigationController.TopViewController : LocalTopViewController;

        public bool IsInTransition =>
            runningTransitions > 0
            || (parentNavigationController != null && parentNavigationController.runningTransitions > 0)
            || (childNavigationController != null && childNavigationController.IsInTransition);

        void Start()
        {
            if (stack.Count == 0 && rootViewController != null)
            {
                PushViewController(rootViewController, false, true);
            }
        }

        public void PushViewController(TSViewController viewController, bool animated = true, bool ignoreCheck = false)
        {
            if (viewController == null || stack.Contains(viewController)) return;
            if (Deferred(() => PushViewController(viewController, animated, true), ignoreCheck)) return;

            // Pushed before Start: the root still goes underneath.
            if (stack.Count == 0 && rootViewController != null && rootViewController != viewController)
            {
                Add(rootViewController);
            }
            TSViewController previous = LocalTopViewController;
            Add(viewController);
            Transition(previous, viewController, animated);
        }

        /// <summary>
        /// The root stays; at the root of a pushed navigation controller, that controller is popped.
        /// </summary>
        public void PopViewController(bool animated = true)
        {
            if (Deferred(() => PopViewController(animated), false)) return;

            if (stack.Count <= 1)
            {
                if (parentNavigationController != null) parentNavigationController.PopNavigationController(this, animated);
                return;
            }
            TSViewController previous = LocalTopViewController;
            stack.RemoveAt(stack.Count - 1);
            Transition(previous, LocalTopViewController, animated);
        }

        public void PopToRootViewController(bool animated = true)
        {
            if (Deferred(() => PopToRootViewController(animated), false)) return;
            if (stack.Count <= 1) return;

            TSViewController previous = LocalTopViewController;
            for (int i = 1; i < stack.Count - 1; i++)
            {
                stack[i].gameObject.SetActive(false);
            }
            stack.RemoveRange(1, stack.Count - 1);
            Transition(previous, stack[0], animated);
        }

        /// <summary>
        /// Replaces the top with viewController in one transition.
        /// </summary>
        public void PopAndPushViewController(TSViewController viewController, bool animated = true)
        {
            if (viewController == null || viewController == LocalTopViewController) return;
            if (Deferred(() => PopAndPushViewController(viewController, animated), false)) return;

            TSViewController previous = LocalTopViewController;
            if (previous != null) stack.RemoveAt(stack.Count - 1);
            stack.Remove(viewController);
            Add(viewController);
            Transition(previous, viewController, animated);
        }

        /// <summary>
        /// Shows navigationController's root over this controller's top; TopViewController then
        /// answers from the pushed controller.
        /// </summary>
        public void PushNavigationController(TSNavigationController navigationController, bool animated = true, bool ignoreCheck = false)
        {
            if (navigationController == null || navigationController == this || childNavigationController != null) return;
            if (Deferred(() => PushNavigationController(navigationController, animated, true), ignoreCheck)) return;

            navigationController.gameObject.SetActive(true);
            navigationController.stack.Clear();
            if (navigationController.rootViewController != null) navigationController.Add(navigationController.rootViewController);
            navigationController.parentNavigationController = this;
            childNavigationController = navigationController;
            Transition(LocalTopViewController, navigationController.LocalTopViewController, animated);
        }

        private void PopNavigationController(TSNavigationController navigationController, bool animated)
        {
            if (childNavigationController != navigationController) return;

            TSViewController previous = navigationController.LocalTopViewController;
            navigationController.stack.Clear();
            navigationController.parentNavigationController = null;
            childNavigationController = null;
            Transition(previous, LocalTopViewController, animated);
        }

        private void Add(TSViewController viewController)
        {
            stack.Add(viewController);
            viewController.NavigationController = this;
        }

        private bool Deferred(Action change, bool ignoreCheck)
        {
            if (ignoreCheck || !IsInTransition) return false;
            if (allowTransitionQueueing) queuedChanges.Enqueue(change);
            return true;
        }

        private void Transition(TSViewController from, TSViewController to, bool animated)
        {
            if (from != null) from.ViewWillDisappear(animated);
            if (to != null)
            {
                to.gameObject.SetActive(true);
                to.ViewWillAppear(animated);
            }

            runningTransitions++;
            int remaining = 2;
            Action done = () =>
            {
                if (--remaining > 0) return;
                runningTransitions--;
                if (from != null)
                {
                    from.ViewDidDisappear(animated);
                    // A view still in the stack is only covered; a removed one is switched off.
                    if (!stack.Contains(from) && (childNavigationController == null || !childNavigationController.stack.Contains(from)))
                    {
                        from.gameObject.SetActive(false);
                    }
                }
                if (to != null) to.ViewDidAppear(animated);
                while (queuedChanges.Count > 0 && !IsInTransition)
                {
                    queuedChanges.Dequeue()();
                }
            };
            if (from != null) from.StartTransition(false, animated, done); else done();
            if (to != null) to.StartTransition(true, animated, done); else done();
        }
    }
}
