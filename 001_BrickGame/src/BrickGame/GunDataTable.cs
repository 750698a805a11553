/*
 * Persists collected gun parts as JSON in GunData.data through DataBase. SetInitialData starts
 * from an empty dictionary. CollectGunPart appends a part id under its gun id, and the first part
 * for a gun creates that gun's list. It then marks the table for saving. GetCollectedPartListCount
 * reports how many ids are stored for a gun.
 */
using System.Collections.Generic;
using BrickGame.Battle;
using UnityEngine;
using UniFramework.Utils;
using Newtonsoft.Json;


namespace BrickGame {
    public class GunDataTable : DataBase {


        private GunData m_Data;

        /// <summary>
        /// 设置初始数据
        /// </summary>
        protected override void SetInitialData() {
            m_Data = new GunData() {
                GunCollectedPartList = new Dictionary<int, List<int>>()
            };
            
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        protected override string GetFileName()
        {
            return "GunData.data";
        }

        protected override void OnReadSucceed(string jsonStr) {
            m_Data = JsonConvert.DeserializeObject<GunData>(jsonStr);
        }

        protected override void OnReadDataCompleted() {
        }

        protected override string GetJsonData() {
            return JsonConvert.SerializeObject(m_Data);
        }

        public void CollectGunPart(GunPartInfo info) {
            int gunId = info.gunId;
            if (m_Data.GunCollectedPartList.TryGetValue(gunId, out List<int> list)) {
                // Duplicates are not checked, so collecting the same part twice counts it twice.
                list.Add(info.partId);
            } else {
                m_Data.GunCollectedPartList.TryAdd(gunId, new List<int>{info.partId});
            }

            // SaveMark runs after either branch, so both a new list and an appended part reach the
            // next save.
            SaveMark();
        }

        public int GetCollectedPartListCount(int gunConfigGunID) {
            m_Data.GunCollectedPartList.TryGetValue(gunConfigGunID, out var sourceList);
            if (!sourceList.IsNullOrEmpty()) {
                return sourceList.Count;
            }

            return 0;
        }
    }
}
