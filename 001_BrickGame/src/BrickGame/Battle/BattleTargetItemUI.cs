/*
 * Displays one battle target entry. Init stores the progress info, loads its icon, hides the
 * failed mark and calls Refresh, which shows the remaining count and switches on the complete mark
 * once nothing remains.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrickGame.Battle
{
    public class BattleTargetItemUI : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI m_TextMeshCount;
        [SerializeField] private Image m_ImageTarget;
        [SerializeField] private GameObject m_FailedItem;
        [SerializeField] private GameObject m_CompleteItem;
        public BattleTargetProgressInfo Info { get; private set; }

        public void Init(BattleTargetProgressInfo info)
        {
            Info = info;
            m_ImageTarget.sprite = TextureLoadMgr.LoadBattleTargetIcon(info.resIcon);

            m_FailedItem.gameObject.SetActive(false);

            Refresh();
        }

        private void SetLose()
        {
            m_FailedItem.gameObject.SetActive(true);
        }

        // 这个方法会设置为完成
        public void Refresh()
        {
            int count = Info.ShowCount;
            // Negative counts are clamped to zero, so a ShowCount of -2 shows 0 and the target
            // counts as complete.
            if (count <0)
            {
                count = 0;
            }
            
            m_TextMeshCount.text = count.ToString();
            m_CompleteItem.gameObject.SetActive(count<=0);
        }
    }
}
