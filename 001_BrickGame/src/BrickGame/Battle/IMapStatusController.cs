/*
 * Map status contract: Init takes the status system, then enter, update, exit, clear, and report
 * the next MapStatus.
 */
namespace BrickGame.Battle
{
    public interface IMapStatusController
    {
        void Init(BattleStatusSystem statusSystem);

        void OnEnter();
        void OnUpdate();
        void OnExit();
        void Clear();
        
        MapConst.MapStatus GetNextStatus();
    }
}
