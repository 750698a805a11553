/*
 * Shared preload list that GameAsset.Init loads and initializes first. Its Init does nothing, and
 * its preload step batch-loads an empty key list before marking itself done.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
namespace BrickGame
{
    [CreateAssetMenu(fileName = "CommonAsset", menuName = "ScriptableObjectConfig/CommonAsset Config")]
    public class CommonAsset : PreLoadAssetBase
    {
        public override async UniTask Init()
        {
        }

        protected override async UniTask PreLoadAssets()
        {
            await Addressables.LoadAssetsAsync<GameObject>(new List<AssetReferenceGameObject>(), null);
            IsPreloadDone = true;
            await UniTask.Yield();
        }
    }
}
