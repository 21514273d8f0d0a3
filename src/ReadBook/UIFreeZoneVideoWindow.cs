/*
 * Plays a free-zone lesson video and offers casting to a TV. AfterShow reads the
 * LessonVideoParamFree, pauses all audio, switches to landscape and opens VideoPlayerWindow with
 * planID as the URL, then raises this window above it. The player's progress callback keeps
 * mTimeStart current, and the cast list items and the device-switch window receive it as their
 * start time. On a local network, OnTVShow initializes the casting SDK, searches for devices and
 * fills a recycled list from the returned JSON. When playback ends, the study is reported, the
 * plan entry at Index is marked studied and the detail window refreshes.
 */
using System.Collections.Generic;
using SolreLor;
using MessageData;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using SuperScrollView;

namespace ReadBook
{
    /// <summary>
    /// 免费专区播放参数
    /// </summary>
    public class LessonVideoParamFree
    {
        public string courseBookID;
        public string courseName;
        /// <summary>
        /// Video URL to play; the chapter item fills it from studyURL.
        /// </summary>
        public string planID;
        public string BoolPlanID;
        public string ID;
        public string BookID;
        public BookInfo BookInfo;
        public ReqMyBookInCourseJsonTypes.Book Book;
        public CourseData CourseData;
        /// <summary>
        /// Position in GameData.GetFreeZonePlan.data.FreePlanList of the chapter being played;
        /// OnVideoPlayEnd writes IsStudy at this index.
        /// </summary>
        public int Index;
    }

    /// <summary>
    /// 免费专区播放页面
    /// </summary>
    public class UIFreeZoneVideoWindow : WWindow
    {
        private bool videoFlag = false;
        private BookInfo mBookInfo;
        private Button mlearningTasks;
        private Button mTVShow;
        private UIButtonExtension mBtn_back;//返回视频播放列表
        public string mCourseName;
        public string mUrl;
        /// <summary>
        /// Status bar controller found by scene object name; it may be null, in which case OnReturn
        /// skips showing the bar.
        /// </summary>
        private SDK_Orientation StatusBar;
        private LessonVideoParamFree mVideoParam;

        private Text mLeboo;//搜索电视
        private Transform mlOADINGbg;//搜索
        private Transform mloading;//搜索
        private UIButtonExtension mResetAgain;//重新搜寻
        private LoopListView2 mMyLoopList;//滚动list
        private Text mTitle;
        /// <summary>
        /// Devices returned by the casting search; each search replaces the list, and the list item
        /// generator reads it.
        /// </summary>
        private List<CircumscribedData> clasdatas;//滚动列表数据

        private UIButtonExtension mGoAcccpt;//跳转受理的按钮
        private Transform mLebooBG;//背景

        private UIButtonExtension mMousebtn;//鼠标拉下的点位按钮
        /// <summary>
        /// Latest playback position from onProgressTime, passed on as the start time for casting.
        /// </summary>
        private float mTimeStart;//TVTipe播放时间
        private int VideoTimeStart;//tv交换设置播放时间

        protected override void InitUI()
        {
            base.InitUI();
            mBtn_back = transform.Find("ui_lesson_Video/btn_back").GetComponent<UIButtonExtension>();
            mlearningTasks = transform.Find("ui_lesson_Video/learningTasks").GetComponent<Button>();
            GameObject orientationObject = GameObject.Find("SDK_Orientation");
            StatusBar = orientationObject != null ? orientationObject.GetComponent<SDK_Orientation>() : null;
            mlearningTasks.gameObject.SetActive(false);
            mLebooBG = transform.Find("LebooBG");
            clasdatas = new List<CircumscribedData>();

            mLeboo = mLebooBG.transform.Find("Text").GetComponent<Text>();
            mlOADINGbg = mLebooBG.transform.Find("lOADINGbg");
            mloading = mlOADINGbg.Find("lOADING");

            mTitle = mLebooBG.transform.Find("Title").GetComponent<Text>();
            mResetAgain = mLebooBG.transform.Find("ResetAgain").GetComponent<UIButtonExtension>();
            mResetAgain.gameObject.SetActive(false);
            mTVShow = transform.Find("ui_lesson_Video/TV_bg/TV").GetComponent<Button>();

            mMyLoopList = mLebooBG.transform.Find("ScrollView").GetComponent<LoopListView2>();

            mGoAcccpt = mLebooBG.transform.Find("GoAcccpt").GetComponent<UIButtonExtension>();
            mMousebtn = transform.Find("Mousebtn").GetComponent<UIButtonExtension>();

        }
        /// <summary>
        /// mParam must be a LessonVideoParamFree; otherwise the cast gives null and reading planID
        /// throws.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            mVideoParam = mParam as LessonVideoParamFree;
            mUrl = mVideoParam.planID;
            // Other audio is paused before the video starts, and the cast panel, its title and the
            // dismiss button all start hidden.
            TSingleton<AudioManager>.Singleton.PauseAll(true);
            mLebooBG.gameObject.SetActive(false);
            mTitle.gameObject.SetActive(false);
            mMousebtn.gameObject.SetActive(false);
            mBookInfo = mVideoParam.BookInfo;
            mCourseName = mVideoParam.courseName;
            ReadDataTask();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBtn_back.onClick.AddListener(OnReturn);
            mlearningTasks.onClick.AddListener(OnlearningTasks);

            mTVShow.onClick.AddListener(OnTVShow);
            mResetAgain.onClick.AddListener(OnResetAgain);
            mGoAcccpt.onClick.AddListener(OnclickmGoAcccpt);
            mMousebtn.onClick.AddListener(IsSetActive);
        }

        private void OnlearningTasks()
        {
            LogUtils.Log("跳转学习任务");
        }
        /// <summary>
        /// Leaves casting for the device-switch window. It clears the global flag, returns to
        /// portrait and passes the URL with the last progress value as TimeStart.
        /// </summary>
        private void OnclickmGoAcccpt()
        {
            HotFixGlobal.LeboEntrance = false;
            Utils.SwitchOrientation(ScreenOrientation.Portrait);
            TSingleton<UIManager>.Singleton.ShowWindow<UIReplaceDeviceWindowTipe>(UIWindowType.UI_REPLACEDEVICEWINDOW, new LeboClassTpe()
            {
                url = mUrl,
                TimeStart = mTimeStart
            });
        }
        /// <summary>
        /// Converts a start time into a slider fraction. PlayStart's result is divided by 1000 and
        /// truncated, so 120000 gives 120, and a time of 30 then sends 0.25 to SetSlider.
        /// </summary>
        public void SetPlayStartTime(int time)
        {
            VideoTimeStart = time;
            var VideoDuration = TSingleton<UIManager>.Singleton.GetWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW).PlayStart();
            var VideoModefy = (float)time / (int)(VideoDuration / 1000f);
            TSingleton<UIManager>.Singleton.GetWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW).SetSlider(VideoModefy);
        }
        /// <summary>
        /// Tapping the overlay button closes the cast panel together with the button itself.
        /// </summary>
        public void IsSetActive()
        {

            mMousebtn.gameObject.SetActive(false);
            mLebooBG.gameObject.SetActive(false);
        }
        /// <summary>
        /// Puts the panel back into its searching state and runs the search again.
        /// </summary>
        public void OnResetAgain()
        {
            mResetAgain.gameObject.SetActive(false);
            mTitle.gameObject.SetActive(false);
            mlOADINGbg.gameObject.SetActive(true);
            mMyLoopList.gameObject.SetActive(false);

            OnTVShow();
        }

        /// <summary>
        /// Each call shows the panel and hides the list. Only a local-area connection starts a
        /// search; no network or mobile data show the retry button with a toast.
        /// </summary>
        private void OnTVShow()
        {
            mLebooBG.gameObject.SetActive(true);
            mMyLoopList.gameObject.SetActive(false);
            mMousebtn.gameObject.SetActive(true);

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                mlOADINGbg.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(true);
                mResetAgain.gameObject.SetActive(true);
                Toast.Show("当前没有网络！");
            }
            else if (Application.internetReachability == (NetworkReachability.ReachableViaLocalAreaNetwork))
            {
                // The device search runs only after init reports "0"; any other init result shows
                // the retry state.
                TSingleton<LeBoManeger>.Singleton.OpenLeBoInitSDK((strInit) =>
                {
                    if (strInit == "0")
                    {
                        LogUtils.Log("投屏页面");
                        mlOADINGbg.gameObject.SetActive(true);
                        TSingleton<LeBoManeger>.Singleton.StartInstance((str) =>
                        {
                            // The search result JSON is parsed into a new list; a null or empty
                            // result shows the retry state instead of an empty list.
                            clasdatas = JsonMapper.ToObject<List<CircumscribedData>>(str);
                            if (clasdatas == null || (clasdatas.Count == 0))
                            {
                                mlOADINGbg.gameObject.SetActive(false);
                                mTitle.gameObject.SetActive(true);
                                mResetAgain.gameObject.SetActive(true);
                                return;
                            }
                            mTitle.gameObject.SetActive(false);
                            mlOADINGbg.gameObject.SetActive(false);
                            mResetAgain.gameObject.SetActive(false);
                            mMyLoopList.gameObject.SetActive(true);
                            createItem();
                        });
                    }
                    else
                    {
                        mlOADINGbg.gameObject.SetActive(false);
                        mTitle.gameObject.SetActive(true);
                        mResetAgain.gameObject.SetActive(true);
                        Toast.Show("投屏初始化失败！");

                    }
                });

            }
            else if (Application.internetReachability == (NetworkReachability.ReachableViaCarrierDataNetwork))
            {

                mMyLoopList.gameObject.SetActive(false);
                mlOADINGbg.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(true);
                mResetAgain.gameObject.SetActive(true);
                Toast.Show("当前网络为移动网络，请连接WIFI！");
            }

        }
        /// <summary>
        /// The first call builds the list with the device count. Later calls refresh the shown
        /// items when the count is unchanged, or resize the list when it changed: 3 devices
        /// followed by 5 calls SetListItemCount(5).
        /// </summary>
        private void createItem()
        {
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(clasdatas.Count, OnGetItemByIndex);
            }
            else
            {
                if (mMyLoopList.ItemTotalCount == clasdatas.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                }
                else
                {
                    mMyLoopList.SetListItemCount(clasdatas.Count);
                }
            }

        }
        /// <summary>
        /// item生成器
        /// </summary>
        /// <param name="loopList">巡视的loop列表</param>
        /// <param name="index">指数</param>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Returning null for out-of-range or null entries leaves that slot without an item.
            if (index < 0 || index >= clasdatas.Count)
            {
                return null;
            }


            if (clasdatas[index] == null)
            {
                return null;
            }
            LoopListViewItem2 item = loopList.NewListViewItem("item_template");
            // mTimeStart is read when the row is created, so a row built earlier holds the
            // position from that moment.
            WObject.Create<ItemLeboo>(item.gameObject).InitItem(loopList, index, clasdatas[index], mUrl, mTimeStart, mCourseName); ;
            return item;
        }

        /// <summary>
        /// Shows the status bar, closes this window and the player, then returns to portrait.
        /// </summary>
        private void OnReturn()
        {
            if (StatusBar != null)
            {
                StatusBar.ShowBar();
            }
            ToBack();
            TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            Utils.SwitchOrientation(ScreenOrientation.Portrait);
        }

        private void ReadDataTask()
        {
            // Landscape is set before the player window opens.
            Utils.SwitchOrientation(ScreenOrientation.LandscapeRight);
            PlayVideo();
        }

        private void PlayVideo()
        {
            var para = new VideoPlayerWindow.ShowParam();
            para.url = mUrl;
            para.showSkin = true;
            para.startedShow = false;
            para.OnStartCallBack = OnStartCallBack;
            para.onVideoStarted = OnVideoStarted;
            para.onVideoPlayEnd = OnVideoPlayEnd;
            para.onProgress = onProgressTime;
            // The player calls onProgressTime at this interval, which keeps mTimeStart current.
            para.callProgressInterval = 1;
            para.VideoName = mCourseName;
            para.process = 0;
            // The player's own back button pauses the video first, then closes this window and the
            // player. Unlike OnReturn, it neither shows the status bar nor changes orientation.
            para.onBackClick = (video) =>
            {
                TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO, null);
                ToBack();
                TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            };
            TSingleton<UIManager>.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, para);
            // Moving this window after the player in sibling order draws its buttons above the
            // video.
            transform.SetAsLastSibling();
        }

        private void onProgressTime(float time)
        {
            // The reported time is truncated to a whole number before it is stored.
            mTimeStart = (int)time;
        }

        private void OnStartCallBack(bool isPlay)
        {
            // When the player reports isPlay true, a pause message is sent straight back to it.
            if (isPlay)
            {
                TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO, null);
            }
            else
            {
                LogUtils.Log(" play ");
            }
        }

        private void OnVideoStarted()
        {
            videoFlag = false;
        }

        //视频播放结束
        private void OnVideoPlayEnd()
        {
            // After the server records the study, the cached plan entry at Index is set to "1",
            // which the chapter row reads as studied. The detail window, if open, then redraws.
            CommonReqUtil.ReqGetFreeStudy(mVideoParam.BookID, mVideoParam.ID, () =>
            {
                TSingleton<GameData>.Singleton.GetFreeZonePlan.data.FreePlanList[mVideoParam.Index].IsStudy = 1.ToString();
                var window = TSingleton<UIManager>.Singleton.GetWindow<UIFreeLessonDetailWindow>(UIWindowType.UI_FREE_LESSON_DETAIL_WINDOW);
                if (window != null)
                {
                    window.OnReshUI();
                }
            });
        }

        /// <summary>
        /// Returns the number plus one as a string; null, empty or non-numeric input counts as 0,
        /// so "" and "abc" both give "1".
        /// </summary>
        string AddNum(string numStr)
        {
            if (String.IsNullOrEmpty(numStr))
            {
                numStr = 0.ToString();
            }
            int num;
            int.TryParse(numStr, out num);
            num = num + 1;
            return num.ToString();

        }

        public override void OnRevMsg(string key, object msg)
        {
            base.OnRevMsg(key, msg);
            if (key == UIWindowType.KEY_REST_QUESTION)
            {

            }
        }

        /// <summary>
        /// Escape also closes the player and returns to portrait before the base handling runs.
        /// </summary>
        public override bool OnEscPress()
        {
            TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            Utils.SwitchOrientation(ScreenOrientation.Portrait);
            return base.OnEscPress();
        }

    }
}
