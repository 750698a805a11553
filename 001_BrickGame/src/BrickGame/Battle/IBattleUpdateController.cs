/*
 * Battle controller contract with a single OnUpdate hook.
 */
namespace BrickGame.Battle
{
    public interface IBattleUpdateController
    {
        void OnUpdate();
    }
}
