// Stand-in for Loxodon.Framework.Asynchronous (async results and promises of the Loxodon framework): working replacement.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Loxodon.Framework.Asynchronous
{
    /// <summary>An operation that finishes once, with an exception or not.</summary>
    public interface IAsyncResult
    {
        bool IsDone { get; }
        Exception Exception { get; }
    }

    /// <summary>An operation with a result.</summary>
    public interface IAsyncResult<TResult> : IAsyncResult
    {
        TResult Result { get; }
    }

    /// <summary>Where callbacks of a progress result are registered.</summary>
    public interface IProgressCallbackable<TProgress>
    {
        /// <summary>Called on every progress change (at once with the current progress).</summary>
        void OnProgressCallback(Action<TProgress> callback);
    }

    /// <summary>An operation that reports progress.</summary>
    public interface IProgressResult<TProgress> : IAsyncResult
    {
        IProgressCallbackable<TProgress> Callbackable();
    }

    /// <summary>An operation that reports progress and has a result.</summary>
    public interface IProgressResult<TProgress, TResult> : IAsyncResult<TResult>, IProgressResult<TProgress>
    {
    }

    /// <summary>The producer side of an operation.</summary>
    public interface IPromise
    {
        void SetException(string error);
        void SetException(Exception exception);
    }

    /// <summary>The producer side of an operation with a result.</summary>
    public interface IPromise<TResult> : IPromise
    {
        void SetResult(TResult result);
    }

    /// <summary>
    /// Result and promise in one. The first SetResult/SetException ends it; later ones are ignored.
    /// </summary>
    public class AsyncResult : IAsyncResult, IPromise
    {
        private object result;

        public bool IsDone { get; private set; }
        public Exception Exception { get; private set; }

        public virtual void SetException(string error)
        {
            SetException(new Exception(error));
        }

        public virtual void SetException(Exception exception)
        {
            if (IsDone) return;
            Exception = exception;
            IsDone = true;
            RaiseOnDone();
        }

        /// <summary>Ends the operation with a result (as object).</summary>
        protected void SetResultObject(object value)
        {
            if (IsDone) return;
            result = value;
            IsDone = true;
            RaiseOnDone();
        }

        protected object ResultObject => result;

        protected virtual void RaiseOnDone() { }
    }

    /// <summary>An AsyncResult with a typed result.</summary>
    public class AsyncResult<TResult> : AsyncResult, IAsyncResult<TResult>, IPromise<TResult>
    {
        public TResult Result => ResultObject is TResult r ? r : default(TResult);

        public virtual void SetResult(TResult result)
        {
            SetResultObject(result);
        }
    }

    /// <summary>An AsyncResult with progress and a typed result.</summary>
    public class ProgressResult<TProgress, TResult> : AsyncResult<TResult>, IProgressResult<TProgress, TResult>,
        IProgressCallbackable<TProgress>
    {
        private readonly List<Action<TProgress>> progressCallbacks = new List<Action<TProgress>>();
        private TProgress progress;

        public TProgress Progress
        {
            get { return progress; }
            set { UpdateProgress(value); }
        }

        public virtual void UpdateProgress(TProgress value)
        {
            if (IsDone) return;
            progress = value;
            foreach (Action<TProgress> cb in progressCallbacks.ToArray()) cb(value);
        }

        public IProgressCallbackable<TProgress> Callbackable()
        {
            return this;
        }

        public void OnProgressCallback(Action<TProgress> callback)
        {
            if (callback == null) return;
            callback(progress);
            if (!IsDone) progressCallbacks.Add(callback);
        }

        protected override void RaiseOnDone()
        {
            progressCallbacks.Clear();
        }
    }

    /// <summary>Runs coroutines for the framework on a hidden object kept across scene loads.</summary>
    internal class AsyncExecutor : MonoBehaviour
    {
        private static AsyncExecutor instance;

        /// <summary>Starts the routine; an exception inside it ends the promise with that exception.</summary>
        internal static void Run(IEnumerator routine, IPromise promise)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[Loxodon Executor]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<AsyncExecutor>();
            }
            instance.StartCoroutine(Guard(routine, promise));
        }

        private static IEnumerator Guard(IEnumerator routine, IPromise promise)
        {
            while (true)
            {
                object current;
                try
                {
                    if (!routine.MoveNext()) break;
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                    yield break;
                }
                yield return current;
            }
        }
    }
}
