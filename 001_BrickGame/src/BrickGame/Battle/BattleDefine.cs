/*
 * Small value types and enums that battle code passes around: hit and aim data, heal and hurt
 * popup data, and entry and mode selectors. The heal and hurt structs share one layout, which
 * MapHPUIFollower fills with block size, position, amount and animator speed.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public struct BallHitAnimData
    {
        public Vector2 point;
        public string firstHitId;
        public int hitAudioId;
    }

    public enum BattleActionType
    {
        Replay = 0,
        Recover = 1,
        Clear = 2,
    }

    public struct BattleAimData
    {
        public Vector3 ballPos;
        public Vector2 shotVec;
    }

    public enum BattleEnterType
    {
        HomeLevelSelected = 0,
    }

    public struct BattleHealInfo
    {
        public int ItemSizeX;
        public int ItemSizeY;
        public int Value;
        public Vector3 Pos;
        public float AniSpeed;
    }

    public struct BattleHurtInfo
    {
        public int ItemSizeX;
        public int ItemSizeY;
        public int Value;
        public Vector3 Pos;
        public float AniSpeed;
    }

    public enum BattleMode
    {
        NORMAL = 0,
    }
}
