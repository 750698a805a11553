/*
 * Persists SettingData as JSON in SettingData.data. Each flag is exposed as a boolean that is true
 * only for the stored value 1. Each setter writes its field and then calls SaveMark.
 */
using Newtonsoft.Json;


namespace BrickGame {
    public class SettingDataTable : DataBase {


        private SettingData m_Data;

        /// <summary>
        /// 设置初始数据
        /// </summary>
        protected override void SetInitialData()
        {
            // The field defaults supply the first-run values: music 0, sound 1 and haptics 1.
            m_Data = new SettingData();
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        protected override string GetFileName()
        {
            return "SettingData.data";
        }

        protected override void OnReadSucceed(string jsonStr) {
            m_Data = JsonConvert.DeserializeObject<SettingData>(jsonStr);
        }

        protected override void OnReadDataCompleted() {
        }

        protected override string GetJsonData() {
            return JsonConvert.SerializeObject(m_Data);
        }


        public bool BgmOn => (m_Data.bgmOn == 1);

        public void SetBgmState(bool isOn) {

            m_Data.bgmOn = isOn ? 1 : 0;

            SaveMark();
        }


        public bool SoundOn => (m_Data.soundOn == 1);

        public void SetSoundState(bool isOn)
        {
            m_Data.soundOn = isOn ? 1 : 0;

            SaveMark();
        }

        public bool HapTicEnable => (m_Data.hapticEnabled == 1);
        
        /// <summary>
        /// Stores the int as given, so any value other than 1 reads back as disabled through
        /// HapTicEnable.
        /// </summary>
        public void SetHapticEnabled(int enabled)
        {
            m_Data.hapticEnabled = enabled;

            SaveMark();
        }
    }
}
