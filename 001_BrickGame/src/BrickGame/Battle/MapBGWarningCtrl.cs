/*
 * Battle map controller whose OnInit override does nothing.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBGWarningCtrl : BattleMapController
    {
        protected override void OnInit()
        {
        }
    }
}
