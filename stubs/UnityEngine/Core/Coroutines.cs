// Stand-in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, ...): working scheduler run by Host frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int readyFrame;          // not resumed before this frame
        internal double resumeTime;       // for WaitForSeconds (game time)
        internal bool atEndOfFrame;       // waits for WaitForEndOfFrame
        internal bool finished;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielded as a nested routine: it keeps the coroutine waiting while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        /// <summary>
        /// Realtime here is not the wall clock: Time.realtimeValue only moves by Host.DeltaTime at
        /// the end of each frame. A 1 second wait at the default step of 1/30 therefore lasts 30
        /// run frames, however long they take.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeValue + time; }
        public override bool keepWaiting { get { return Time.realtimeValue < until; } }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> active = new List<Coroutine>();
        static readonly Dictionary<Type, PropertyInfo> isDoneProperties = new Dictionary<Type, PropertyInfo>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            active.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null) return;
            co.finished = true;
            co.stack.Clear();
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in active)
                if (!co.finished && ReferenceEquals(co.owner, owner) && co.routine == routine) { Stop(co); return; }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in active)
                if (ReferenceEquals(co.owner, owner)) Stop(co);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in active) Stop(co);
            active.Clear();
        }

        // Resumes the coroutines whose wait is over. endOfFrame selects the WaitForEndOfFrame ones.
        internal static void RunPhase(bool endOfFrame)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (co.finished) continue;
                if (!OwnerRuns(co))
                {
                    Stop(co);
                    continue;
                }
                if (IsReady(co, endOfFrame)) Step(co);
            }
            active.RemoveAll(c => c.finished);
        }

        // Coroutines end with their behaviour's object being destroyed or deactivated.
        static bool OwnerRuns(Coroutine co)
        {
            GameObject go = co.owner.gameObjectRef;
            return !co.owner.isDestroyed && (ReferenceEquals(go, null) || go.activeInHierarchy);
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (co.atEndOfFrame != endOfFrame || Host.frameIndex < co.readyFrame) return false;
            object wait = co.waitingOn;
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.timeValue >= co.resumeTime;
            if (wait is Coroutine other) return other.finished;
            // Any other yielded object that has a public bool isDone property is waited on until
            // it turns true. Unity waits only on its own yield types, such as AsyncOperation.
            // Objects without such a property resume on the next ready frame.
            PropertyInfo isDone = IsDoneProperty(wait.GetType());
            return isDone == null || (bool)isDone.GetValue(wait);
        }

        static PropertyInfo IsDoneProperty(Type type)
        {
            if (!isDoneProperties.TryGetValue(type, out PropertyInfo p))
            {
                p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType != typeof(bool)) p = null;
                isDoneProperties[type] = p;
            }
            return p;
        }

        // Runs the coroutine up to its next wait. A yielded IEnumerator runs inline as a child.
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogCaught(e);
                    Stop(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator child)
                {
                    co.stack.Push(child);
                    continue;
                }
                Wait(co, yielded);
                return;
            }
            co.finished = true;
            ResumeWaiters(co);
        }

        // A coroutine waiting for one that just ended goes on at once, as in Unity.
        static void ResumeWaiters(Coroutine ended)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (co.finished || !ReferenceEquals(co.waitingOn, ended) || !OwnerRuns(co)) continue;
                if (Host.frameIndex >= co.readyFrame && !co.atEndOfFrame) Step(co);
            }
        }

        static void Wait(Coroutine co, object yielded)
        {
            co.waitingOn = yielded;
            co.atEndOfFrame = yielded is WaitForEndOfFrame;
            if (co.atEndOfFrame)
                co.readyFrame = Host.inEndOfFramePhase ? Host.frameIndex + 1 : Host.frameIndex;
            else
                co.readyFrame = Host.inFrame ? Host.frameIndex + 1 : Host.frameIndex;
            if (yielded is WaitForSeconds w) co.resumeTime = Time.timeValue + w.seconds;
        }
    }
}
