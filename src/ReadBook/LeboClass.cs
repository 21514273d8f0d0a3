/*
 * LeboClass carries a device index, stream URL, content name and device name into
 * UIReplaceDeviceWindow, which controls a video being cast through the LeBoManeger singleton.
 * InitUI registers two callbacks with the manager: progress reports go to SetSliderValue and error
 * text goes to the state label. Play and Pause swap which button is visible and ask the manager to
 * resume or pause. Releasing the slider sends a position in seconds. Leaving stops the cast and
 * passes the last reported position to any open lesson or free-zone video window; the replace
 * button also asks those windows to reset first.
 */
using SolreLor;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ReadBook
{
    public class LeboClass
    {
        /// <summary>
        /// 设备序号
        /// </summary>
        public int index;
        /// <summary>
        /// 音视频连接portal地址
        /// </summary>
        public string url;
        /// <summary>
        /// 内容名称
        /// </summary>
        public string name;
        /// <summary>
        /// 连接设备名称
        /// </summary>
        public string LeBoName;
    }
    public class UIReplaceDeviceWindow : WWindow
    {
        private Button mBack;
        private Button mRulebtn;
        private Button mReplace;
        private Button mExit;

        private Text mLeboTitle;
        private Text mLeBoState;
        private Text mLeBoName;
        private Slider mSlider;
        private Text mVideoTime;
        private Text mTimePlay;
        private Button mPlay;
        private Button mPause;
        private int mLebooIndex;
        private string mVideoURL;
        /// <summary>
        /// Total length from the last progress report; it turns a slider fraction back into
        /// seconds.
        /// </summary>
        private int timeStart;
        /// <summary>
        /// Scratch values that every GetTimeLength call overwrites.
        /// </summary>
        private int mClipHour = 0;
        private int mClipMinute = 0;
        private int mClipSecond = 0;
        /// <summary>
        /// Current position from the last progress report; ResetVideoTV hands it to the video
        /// windows.
        /// </summary>
        private int mTimeStart;
        protected override void InitUI()
        {
            base.InitUI();
            mBack = transform.Find("ui_Center/top/btn_back").GetComponent<Button>();
            mLeboTitle = transform.Find("ui_Center/top/Text").GetComponent<Text>();
            mRulebtn = transform.Find("ui_Center/top/Rulebtn").GetComponent<Button>();
            mRulebtn.gameObject.SetActive(false);
            mLeBoState = transform.Find("ui_Center/top/BgTop/Title").GetComponent<Text>();
            mLeBoName = transform.Find("ui_Center/top/BgTop/Name").GetComponent<Text>();
            mReplace = transform.Find("ui_Center/top/replace").GetComponent<Button>();
            mExit = transform.Find("ui_Center/top/Exit").GetComponent<Button>();
            mSlider = transform.Find("ui_Center/down/Slider").GetComponent<Slider>();
            mVideoTime = mSlider.transform.Find("time").GetComponent<Text>();
            mTimePlay = transform.Find("ui_Center/down/timePlay").GetComponent<Text>();
            mPlay = transform.Find("ui_Center/down/Play").GetComponent<Button>();
            mPause = transform.Find("ui_Center/down/Pause").GetComponent<Button>();

            /// 获取时间总长度
            TSingleton<LeBoManeger>.Singleton.UpdateSliderAction((int All, int current) =>
            {
                // The manager passes (total, current), and SetSliderValue expects (position,
                // total), so the arguments are swapped here.
                SetSliderValue(current, All);

            });
            /// 返回错误提示
            TSingleton<LeBoManeger>.Singleton.ActionError((string str) =>
            {
                // Blank error strings are ignored, so the label keeps its earlier text.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    mLeBoState.text = str;
                }
            });
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            LeboClass param = this.mParam as LeboClass;
            // Without a LeboClass parameter the labels and slider keep whatever the previous
            // showing left.
            if (param == null)
            {
                LogUtils.LogError("LessonVideoParam is null ");
                return;
            }
            // Clears the old progress until the first report arrives. Pause is the visible button
            // because the cast starts out playing.
            mSlider.value = 0;
            mTimePlay.text = null;
            mVideoTime.text = null;
            mLeBoState.text = null;
            mPlay.gameObject.SetActive(false);
            mPause.gameObject.SetActive(true);
            mLebooIndex = param.index;
            mVideoURL = param.url;
            //显示内容名称 和 设备名称
            mLeboTitle.text = param.name;
            mLeBoName.text = param.LeBoName;
            // Set false while this window is open; OnClickExit, and the device list's back button,
            // set it true again.
            HotFixGlobal.LeboEntrance = false;
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(OnClickBack);
            mExit.onClick.AddListener(OnClickExit);
            mPlay.onClick.AddListener(OnClickPlay);
            mPause.onClick.AddListener(OnClickPause);
            mRulebtn.onClick.AddListener(OnClickRuleb);
            mReplace.onClick.AddListener(OnClickRuleb);
            // The slider's drag events come through an EventTrigger; only the end of a drag sends
            // a seek.
            HotFixAbsClass.ListenerEvent(mSlider.gameObject, EventTriggerType.BeginDrag, OnVideoSliderDown);
            HotFixAbsClass.ListenerEvent(mSlider.gameObject, EventTriggerType.EndDrag, OnVideoSliderUp);
            HotFixAbsClass.ListenerEvent(mSlider.gameObject, EventTriggerType.Drag, OnVideoDrag);
        }
        /// 拖动时，实时显示拖动到了哪里
        private void OnVideoDrag(BaseEventData eventData)
        {
            // Example: slider at 0.25 with a total of 240 gives 60, shown as "01:00".
            int mTimes = (int)(this.mSlider.value * timeStart);
            mTimePlay.text = GetTimeLength(mTimes);
        }
        private void OnVideoSliderDown(BaseEventData eventData)
        {
        }
        private void OnVideoSliderUp(BaseEventData eventData)
        {
            GetValueTOLebo(mSlider.value);
        }


        private void OnClickPlay()
        {
            mPlay.gameObject.SetActive(false);
            mPause.gameObject.SetActive(true);
            TSingleton<LeBoManeger>.Singleton.ResetPlay();
        }
        private void OnClickPause()
        {
            mPlay.gameObject.SetActive(true);
            mPause.gameObject.SetActive(false);
            TSingleton<LeBoManeger>.Singleton.PauseConnectPlay();
        }
        private void OnClickExit()
        {
            // Exit differs from back only in setting this flag before the same stop, hand-back and
            // close.
            HotFixGlobal.LeboEntrance = true;
            OnClickBack();
        }
        private void OnClickRuleb()
        {
            // Either video window, both or neither may be open, so each is checked on its own
            // before OnClickBack closes this window.
            UILessonVideoWindow window = TSingleton<UIManager>.Singleton.GetWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW);
            if (window != null)
            { window.OnResetAgain(); }
            UIFreeZoneVideoWindow window1 = TSingleton<UIManager>.Singleton.GetWindow<UIFreeZoneVideoWindow>(UIWindowType.UI_FREEZONE_VIDEO_WINDOW);
            if (window1 != null)
            { window1.OnResetAgain(); }
            OnClickBack();
        }

        /// <summary>
        /// 设置Slider值
        /// </summary>
        /// <param name="link"></param>
        /// <param name="allend"></param>
        public void SetSliderValue(int link, int allend)
        {
            timeStart = allend;
            mTimeStart = link;
            mTimePlay.text = GetTimeLength(link);
            mVideoTime.text = GetTimeLength(allend);
            // Fraction of the total; for example position 60 of 240 gives 0.25.
            mSlider.value = (float)link/(float)allend;
        }

        /// <summary>
        /// 操控时间进度
        /// </summary>
        public void GetValueTOLebo(float time)
        {
            // Truncated to whole seconds; for example 0.5 of 241 sends 120.
            int mTiems = (int)(time * timeStart);
            TSingleton<LeBoManeger>.Singleton.ControlProgress(mTiems);
        }
        /// <summary>
        /// 获取时、分、秒时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string GetTimeLength(int time)
        {
            // Example: 3725 gives hour 1, minute 2, second 5, formatted as minutes and seconds,
            // "02:05".
            mClipHour = time / 3600;
            mClipMinute = (time - mClipHour * 3600) / 60;
            mClipSecond = time - mClipHour * 3600 - mClipMinute * 60;
            return string.Format("{0:D2}:{1:D2}", mClipMinute, mClipSecond);
        }

        /// <summary>
        /// 返回至上课的视频
        /// </summary>
        private void ResetVideoTV()
        {
            UILessonVideoWindow window = TSingleton<UIManager>.Singleton.GetWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW);
            if (window != null)
            { window.SetPlayStartTime(mTimeStart); }
            UIFreeZoneVideoWindow window1 = TSingleton<UIManager>.Singleton.GetWindow<UIFreeZoneVideoWindow>(UIWindowType.UI_FREEZONE_VIDEO_WINDOW);
            if (window1 != null)
            { window1.SetPlayStartTime(mTimeStart); }
        }

        private void OnClickBack()
        {
            // Casting stops first, the last position goes back to the video windows, and then this
            // window closes.
            TSingleton<LeBoManeger>.Singleton.StopConnectPlay();
            ResetVideoTV();
            ToBack();
        }
    }
}
