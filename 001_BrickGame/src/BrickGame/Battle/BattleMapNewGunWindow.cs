/*
 * Declares the data passed to the recover window (the recover count) and an empty UIWindow
 * subclass.
 */
using UniFramework;
using BrickGame.Battle;
using TMPro;
using UnityEngine.UI;

namespace BrickGame.Battle
{
    public class BattleMapReCoverWindowData
    {
        public int recoverCount;
    }

    public class BattleMapNewGunWindow : UIWindow
    {
    }
}
