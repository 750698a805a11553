// Stand-in for UniTask's extension methods (Cysharp.Threading.Tasks): Task/IEnumerator/AsyncOperation conversions, awaiters, GetCancellationTokenOnDestroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.Internal;
using Cysharp.Threading.Tasks.Triggers;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static UniTask AsUniTask(this Task task) => ToUniTask(task);

        public static UniTask<T> AsUniTask<T>(this Task<T> task) => ToUniTask(task);

        public static UniTask AsUniTask<T>(this UniTask<T> task) => task;

        /// <summary>Continues on the next Update pass after the Task finishes, back on the main loop.</summary>
        public static UniTask ToUniTask(this Task task)
        {
            var p = new Promise();
            task.ContinueWith(t => LoopRunner.Post(LoopPhase.Update, () =>
            {
                if (t.IsCanceled) p.TrySetCanceled();
                else if (t.IsFaulted) p.TrySetException(t.Exception.InnerExceptions.Count == 1 ? t.Exception.InnerException : t.Exception);
                else p.TrySetResult();
            }), TaskContinuationOptions.ExecuteSynchronously);
            return new UniTask(p);
        }

        public static UniTask<T> ToUniTask<T>(this Task<T> task)
        {
            var p = new Promise<T>();
            task.ContinueWith(t => LoopRunner.Post(LoopPhase.Update, () =>
            {
                if (t.IsCanceled) p.TrySetCanceled();
                else if (t.IsFaulted) p.TrySetException(t.Exception.InnerExceptions.Count == 1 ? t.Exception.InnerException : t.Exception);
                else p.TrySetResult(t.Result);
            }), TaskContinuationOptions.ExecuteSynchronously);
            return new UniTask<T>(p);
        }

        /// <summary>Completes on the first pass after the engine's AsyncOperation is done.</summary>
        public static UniTask ToUniTask(this AsyncOperation asyncOperation, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (asyncOperation.isDone) return UniTask.CompletedTask;
            return UniTask.Wait(timing, cancellationToken, () =>
            {
                progress?.Report(asyncOperation.progress);
                return asyncOperation.isDone;
            });
        }

        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.ToUniTask().GetAwaiter();

        /// <summary>Awaiting a sent web request gives the request once its response has been applied.</summary>
        public static UniTask<UnityEngine.Networking.UnityWebRequest>.Awaiter GetAwaiter(this UnityEngine.Networking.UnityWebRequestAsyncOperation operation)
        {
            // The request is handed back whatever its outcome, unlike UniTask, whose awaiter
            // throws UnityWebRequestException when the finished request reports an error result.
            var request = operation.webRequest;
            return FinishThen(operation.ToUniTask(), request).GetAwaiter();
        }

        private static async UniTask<T> FinishThen<T>(UniTask wait, T value)
        {
            await wait;
            return value;
        }

        /// <summary>Runs a coroutine body on the loop: null waits a frame, nested enumerators run inline, AsyncOperations and WaitForSeconds wait.</summary>
        public static UniTask ToUniTask(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var runner = new EnumeratorRunner(enumerator);
            return UniTask.Wait(timing, cancellationToken, runner.Step, checkNow: true);
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            if (gameObject == null) return new CancellationToken(true);
            var trigger = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            return trigger.CancellationToken;
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            if (component == null) return new CancellationToken(true);
            return component.gameObject.GetCancellationTokenOnDestroy();
        }

        private sealed class EnumeratorRunner
        {
            private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            private Func<bool> waiting;
            private int lastFrame = -1;

            public EnumeratorRunner(IEnumerator root) { stack.Push(root); }

            /// <summary>Advances until the body waits; returns true when it has finished.</summary>
            public bool Step()
            {
                if (lastFrame == LoopRunner.Frame) return false;
                lastFrame = LoopRunner.Frame;
                if (waiting != null)
                {
                    if (!waiting()) return false;
                    waiting = null;
                }
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    object current = top.Current;
                    if (current == null) return false;
                    if (current is AsyncOperation op) { waiting = () => op.isDone; return false; }
                    if (current is WaitForSeconds wfs)
                    {
                        float until = Time.time + SecondsOf(wfs);
                        waiting = () => Time.time >= until - 1e-4f;
                        return false;
                    }
                    if (current is IEnumerator nested) { stack.Push(nested); continue; }
                    return false;
                }
                return true;
            }

            private static float SecondsOf(WaitForSeconds w)
            {
                foreach (var f in typeof(WaitForSeconds).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(float)) return (float)f.GetValue(w);
                foreach (var p in typeof(WaitForSeconds).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (p.PropertyType == typeof(float) && p.CanRead) return (float)p.GetValue(w);
                return 0f;
            }
        }
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    /// <summary>Hidden component whose OnDestroy cancels the GameObject's destroy token.</summary>
    [DisallowMultipleComponent]
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        private CancellationTokenSource source;

        public CancellationToken CancellationToken => (source ??= new CancellationTokenSource()).Token;

        private void OnDestroy()
        {
            (source ??= new CancellationTokenSource()).Cancel();
        }
    }
}
