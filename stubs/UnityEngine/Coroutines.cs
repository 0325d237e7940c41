// Stand-in for the engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitUntil, CustomYieldInstruction and AsyncOperation.
// The scheduler that resumes them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested IEnumerators run first) and what it waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitFrame;          // resume no earlier than the frame after this one
        internal long waitSeq;           // when it last yielded: coroutines due together resume in that order
        internal float resumeTime = -1;  // WaitForSeconds target in scaled time
        internal AsyncOperation waitOperation;
        internal Coroutine waitCoroutine;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A yield instruction checked every frame: the coroutine waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float waitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < waitUntil;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { waitUntil = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    // An asynchronous operation (scene load, web request). Derived classes or the engine complete
    // it with Complete(); a coroutine yielding it resumes once isDone.
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        float progressValue;
        bool allowActivation = true;

        public virtual bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressValue; } protected internal set { progressValue = value; } }
        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }

        protected internal void Complete()
        {
            if (done) return;
            done = true;
            progressValue = 1f;
        }
    }
}
