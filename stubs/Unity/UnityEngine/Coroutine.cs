// Stand-in for UnityEngine (Unity engine): coroutines and what they can yield. A coroutine runs to its first
// yield when started; then each frame it resumes when what it yielded is satisfied: null (next frame),
// WaitForSeconds(Realtime), WaitForEndOfFrame (the end of the frame), WaitUntil/WaitWhile, a nested
// IEnumerator (run as a child coroutine) or Coroutine (its end), an AsyncOperation (isDone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal float resumeAt;
        internal int stepFrame;
        internal bool done;
        internal Coroutine child;
        internal Coroutine() { }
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

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>A load or request that finishes on a later frame; a coroutine may yield it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.stepFrame = Time.frameCount;
            co.wait = null; co.child = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { Finish(co); return; }
            var y = co.routine.Current;
            co.wait = y;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) co.resumeAt = Engine.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) co.wait = co.child = Start(co.owner, e);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.resumeAt;
            if (endOfFrame || co.stepFrame >= Time.frameCount) return false;
            switch (y)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                // WaitForFixedUpdate reaches this default case, so it resumes on the next frame's
                // ordinary pass. Unity resumes it after the next physics step instead.
                default: return true;
            }
        }

        internal static void RunPhase(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); Finish(co); continue; } // a wait that throws ends its coroutine
                if (ready) Step(co);
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            if (co.child != null && !co.child.done) Finish(co.child);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (running.Count == 0) return;
            foreach (var co in running.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToArray()) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);
        internal static void Clear() => running.Clear();
    }
}
