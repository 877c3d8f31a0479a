// Stand-in for the Thread Ninja asset (CielaSpike): a coroutine whose part after `yield return Ninja.JumpBack`
// runs on a worker thread (ThreadPool) and whose part after `yield return Ninja.JumpToUnity` runs on the frame
// loop again. While the worker runs, the coroutine waits frame by frame; each such frame waits up to one frame's time
// (EngineLoop.FrameTime) of real time for it, as an engine frame would last.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpBack = new object();
        public static readonly object JumpToUnity = new object();
    }

    public sealed class Task : IEnumerator
    {
        private readonly IEnumerator routine;
        private ManualResetEventSlim worker;
        private bool finished;

        public Task(IEnumerator routine) { this.routine = routine; }

        public object Current { get; private set; }

        public bool MoveNext()
        {
            if (worker != null)
            {
                if (!worker.Wait(TimeSpan.FromSeconds(EngineLoop.FrameTime))) { Current = null; return true; }
                worker.Dispose();
                worker = null;
            }
            while (!finished)
            {
                if (!Step()) break;
                if (routine.Current == Ninja.JumpToUnity) continue;
                if (routine.Current != Ninja.JumpBack) { Current = routine.Current; return true; }
                var w = worker = new ManualResetEventSlim();
                ThreadPool.QueueUserWorkItem(_ => { RunOnWorker(); w.Set(); });
                Current = null;
                return true;
            }
            return false;
        }

        // Other yields on the worker are passed over: there are no frames to wait for there.
        private void RunOnWorker()
        {
            while (Step() && routine.Current != Ninja.JumpToUnity) { }
        }

        private bool Step()
        {
            try
            {
                if (routine.MoveNext()) return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finished = true;
            return false;
        }

        public void Reset() => throw new NotSupportedException();
    }

    public static class NinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine) => behaviour.StartCoroutine(new Task(routine));

        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task(routine);
            return behaviour.StartCoroutine(task);
        }
    }
}
