/*
 * Config row combining trigger ids, a target system id and an effect system id with effect
 * amounts, target parameters and two ordering values.
 */
namespace BrickGame
{
    public class EffectCombineConfig
    {
        public int id;
        public int[] Trigger_System_ID;
        public int Target_System_ID;
        public int Effect_System_ID;
        public int[] Effect_Amount;
        public int[] Target_Para;
        public int diffEffect_order;
        public int sameEffect_sort_order;
    }
}
