//游戏状态
using UniFramework;
using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// Top-level states run by the state machine.
    /// </summary>
    public enum GameState
    {
        Launch, // 游戏加载
        Home, // 主界面
        Battle, // 游戏关卡内
        Gun,
    }
}
