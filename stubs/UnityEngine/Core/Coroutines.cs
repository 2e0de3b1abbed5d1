// Stand-in for Unity's coroutines and yield instructions, resumed by the stand-in's frame loop on game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal enum CoroutinePhase { Fixed, Update, EndOfFrame }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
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

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal string MethodName => Root.GetType().Name.Split('>')[0].TrimStart('<');
        internal bool done;
        object waiting;
        int readyFrame;
        float readyTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
            EngineHost.coroutines.Add(this);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            EngineHost.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (done || owner.destroyed) return false;
            switch (waiting)
            {
                case WaitForEndOfFrame _: return EngineHost.phase == CoroutinePhase.EndOfFrame;
                case WaitForFixedUpdate _: return EngineHost.phase == CoroutinePhase.Fixed && Time.frameCount >= readyFrame;
                case Coroutine c: return c.done && EngineHost.phase == CoroutinePhase.Update;
                case AsyncOperation op: return op.isDone && EngineHost.phase == CoroutinePhase.Update;
                case CustomYieldInstruction y: return EngineHost.phase == CoroutinePhase.Update && !y.keepWaiting;
                default: return EngineHost.phase == CoroutinePhase.Update && Time.frameCount >= readyFrame && Time.time >= readyTime - 1e-4f;
            }
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waiting = y;
                readyFrame = Time.frameCount + 1;
                readyTime = y is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
            Stop();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Finish has run is never called here, whereas Unity calls a handler
        /// added to an already completed operation straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
