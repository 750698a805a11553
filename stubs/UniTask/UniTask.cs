// Stand-in for UniTask's awaitable types (Cysharp.Threading.Tasks): UniTask, UniTask<T>, UniTaskVoid and their awaiters.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Cysharp.Threading.Tasks.CompilerServices;
using Cysharp.Threading.Tasks.Internal;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        /// <summary>
        /// A promise here can be awaited and its Status read any number of times, whereas a real
        /// UniTask from an async method throws InvalidOperationException when awaited a second
        /// time.
        /// </summary>
        internal readonly Promise source;

        internal UniTask(Promise source) { this.source = source; }

        public UniTaskStatus Status => source == null ? UniTaskStatus.Succeeded : source.Status;

        public Awaiter GetAwaiter() => new Awaiter(this);

        /// <summary>Runs the task without awaiting it; a failure is logged.</summary>
        public void Forget()
        {
            var p = source;
            if (p == null) return;
            p.OnCompleted(() => { if (p.Error != null) Promise.ReportUnobserved(p.Error); });
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTask task;
            public Awaiter(UniTask task) { this.task = task; }
            public bool IsCompleted => task.source == null || task.source.IsCompleted;
            public void GetResult() { task.source?.ThrowIfFailed(); }
            public void OnCompleted(Action continuation) => task.source.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => task.source.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> source;
        private readonly T result;

        public UniTask(T result) { this.result = result; source = null; }
        internal UniTask(Promise<T> source) { this.source = source; result = default; }

        public UniTaskStatus Status => source == null ? UniTaskStatus.Succeeded : source.Status;

        public Awaiter GetAwaiter() => new Awaiter(this);

        public static implicit operator UniTask(UniTask<T> self) => new UniTask(self.source);

        public void Forget() => ((UniTask)this).Forget();

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTask<T> task;
            public Awaiter(UniTask<T> task) { this.task = task; }
            public bool IsCompleted => task.source == null || task.source.IsCompleted;
            public T GetResult()
            {
                if (task.source == null) return task.result;
                task.source.ThrowIfFailed();
                return task.source.Result;
            }
            public void OnCompleted(Action continuation) => task.source.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => task.source.OnCompleted(continuation);
        }
    }

    /// <summary>Fire-and-forget return type; exceptions are logged.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }
}

namespace Cysharp.Threading.Tasks.Internal
{
    /// <summary>The completion state behind a pending UniTask; continuations run inline when it settles.</summary>
    internal class Promise
    {
        private List<Action> continuations;
        private Exception error;
        private readonly object gate = new object();
        public UniTaskStatus Status { get; private set; }
        /// <summary>The boxed state machine of the async method producing this promise (builders only).</summary>
        internal System.Runtime.CompilerServices.IAsyncStateMachine StateMachine;

        public bool IsCompleted => Status != UniTaskStatus.Pending;
        public Exception Error => error;

        public bool TrySetResult() => Settle(UniTaskStatus.Succeeded, null);
        public bool TrySetException(Exception e) =>
            Settle(e is OperationCanceledException ? UniTaskStatus.Canceled : UniTaskStatus.Faulted, e);
        public bool TrySetCanceled(System.Threading.CancellationToken token = default) =>
            Settle(UniTaskStatus.Canceled, new OperationCanceledException(token));

        protected bool Settle(UniTaskStatus status, Exception e)
        {
            List<Action> toRun;
            lock (gate)
            {
                if (Status != UniTaskStatus.Pending) return false;
                error = e;
                Status = status;
                toRun = continuations;
                continuations = null;
            }
            if (toRun != null)
                foreach (var c in toRun)
                {
                    try { c(); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
            return true;
        }

        public void OnCompleted(Action continuation)
        {
            lock (gate)
            {
                if (Status == UniTaskStatus.Pending)
                {
                    (continuations ??= new List<Action>()).Add(continuation);
                    return;
                }
            }
            continuation();
        }

        public void ThrowIfFailed()
        {
            if (Status == UniTaskStatus.Pending) throw new InvalidOperationException("UniTask is not completed yet.");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Logs a failure nobody awaits (Forget, UniTaskVoid); cancellations stay silent as in UniTask.</summary>
        internal static void ReportUnobserved(Exception e)
        {
            if (e is OperationCanceledException) return;
            Debug.LogException(e);
        }
    }

    internal sealed class Promise<T> : Promise
    {
        public T Result { get; private set; }

        public bool TrySetResult(T value)
        {
            if (IsCompleted) return false;
            Result = value;
            return Settle(UniTaskStatus.Succeeded, null);
        }
    }
}
