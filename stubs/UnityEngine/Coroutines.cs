// Stand-in for the Unity engine (not the real engine): coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal bool done;
        internal int lastStepFrame = -1;

        internal void Stop() { done = true; stack.Clear(); }

        internal bool Ready()
        {
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.exact + 1e-6 >= until;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Stop(); Runtime.Report(e); return; }
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine child && child.done) continue;
                wait = y;
                if (y is WaitForSeconds s) until = Time.exact + s.seconds;
                return;
            }
            done = true;
            foreach (var c in Runtime.coroutines.ToArray()) if (c.wait == this && !c.done) c.Step();   // a waiting parent goes on at once
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.unscaledExact + time; }
        public override bool keepWaiting => Time.unscaledExact + 1e-6 < until;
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

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        internal bool done;
        public bool isDone => done;
        /// <summary>
        /// Progress is a fixed 0.9 until the operation is done and 1 after, unlike Unity, where it
        /// climbs from 0 as loading goes on.
        /// </summary>
        public float progress => done ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }
}
