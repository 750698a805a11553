// Stand-in for Addressables' operation handles (UnityEngine.ResourceManagement.AsyncOperations): AsyncOperationHandle(<T>), status and download status.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.Internal;
using UnityEngine;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct DownloadStatus
    {
        public long TotalBytes;
        public long DownloadedBytes;
        public bool IsDone;
        public float Percent => TotalBytes > 0 ? (float)DownloadedBytes / TotalBytes : (IsDone ? 1f : 0f);
    }

    /// <summary>A load that finishes on the next frame (or at once on WaitForCompletion); its work runs when it finishes.</summary>
    internal sealed class AssetOperation
    {
        private Func<object> work;
        private readonly List<KeyValuePair<Delegate, Action<AssetOperation>>> completed = new List<KeyValuePair<Delegate, Action<AssetOperation>>>();
        private TaskCompletionSource<object> tcs;
        public object Result;
        public AsyncOperationStatus Status = AsyncOperationStatus.None;
        public Exception OperationException;
        public bool IsDone;
        public bool Released;
        public int RefCount = 1;
        public readonly string DebugName;

        public AssetOperation(string debugName, Func<object> work)
        {
            DebugName = debugName;
            this.work = work;
            // Every operation in this stub finishes at the next EarlyUpdate phase, or earlier if
            // Complete is called first, whatever it loads; its work runs only at that point,
            // whereas real Addressables operations finish whenever their provider does.
            LoopRunner.Post(LoopPhase.EarlyUpdate, Complete);
        }

        public static AssetOperation Done(string debugName, object result)
        {
            var op = new AssetOperation(debugName, () => result);
            op.Complete();
            return op;
        }

        public void Complete()
        {
            if (IsDone) return;
            try
            {
                Result = work();
                Status = AsyncOperationStatus.Succeeded;
            }
            catch (Exception e)
            {
                OperationException = e;
                Status = AsyncOperationStatus.Failed;
                Debug.LogError($"OperationException : {DebugName} : {e.Message}");
            }
            work = null;
            IsDone = true;
            tcs?.TrySetResult(Result);
            var callbacks = completed.ToArray();
            completed.Clear();
            foreach (var c in callbacks)
            {
                try { c.Value(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void AddCompleted(Delegate key, Action<AssetOperation> callback)
        {
            if (IsDone) callback(this);
            else completed.Add(new KeyValuePair<Delegate, Action<AssetOperation>>(key, callback));
        }

        public void RemoveCompleted(Delegate key)
        {
            int i = completed.FindIndex(c => Equals(c.Key, key));
            if (i >= 0) completed.RemoveAt(i);
        }

        public Task<object> Task
        {
            get
            {
                if (tcs == null)
                {
                    tcs = new TaskCompletionSource<object>();
                    if (IsDone) tcs.TrySetResult(Result);
                }
                return tcs.Task;
            }
        }
    }

    public struct AsyncOperationHandle
    {
        internal readonly AssetOperation op;
        internal AsyncOperationHandle(AssetOperation op) { this.op = op; }

        public bool IsValid() => op != null && !op.Released;
        public bool IsDone => Op.IsDone;
        public object Result => Op.Result;
        public AsyncOperationStatus Status => Op.Status;
        public Exception OperationException => Op.OperationException;
        /// <summary>
        /// Progress jumps straight from 0 to 1 with nothing in between, unlike Addressables, which
        /// reports partial progress while a load runs.
        /// </summary>
        public float PercentComplete => Op.IsDone ? 1f : 0f;
        public Task<object> Task => Op.Task;
        /// <summary>
        /// No byte counts are filled in, so TotalBytes stays 0 and Percent is 0 or 1 depending only
        /// on IsDone; real handles report download sizes for remote content.
        /// </summary>
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = Op.IsDone };
        public object WaitForCompletion() { Op.Complete(); return Op.Result; }
        public void Release() => UnityEngine.AddressableAssets.Addressables.Release(this);

        public event Action<AsyncOperationHandle> Completed
        {
            add { var v = value; Op.AddCompleted(v, o => v(new AsyncOperationHandle(o))); }
            remove { Op.RemoveCompleted(value); }
        }

        internal AssetOperation Op => IsValid() ? op : throw new Exception("Attempting to use an invalid operation handle");
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal readonly AssetOperation op;
        internal AsyncOperationHandle(AssetOperation op) { this.op = op; }

        public bool IsValid() => op != null && !op.Released;
        public bool IsDone => Op.IsDone;
        public TObject Result => Op.Result is TObject t ? t : default;
        public AsyncOperationStatus Status => Op.Status;
        public Exception OperationException => Op.OperationException;
        public float PercentComplete => Op.IsDone ? 1f : 0f;
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = Op.IsDone };

        public Task<TObject> Task
        {
            get
            {
                var inner = Op.Task;
                return inner.IsCompleted ? System.Threading.Tasks.Task.FromResult(Result) : CastTask(inner);
            }
        }

        private static async Task<TObject> CastTask(Task<object> inner)
        {
            // Resumes inline on the main loop (ConfigureAwait(false) would hop to the thread pool in real time).
            object o = await inner;
            return o is TObject t ? t : default;
        }

        /// <summary>Finishes the load at once on the calling thread and returns its result.</summary>
        public TObject WaitForCompletion()
        {
            Op.Complete();
            return Result;
        }

        public void Release() => UnityEngine.AddressableAssets.Addressables.Release(this);

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var v = value; Op.AddCompleted(v, o => v(new AsyncOperationHandle<TObject>(o))); }
            remove { Op.RemoveCompleted(value); }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.op);

        internal AssetOperation Op => IsValid() ? op : throw new Exception("Attempting to use an invalid operation handle");
    }
}
