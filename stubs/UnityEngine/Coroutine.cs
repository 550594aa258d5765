// Stand-in for Unity's coroutine types (Unity is not available here): Coroutine, the yield instructions
// and AsyncOperation, resumed by the stand-in's Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string methodName;
        internal object wait;
        internal float waitStart, waitRealStart;
        internal int yieldFrame, yieldFixed;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        readonly float until;
        /// <summary>
        /// The deadline is fixed here at construction and never reset, so the wait counts from when
        /// the object is built and a reused instance stays finished; Unity starts the clock at the
        /// first keepWaiting check and resets it once the wait ends.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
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

    /// <summary>
    /// An operation that finishes later: a scene load, or a web request running on a Task. The loop waits
    /// (in real time, up to PendingTimeout) for a pending Task before it checks isDone, so runs are repeatable.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public static TimeSpan PendingTimeout = TimeSpan.FromSeconds(15);
        internal Task pending;
        internal bool doneRaw;
        internal float progressRaw;
        public event Action<AsyncOperation> completed;

        public bool isDone { get { if (!doneRaw && pending != null && pending.IsCompleted) Finish(); return doneRaw; } }
        public float progress { get { return isDone ? 1f : progressRaw; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        internal void WaitForPending()
        {
            if (pending == null || pending.IsCompleted) return;
            try { pending.Wait(PendingTimeout); } catch (AggregateException) { }
        }

        internal void Finish()
        {
            if (doneRaw) return;
            doneRaw = true;
            progressRaw = 1f;
            completed?.Invoke(this);
        }
    }
}
