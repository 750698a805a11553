using System.Collections.Generic;

namespace BrickGame.Battle.EffectPipeline.Target
{
    public abstract class EffectTargetBase
    {
        /// <summary>
        /// The default implementation returns a new empty list, never null.
        /// </summary>
        public virtual List<T> GetTarget<T>(MapEffectBuff buff) where T : class
        {
            return new List<T>();
        }

        public abstract void Init();

        public abstract EffectConst.EffectTargetReturnType GetTargetReturnType();
    }
}
