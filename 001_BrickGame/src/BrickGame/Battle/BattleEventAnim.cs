/*
 * Integer ids for hurt, hit, destroy and ball-hit animations and for hurt and heal text, each made
 * from its own name by RuntimeId.ToRuntimeId.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public static class BattleEventAnim
    {
        public static readonly int RunHurtAnim = RuntimeId.ToRuntimeId("RunHurtAnim");
        public static readonly int RunNotDestroyHitAnim = RuntimeId.ToRuntimeId("RunNotDestroyHitAnim");
        public static readonly int RunDestroyAnim = RuntimeId.ToRuntimeId("RunDestroyAnim");
        public static readonly int RunBallHitAnim = RuntimeId.ToRuntimeId("RunBallHitAnim");

        public static readonly int PlayHurtText = RuntimeId.ToRuntimeId("PlayHurtText");
        public static readonly int PlayHealText = RuntimeId.ToRuntimeId("PlayHealText");
    }
}
