using Cysharp.Threading.Tasks;
using UnityEngine;
using UniFramework.Utils;
using Debug = UnityEngine.Debug;

namespace BrickGame.Battle.EffectPipeline.Target
{
    //技能 获取目标类
    public class EffectTargetFactory
    {
    }
}
