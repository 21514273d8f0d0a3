/*
 * Header row for one free-zone section. SetContent picks the title text and shows one of three
 * icons by section type. When isMore is set, it also reveals a more button that asks the open
 * UIFreeLessonWindow to show that section's full list.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 免费专区适配对象
    /// </summary>
    public class FreeZoneTittleItem : WObject
    {
        /// <summary>
        /// 名称
        /// </summary>
        private Text mName;
        /// <summary>
        /// 头像-live
        /// </summary>
        private Image mIcon_live;
        /// <summary>
        /// 头像-quality
        /// </summary>
        private Image mIcon_quality;
        /// <summary>
        /// 头像-audio
        /// </summary>
        private Image mIcon_audio;
        /// <summary>
        /// 背景
        /// </summary>
        private Image mBG;
        /// <summary>
        /// 更多按钮
        /// </summary>
        private Button mMore;

        protected override void InitUI()
        {
            base.InitUI();
            mBG = transform.Find("bg").GetComponent<Image>();
            mIcon_live = transform.Find("icon_live").GetComponent<Image>();
            mIcon_quality = transform.Find("icon_quality").GetComponent<Image>();
            mIcon_audio = transform.Find("icon_audio").GetComponent<Image>();
            mName = transform.Find("text").GetComponent<Text>();
            mMore = transform.Find("more").GetComponent<Button>();
            // The more button starts hidden and only SetContent with isMore shows it.
            mMore.gameObject.SetActive(false);

        }

        protected override void AddEvent()
        {
            base.AddEvent();
        }

        /// <summary>
        /// 设置内容
        /// </summary>
        public void SetContent(FreeZoneShowType showType, bool isMore = false)
        {
            // A showType outside the three handled values leaves the previous text and icon state
            // as it was.
            if (showType == FreeZoneShowType.FamousTeacherLive)
            {
                mName.text = "名师直播课";
                mIcon_live.enabled = true;
                mIcon_quality.enabled = false;
                mIcon_audio.enabled = false;
            }
            else if (showType == FreeZoneShowType.FamousTeacherQuality)
            {
                mName.text = "名师精讲课";
                mIcon_live.enabled = false;
                mIcon_quality.enabled = true;
                mIcon_audio.enabled = false;
            }
            else if (showType == FreeZoneShowType.EarAudio)
            {
                mName.text = "磨耳朵音频";
                mIcon_live.enabled = false;
                mIcon_quality.enabled = false;
                mIcon_audio.enabled = true;
            }
            if (isMore)
            {
                // Removing listeners first stops repeated SetContent calls from stacking handlers,
                // so one tap calls ShowMore once, with the latest showType.
                mMore.onClick.RemoveAllListeners();
                mMore.gameObject.SetActive(true);
                mMore.onClick.AddListener(() => ShowMore(showType));
            }
        }

        void ShowMore(FreeZoneShowType freeZoneShowType)
        {
            // If the free lesson window is not open, GetWindow gives null and the tap does
            // nothing.
            var freeWindow = TSingleton<UIManager>.Singleton.GetWindow<UIFreeLessonWindow>(UIWindowType.UI_FREE_LESSON_WINDOW);
            if (freeWindow != null)
            {
                freeWindow.ShowMorePanel(freeZoneShowType);
                LogUtils.Log(freeZoneShowType.ToString());
            }

        }

    }
}
