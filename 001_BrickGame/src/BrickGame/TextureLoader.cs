/*
 * Synchronous Addressables loading. TextureLoader blocks in its constructor until the texture at a
 * path is loaded and keeps the handle for Dispose. TextureLoadMgr blocks while it loads a battle
 * target icon sprite from a fixed folder. Both stall the calling thread until the asset is ready.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace BrickGame
{
    public class TextureLoader 
    {
        private Texture m_Texture = default;
        
        private readonly AsyncOperationHandle<Texture> m_Handle;
        
        public TextureLoader(string path)
        {
            m_Handle = Addressables.LoadAssetAsync<Texture>(path);
            m_Texture = m_Handle.WaitForCompletion();
        }
        
        public Texture GetTexture()
        {
            return m_Texture;
        }
        
        public void Dispose()
        {
            Addressables.Release(m_Handle);
            Addressables.Release(m_Texture);
        }
    }
    
    public static class TextureLoadMgr
    {
        const string DefaultPath = "Assets/Res/Module/Battle/Texture/TargetIcon/";
        
        public static Sprite LoadBattleTargetIcon(string resName = "")
        {
            // For example, resName "Star" gives
            // Assets/Res/Module/Battle/Texture/TargetIcon/Star.png.
            var path = DefaultPath + resName + ".png";
            
            var handle = Addressables.LoadAssetAsync<Sprite>(path);
            handle.WaitForCompletion();
            
            return handle.Result;
        }
    }
}
