/*
 * Battle contract with separate OnUpdate and OnLateUpdate hooks.
 */
namespace BrickGame.Battle
{
    public interface IBattleUpdateSystem
    {
        void OnUpdate();
        void OnLateUpdate();
    }
}
