/*
 * Home-screen preload list that holds one Addressables reference, to the home view prefab. Its
 * preload step batch-loads that prefab as a GameObject, awaits the load, and then marks preloading
 * done.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BrickGame
{
    [CreateAssetMenu(fileName = "HomeAsset", menuName = "ScriptableObjectConfig/Home Asset")]
    public class HomeAsset : PreLoadAssetBase
    {
        [Header("HomeView")]
        public AssetReferenceGameObject HomeView;

        protected override async UniTask PreLoadAssets()
        {
            var assets = new List<AssetReferenceGameObject>
            {
                HomeView,
            };
            // The null callback means no per-asset notification; only the completed batch handle
            // is awaited.
            var handle = Addressables.LoadAssetsAsync<GameObject>(assets, null);
            await handle;
            IsPreloadDone = true;
            await UniTask.Yield();
        }
    }
}
