/*
 * Logic contract with separate OnUpdate and OnLateUpdate hooks.
 */
namespace BrickGame.Battle
{
    public interface IUpdateLogic
    {
        void OnUpdate();
        void OnLateUpdate();
    }
}
