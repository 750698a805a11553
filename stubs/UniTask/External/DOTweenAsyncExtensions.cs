// Stand-in for UniTask's DOTween integration (Cysharp.Threading.Tasks.DOTweenAsyncExtensions): awaiting a tween until it completes or is killed.
using System.Threading;
using Cysharp.Threading.Tasks.Internal;
using DG.Tweening;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum TweenCancelBehaviour
    {
        Kill, KillWithCompleteCallback, Complete, CompleteWithSequenceCallback, CancelAwait,
        KillAndCancelAwait, KillWithCompleteCallbackAndCancelAwait, CompleteAndCancelAwait, CompleteWithSequenceCallbackAndCancelAwait
    }

    public static class DOTweenAsyncExtensions
    {
        /// <summary>Completes when the tween completes or is killed; a canceled token applies the cancel behaviour and throws.</summary>
        public static UniTask ToUniTask(this Tween tween, TweenCancelBehaviour tweenCancelBehaviour = TweenCancelBehaviour.Kill, CancellationToken cancellationToken = default)
        {
            if (!tween.IsActive() || tween.IsComplete()) return UniTask.CompletedTask;
            if (cancellationToken.IsCancellationRequested) { Cancel(tween, tweenCancelBehaviour); return UniTask.FromCanceled(cancellationToken); }
            var p = new Promise();
            tween.OnFinished(() => p.TrySetResult());
            if (cancellationToken.CanBeCanceled)
                LoopRunner.Add(LoopPhase.Update, () =>
                {
                    if (p.IsCompleted) return false;
                    if (!cancellationToken.IsCancellationRequested) return true;
                    p.TrySetCanceled(cancellationToken);
                    Cancel(tween, tweenCancelBehaviour);
                    return false;
                });
            return new UniTask(p);
        }

        public static UniTask.Awaiter GetAwaiter(this Tween tween) => tween.ToUniTask().GetAwaiter();

        private static void Cancel(Tween tween, TweenCancelBehaviour behaviour)
        {
            switch (behaviour)
            {
                case TweenCancelBehaviour.Kill: case TweenCancelBehaviour.KillAndCancelAwait: tween.Kill(); break;
                case TweenCancelBehaviour.KillWithCompleteCallback: case TweenCancelBehaviour.KillWithCompleteCallbackAndCancelAwait: tween.Kill(true); break;
                // UniTask calls tween.Complete(true) for the two CompleteWithSequenceCallback
                // behaviours so sequence callbacks fire; here all four Complete behaviours call
                // Complete() with no argument.
                case TweenCancelBehaviour.Complete: case TweenCancelBehaviour.CompleteWithSequenceCallback:
                case TweenCancelBehaviour.CompleteAndCancelAwait: case TweenCancelBehaviour.CompleteWithSequenceCallbackAndCancelAwait: tween.Complete(); break;
            }
        }
    }
}
