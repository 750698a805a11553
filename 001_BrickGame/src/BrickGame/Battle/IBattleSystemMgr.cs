/*
 * Manages battle systems by type: create, add, get, or remove one or all, plus an OnUpdate call;
 * every system type needs a parameterless constructor.
 */
namespace BrickGame.Battle
{
    public interface IBattleSystemMgr
    {
        T CreateSystem<T>() where T : class, IBattleSystem, new();
        void AddSystem<T>(T system) where T : class, IBattleSystem, new();
        T GetSystem<T>() where T : class, IBattleSystem, new();
        void RemoveSystem<T>() where T : class, IBattleSystem, new();
        void RemoveAllSystem();
        void OnUpdate();
    }
}
