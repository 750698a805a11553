/*
 * Root game configuration asset and static loader for the other configuration assets. Init loads
 * this asset by its Addressables path. It then loads and initializes the common, sound, home and
 * battle assets, in that order and each awaited before the next, and stores them in static
 * properties. InitJsonConfig uses reflection to find every concrete IConfigAccessor type in the
 * executing assembly and creates an instance of each. It initializes only the instances whose
 * module name matches, waiting one frame after each.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UniFramework;
using UniFramework.Machine;
using UniFramework.Pooling;

namespace BrickGame
{
    /// <summary>
    /// 游戏配置（资源）
    /// </summary>
    [CreateAssetMenu(fileName = "GameAsset", menuName = "ScriptableObjectConfig/GameAsset", order = 1)]
    public class GameAsset : ScriptableObject
    {
        //预加载类型资源

        //公共资源
        public AssetReferenceT<CommonAsset> CommonAsset;

        //主界面场景资源
        public AssetReferenceT<HomeAsset> HomeAsset;

        //战斗公共场景资源
        public AssetReferenceT<BattleCommonAsset> BattleCommonAsset;

        //音效资源
        public AssetReferenceT<SoundAsset> SoundSfxAsset;
        //关卡预加载资源
        public AssetReferenceT<BattleAsset> BattleAsset;

        /// <summary>
        /// These static properties stay null until Init assigns them, so readers must wait until
        /// Init has finished.
        /// </summary>
        public static GameAsset current { get; private set; }
        //初始状态共用资源
        public static CommonAsset common { get; private set; }
        public static HomeAsset home { get; private set; }
        public static BattleAsset battle { get; private set; }
        public static SoundAsset sound { get; private set; }

        public static async UniTask Init()
        {
            Debug.Log("Start Load GameConfig.asset ...");
            var handle = Addressables.LoadAssetAsync<GameAsset>("Assets/Res/Config/ScriptableObject/GameAsset.asset");
            await handle.Task;
            // current must be set before the next loads, because each of them reads its reference
            // field from this loaded asset.
            current = handle.Result;
            common = await GameModule.Resource.LoadAssetAsync<CommonAsset>(current.CommonAsset);
            await common.Init();
            sound = await GameModule.Resource.LoadAssetAsync<SoundAsset>(current.SoundSfxAsset);
            await sound.Init();
            home = await GameModule.Resource.LoadAssetAsync<HomeAsset>(current.HomeAsset);
            await home.Init();
            battle = await GameModule.Resource.LoadAssetAsync<BattleAsset>(current.BattleAsset);
            await battle.Init();
            Debug.Log("Load GameConfig.asset success!");
        }
        public static async UniTask<Dictionary<System.Type, IConfigAccessor>> InitJsonConfig(string moduleName)
        {
            Dictionary<System.Type, IConfigAccessor> dict = new Dictionary<System.Type, IConfigAccessor>();
            // Activator.CreateInstance needs a parameterless constructor on every matching type; a
            // type without one makes this enumeration throw.
            var configAccessors = System.Reflection.Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => typeof(IConfigAccessor).IsAssignableFrom(t) && 
                            !t.IsInterface && !t.IsAbstract).Select(System.Activator.CreateInstance).Cast<IConfigAccessor>();

            var enumerable = configAccessors as IConfigAccessor[] ?? configAccessors.ToArray();
            // If the assembly has no accessor types, the method returns the empty dictionary.
            if (!enumerable.Any()) return dict;
            foreach (var configAccessor in enumerable)
            {
                if (configAccessor.GetModuleName().Equals(moduleName))
                {
                    configAccessor.Init();
                    // Entries are keyed by runtime type, and TryAdd keeps the first entry instead
                    // of throwing if a key repeats.
                    dict.TryAdd(configAccessor.GetType(), configAccessor);
                    // Waiting one frame after each matching accessor spreads the synchronous
                    // config reads across several frames.
                    await UniTask.NextFrame();
                }
            }
            return dict;
        }
    }
}
