// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private bool _waiting;
        private float _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            MethodName = routine != null ? routine.GetType().Name.Split('>')[0].TrimStart('<') : null;
            if (routine != null) _stack.Push(routine);
            else IsDone = true;
        }

        internal IEnumerator Routine { get; private set; }
        internal string MethodName { get; private set; }
        internal bool IsDone { get; private set; }

        internal void Stop() { IsDone = true; _stack.Clear(); }

        private bool Ready(bool endOfFrame)
        {
            var w = _waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            // A WaitForFixedUpdate resumes at the next step that is not end of frame, not after a
            // physics step as in Unity.
            if (w == null || w is WaitForFixedUpdate) return true;
            // A WaitForSecondsRealtime is caught here before the custom-instruction check and
            // timed on Time.time from its waitTime, so it follows the time scale, unlike Unity,
            // which waits in unscaled real time.
            if (w is WaitForSeconds || w is WaitForSecondsRealtime) return Time.time >= _resumeTime;
            if (w is Coroutine c) return c.IsDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        internal void Step(bool endOfFrame)
        {
            if (IsDone) return;
            if (_waiting)
            {
                if (!Ready(endOfFrame)) return;
                _waiting = false;
            }
            else if (endOfFrame) return;
            while (_stack.Count > 0)
            {
                if (_owner.IsDestroyed) { Stop(); return; }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (IsDone) return;
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (current is Coroutine c && c.IsDone) continue;
                _waitingFor = current;
                _waiting = true;
                if (current is WaitForSeconds s) _resumeTime = Time.time + s.Seconds;
                if (current is WaitForSecondsRealtime r) _resumeTime = Time.time + r.waitTime;
                return;
            }
            IsDone = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < _until;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _allowSceneActivation = true;
        internal Action OnActivate;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return _allowSceneActivation; }
            set
            {
                _allowSceneActivation = value;
                if (value && OnActivate != null && progress >= 0.9f) Engine.NextFrame(Complete);
            }
        }

        /// <summary>
        /// A plain event: a handler added after Complete has run is never called, whereas Unity
        /// calls such a late handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            if (isDone) return;
            if (OnActivate != null) { var a = OnActivate; OnActivate = null; a(); }
            progress = 1f;
            isDone = true;
            if (completed != null) completed(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object Result;

        public Object asset { get { return Result; } }
    }
}
