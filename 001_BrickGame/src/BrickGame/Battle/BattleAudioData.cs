/*
 * Pairs an integer Id with a float Speed as plain data.
 */
namespace BrickGame.Battle
{
    public class BattleAudioData
    {
        public int Id;
        public float Speed;
    }
}
