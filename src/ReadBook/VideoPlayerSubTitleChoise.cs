/*
 * Subtitle menu with four toggles (none, Chinese, English, both) in one ToggleGroup; it reports
 * the user's pick through onValueChanged. EnsureSubTitle hides the language toggles that have no
 * subtitle URL, SelectTo ticks a toggle from code, and SetPos places the menu relative to the
 * button it follows. The mIsSetting flag separates code-driven changes from user clicks, so only
 * clicks raise the callback. InitUI must run first, because the other methods use the toggles and
 * transform it looks up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// 选择字幕显示
namespace ReadBook
{
    public class VideoPlayerSubTitleChoise : VideoPlayerComp
    {
        private Action<VideoSubTitleType> m_onValueChanged;
        public Action<VideoSubTitleType> onValueChanged { get => m_onValueChanged; set => m_onValueChanged=value;}

        private ToggleGroup mGroup;
        private Toggle mTogNone;
        private Toggle mTogCN;
        private Toggle mTogEN;
        private Toggle mTogCN_EN;

        /// <summary>
        /// True only while SelectTo runs; OnValueChanged ignores every toggle event during that
        /// time.
        /// </summary>
        private bool mIsSetting;


        /// <summary>
        /// 设置弹出框的位置
        /// </summary>
        /// <param name="isSkin">换肤了没有</param>
        /// <param name="transform">跟随的button的位置</param>
        public void SetPos(bool isSkin, RectTransform transform)
        {
            // The x value follows the button, while y is fixed: 112 for the skinned layout and 12
            // otherwise.
            if (isSkin)
            {
                rectTransform.anchoredPosition = new Vector2(transform.anchoredPosition.x, 112f);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(transform.anchoredPosition.x, 12f);               
            }
        }

        Vector2 mPos;
        
        RectTransform rectTransform;
        protected override void InitUI()
        {
            base.InitUI();

            rectTransform = transform as RectTransform;
            mGroup = GetComponent<ToggleGroup>();
            mTogNone = this.GetComponent<Toggle>("None");
            mTogCN = this.GetComponent<Toggle>("CN");
            mTogEN = this.GetComponent<Toggle>("EN");
            mTogCN_EN = this.GetComponent<Toggle>("CN_EN");

            // Each lambda tags the toggle's event with its subtitle type. A group switch fires
            // both the old toggle turning off and the new one turning on, so OnValueChanged
            // filters on isOn.
            mTogNone.onValueChanged.AddListener((bool isOn) => {
                OnValueChanged(isOn, VideoSubTitleType.NONE);
            });
            mTogCN.onValueChanged.AddListener((bool isOn) => {
                OnValueChanged(isOn, VideoSubTitleType.CN);
            });
            mTogEN.onValueChanged.AddListener((bool isOn) => {
                OnValueChanged(isOn, VideoSubTitleType.EN);
            });
            mTogCN_EN.onValueChanged.AddListener((bool isOn) => {
                OnValueChanged(isOn, VideoSubTitleType.CN_EN);
            });
            mPos = rectTransform.anchoredPosition;//记录初始位置
            mIsSetting = false;
        }

        /// <summary>
        /// 设置字幕菜单
        /// </summary>
        /// <param name="subTitle"></param>
        public void EnsureSubTitle(System.Collections.Generic.List<SubTitleUrl> subTitle) {
            // The None toggle is always shown, and each language toggle only when GetSubTitleUrl
            // finds a non-empty URL for it. For example, a list with only a CN entry leaves None
            // and CN visible.
            mTogNone.gameObject.SetActive(true);
            mTogCN.gameObject.SetActive(!string.IsNullOrEmpty(VideoPlayerWindow.GetSubTitleUrl(VideoSubTitleType.CN, subTitle)));
            mTogEN.gameObject.SetActive(!string.IsNullOrEmpty(VideoPlayerWindow.GetSubTitleUrl(VideoSubTitleType.EN, subTitle)));
            mTogCN_EN.gameObject.SetActive(!string.IsNullOrEmpty(VideoPlayerWindow.GetSubTitleUrl(VideoSubTitleType.CN_EN, subTitle)));
        }

        /// <summary>
        /// 默认选中字幕
        /// </summary>
        /// <param name="type"></param>
        public void SelectTo(VideoSubTitleType type) {
            mIsSetting = true;
            // Clearing the group first lets exactly one toggle end up on. The off events this
            // raises reach OnValueChanged but are dropped because mIsSetting is set. A type
            // outside the four cases leaves every toggle off.
            mGroup.SetAllTogglesOff(true);
            switch (type)
            {
                case VideoSubTitleType.NONE:
                    mTogNone.isOn = true;
                    break;
                case VideoSubTitleType.CN:
                    mTogCN.isOn = true;
                    break;
                case VideoSubTitleType.EN:
                    mTogEN.isOn = true;
                    break;
                case VideoSubTitleType.CN_EN:
                    mTogCN_EN.isOn = true;
                    break;
            }
            mIsSetting = false;
        }

        /// <summary>
        /// 菜单值改变时，通知调用者
        /// </summary>
        /// <param name="isOn"></param>
        /// <param name="type"></param>
        private void OnValueChanged(bool isOn, VideoSubTitleType type) {
            // Example: if CN is on and the user clicks EN, CN fires with false and is ignored,
            // then EN fires with true, so the callback runs once with EN.
            if(!mIsSetting && isOn)
                onValueChanged?.Invoke(type);
        }

    }
}
