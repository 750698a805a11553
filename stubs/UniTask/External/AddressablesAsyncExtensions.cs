// Stand-in for UniTask's Addressables integration (Cysharp.Threading.Tasks.AddressablesAsyncExtensions): awaiting operation handles.
using System;
using System.Threading;
using Cysharp.Threading.Tasks.Internal;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public static class AddressablesAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this AsyncOperationHandle handle) => handle.ToUniTask().GetAwaiter();

        public static UniTask<T>.Awaiter GetAwaiter<T>(this AsyncOperationHandle<T> handle) => handle.ToUniTask().GetAwaiter();

        public static UniTask ToUniTask(this AsyncOperationHandle handle, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var typed = new AsyncOperationHandle<object>(handle.op);
            return typed.ToUniTask(timing, cancellationToken);
        }

        /// <summary>Completes when the handle completes (failed handles throw their OperationException); the token is checked each frame.</summary>
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested) return new UniTask<T>(Canceled<T>(cancellationToken));
            if (!handle.IsValid()) throw new Exception("Attempting to use an invalid operation handle");
            var p = new Promise<T>();
            handle.Completed += h =>
            {
                if (h.Status == AsyncOperationStatus.Failed) p.TrySetException(h.OperationException ?? new Exception("Addressables operation failed."));
                else p.TrySetResult(h.Result);
            };
            if (!p.IsCompleted && cancellationToken.CanBeCanceled)
                LoopRunner.Add(timing, () =>
                {
                    if (p.IsCompleted) return false;
                    if (!cancellationToken.IsCancellationRequested) return true;
                    p.TrySetCanceled(cancellationToken);
                    return false;
                });
            return new UniTask<T>(p);
        }

        private static Promise<T> Canceled<T>(CancellationToken token)
        {
            var p = new Promise<T>();
            p.TrySetCanceled(token);
            return p;
        }
    }
}
