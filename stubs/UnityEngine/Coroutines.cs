// Stand-in for the Unity engine's coroutine and async types (Coroutine, yield instructions, AsyncOperation,
// ResourceRequest); the frame loop (EngineLoop) resumes coroutines and completes operations.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int Normal = 0, Fixed = 1, EndOfFrame = 2;
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; stack.Push(routine); }
        internal void Stop() => done = true;

        internal bool Ready(int phase)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _: return phase == EndOfFrame;
                case WaitForFixedUpdate _: return phase == Fixed;
            }
            if (phase != Normal || Time.frameCount <= waitFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the routine to its next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested.
        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1f;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + seconds;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action work;
        internal readonly int frame = Time.frameCount;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Here progress is only 0, then 0.9 from the frame after creation, then 1 once done,
        /// whatever the work; Unity reports the real load progress.
        /// </summary>
        public float progress => isDone ? 1f : Time.frameCount > frame ? 0.9f : 0f;
        public bool allowSceneActivation { get; set; } = true;

        // Queues work that the frame loop runs on the next frame (once allowSceneActivation is true).
        internal void Schedule(Action work) { this.work = work; EngineLoop.operations.Add(this); }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            var w = work;
            work = null;
            w?.Invoke();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { Complete(); return loaded; } }
    }
}
