using BrickGame.Battle.EffectPipeline.Target;

namespace BrickGame.Battle.EffectPipeline
{
    public class MapEffectBuff
    {
        /// <summary>
        /// -1 means no combine id has been set.
        /// </summary>
        public int CombineID = -1;
        public MapEntity LinkEntity;

        public bool BuffEnable;

        public EffectCombineConfig EffectCombineData;

        public float RunDelayTime = 0;

        public bool TriggerNext = false;

        public EffectTargetBase TargetCtrl;

        public string BuffId;

        public void InitByEntityData(MapEntity entityData)
        {
        }
    }
}
