/*
 * Plain data for tuning values such as gravity, camera size, theme, scale, revival, auto-play and
 * hit distances, read from and written to JSON by GMDataTable.
 */
namespace BrickGame {
    public class GMData {

        public float PlayerGravityScale;
        public float CameraSize;
        public int CurTheme; // [0, 3]
        public bool UIThemeSwitch;
        public int PlayerScale; // [0, 3]
        public int ShowVelInBattle; // [0, 3]
        public float RevivalGoBackFps; // 0.0 表示禁用，> 1 表示返回上一点的时间
        public int NoneDieInBattle; // 战斗中不死
        public int AutoPlayInBattle; // 战斗自动进行 [0, 3]
            
        public float PerfectPlusDis;
        public float PerfectDis;
        public float GreatDis;
        public float GoodDis;

    }
}
