/*
 * Persists GMData to GMData.data through DataBase. OnReadSucceed deserializes it from JSON, and
 * GetJsonData serializes it back. SetInitialData creates nothing, so m_Data stays null until a
 * read succeeds.
 */
using UnityEngine;
using UniFramework.Utils;
using Newtonsoft.Json;


namespace BrickGame {
    public class GMDataTable : DataBase {


        private GMData m_Data;

        /// <summary>
        /// 设置初始数据
        /// </summary>
        protected override void SetInitialData()
        {
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        protected override string GetFileName()
        {
            return "GMData.data";
        }

        protected override void OnReadSucceed(string jsonStr) {
            m_Data = JsonConvert.DeserializeObject<GMData>(jsonStr);
        }

        protected override void OnReadDataCompleted() {
        }

        protected override string GetJsonData() {
            return JsonConvert.SerializeObject(m_Data);
        }

        /// <summary>
        /// Returns the stored instance itself, so callers share and can change it. It is null while
        /// no read has succeeded.
        /// </summary>
        public GMData TryGetBattleGMData() {
            return m_Data;
        }

        public bool GMEnabled() {
            return true;
        }

    }
}
