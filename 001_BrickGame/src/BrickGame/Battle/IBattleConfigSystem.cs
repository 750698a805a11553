/*
 * Battle system contract to add, remove and fetch configs by their type alone.
 */
namespace BrickGame.Battle
{
    public interface IBattleConfigSystem : IBattleSystem
    {
        void AddConfig<T>(T config);
        void RemoveConfig<T>();
        T GetConfig<T>() where T : class;
    }
}
