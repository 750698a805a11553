/*
 * Sound-effect preload list whose preload step loads nothing. It marks itself done and yields one
 * frame before returning.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BrickGame
{
    [CreateAssetMenu(fileName = "SoundAsset", menuName = "ScriptableObjectConfig/Sound Asset")]
    public class SoundAsset : PreLoadAssetBase
    {
        protected override async UniTask PreLoadAssets()
        {
            IsPreloadDone = true;
            await UniTask.Yield();
        }
    }
}
