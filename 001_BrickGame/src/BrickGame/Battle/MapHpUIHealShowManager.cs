/*
 * Shows floating "+N" heal numbers using a pool of animated text objects created with capacity 20.
 * OnInit hides the template, finds the parent CanvasScaler, and installs the pool's create and
 * clear callbacks. If the template or the scaler is missing, it stops early and no creator is
 * installed. Each item returns itself to the pool when its animation finishes. PlayHealText takes
 * an item, sizes and places it over the block, sets the text and speed, and then plays the heal
 * clip.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrickGame.Utils;
using Debug = UnityEngine.Debug;
using Animator = UnityEngine.Animator;

namespace BrickGame.Battle
{
    public class MapHpUIHealShowManager : BattleMapController
    {
        [SerializeField] private GameObject m_HealTextG;
        private readonly ObjectPoolUtil<AnimatorPlayController> m_HealObjectPool = new ObjectPoolUtil<AnimatorPlayController>(20);
        private CanvasScaler m_CanvasScaler;

        protected override void OnInit()
        {
            if (m_HealTextG == null)
            {
                Debug.LogError("HealTextG_Normal not found.");
                return;
            }

            // The template itself stays hidden, and clones are switched on when they are created.
            m_HealTextG.SetActive(false);

            m_CanvasScaler = GetComponentInParent<CanvasScaler>();
            if (m_CanvasScaler == null)
            {
                Debug.LogError("CanvasScaler not found.");
                return;
            }

            m_HealObjectPool.fnCreateItem = CreateHealShowItem;
            m_HealObjectPool.fnClearItem = ClearHealShowItem;
        }

        private void ClearHealShowItem(AnimatorPlayController item)
        {
            Destroy(item.gameObject);
        }

        private AnimatorPlayController CreateHealShowItem()
        {
            // worldPositionStays is true, so the clone keeps its world placement when parented
            // here.
            GameObject obj = Instantiate(m_HealTextG, transform, true);
            obj.SetActive(true);
            AnimatorPlayController anim = obj.GetAnimatorController();
            // When the clip ends, the item hides itself and goes back to the pool for reuse, so no
            // Destroy is needed.
            anim.onFinished = (controller) =>
            {
                controller.gameObject.SetActive(false);
                m_HealObjectPool.RecoverObject(controller);
            };
            return anim;
        }
        
        public void PlayHealText(int itemSizeX, int itemSizeY, Vector3 pos, int healCount, float speed)
        {
            AnimatorPlayController anim = m_HealObjectPool.CreateObject();
            // A null item means nothing could be taken from the pool, so no popup is shown.
            if (anim == null)
            {
                Debug.LogError("Failed to create heal show item.");
                return;
            }

            anim.gameObject.SetActive(true);
            RectTransform rectTransform = anim.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                Debug.LogError("RectTransform is null for heal show item.");
                return;
            }

            // Example: a 1x2 block with 100 reference pixels per unit gives a 100x200 box.
            rectTransform.sizeDelta = new Vector2(
                itemSizeX * m_CanvasScaler.referencePixelsPerUnit,
                itemSizeY * m_CanvasScaler.referencePixelsPerUnit
            );
            rectTransform.position = pos;

            TextMeshProUGUI textMeshProUGUI = anim.GetComponentInChildren<TextMeshProUGUI>();
            if (textMeshProUGUI == null)
            {
                Debug.LogError("TextMeshProUGUI is null for heal show item.");
                return;
            }

            // A heal of 5 shows "+5".
            textMeshProUGUI.text = $"+{healCount}";
            // The speed is set before Play so the clip runs at the label's rate from its first
            // frame.
            anim.SetSpeed(speed);
            anim.Play("ani_Heal", 0f);
        }
    }
}
