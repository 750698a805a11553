using System.Collections.Generic;
using BrickGame.Battle.MapNode.Constant;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UniFramework;
using UniFramework.Utils;
using System;
using Object = UnityEngine.Object;
using BrickGame.Battle.EffectPipeline.Target;
using Obfuz;
using Random = UnityEngine.Random;

namespace BrickGame.Battle
{
    /// <summary>
    /// Keeps one floating HP label for each map entity whose collider shows HP, and each label
    /// follows its block. Init sets up the hurt and heal popup managers on the same object, sets
    /// the UI sort order, and indexes the label prefabs by object name. Entity-change and
    /// HP-refresh events only set a flag. Update then rebuilds the label set once, destroying
    /// labels for entities that left and creating labels for new ones. One shared play speed is
    /// applied to every label's animator, existing or new.
    /// </summary>
    public class MapHPFollowUI : EventMono
    {
        /// <summary>
        /// Prefabs are found by GameObject name, which must equal an entity's DB
        /// block_hp_ui_position value.
        /// </summary>
        public List<GameObject> NumTextPrefabList = new List<GameObject>();
        private readonly Dictionary<string, GameObject> m_NumTextPrefabs = new Dictionary<string, GameObject>();
        private Dictionary<string, MapEntity> m_ItemList = new Dictionary<string, MapEntity>();
        private readonly Dictionary<string, MapHPFollowerData> m_HPList = new Dictionary<string, MapHPFollowerData>();
        private float m_PlaySpeed = 1;
        public MapHpUIHurtShowManager MapHpUIHurtShowManager { get; private set; }
        public MapHpUIHealShowManager MapHpUIHealShowManager { get; private set; }

        public void Init(BattleBase battle, MapSceneBase scene)
        {
            m_Scene = scene;
            
            MapHpUIHurtShowManager = GetComponent<MapHpUIHurtShowManager>();
            MapHpUIHurtShowManager.Init(battle);
            
            MapHpUIHealShowManager = GetComponent<MapHpUIHealShowManager>();
            MapHpUIHealShowManager.Init(battle);
            
            RendererUtil.SetRendererSort(this.gameObject, "Battle", (int)MapConst.MapBattleSortIndex.UI);
            
            foreach (GameObject obj in NumTextPrefabList)
            {
                if (obj == null)
                {
                    continue;
                }
                // Null slots are skipped, and TryAdd keeps the first prefab for a given name.
                m_NumTextPrefabs.TryAdd(obj.name, obj);
            }

            foreach (KeyValuePair<string, GameObject> kv in m_NumTextPrefabs)
            {
                // Templates are hidden and given the follower component once, so each label cloned
                // from them already carries it.
                kv.Value.SetActive(false);
                kv.Value.AddComponent<MapHPUIFollower>();
            }

            AddEvent();
        }

        private void RefreshEntityList()
        {
            // Builds a new map of the shown entities and reuses the stored MapEntity for keys
            // already tracked.
            Dictionary<string, MapEntity> dict = new Dictionary<string, MapEntity>();
            foreach (KeyValuePair<string, MapEntity> kv in m_Scene.GetController<MapEntityCtrl>().EntityDict)
            {
                if (!kv.Value.ItemCollider.ShowHp)
                {
                    continue;
                }

                if (m_ItemList.TryGetValue(kv.Key, out MapEntity value))
                {
                    dict[kv.Key] = value;
                }
                else
                {
                    dict[kv.Key] = kv.Value;
                }
            }

            m_ItemList = dict;

            // Keys are collected first because a dictionary cannot be changed while it is being
            // enumerated.
            List<string> waitRemoveUI = new List<string>();
            foreach (var kv in m_HPList)
            {
                if (!m_ItemList.ContainsKey(kv.Key))
                {
                    Destroy(kv.Value.Follower.gameObject);
                    waitRemoveUI.Add(kv.Key);
                }
            }

            foreach (string s in waitRemoveUI)
            {
                m_HPList.Remove(s);
            }

            foreach (var kv in m_ItemList)
            {
                if (!m_HPList.ContainsKey(kv.Key))
                {
                    string type = kv.Value.DB.block_hp_ui_position;
                    // The dictionary indexer throws KeyNotFoundException when no prefab has the
                    // block's position name.
                    GameObject label = Instantiate(m_NumTextPrefabs[type], transform);
                    label.SetActive(true);
                    // The label is parked far out of view until its follower's Update moves it
                    // onto the block.
                    label.transform.position = new Vector3(0, -9999f, 0);
                    MapHPUIFollower mapHPFollower = label.GetComponent<MapHPUIFollower>();
                    mapHPFollower.FollowBlock = kv.Value.ItemCollider.transform;
                    m_HPList[kv.Key] = new MapHPFollowerData()
                    {
                        Follower = mapHPFollower,
                        AnimPlayer = mapHPFollower.Anim
                    };

                    // New labels take the current play speed so they match labels that already
                    // exist.
                    m_HPList[kv.Key].AnimPlayer.SetSpeed(m_PlaySpeed);
                }
            }
        }

        private void Update()
        {
            // Any number of change events in one frame lead to a single rebuild here.
            if (m_NeedRefreshEntityList)
            {
                m_NeedRefreshEntityList = false;

                // When the force flag is set, every label is destroyed first so the whole set is
                // recreated.
                if (m_IsForceRefresh)
                {
                    Clear();
                }
                
                RefreshEntityList();
            }
        }

        public void SetSpeed(float speed)
        {
            // The speed is stored for labels created later and applied to the current ones now.
            m_PlaySpeed = speed;
            foreach (KeyValuePair<string, MapHPFollowerData> kv in m_HPList)
            {
                kv.Value.AnimPlayer.SetSpeed(m_PlaySpeed);
            }
        }

        private void Clear()
        {
            m_ItemList.Clear();
            foreach (KeyValuePair<string, MapHPFollowerData> kv in m_HPList)
            {
                Destroy(kv.Value.Follower.gameObject);
            }

            m_HPList.Clear();
        }

        private void AddEvent()
        {
            GameEvent.AddEventListener<bool>(BattleEventEntity.MAP_ENTITY_CHANGE, OnMapEntityChange);
            GameEvent.AddEventListener(BattleEventEntity.MAP_FRESH_HPUI, OnMapNeedRefreshHpUI);
        }



        private void OnMapNeedRefreshHpUI()
        {
            m_NeedRefreshEntityList = true;
        }

        private void OnMapEntityChange(bool status)
        {
            m_NeedRefreshEntityList = true;
        }

        private bool m_NeedRefreshEntityList = false;
        private bool m_IsForceRefresh = false;
        private MapSceneBase m_Scene;
        protected override void OnDispose()
        {
            // Label objects are owned by this component and destroyed with it.
            Clear();
        }
    }
}


namespace BrickGame.Battle
{
    /// <summary>
    /// Pairs a label's follower with its animator controller, so a speed change reaches the label
    /// without a component lookup.
    /// </summary>
    public class MapHPFollowerData
    {
        public AnimatorPlayController AnimPlayer { get; set; }
        public MapHPUIFollower Follower { get; set; }
    }
}
