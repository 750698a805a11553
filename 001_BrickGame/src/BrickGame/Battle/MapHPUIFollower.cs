/*
 * Moves an HP label onto its block every frame and mirrors the block's state. Setting FollowBlock
 * caches the block's MapItem and sizes the label as the block's cell count times the parent
 * canvas's pixels per unit. Update shows HP while the collider is enabled, replays the hit
 * animation on frames that have hits, and sends per-frame hurt and heal amounts as events, then
 * resets each amount to zero so it is sent once.
 */
using UnityEngine;
using UniFramework;
using UniFramework.Event;
using TMPro;
using UnityEngine.UI;
using BrickGame.Utils;
using Obfuz;

namespace BrickGame.Battle
{
    [RequireComponent(typeof(RectTransform))]
    [Obfuz.ObfuzIgnore(ObfuzScope.TypeName | ObfuzScope.Field | ObfuzScope.Method | ObfuzScope.Property | ObfuzScope.EventName)]
    public class MapHPUIFollower : MonoBehaviour
    {
        [SerializeField] private Transform m_FollowBlock;

        public Transform FollowBlock
        {
            get
            {
                return m_FollowBlock;
            }
            set
            {
                m_FollowBlock = value;

                // Setting null clears the cached item, which stops all text, hit and popup updates
                // in Update.
                if (m_FollowBlock != null)
                {
                    m_Entity = m_FollowBlock.GetComponent<MapItem>();
                    SetSize();
                }
                else
                {
                    m_Entity = null;
                }
            }
        }
        public AnimatorPlayController Anim;
        [SerializeField] private MapItem m_Entity;
        private TextMeshProUGUI m_HPText;

        private void Awake()
        {
            m_HPText = GetComponentInChildren<TextMeshProUGUI>();
            Animator anim = GetComponentInChildren<Animator>();
            // Anim is set here, so the label needs an Animator on itself or a child.
            Anim = anim.gameObject.GetAnimatorController();
        }



        private void SetSize()
        {
            if (m_Entity != null && m_FollowBlock != null)
            {
                CanvasScaler canvasScaler = GetComponentInParent<CanvasScaler>();
                // Example: a 2x1 block under a canvas with 100 reference pixels per unit gets a
                // 200x100 sizeDelta. A CanvasScaler must exist on a parent.
                Vector2 size = new Vector2(m_Entity.ItemSizeX * canvasScaler.referencePixelsPerUnit, m_Entity.ItemSizeY * canvasScaler.referencePixelsPerUnit);
                GetComponent<RectTransform>().sizeDelta = size;
            }
        }

        private void Update()
        {
            if (FollowBlock != null)
            {
                transform.position = FollowBlock.position;
            }

            if (m_Entity != null)
            {
                if (m_HPText != null && m_Entity.Collider != null)
                {
                    // A disabled collider shows empty text instead of an outdated HP value.
                    m_HPText.text = m_Entity.Collider.enabled ? m_Entity.HP.ToString() : "";
                }

                //handle hit ani
                if (m_Entity.FrameItemHitCount > 0 && m_Entity.Collider != null && m_Entity.Collider.enabled)
                {
                    // The clip restarts from time 0 on each frame that has hits, but only while
                    // the collider is active.
                    Anim.Play("ani_HP", 0f);
                }
                
                if (m_Entity.FrameShowHurtCount > 0)
                {
                    // The animator's speed is passed along so the popup plays at the same rate as
                    // this label.
                    GameEvent.Send(BattleEventAnim.PlayHurtText, new BattleHurtInfo()
                    {
                        ItemSizeX = m_Entity.ItemSizeX,
                        ItemSizeY = m_Entity.ItemSizeY,
                        Pos = transform.position,
                        Value = m_Entity.FrameShowHurtCount,
                        AniSpeed = Anim.Animator.speed
                    });
                    // Resetting to zero after sending keeps the same damage from being reported
                    // again on the next frame.
                    m_Entity.FrameShowHurtCount = 0;
                }
                
                if (m_Entity.FrameShowHealCount > 0)
                {
                    GameEvent.Send(BattleEventAnim.PlayHealText, new BattleHealInfo()
                    {
                        ItemSizeX = m_Entity.ItemSizeX,
                        ItemSizeY = m_Entity.ItemSizeY,
                        Pos = transform.position,
                        Value = m_Entity.FrameShowHealCount,
                        AniSpeed = Anim.Animator.speed
                    });
                    // Reset for the same reason as the hurt amount above.
                    m_Entity.FrameShowHealCount = 0;
                }
            }
        }
    }
}
