/*
 * Base for battle map components; Init stores the battle before calling the subclass OnInit hook.
 */
using UniFramework.Event;

namespace BrickGame.Battle
{
    public abstract class BattleMapController : EventMono
    {
        protected BattleBase m_Battle;

        protected abstract void OnInit();

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
            OnInit();
        }
    }
}
