namespace BrickGame.Battle.EffectPipeline.Target.Achievement
{
    /// <summary>
    /// Returns the inherited empty target list; only its return type is set to Block.
    /// </summary>
    public class EffectTargetSelfBlock : EffectTargetBase
    {
        public override void Init()
        {
        }

        public override EffectConst.EffectTargetReturnType GetTargetReturnType()
        {
            return EffectConst.EffectTargetReturnType.Block;
        }
    }
}
