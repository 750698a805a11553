// Stand-in for UniTask's completion sources (Cysharp.Threading.Tasks.UniTaskCompletionSource and UniTaskCompletionSource<T>).
using System;
using System.Threading;
using Cysharp.Threading.Tasks.Internal;

namespace Cysharp.Threading.Tasks
{
    public class UniTaskCompletionSource
    {
        private readonly Promise promise = new Promise();
        public UniTask Task => new UniTask(promise);
        public bool TrySetResult() => promise.TrySetResult();
        public bool TrySetException(Exception exception) => promise.TrySetException(exception);
        public bool TrySetCanceled(CancellationToken cancellationToken = default) => promise.TrySetCanceled(cancellationToken);
    }

    public class UniTaskCompletionSource<T>
    {
        private readonly Promise<T> promise = new Promise<T>();
        public UniTask<T> Task => new UniTask<T>(promise);
        public bool TrySetResult(T result) => promise.TrySetResult(result);
        public bool TrySetException(Exception exception) => promise.TrySetException(exception);
        public bool TrySetCanceled(CancellationToken cancellationToken = default) => promise.TrySetCanceled(cancellationToken);
    }
}
