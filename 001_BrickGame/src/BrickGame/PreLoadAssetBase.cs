/*
 * Base class for preload-list assets. PreLoad runs the subclass's PreLoadAssets at most once,
 * guarded by the done and in-progress flags. A call made while loading is in progress returns at
 * once without waiting for it to finish.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

namespace BrickGame
{
    /// <summary>
    /// 所有预加载线清单继承父类
    /// </summary>
    public class PreLoadAssetBase:ScriptableObject
    {
        public bool IsPreloadDone { get; set; }
        public bool IsPreLoading { get; set; }
        public UniTask preLoadTask;
        public virtual async UniTask Init()
        {
        }
        /// <summary>
        /// 预加载，不参与最小依赖加载
        /// </summary>
        public async UniTask PreLoad()
        {
            if(IsPreloadDone || IsPreLoading)
                return;
            // preLoadTask holds the running load, so other code can await the same task instead of
            // starting a second one.
            preLoadTask = PreLoadAssets();
            IsPreLoading = true;
            await preLoadTask;
            IsPreloadDone = true;
            IsPreLoading = false;
        }

        protected virtual async UniTask PreLoadAssets()
        {
            await UniTask.CompletedTask;
            
        }
        
    }
}
