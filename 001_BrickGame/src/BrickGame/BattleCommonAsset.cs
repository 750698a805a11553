/*
 * Empty asset type that can be created from the editor asset menu, and which GameAsset references
 * as battle-common content.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BrickGame
{
    [CreateAssetMenu(fileName = "BattleCommonAsset", menuName = "ScriptableObjectConfig/BattleCommon Asset")]
    public class BattleCommonAsset : ScriptableObject
    {
    }
}
