// Stand-in for UniTask's async method builders (Cysharp.Threading.Tasks.CompilerServices) that make async UniTask/UniTask<T>/UniTaskVoid methods work.
using System;
using System.Runtime.CompilerServices;
using Cysharp.Threading.Tasks.Internal;

namespace Cysharp.Threading.Tasks.CompilerServices
{
    internal static class BuilderHelper
    {
        /// <summary>Boxes the state machine once per promise and hooks its MoveNext to the awaiter.</summary>
        public static void Await<TAwaiter, TStateMachine>(Promise promise, ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            if (promise.StateMachine == null) promise.StateMachine = stateMachine;
            // UniTask's builders pass critical awaiters to UnsafeOnCompleted; this helper calls
            // OnCompleted for every awaiter, so awaiters that tell the two apart, such as Task's,
            // capture and flow the execution context here.
            awaiter.OnCompleted(promise.StateMachine.MoveNext);
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private Promise promise;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => promise == null ? UniTask.CompletedTask : new UniTask(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() { promise?.TrySetResult(); }

        public void SetException(Exception exception)
        {
            promise ??= new Promise();
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private Promise<T> promise;
        private T result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => promise == null ? new UniTask<T>(result) : new UniTask<T>(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T value)
        {
            if (promise == null) result = value;
            else promise.TrySetResult(value);
        }

        public void SetException(Exception exception)
        {
            promise ??= new Promise<T>();
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<T>();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise<T>();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private Promise promise;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() { }

        public void SetException(Exception exception) => Promise.ReportUnobserved(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            promise ??= new Promise();
            BuilderHelper.Await(promise, ref awaiter, ref stateMachine);
        }
    }
}
