/*
 * Drives the lesson video screen. When shown with a LessonVideoParam, it switches to landscape and
 * opens VideoPlayerWindow on the book's StudyUrl, with callbacks that track progress, time the
 * watching and report the start to the server. The TV button opens an overlay that checks the
 * network type, initialises LeBoManeger and lists the returned devices in a LoopListView2; each
 * item is given the current progress. Back, Esc and the end of the video pause or stop the player
 * and open UIVideoPanelBox, whose callbacks send the watch-time report. The reply to that report
 * updates the score, increments study counters in the GameData caches and tells three other
 * windows to refresh.
 */
using SolreLor;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MessageData;

namespace ReadBook
{
    public class UILessonVideoWindow : WWindow, IUpdateInterface
    {
        /// <summary>
        /// Set when TotalVideoTime sends its report, so a second call (for example, the end of the
        /// video followed by a dialog button) sends nothing more; OnVideoStarted clears it for the
        /// next playback.
        /// </summary>
        private bool videoFlag = false;
        private BookInfo mBookInfo;
        private Button mlearningTasks;
        private Button mTVShow;
        private UIButtonExtension mBtn_back;
        public string mCourseName;
        private Transform mLebooBG;
        private LessonVideoParam mVideoParam;
        private Text mLeboo;
        private Transform mlOADINGbg;
        private Transform mloading;
        private UIButtonExtension mResetAgain;
        private LoopListView2 mMyLoopList;
        private Text mTitle;
        /// <summary>
        /// Device entries parsed from the StartInstance reply. OnGetItemByIndex reads from this
        /// list, so it is replaced before createItem resizes the loop list.
        /// </summary>
        private List<CircumscribedData> clasdatas;
        private UIButtonExtension mGoAcccpt;
        private UIButtonExtension mMousebtn;
        /// <summary>
        /// Latest playback position from onProgressTime, cut to a whole number; it is passed to
        /// each device item and to the device-switch window.
        /// </summary>
        private float mTimeStart;
        private int VideoTimeStart;
        /// <summary>
        /// Caches child references by fixed hierarchy paths, so these paths must match the prefab.
        /// It also starts the loading spinner, which keeps turning through FinishCallback and
        /// FinishCallbacks while the window lives.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mLebooBG = transform.Find("LebooBG");
            clasdatas = new List<CircumscribedData>();
            mLeboo = mLebooBG.transform.Find("Text").GetComponent<Text>();
            mlOADINGbg = mLebooBG.transform.Find("lOADINGbg");
            mloading = mlOADINGbg.Find("lOADING");
            mTitle = mLebooBG.transform.Find("Title").GetComponent<Text>();
            mResetAgain = mLebooBG.transform.Find("ResetAgain").GetComponent<UIButtonExtension>();
            mResetAgain.gameObject.SetActive(false);
            // Starts a back-and-forth rotation: to 180 in 2 s, then FinishCallback turns to 360,
            // then FinishCallbacks turns back to 180, repeating.
            LeanTween.rotateZ(mloading.gameObject, 180f, 2f).setOnComplete(FinishCallback);
            mBtn_back = transform.Find("ui_lesson_Video/btn_back").GetComponent<UIButtonExtension>();
            mlearningTasks = transform.Find("ui_lesson_Video/learningTasks").GetComponent<Button>();
            mTVShow = transform.Find("ui_lesson_Video/TV_bg/TV").GetComponent<Button>();
            mMyLoopList = mLebooBG.transform.Find("ScrollView").GetComponent<LoopListView2>();
            mGoAcccpt = mLebooBG.transform.Find("GoAcccpt").GetComponent<UIButtonExtension>();
            mMousebtn = transform.Find("Mousebtn").GetComponent<UIButtonExtension>();
            mlearningTasks.gameObject.SetActive(false);
        }
        /// <summary>
        /// Without a LessonVideoParam that carries BookInfo, it logs and stops, and no video is
        /// opened. Otherwise it sets the casting entrance flag in HotFixGlobal, hides the casting
        /// overlay pieces and starts playback through ReadDataTask.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            mVideoParam = mParam as LessonVideoParam;

            if (mVideoParam == null || mVideoParam.BookInfo == null)
            {
                LogUtils.LogError("LessonVideoParam is null ");
                return;
            }

            HotFixGlobal.LeboEntrance = true;

            mBookInfo = mVideoParam.BookInfo;
            mCourseName = mVideoParam.courseName;
            mLebooBG.gameObject.SetActive(false);
            mMousebtn.gameObject.SetActive(false);
            mTitle.gameObject.SetActive(false);
            ReadDataTask();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mlearningTasks.onClick.AddListener(OnlearningTasks);
            mTVShow.onClick.AddListener(OnTVShow);
            mBtn_back.onClick.AddListener(OnReturn);
            mResetAgain.onClick.AddListener(OnResetAgain);
            mGoAcccpt.onClick.AddListener(OnclickmGoAcccpt);
            mMousebtn.onClick.AddListener(IsSetActive);
        }

        private void FinishCallback()
        {
            LeanTween.rotateZ(mloading.gameObject, 360f, 2f).setOnComplete(FinishCallbacks);
        }
        /// <summary>
        /// Besides queuing the next turn, this pauses all audio through AudioManager, once per
        /// 4-second spinner cycle.
        /// </summary>
        private void FinishCallbacks()
        {
            LeanTween.rotateZ(mloading.gameObject, 180f, 2f).setOnComplete(FinishCallback);
            TSingleton<AudioManager>.Singleton.PauseAll(true);
        }
        /// <summary>
        /// Moves the player's slider by dividing time by PlayStart() / 1000, truncated to an int.
        /// For example, PlayStart() = 125000 and time = 10 gives 10 / 125 = 0.08.
        /// </summary>
        public void SetPlayStartTime(int time)
        {
            VideoTimeStart = time;
            int mVideoTimeStart = (int)(TSingleton<UIManager>.Singleton.GetWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW).PlayStart() / 1000f);
            float value = (float)time / (float)mVideoTimeStart;
            TSingleton<UIManager>.Singleton.GetWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW).SetSlider(value);
        }
        /// <summary>
        /// Hides the casting overlay and the Mousebtn that OnTVShow turned on.
        /// </summary>
        public void IsSetActive()
        {
            mMousebtn.gameObject.SetActive(false);
            mLebooBG.gameObject.SetActive(false);
        }
        /// <summary>
        /// Retry handler: puts the overlay back into its loading state, hiding the title and the
        /// list, then runs the network check and device search again.
        /// </summary>
        public void OnResetAgain()
        {
            mResetAgain.gameObject.SetActive(false);
            mTitle.gameObject.SetActive(false);
            mlOADINGbg.gameObject.SetActive(true);
            mMyLoopList.gameObject.SetActive(false);
            OnTVShow();
        }
        private void OnlearningTasks()
        {
            LogUtils.Log("跳转学习任务");
        }
        /// <summary>
        /// Stopwatch timer created in OnVideoStarted and read and unregistered by the two report
        /// methods.
        /// </summary>
        TimeLine mVideoTimes = null;
        /// <summary>
        /// Opens the casting overlay and branches on Application.internetReachability. No network
        /// and mobile data both show the title, the retry button and a toast. A local-area
        /// connection initialises the SDK; only an init result of "0" goes on to StartInstance,
        /// whose JSON reply fills clasdatas. An empty or null list falls back to the retry state;
        /// otherwise the list is shown and rebuilt.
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
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                TSingleton<LeBoManeger>.Singleton.OpenLeBoInitSDK(strInit =>
                {
                    if (strInit == "0")
                    {
                        LogUtils.Log("投屏页面");
                        mlOADINGbg.gameObject.SetActive(true);
                        TSingleton<LeBoManeger>.Singleton.StartInstance(str =>
                        {
                            // Replaces the whole list on each search, with LitJson mapping each
                            // JSON array element to a CircumscribedData.
                            clasdatas = JsonMapper.ToObject<List<CircumscribedData>>(str);
                            if (clasdatas == null || clasdatas.Count == 0)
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
                    else {
                        mlOADINGbg.gameObject.SetActive(false);
                        mTitle.gameObject.SetActive(true);
                        mResetAgain.gameObject.SetActive(true);
                        Toast.Show("投屏初始化失败！");
                    }
                });
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                mMyLoopList.gameObject.SetActive(false);
                mlOADINGbg.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(true);
                mResetAgain.gameObject.SetActive(true);
                Toast.Show("当前网络为移动网络，请连接WIFI！");
            }
        }
        /// <summary>
        /// The first call initialises the loop list with the count and the item factory. Later
        /// calls only refresh the visible items when the count is unchanged; otherwise they resize
        /// the list, passing true as the second argument.
        /// </summary>
        private void createItem()
        {
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(clasdatas.Count, OnGetItemByIndex, null);
            }
            else
            {
                if(mMyLoopList.ItemTotalCount == clasdatas.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                    return;
                }
                mMyLoopList.SetListItemCount(clasdatas.Count, true);
            }
        }

        /// <summary>
        /// Item factory for LoopListView2. An index outside clasdatas, or a null entry, returns
        /// null. Otherwise it wraps the template instance in a new ItemLeboo and gives it the study
        /// URL, the current progress and the plan name.
        /// </summary>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= clasdatas.Count)
            {
                return null;
            }
            if (clasdatas[index] == null)
            {
                return null;
            }
            LoopListViewItem2 strLoopItem = loopList.NewListViewItem("item_template");
            ItemLeboo mItemLeboo = WObject.Create<ItemLeboo>(strLoopItem.gameObject);
            mItemLeboo.InitItem(loopList, index, clasdatas[index], mBookInfo.StudyUrl, mTimeStart, mBookInfo.BookPlanName);
            return strLoopItem;
        }

        /// <summary>
        /// Clears the casting entrance flag set in AfterShow, turns the screen to portrait and
        /// opens the device-switch tip window with the study URL and the last progress value.
        /// </summary>
        private void OnclickmGoAcccpt()
        {
            HotFixGlobal.LeboEntrance = false;
            Utils.SwitchOrientation(ScreenOrientation.Portrait);
            LeboClassTpe leboClassTpe = new LeboClassTpe();
            leboClassTpe.url = mBookInfo.StudyUrl;
            leboClassTpe.TimeStart = mTimeStart;

            TSingleton<UIManager>.Singleton.ShowWindow<UIReplaceDeviceWindowTipe>(UIWindowType.UI_REPLACEDEVICEWINDOW, leboClassTpe);
        }
        /// <summary>
        /// Pauses the player and asks for confirmation. In UIVideoPanelBox, this dialog's confirm
        /// button resumes playback, and its cancel button runs OnCanelVideoTime before closing the
        /// lesson windows.
        /// </summary>
        private void OnReturn()
        {
            TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO);
            TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanelBox>(UIWindowType.UI_VIDEO_PANEL, new VideoBoxContent()
            {
                TextConfirm = "继续播放",
                TextCancel = "忍痛离开",
                LabelText = "确定要退出播放吗?",
                IsExit = true,
                BookInfoType = mBookInfo,
                CourseData = mVideoParam.CourseData,
                Book = mVideoParam.Book,
                OnOkCallBack = TotalVideoTime,
                OnCanelCallBack = OnCanelVideoTime
            });
        }
        /// <summary>
        /// Returns without action when BookInfo is missing; otherwise it switches to landscape
        /// before opening the player.
        /// </summary>
        private void ReadDataTask()
        {
            if (mBookInfo == null)
            {
                return;
            }
            Utils.SwitchOrientation(ScreenOrientation.Landscape);
            PlayVideo(mBookInfo.StudyUrl);
        }
        /// <summary>
        /// Opens VideoPlayerWindow with this window's callbacks; progress is reported at interval 1
        /// through onProgressTime, and the course name is passed as VideoName.
        /// </summary>
        public void PlayVideo(string VideoUrl)
        {
            VideoPlayerWindow.ShowParam showParam = new VideoPlayerWindow.ShowParam();

            showParam.url = VideoUrl;

            showParam.showSkin = true;
            showParam.startedShow = false;
            showParam.OnStartCallBack = OnStartCallBack;
            showParam.onVideoStarted = OnVideoStarted;
            showParam.onVideoPlayEnd = OnVideoPlayEnd;
            showParam.onProgress = onProgressTime;
            showParam.callProgressInterval = 1;
            showParam.VideoName = mCourseName;
            showParam.process = 0;

            // The player's own back button skips the confirm dialog: it pauses, steps back through
            // ToBack and hides the player.
            showParam.onBackClick = (video) =>
            {
                TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO);

                ToBack();
                TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>();

            };

            TSingleton<UIManager>.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, showParam);
            // Moves this window to the last sibling so its buttons and overlay draw above the
            // player window just shown.
            transform.SetAsLastSibling();
        }
        /// <summary>
        /// Keeps only the whole part of the position; for example, 37.8 is stored as 37.
        /// </summary>
        private void onProgressTime(float time)
        {
            mTimeStart = (int)time;
        }
        /// <summary>
        /// When the player reports isPlay as true, a pause message is sent back to it; false only
        /// logs.
        /// </summary>
        private void OnStartCallBack(bool isPlay)
        {
            if (isPlay)
            {
                TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO);
            }
            else
            {
                LogUtils.Log(" play ");
            }
        }

        /// <summary>
        /// Starts a stopwatch: a timer with Int32.MaxValue duration and an empty callback, whose
        /// Clockwise value the report methods read as watch time. Any earlier timer is unregistered
        /// first, so restarts leave only one. It then reopens the once-only report gate and posts
        /// the start-of-video call with the plan and student IDs; the reply goes to
        /// OnVideoJsonData.
        /// </summary>
        private void OnVideoStarted()
        {
            if (mVideoTimes != null)
            {
                TimerManager.UnRegister(mVideoTimes);
            }
            mVideoTimes = TimerManager.Register(Int32.MaxValue, (tl) =>
            {

            });
            mVideoTimes.CallbackInterval = 5;
            LogUtils.Log("BookPlanId:" + mBookInfo.Id);

            videoFlag = false;
            ResManager.Instance.SendURLData(URLS.URL_ClickVideo, "BookPlanId=" + mBookInfo.Id + "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID, OnVideoJsonData);
            LogUtils.Log("发送开始播放视频数据");
        }

        /// <summary>
        /// Sends the watch report first (guarded by videoFlag), then shows the completion dialog.
        /// Both of that dialog's buttons invoke OnOkCallBack, which finds videoFlag already set and
        /// sends nothing more.
        /// </summary>
        private void OnVideoPlayEnd()
        {          
            TotalVideoTime();
            TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanelBox>(UIWindowType.UI_VIDEO_PANEL, new VideoBoxContent()
            {
                TextConfirm = "现在就去",
                TextCancel = "换个时间",
                LabelText = "恭喜你看完本节课程,快去完成作业检验学习效果吧!",
                IsExit = false,
                BookInfoType = mBookInfo,
                CourseData = mVideoParam.CourseData,
                Book = mVideoParam.Book,
                OnOkCallBack = TotalVideoTime,
                OnCanelCallBack = OnCanelVideoTime
            });
        }

        /// <summary>
        /// Leave path from the exit dialog: reads the stopwatch, unregisters it and posts the watch
        /// report with IsFinish=1. Unlike TotalVideoTime, it has no videoFlag check. CourseId is
        /// empty when the param has no CourseData.
        /// </summary>
        private void OnCanelVideoTime()
        {
            int tempSecond = 0;
            if (mVideoTimes != null)
            {
                tempSecond = (int)mVideoTimes.Clockwise;
                TimerManager.UnRegister(mVideoTimes);
            }
            string courseID = "";
            if (mVideoParam != null && mVideoParam.CourseData != null)
            {
                courseID = mVideoParam.CourseData.ID;
            }
            ResManager.Instance.SendURLData(URLS.URL_WatchVideo, $"BookPlanId={mBookInfo.Id}&StuId={GameDataManager.Instance.GetDefsData().StudentID}&ShiChang={tempSecond}&CourseId={courseID}&IsFinish={1}", OnVideoEndJsonData);
        }
        /// <summary>
        /// Sends the same report as OnCanelVideoTime, but with IsFinish=0 and at most once per
        /// playback; with no timer, ShiChang is 0.
        /// </summary>
        public void TotalVideoTime()
        {
            LogUtils.Log("发送开始播放视频  TotalVideoTime");
            if (!videoFlag)
            {
                videoFlag = true;
                int tempSecond = 0;
                if (mVideoTimes != null)
                {
                    tempSecond = (int)mVideoTimes.Clockwise;
                    TimerManager.UnRegister(mVideoTimes);
                }
                string courseID = "";
                if (mVideoParam != null && mVideoParam.CourseData != null)
                {
                    courseID = mVideoParam.CourseData.ID;
                }
                ResManager.Instance.SendURLData(URLS.URL_WatchVideo, $"BookPlanId={mBookInfo.Id}&StuId={GameDataManager.Instance.GetDefsData().StudentID}&ShiChang={tempSecond}&CourseId={courseID}&IsFinish={0}", OnVideoEndJsonData);
            }

        }
        /// <summary>
        /// Increments a count kept as a string. Null or empty counts as 0, and text that
        /// int.TryParse rejects also becomes 0, so "4" gives "5", while "" or "x" gives "1".
        /// </summary>
        private string AddNum(string numStr)
        {
            if (string.IsNullOrEmpty(numStr))
            {
                numStr = "0";
            }
            int num;
            int.TryParse(numStr, out num);
            num++;
            return num.ToString();
        }

        /// <summary>
        /// Expects a JSON object with a "data" array, and copies JiFen from the first element into
        /// StudentScore unless that element's result reads "False". Only a null reply is skipped
        /// before parsing.
        /// </summary>
        private void OnVideoJsonData(string json)
        {
            LogUtils.Log("视频返回数据：" + json);
            if (json == null)
                return;
            var jObject = JsonConvert.DeserializeObject(json) as JObject;
            var jdataArray = jObject["data"] as JArray;
            if (jdataArray.Count > 0 && jdataArray[0]["result"].ToString() != "False")
            {
                GameDataManager.Instance.GetDefsData().StudentScore = jdataArray[0]["JiFen"].ToString();
            }
        }

        /// <summary>
        /// Updates the score as OnVideoJsonData does. Then, if CourseData and Book exist, it
        /// increments study counters when the plan's IsEnd is "0", writes both objects back into
        /// the cached course and book lists and tells the course, books and detail windows to
        /// refresh. If either object is missing, it returns before sending those messages.
        /// </summary>
        private void OnVideoEndJsonData(string json)
        {
            LogUtils.Log("视频返回数据：" + json);
            if (json == null)
                return;
            var jObject = JsonConvert.DeserializeObject(json) as JObject;
            var jdataArray = jObject["data"] as JArray;
            if (jdataArray.Count > 0 && jdataArray[0]["result"].ToString() != "False")
            {
                GameDataManager.Instance.GetDefsData().StudentScore = jdataArray[0]["JiFen"].ToString();
            }

            if (mVideoParam.CourseData == null || mVideoParam.Book == null) return;
            if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
            {
                LogUtils.Log("视频返回数据：mVideoParam.BookInfo.IsEnd 1 = " + mVideoParam.BookInfo.IsEnd);

                // Both the studied count and the self-chosen count on the param's own CourseData
                // go up by one through AddNum; the object is then stored by its ID.
                if (mVideoParam.BookInfo.IsEnd.Equals("0"))
                {
                    mVideoParam.CourseData.StudyedCoursePlanNum = AddNum(mVideoParam.CourseData.StudyedCoursePlanNum);
                    mVideoParam.CourseData.ZiXuanCoursePlanNum = AddNum(mVideoParam.CourseData.ZiXuanCoursePlanNum);
                }

                LogUtils.Log("视频返回数据：mVideoParam.BookInfo.IsEnd 2 = " + mVideoParam.BookInfo.IsEnd);
                TSingleton<GameData>.Singleton.MyCouresDataList.data.UpdateCourseData(mVideoParam.CourseData.ID, mVideoParam.CourseData);
            }

            if (TSingleton<GameData>.Singleton.MyBooksInCourse != null && TSingleton<GameData>.Singleton.MyBooksInCourse.data != null)
            {
                LogUtils.Log("视频返回数据：mVideoParam.BookInfo.IsEnd 3 = " + mVideoParam.BookInfo.IsEnd);
                if (mVideoParam.BookInfo.IsEnd.Equals("0"))
                {
                    mVideoParam.Book.StudyedCoursePlanNum = AddNum(mVideoParam.Book.StudyedCoursePlanNum);
                }

                LogUtils.Log("视频返回数据：mVideoParam.BookInfo.IsEnd 4 = " + mVideoParam.BookInfo.IsEnd);
                // The cached book entry is keyed by both the course ID and the book ID.
                TSingleton<GameData>.Singleton.MyBooksInCourse.data.UpdateBookData(mVideoParam.CourseData.ID, mVideoParam.Book.ID, mVideoParam.Book);
            }

            TSingleton<UIManager>.Singleton.SendMsg<UIMainMenuTabWindow>(UIWindowType.KEY_UPDATE_MYCOURSES);
            TSingleton<UIManager>.Singleton.SendMsg<UILessonBooksWindow>(UIWindowType.KEY_UPDATE_BOOKS);
            TSingleton<UIManager>.Singleton.SendMsg<UILessonDetailWindow>(UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL);
        }

        /// <summary>
        /// KEY_REST_QUESTION is matched but triggers no action.
        /// </summary>
        public override void OnRevMsg(string key, object msg)
        {
            base.OnRevMsg(key, msg);
            switch (key)
            {
                case UIWindowType.KEY_REST_QUESTION:
                    break;
            }
        }

        /// <summary>
        /// Pauses and shows the same exit dialog as OnReturn, but this OK callback also hides the
        /// player and returns to portrait after sending the report.
        /// </summary>
        public override bool OnEscPress()
        {
            TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PAUSE_VIDEO);
            TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanelBox>(UIWindowType.UI_VIDEO_PANEL, new VideoBoxContent()
            {
                TextConfirm = "继续播放",
                TextCancel = "忍痛离开",
                LabelText = "确定要退出播放吗?",
                IsExit = true,
                BookInfoType = mBookInfo,
                CourseData = mVideoParam.CourseData,
                Book = mVideoParam.Book,
                OnOkCallBack = delegate ()
                {
                    TotalVideoTime();
                    TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>();
                    Utils.SwitchOrientation(ScreenOrientation.Portrait);
                },
                OnCanelCallBack = OnCanelVideoTime
            });
            return false;
        }
        void ShowQuestion(float seconds)
        {
        }


        /// <summary>
        /// The Space key moves the slider through SetPlayStartTime(10). When the main menu window
        /// and its discussion panel exist, it also switches to the course tab and opens that panel.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SetPlayStartTime(10);
                UIMainMenuTabWindow _UIMainMenuTabWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                if (_UIMainMenuTabWindow != null && _UIMainMenuTabWindow.mUILessonDiscussPanel != null)
                {
                    _UIMainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
                    _UIMainMenuTabWindow.mUILessonDiscussPanel.OpenMyPanel();
                }

            }
        }
    }
}
