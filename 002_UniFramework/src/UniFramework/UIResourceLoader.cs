/*
 * Implements IUIResourceLoader by passing synchronous and asynchronous GameObject loads, with the
 * optional parent and cancellation token, to an IResourceModule. The readonly field takes that
 * module from ModuleSystem once, when the loader is constructed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using System.Threading;

namespace UniFramework
{
    public class UIResourceLoader : IUIResourceLoader
    {
        readonly IResourceModule m_ResourceLoaderImp = ModuleSystem.GetModule<IResourceModule>();

        /// <summary>
        /// 加载资源（同步）
        /// <param name="location">资源路径</param>
        /// <param name="parent">父对象</param>
        /// <returns>资源对象</returns>
        /// </summary>
        public GameObject LoadGameObject(string location, Transform parent = null)
        {
            return m_ResourceLoaderImp.LoadGameObject(location, parent);
        }

        public async UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null, CancellationToken cancellationToken = default)
        {
            // The cancellation token goes through unchanged, so cancelling it cancels the module's
            // load.
            return await m_ResourceLoaderImp.LoadGameObjectAsync(location, parent, cancellationToken);
        }
    }
}
