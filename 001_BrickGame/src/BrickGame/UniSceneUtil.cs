/*
 * Loads a scene by name asynchronously, reporting the operation's progress once per frame and a
 * final 1 on completion. If Unity returns no operation, it returns without reporting anything.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace BrickGame
{
    public static class UniSceneUtil
    {
        /// <summary>
        /// 异步加载场景（带进度回调）
        /// </summary>
        public static async UniTask LoadSceneAsync(
            string sceneName, 
            Action<float> progress = null)
        {
            var task = SceneManager.LoadSceneAsync(sceneName);
            if (task == null)
                return;

            while (!task.isDone)
            {
                progress?.Invoke(task.progress);
                await UniTask.Yield();
            }
            progress?.Invoke(1f);
        }
    }
}
