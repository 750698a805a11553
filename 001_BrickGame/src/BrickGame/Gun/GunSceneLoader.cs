/*
 * Enters and leaves gun repair mode. DoEnterGun shows the loading window, loads the GunRepair
 * scene and looks up the weapon's config. It then loads the repair scene prefab, the weapon prefab
 * and the repair view in parallel, and once all three finish it closes the loading window and
 * spawns the weapon disassembled. LoadSceneAsset reads the GameWorldAttribute on the scene type to
 * find the prefab and, when one is given, a lighting asset whose Normal entry is copied into the
 * global render settings.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using UniFramework;
using static UniFramework.GameModule;
using GunAssembly;
using BrickGame.Gun.View;

namespace BrickGame.Gun
{
    public class GunSceneLoader
    {
        public async UniTask DoEnterGun(GunEnterData gunEnterData)
        {
            GameEvent.Send(NoticeConst.OPEN_LOADING_WINDOW);

            await UniSceneUtil.LoadSceneAsync("GunRepair");

            WeaponConfigComposite gunConfig = ConfigMgr.GetConfigCatalog<GunPartConfigCatalog>().GetGunConfig(gunEnterData.weaponId);

            // ".prefab" is appended to this path when the weapon asset is loaded below.
            string assetPath = ArtResourceUtil.GetResourcePath(gunConfig.gun_config.mode_path_id, true);

            (GunRepairScene repairScene, GameObject weaponObj, GunViewRepair gunViewRepair) = await UniTask.WhenAll(LoadSceneAsset<GunRepairScene>(), _resourceModule.LoadAssetAsync<GameObject>(assetPath + ".prefab"), UI.ShowUIAsyncAwait<GunViewRepair>(new object[] { gunConfig }));
            // Sent only after all three parallel loads complete, so the loading window covers the
            // whole wait.
            GameEvent.Send(NoticeConst.CLOSE_LOADING_WINDOW);

            repairScene.SpawnWeapon(weaponObj, WeaponState.Disassemble, 0, gunConfig.gun_config.gun_size);
        }

        public void Exit()
        {
            // Closes only the view; the loaded scene and the spawned weapon are left to other
            // code.
            UI.CloseUI<GunViewRepair>();
        }
        private async UniTask<T> LoadSceneAsset<T>() where T : SceneBase
        {
            Type sceneType = typeof(T);
            // A scene type without GameWorldAttribute throws GameFrameworkException.
            GameWorldAttribute attribute = Attribute.GetCustomAttribute(sceneType, typeof(GameWorldAttribute)) as GameWorldAttribute;
            if (attribute == null)
            {
                throw new GameFrameworkException($"Attribute is required for type {sceneType.Name} for initialization");
            }

            // An empty Location falls back to the type name, for example GunRepairScene.
            string sceneLocation = !string.IsNullOrEmpty(attribute.Location) ? attribute.Location : sceneType.Name;
            // With no render setting location, only the prefab is loaded and the render settings
            // stay as they are.
            if (string.IsNullOrEmpty(attribute.RenderSettingLocation))
            {
                var sceneObj = await _resourceModule.LoadGameObjectAsync(sceneLocation);
                return sceneObj.GetComponent<T>();
            }

            (GameObject scene, LightMapDataObj data) = await UniTask.WhenAll(_resourceModule.LoadGameObjectAsync(sceneLocation), _resourceModule.LoadAssetAsync<LightMapDataObj>(attribute.RenderSettingLocation));
            // Only the entry titled Normal is used; the other entries in Infos are ignored.
            LightMapInfo info = data.Infos.Find(n => n.Title == "Normal");
            ApplyRenderSetting(info);

            T retScene = scene.GetComponent<T>();
            // The reflection probe is applied only when the chosen entry has a texture.
            if (info.ReflectionProbeTex != null)
                retScene.ApplyReflectionProbe(info.ReflectionProbeTex);
            return retScene;
        }

        private void ApplyRenderSetting(LightMapInfo info)
        {
            // Copies skybox, ambient, fog and reflection values onto Unity's global
            // RenderSettings, which affect every camera rendering the loaded scenes.
            RenderSettings.skybox = info.Skybox;

            RenderSettings.ambientSkyColor = info.AmbientColor;

            RenderSettings.fog = info.UseFog;
            RenderSettings.fogColor = info.FogColor;
            RenderSettings.fogMode = info.FogMode;
            RenderSettings.fogDensity = info.FogDensity;
            RenderSettings.fogStartDistance = info.LinearFogStartDistance;
            RenderSettings.fogEndDistance = info.LinearFogEndDistance;
            RenderSettings.ambientMode = info.AmbientMode;
            RenderSettings.ambientEquatorColor = info.EquatorColor;
            RenderSettings.ambientGroundColor = info.GroundColor;
            RenderSettings.reflectionIntensity = info.ReflectionIntensity;
            RenderSettings.reflectionBounces = info.ReflectionBounces;
        }

        /// <summary>
        /// Fetched from the module system when the loader is constructed.
        /// </summary>
        private IResourceModule _resourceModule = UniFramework.ModuleSystem.GetModule<IResourceModule>();
    }
}
