/*
 * Shared enums for art resource kinds, top-level game states, item row kinds, item kinds, and
 * results of a level-entry check.
 */
namespace BrickGame
{
    public enum ArtResourceType
    {
        None = 0,
        Map = 1,
        Model = 2,
        Image = 3,
        LevelProgress = 4,
        LoadingScreen = 5,
        GunModel = 6,
    }

    //游戏状态
    public enum GameState
    {
        Launcher = 0, // 游戏加载
        Guide = 1,
        Home = 2, // 主界面
        Battle = 3, // 游戏关卡内
        Gun = 4,
    }

    public enum ItemDataType
    {
        TITLE = 0,
        PACKAGE = 1,
        GOLD = 2,
        AD = 3,
    }

    public enum ItemType
    {
        Coin = 1,
        Energy = 2,
        DoubleCoinBuff = 3,
        InfiniteEnergyBuff = 4,
    }

    /// <summary>
    /// LackOfEnergy is the only refusal reason defined here.
    /// </summary>
    public enum LevelEnterRequireResult
    {
        Success = 0,
        LackOfEnergy = 1,
    }
}
