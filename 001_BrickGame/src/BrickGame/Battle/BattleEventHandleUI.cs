/*
 * Handles the recover window's continue click by broadcasting MAP_FAIL_RECOVER and then closing
 * BattleMapReCoverWindow, the window BattleRecoverFlowLogic opens on failure.
 */
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleUI : BattleEventHandle<BattleEventHandleUI>
    {
        protected override void OnInit()
        {
        }

        void OnRecoverContinueClick()
        {
            GameEvent.Send(BattleEvent.MAP_FAIL_RECOVER);
            GameModule.UI.CloseUI<BattleMapReCoverWindow>();
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEventUI.ON_RECOVER_CONTINUE_CLICK, OnRecoverContinueClick);
        }
    }
}
