/*
 * Abstract base for a map block. It wraps the block's config data, keeps the live HP and the hit
 * and damage counters, and finds the animator used for idle clips on first use. Init must be
 * called before HP or any config-backed property is read, since they all go through m_InitData.
 * Subclasses decide destructibility, HP display and how damage and triggers apply, and ClearFrame
 * resets the per-frame counters.
 */
using UnityEngine;
using BrickGame.Utils;


namespace BrickGame.Battle
{
    public abstract class MapItem : MonoBehaviour
    {
        /// <summary>
        /// Added to the configured HP to form MaxHP.
        /// </summary>
        public int extraHp = 0;  // 超出血量




        public bool hasBeTrigger;



        public bool IsKillByEffect;


        // ======   配置数据
        private BlockInitData m_InitData;




        //  ----   需要额外关注的 ，根据外面的需求实现
        public Collider2D Collider;


        #region 基础数据

        public string ItemId => m_InitData.ItemId;
        /// <summary>
        /// Config HP plus extraHp; the HP setter clamps to this.
        /// </summary>
        public int MaxHP => m_InitData.MaxHP + extraHp;   // 最大血量
        public int ItemSizeX => m_InitData.ItemSizeX;           // 横向摆放


        public int ItemSizeY => m_InitData.ItemSizeY;           // 竖向摆放


        public int HitSoundId => m_InitData.HitSoundId;        // 击中
        public int DestroySoundId => m_InitData.DestroySoundId;   // 消失


        public MapConst.BlockDestroyType DestroyType => m_InitData.DestroyType;   // 能否被攻击
        public MapConst.BlockType BlockType => m_InitData.BlockType;   //  表现与 锁链

        public string DestroyVibrateScreenName => m_InitData.DestroyVibrateScreenName; // 震动    切换屏幕
        public int DestroyVibratePhoneType => m_InitData.DestroyVibratePhoneType; // 震动    切换屏幕


        public string DestroyEffectUrl => m_InitData.DestroyEffectUrl;

        #endregion

        //  =======临时数据
        private AnimatorPlayController m_AnimPlayer;


        #region 实时数据

        private int m_Hp;
        public int HP
        {
            get => m_Hp;
            // Keeps HP within 0..MaxHP; e.g. with MaxHP 5, setting 8 stores 5 and setting -2
            // stores 0.
            set => m_Hp = Mathf.Clamp(value, 0, MaxHP);
        }

        public AnimatorPlayController AnimPlayer
        {
            get
            {
                // Fetched on first use as well as in Init, so the property also works before Init.
                if (m_AnimPlayer == null)
                {
                    m_AnimPlayer = this.gameObject.GetAnimatorController();
                }

                return m_AnimPlayer;
            }
        }

        public Color ItemColor = Color.clear;   // 颜色
        public bool CanDestroy => CheckCanDestroy();  // 能否被攻击打掉 
        public bool ShowHp => CheckShowHp();   // 是否显示血量 

        #endregion


        #region N次击中数据 一次击中数据  一回合的击中数据 (均有计算delete血量)
        /// <summary>
        /// Running totals over all hits; ItemHurtCount adds the raw damage value.
        /// </summary>
        public int ItemHitCount;   // 第几次击中 
        public int ItemHurtCount;  // 击中总伤害

        /// <summary>
        /// Per-frame counters read by MapItemCollider's Update to pick an animation event;
        /// ClearFrame zeroes all four.
        /// </summary>
        public int FrameItemHitCount; // 第几帧击中  
        public int FrameItemHurtCount;// 当帧击中总伤害   所有相机全部对齐

        public int FrameShowHurtCount; // 单独 当帧击中总伤害  相机震动专用     单一相机播放
        public int FrameShowHealCount; // 单独 当帧击中总伤害  相机震动专用     单一相机播放


        #endregion


        public abstract bool CheckCanDestroy();

        public abstract bool CheckShowHp();

        public abstract void HurtItem(int value, bool isBall);

        public abstract void TriggerItem();


        public void Init(BlockInitData initData)
        {
            this.m_InitData = initData;
            // HP starts at MaxHP, which includes any extraHp already set.
            this.HP = MaxHP;
            this.m_AnimPlayer = this.gameObject.GetAnimatorController();
        }

        public void SetColliderActive(bool active)
        {
            Collider.enabled = active;
        }

        public void SetState(MapConst.ItemColliderState state)
        {
            switch (state)
            {
                case MapConst.ItemColliderState.IDLE:

                    // Only IDLE is handled: destructible blocks play the normal idle clip and
                    // others the guard idle clip. Every other state does nothing.
                    if (this.CanDestroy)
                    {
                        AnimPlayer.Play("block_nor_idle");
                    }
                    else
                    {
                        AnimPlayer.Play("block_guard_idle");
                    }

                    ;
                    break;
            }
        }

        public void SetAniSpeed(float speed)
        {
            AnimPlayer.SetSpeed(speed);
        }



        private void ClearData()
        {
            // Resets the running totals, then the per-frame counters.
            ItemHitCount = 0;
            ItemHurtCount = 0;
            ClearFrame();
        }

        public void ClearFrame()
        {
            FrameItemHitCount = 0;
            FrameItemHurtCount = 0;
            FrameShowHurtCount = 0;
            FrameShowHealCount = 0;
        }
    }
}
