/*
 * Shows the round combo as a number on a foreground bar whose width grows with the digit count,
 * and hides the whole layout when the combo is zero or below. Start caches the layout root and the
 * foreground texture width before it subscribes, so both are set by the time any event arrives.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace BrickGame.Battle
{
    public class BattleComboUI : EventMono
    {
        void Start()
        {
            if (layout == null)
            {
                layout = TextMeshComboText.transform.parent.GetComponent<RectTransform>();
            }
            m_Width = FgRectTransform.GetComponent<Image>().mainTexture.width;
            this.layout.transform.gameObject.SetActive(false);
            AddEvent();
        }

        private void AddEvent()
        {
            this.AddEventListener<int>(BattleEventMapScene.ON_ROUND_COMBO_CHANGE,OnRoundComboChange);
        }

        void OnRoundComboChange(int combo)
        {
            if (combo <= 0)
            {
                this.layout.transform.gameObject.SetActive(false);
                return;
            }  
            
            this.layout.transform.gameObject.SetActive(true);
            string showText = $"{combo}";
            TextMeshComboText?.SetText(showText);
            int NumCount = showText.Length;
            // The width scales with the number of digits: a combo of 125 has three characters, so
            // the bar becomes 3 * m_Width wide.
            FgRectTransform.sizeDelta = new Vector2(NumCount * m_Width, FgRectTransform.sizeDelta.y);
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.layout);
        }
        public TextMeshProUGUI TextMeshComboText;
        public RectTransform layout;
        public RectTransform FgRectTransform;
        private float m_Width;
    }
}
