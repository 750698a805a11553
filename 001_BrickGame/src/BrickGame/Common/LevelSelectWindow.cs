/*
 * Declares a window class and its view-data class in BrickGame.Common, both with no members.
 */
using BrickGame.Items;
using Cysharp.Threading.Tasks;
using HotFix;
using HotFix.Manager;
using Obfuz;
using UniFramework;
using UniFramework.Event;
using UniFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using ValueType = HotFix.Event.ValueType;

namespace BrickGame.Common
{
    public class LevelSelectViewData
    {

    }
    
    public class LevelSelectWindow : UIWindow
    {

    }
}
