/*
 * Plays camera shake for map events. Integer vibrate types are queued, and within one frame only
 * the highest is played in Update through its config string; string configs play at once. For
 * example, types 2, 5 and 3 in one frame play only 5.
 */
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class MapCamVibrateController : BattleMapController
    {
        private int m_NextVibrateType = -1;
        private MapCamera m_MapCamera;

        protected override void OnInit()
        {
            m_MapCamera = m_Battle.BattleScene.GetMapCamera();
            AddEvent();
        }

        private void Update()
        {
            if (m_NextVibrateType <= 0)
                return;

            var cfg = DefaultConfigHelper.GetConfigString(m_NextVibrateType);
            if (!cfg.IsNullOrEmpty())
                m_MapCamera.PlayVibrate(cfg);

            // Reset to -1 so nothing plays in the next frame until a new type arrives.
            m_NextVibrateType = -1;
        }

        private void SetNextVibrateType(int vibrateType)
        {
            if (vibrateType <= 0)
                return;

            if (vibrateType > m_NextVibrateType)
                m_NextVibrateType = vibrateType;
        }

        private void SetNextVibrateType(string config)
        {
            m_MapCamera.PlayVibrate(config);
        }

        private void AddEvent()
        {
            AddEventListener<int>(NoticeConst.MAP_CAM_VIBRATE, SetNextVibrateType);
            AddEventListener<string>(NoticeConst.MAP_CAM_VIBRATE, SetNextVibrateType);
        }

        protected override void OnDispose()
        {
        }
    }
}
