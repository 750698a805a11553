/*
 * Drives a fill-bar item that counts up toward a target, e.g. collecting gun parts. InitItem shows
 * the starting value at once. Each RefreshSlider call adds one to startNum and either snaps the
 * fill or animates it over sliderAniTime through Update. When the fill is done, OnAniFinish
 * updates the "n/m" text and swaps it for the full text when the count reaches endNum, then calls
 * aniFinishFn. The item keeps the caller's data object and increments its startNum directly.
 */
using System;
using UniFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BrickGame.Battle
{
    [Serializable]
    public class BattleMapSliderData
    {
        public string name;

        public string spriteAssetPath;

        /// <summary>
        /// 结束数值
        /// </summary>
        public int endNum = 1;

        /// <summary>
        /// 初始数值
        /// </summary>
        public int startNum;

        /// <summary>
        /// Slider动画时间
        /// </summary>
        public float sliderAniTime;

        /// <summary>
        /// Slider动画完成回调
        /// </summary>
        public Action aniFinishFn;
    }

    /// <summary>
    /// 简易单个SliderItem
    /// 用来简单处理即可
    /// </summary>
    public class BattleMapSliderItemBase : MonoBehaviour
    {
        /// <summary>
        /// Holds the caller's own data object, so RefreshSlider's increment is visible to the
        /// caller too.
        /// </summary>
        private BattleMapSliderData m_Data;

        // 是否使用平滑动画
        private bool m_UseSmoothAnim = false;

        // 动画起始值
        private float m_StartPercent;

        // 动画结束值
        private float m_TargetPercent;

        // 动画开始时间
        private float m_AniStartTime;

        // 动画结束时间
        private float m_AniEndTime;

        /// <summary>
        /// Widgets looked up by child name in Awake. FindChildComponent returns null for any name
        /// that is missing.
        /// </summary>
        private Image m_ImageFillGunPart;
        private Image m_ImageIconGunPart;
        private TextMeshProUGUI m_TMPPercentGunPart;
        private TextMeshProUGUI m_TMPFullTextGunPart;

        private void Awake()
        {
            m_ImageFillGunPart = this.FindChildComponent<Image>("Image_FillGunPart");
            m_ImageIconGunPart = this.FindChildComponent<Image>("Image_IconGunPart");
            m_TMPPercentGunPart = this.FindChildComponent<TextMeshProUGUI>(
                "Text (TMP)_PercentGunPart");
            m_TMPFullTextGunPart = this.FindChildComponent<TextMeshProUGUI>(
                "Text (TMP)_FullTextGunPart");
        }

        /// <summary>
        /// Must run after Awake, because it writes to the widgets found there. Resetting
        /// m_UseSmoothAnim drops any animation still running without calling aniFinishFn. For
        /// example, startNum 2 and endNum 5 give a fill of 0.4 and the text "2/5".
        /// </summary>
        public void InitItem(BattleMapSliderData data)
        {
            m_Data = data;
            m_ImageIconGunPart.sprite = GameModule.Resource.LoadSpriteSync(data.spriteAssetPath);
            m_ImageFillGunPart.fillAmount = (float)data.startNum / (float)data.endNum;
            m_TMPPercentGunPart.text = $"{data.startNum}/{data.endNum}";
            m_UseSmoothAnim = false;
        }

        /// <summary>
        /// Does nothing before InitItem. Calling it during an animation starts a new one from the
        /// current fill toward the next target.
        /// </summary>
        public void RefreshSlider()
        {
            if (m_Data == null)
            {
                return;
            }

            m_Data.startNum++;
            m_StartPercent = m_ImageFillGunPart.fillAmount;
            // For example, going from 2 to 3 out of 5 moves the target from 0.4 to 0.6.
            m_TargetPercent = (float)m_Data.startNum / (float)m_Data.endNum;
            // A zero or negative duration snaps straight to the target and finishes in the same
            // call.
            if (m_Data.sliderAniTime > 0)
            {
                // 记录动画开始时间
                m_AniStartTime = Time.time;
                m_AniEndTime = m_AniStartTime + m_Data.sliderAniTime;
                m_UseSmoothAnim = true;
            }
            else
            {
                OnSliderValueChange(m_TargetPercent);
                OnAniFinish();
            }
        }

        private void Update()
        {
            SmoothUpdateSlider();
        }

        private void SmoothUpdateSlider()
        {
            if (m_UseSmoothAnim)
            {
                // 计算动画进度
                var progress = (Time.time - m_AniStartTime) / (m_AniEndTime - m_AniStartTime);
                // Once time reaches the end, the exact target is set and the finish runs once,
                // because OnAniFinish clears m_UseSmoothAnim.
                if (progress >= 1f)
                {
                    OnSliderValueChange(m_TargetPercent);
                    OnAniFinish();
                }
                else
                {
                    float sliderValue = Mathf.Lerp(m_StartPercent, m_TargetPercent, progress);
                    OnSliderValueChange(sliderValue);
                }
            }
        }

        private void OnSliderValueChange(float value)
        {
            // Skips the write when the fill is already close enough, so Update avoids setting the
            // same value every frame.
            if (Mathf.Approximately(m_ImageFillGunPart.fillAmount, value))
            {
                return;
            }

            m_ImageFillGunPart.fillAmount = value;
        }

        /// <summary>
        /// The count text changes only here, after the fill arrives, not while the bar is moving.
        /// </summary>
        private void OnAniFinish()
        {
            m_UseSmoothAnim = false;

            m_TMPPercentGunPart.text = $"{m_Data.startNum}/{m_Data.endNum}";
            if (m_TMPFullTextGunPart != null)
            {
                // The full text shows only when the count equals endNum exactly, and the percent
                // text is hidden in that case.
                m_TMPFullTextGunPart.gameObject.SetActive(m_Data.startNum == m_Data.endNum);
            }

            if (m_TMPPercentGunPart.gameObject != null)
            {
                m_TMPPercentGunPart.gameObject.SetActive(m_Data.startNum != m_Data.endNum);
            }

            m_Data.aniFinishFn?.Invoke();
        }

        /// <summary>
        /// Searches by path under this transform only and returns null when the path or the
        /// component is missing.
        /// </summary>
        private T FindChildComponent<T>(string path) where T : Component
        {
            var target = transform.Find(path);
            if (target != null)
            {
                return target.gameObject.GetComponent<T>();
            }
            else
            {
                return null;
            }
        }
    }
}
