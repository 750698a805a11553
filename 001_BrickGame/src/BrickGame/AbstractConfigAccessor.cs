/*
 * Loads a configuration text asset through the game's resource module and passes its text to a
 * subclass for parsing. A subclass supplies the module name, the asset key and the parse step, and
 * Init performs the whole read synchronously.
 */
using UniFramework;
using UnityEngine;
using UnityEngine.Serialization;

namespace BrickGame
{
    public abstract class AbstractConfigAccessor:IConfigAccessor
    {
        public abstract string GetModuleName();
        protected abstract string GetAssetKey();
        protected abstract void OnReadSucceed(string jsonStr);
        public void Init()
        {
            ReadConfig();
        }
        private void ReadConfig()
        {
            var configAssetKey = GetAssetKey();
            Debug.Log("ConfigMgr Load key: " + configAssetKey);
            TextAsset textAsset = GameModule.Resource.LoadAsset<TextAsset>(configAssetKey);
            // A missing asset is not thrown as an error: OnReadSucceed still runs, but with null,
            // so a subclass must cope with a null string.
            if (textAsset)
            {
                string jsonStr = textAsset.text;
                OnReadSucceed(jsonStr);
            }
            else
            {
                Debug.LogError("读取配置失败：" + configAssetKey);
                OnReadSucceed(null);
            }
        }
    }
}
