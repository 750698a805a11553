/*
 * Battle system contract to add, remove and fetch IBattleData class objects by their type alone,
 * with no other key.
 */
namespace BrickGame.Battle
{
    public interface IBattleDataSystem : IBattleSystem
    {
        void AddData<T>(T data) where T : class, IBattleData;
        void RemoveData<T>() where T : class, IBattleData;
        T GetData<T>() where T : class, IBattleData;
    }
}
