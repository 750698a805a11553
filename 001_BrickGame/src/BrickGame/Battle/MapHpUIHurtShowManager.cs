/*
 * Shows floating "-N" damage numbers using pooled animated text objects, with a pool created with
 * capacity 20. OnInit must succeed before PlayHurtText is called: it hides the template, caches
 * the parent CanvasScaler and installs the create and clear callbacks. If either piece is missing
 * it returns early and the pool gets no creator. Each item puts itself back into the pool when its
 * animation finishes, so popups are reused, not destroyed.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrickGame.Utils;
using Debug = UnityEngine.Debug;
using Animator = UnityEngine.Animator;
using Obfuz;

namespace BrickGame.Battle
{
    [Obfuz.ObfuzIgnore(ObfuzScope.TypeName | ObfuzScope.Field | ObfuzScope.Method | ObfuzScope.Property | ObfuzScope.EventName)]
    public class MapHpUIHurtShowManager : BattleMapController
    {
        [SerializeField] private GameObject m_HurtTextG;
        
        private readonly ObjectPoolUtil<AnimatorPlayController> m_HurtObjectPool = new ObjectPoolUtil<AnimatorPlayController>(20);
        private CanvasScaler m_CanvasScaler;

        protected override void OnInit()
        {
            if (m_HurtTextG== null)
            {
                Debug.LogError("HurtTextG_Normal not found.");
                return;
            }

            // Only clones are shown; the template stays inactive.
            m_HurtTextG.SetActive(false);

            m_CanvasScaler = GetComponentInParent<CanvasScaler>();
            if (m_CanvasScaler == null)
            {
                Debug.LogError("CanvasScaler not found.");
                return;
            }

            m_HurtObjectPool.fnCreateItem = CreateHurtShowItem;
            m_HurtObjectPool.fnClearItem = ClearHurtShowItem;
        }

        private AnimatorPlayController CreateHurtShowItem()
        {
            GameObject obj = Instantiate(m_HurtTextG, transform, true);
            obj.SetActive(true);
            AnimatorPlayController anim = obj.GetAnimatorController();
            // The finish callback hides the popup and returns it to the pool, so it can be reused.
            anim.onFinished = (controller) =>
            {
                controller.gameObject.SetActive(false);
                m_HurtObjectPool.RecoverObject(controller);
            };
            return anim;
        }

        private void ClearHurtShowItem(AnimatorPlayController anim)
        {
            // Used by the pool when it discards an item instead of keeping it.
            Destroy(anim.gameObject);
        }

        public void PlayHurtText(int itemSizeX, int itemSizeY, Vector3 pos, int hurtCount, float speed)
        {
            AnimatorPlayController anim = m_HurtObjectPool.CreateObject();
            // The popup is skipped when the pool yields nothing.
            if (anim == null)
            {
                Debug.LogError("Failed to create hurt show item.");
                return;
            }

            anim.gameObject.SetActive(true);
            RectTransform rectTransform = anim.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                Debug.LogError("RectTransform is null for hurt show item.");
                return;
            }

            // The box matches the block's footprint: for example, 3x1 cells at 100 reference
            // pixels per unit give 300x100.
            rectTransform.sizeDelta = new Vector2(
                itemSizeX * m_CanvasScaler.referencePixelsPerUnit,
                itemSizeY * m_CanvasScaler.referencePixelsPerUnit
            );
            // pos is the label's world position, so the popup appears over the block.
            rectTransform.position = pos;

            TextMeshProUGUI textMeshProUGUI = anim.GetComponentInChildren<TextMeshProUGUI>();
            if (textMeshProUGUI == null)
            {
                Debug.LogError("TextMeshProUGUI is null for hurt show item.");
                return;
            }

            // A hit of 12 shows "-12".
            textMeshProUGUI.text = $"-{hurtCount}";
            // Setting speed before Play keeps popups in step with the label's animator.
            anim.SetSpeed(speed);
            anim.Play("ani_Hurt", 0f);
        }
    }
}
