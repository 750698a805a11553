/*
 * A singleton MonoBehaviour manager whose awake hook does nothing.
 */
using UniFramework.Utils;

namespace BrickGame
{
    public class EffectManager : SingleMonoInstance<EffectManager>
    {
        protected override void DoAwake()
        {
        }
    }
}
