/*
 * A list row that casts a video to another device when clicked. InitItem stores the URL, index,
 * title, start time and book name. The click handler then switches to landscape, pauses the
 * running player, opens the device window with those values, hides the tip window, sends a log
 * request and starts playback at the stored time. It also calls IsSetActive on the lesson and
 * free-zone video windows when they are open.
 */
using SolreLor;
using MessageData;
using Spine.Unity;
using SuperScrollView;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Object = System.Object;


namespace ReadBook
{
    public class ItemLeboo : WObject
    {
        /// <summary>
        /// LoopList滚动列表添加的item的下表
        /// </summary>
        int mLebooIndex;

        /// <summary>
        /// 乐播右边视频的url
        /// </summary>
        string mVideoURL;

        /// <summary>
        /// 绘本名
        /// </summary>
        Text mTextTitle;

        /// <summary>
        /// 计划绘本名
        /// </summary>
        string mBookPlanName;

        /// <summary>
        /// 开始播放时间
        /// </summary>
        float mTimeStart;

        protected override void InitUI()
        {
            base.InitUI();
            // The root object must carry a Button, or this line throws.
            gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnStartPlay);
            mTextTitle = transform.Find("textRank").GetComponent<Text>();
        }
        /// <summary>
        /// item下标 当前时间戳
        /// </summary>
        public void InitItem(LoopListView2 mLoopList, int index, CircumscribedData data, string videoURL, float timeStart, string bookname = null)
        {
            // From data, only its Name is used, as the title. The other values are kept for the
            // click handler.
            mLebooIndex = index;
            mVideoURL = videoURL;
            mTextTitle.text = data.Name;
            mBookPlanName = bookname;
            mTimeStart = timeStart;
        }

        /// <summary>
        /// 投屏
        /// </summary>
        void OnStartPlay()
        {
            //投屏 停止视频播放 清空经过时间
            Utils.SwitchOrientation(UnityEngine.ScreenOrientation.LandscapeLeft);
            // The running video is paused before the device window opens, so the two do not play
            // at once.
            UIManager.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO, null);
            // The name passed is read back from the text widget, so it is whatever InitItem last
            // wrote there.
            UIManager.Singleton.ShowWindow<UIReplaceDeviceWindow>(UIWindowType.UI_REPLACEDEVICE, new LeboClass()
            {
                url = mVideoURL,
                index = mLebooIndex,
                LeBoName = mTextTitle.text,
                name = mBookPlanName
            });
            UIReplaceDeviceWindowTipe mTipeWindow = UIManager.Singleton.GetWindow<UIReplaceDeviceWindowTipe>(UIWindowType.UI_REPLACEDEVICEWINDOW);
            if (mTipeWindow != null)
            {
                mTipeWindow.Hide();
            }
            //计划乐播埋点
            var thumbnailImageReq = new ReqTouPinLogMsg(Utils.GetUUID()).SetOnComplete((msg) =>
            {

            }).SetOnFiled(() =>
            {

            });
            // Both callbacks are empty, so neither success nor failure of this request affects the
            // playback that follows.
            thumbnailImageReq.Send();

            // The cast to int drops the fraction of the start time: 12.9 becomes 12.
            TSingleton<LeBoManeger>.Singleton.StartPlay(mLebooIndex, mVideoURL, 0, (int)mTimeStart);
            // Each of the two video windows is told only if the lookup finds it.
            UILessonVideoWindow mLessonVideo = UIManager.Singleton.GetWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW);
            if (mLessonVideo != null)
            {
                mLessonVideo.IsSetActive();
            }
            UIFreeZoneVideoWindow mFreeZonevideo = UIManager.Singleton.GetWindow<UIFreeZoneVideoWindow>(UIWindowType.UI_FREEZONE_VIDEO_WINDOW);
            if (mFreeZonevideo != null)
            {
                mFreeZonevideo.IsSetActive();
            }

        }
    }
}
