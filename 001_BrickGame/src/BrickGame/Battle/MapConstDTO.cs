/*
 * Holds ball and map tuning values that Init copies field by field from a MapConstConfig. Clear
 * and OnCopyData have empty bodies, so the base Copy leaves these fields unchanged and Clear
 * resets nothing.
 */
using BrickGame.Config;

namespace BrickGame.Battle
{
    public class MapConstDTO : MapDTOBase<MapConstDTO>
    {
        public int BallNum; //球的数量

        public float BallSize; //球大小
        public float BallShotLerpTime; //发射球的间隔时间
        public float BallSpeed; //球速度
        public float SpeedUpWaitTime;//球加速前静止的时间

        public float BallSpeedUp; //球的加速度
        public float AnimSpeedUp; //动画速度
        public float DeathAngleChange; //死亡线的反射角度

        public int MapBottomBlankHeight; //距离最低处多一行用于放方块

        public override void Clear()
        {
        }

        protected override void OnCopyData(MapConstDTO dto)
        {
        }

        /// <summary>
        /// Overwrites every field, so it can be called again to load another config. constConfig
        /// must not be null.
        /// </summary>
        public void Init(MapConstConfig constConfig)
        {
            BallNum = constConfig.BallNum;
            BallSize = constConfig.BallSize;
            BallShotLerpTime = constConfig.BallShotLerpTime;
            BallSpeed = constConfig.BallSpeed;
            SpeedUpWaitTime = constConfig.SpeedUpWaitTime;

            BallSpeedUp = constConfig.BallSpeedUp;
            AnimSpeedUp = constConfig.AnimSpeedUp;
            DeathAngleChange = constConfig.DeathAngleChange;
            MapBottomBlankHeight = constConfig.MapBottomBlankHeight;
        }
    }
}
