/*
 * Base for scene behaviours that hold a reflection probe set in the inspector;
 * ApplyReflectionProbe replaces the probe's baked texture with the one it is given.
 */
using Obfuz;
using UnityEngine;
using UnityEngine.UI;

namespace GunAssembly
{
    /// <summary>
    /// 场景基类
    /// </summary>
    [ObfuzIgnore(ObfuzScope.All)]
    public abstract class SceneBase : MonoBehaviour
    {
        [SerializeField]
        protected ReflectionProbe _reflectionProbe;
        
        /// <summary>
        /// 应用环境反射球
        /// </summary>
        /// <param name="reflectionProbeTexture"></param>
        public void ApplyReflectionProbe(Texture reflectionProbeTexture)
        {
            _reflectionProbe.bakedTexture = reflectionProbeTexture;
        }
    }
}
