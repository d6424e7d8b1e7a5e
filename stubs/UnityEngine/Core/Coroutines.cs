// Stand-in for Unity's coroutines and yield instructions: Coroutine, YieldInstruction, WaitForSeconds(Realtime),
// WaitUntil/WaitWhile, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
// A coroutine runs at once up to its first yield, then EngineLoop resumes it each frame once its wait is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity also has WaitForFixedUpdate, which this stub lacks, and the frame loop here runs no
    /// fixed-update phase.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }


    // Waits while keepWaiting is true; as an IEnumerator it is run like a nested coroutine.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    // A scene load or a web request in progress; done on a later frame.
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation also has a completed event, allowSceneActivation and priority;
        /// this stub has only isDone and progress, both set at once by Complete.
        /// </summary>
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;   // set when started by name
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int steppedFrame;
        bool done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in running)
                if (c.owner == (object)owner && match(c)) c.done = true;
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll() { foreach (var c in running) c.done = true; running.Clear(); }

        // Resumes every coroutine whose wait is over: in the update phase, or at the end of the frame.
        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Step();
            running.RemoveAll(c => c.done);
        }

        bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || steppedFrame == Time.frameCount) return false;
            if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
            if (waitFor is Coroutine other) return other.done;
            if (waitFor is AsyncOperation op) return op.isDone;
            return true;
        }

        void Step()
        {
            steppedFrame = Time.frameCount;
            while (!done)
            {
                if (owner == null) { done = true; return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = yielded;
                if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}
