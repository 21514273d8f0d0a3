/*
 * Runs an audiobook player window. The show parameter supplies a book's chapter list, and the
 * window fills a scrolling chapter list from it and hands playback of the chosen chapter URL to an
 * AudioPlayerPanel child. The play, pause, next and previous buttons all go through PlaySong.
 * PlaySong starts the DelayPlayAudio coroutine, which moves mCurrentNum and, when the track
 * changes, chains into LoadMusic to stop the old clip and start the new one. mCurrentNum indexes
 * the parallel lists mFileNameList, mAudioNameList and mBookYinPins, and mBtnFlag tracks whether
 * the window is in its playing or paused button state. TimerManager drives a sleep timer and a
 * five-second save loop that writes the current chapter into PlayerPrefs.
 */
using SolreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// Update is called per frame through IUpdateInterface, and AppPause is the IAppEvent hook for
    /// the app moving to or from the background.
    /// </summary>
    public class UIAudioPayersWindow : WWindow, IUpdateInterface, IAppEvent
    {
        /// <summary>
        /// DelayPlayAudio handles these requests. NEXT, PREV and CURRENT reload a clip through
        /// LoadMusic, while PAUSE, STOP and RESUME act on the clip already loaded.
        /// </summary>
        public enum PALYBTNTYPE
        {
            CURRENT,
            NEXT,
            PREV,
            PAUSE,
            STOP,
            RESUME,
        }
        /// <summary>
        /// The sleep-timer row index in mPanel is cast to this enum, so row 0 is None and row 1 is
        /// DEFAULT. DisplayInOrOutDescription turns each value into a span in seconds.
        /// </summary>
        public enum PLAYTIMETYPE
        {
            None,
            DEFAULT,
            FIRSTGEAR,
            TWOEAR,
            THREEGEAR,
            FOURGEAR,
        }
        private Text mAudioTimeText;
        private Text mAudioName;
        private Text mLessonAudioName;
        private Text mTotalDurationTimeText;
        private Text mTimedPlayText;
        private TimeLine mTimeLineTimer;
        private SuperScrollView.LoopListView2 mMyLoopList;
        private CircleImage mCleImage;
        private Slider mAudioTimeSlider;
        private Transform mSwing;
        private Transform mPanel;
        private GameObject mLoading;

        private AudioSource mAudioSource;
        /// <summary>
        /// These two lists run parallel to the children of mPanel and are filled by InitAccpt in
        /// child order.
        /// </summary>
        private List<GameObject> mSelectBg;
        private List<GameObject> mUnSelectBg;
        /// <summary>
        /// Holds the AnimationObj nodes gathered from list items. The whole list is passed to each
        /// ItemAudioName.
        /// </summary>
        private List<GameObject> mAnimationObj;
        /// <summary>
        /// mFileNameList and mAudioNameList are rebuilt in InitObjData from mBookYinPins, in the
        /// same order, so one index addresses all three lists.
        /// </summary>
        private List<string> mFileNameList;
        private List<string> mAudioNameList;
        private List<MessageData.BookYinPin> mBookYinPins;

        private UIButtonExtension mClosePanelTimer;
        private UIButtonExtension mTimedPlay;
        private UIButtonExtension mBack;
        private UIButtonExtension mDirectoryButton;
        private UIButtonExtension mCloasePanel;
        private UIButtonExtension mBtnNext;
        private UIButtonExtension mBtnPrev;
        private UIButtonExtension mBtnPlay;
        private UIButtonExtension mBtnStop;
        private UIButtonExtension mPanelTimer;
        private UIButtonExtension mAudioList;
        private UIMainMenuTabWindow mWindow;
        private UIButtonExtension mShare;

        /// <summary>
        /// This is the index of the current chapter. NEXT wraps it to 0 past the end, PREV stops at
        /// 0, and RESUME clamps it into range.
        /// </summary>
        private int mCurrentNum;
        /// <summary>
        /// Update uses this value as the disc's spin rate in degrees per second, and PlaySong also
        /// picks the swing arm angle from it.
        /// </summary>
        private float mRotatSpeed;
        private string mBookImage;
        private int mClipHour;
        private int mClipMinute;
        private int mClipSecond;
        /// <summary>
        /// True while the window is in its playing state, false after a pause or after the sleep
        /// timer ends. ResetPlayVideo and AudioPlayAudio check it so each sends its command only
        /// once.
        /// </summary>
        private bool mBtnFlag;

        /// <summary>
        /// Loaded from the PlayerPrefs key mBookImage + "_1" when a book opens. Every
        /// track-changing path resets it to 0.
        /// </summary>
        private float SaveTime;
        private string PlayTimerTitle;
        private string MianFeiTitle;
        private string MianFeiImg;
        private string MianFeiContent;
        private string BookID;
        private string StudentNum;
        private TimeLine mSaveTimeLineTimer;
        /// <summary>
        /// Set when the sleep timer has stopped playback. OnReturn then skips restoring the main
        /// menu's audio bar.
        /// </summary>
        private bool ISTiming;
        /// <summary>
        /// True when sleep row 1 (end of chapter) is chosen. The end-of-clip callback then stops
        /// instead of moving to the next chapter.
        /// </summary>
        private bool IsSingle;
        /// <summary>
        /// This is the countdown text of sleep row 1. LoadMusic reuses it to re-arm the
        /// end-of-chapter timer for each new chapter.
        /// </summary>
        private Text mGetText;
        private AudioPlayerPanel mAudioPlayerPanel;
        /// <summary>
        /// The duration string of the loaded chapter, which GetAudioTime parses. It stays null
        /// until the first LoadMusic, and until then DisplayInOrOutDescription returns 0.
        /// </summary>
        private string mAudioTimer;
        private bool IsOpenVedio;
        private bool mPausedByApp;

        protected override void InitUI()
        {
            base.InitUI();
            mSelectBg = new List<GameObject>();
            mUnSelectBg = new List<GameObject>();
            mAnimationObj = new List<GameObject>();
            mFileNameList = new List<string>();
            mAudioNameList = new List<string>();

            // Every widget is found by a fixed hierarchy path. If a node in the prefab is renamed
            // or moved, Find comes back empty and the calls that follow fail.
            mLoading = transform.Find("parent/Loading").gameObject;
            mPanel = transform.Find("parent/PanelTime/PanelTimes/Panel");
            mPanelTimer = transform.Find("parent/PanelTime").GetComponent<UIButtonExtension>();
            mPanelTimer.gameObject.SetActive(false);
            mTimedPlay = transform.Find("parent/bgBtn/TimedPlay").GetComponent<UIButtonExtension>();
            mClosePanelTimer = mPanelTimer.transform.Find("PanelTimes/ClosePanelTimer").GetComponent<UIButtonExtension>();
            mBack = transform.Find("parent/AudioBg/btn_back").GetComponent<UIButtonExtension>();
            mDirectoryButton = transform.Find("parent/bgBtn/DirectoryButton").GetComponent<UIButtonExtension>();
            mAudioList = transform.Find("parent/AudioList").GetComponent<UIButtonExtension>();
            mAudioList.gameObject.SetActive(false);
            mCloasePanel = mAudioList.transform.Find("AudioLists/Scroll View /CloasePanel").GetComponent<UIButtonExtension>();
            mMyLoopList = mAudioList.transform.Find("AudioLists/Scroll View ").GetComponent<SuperScrollView.LoopListView2>();
            // Clearing this flag makes the first UpdateObjects call InitListView rather than
            // refresh a list that was never built.
            mMyLoopList.mListViewInited = false;
            mCleImage = transform.Find("parent/CompactDisc/audioBook").GetComponent<CircleImage>();
            mSwing = transform.Find("parent/CompactDisc/Swing");
            mBtnNext = transform.Find("parent/bgBtn/BtnNext").GetComponent<UIButtonExtension>();
            mBtnPrev = transform.Find("parent/bgBtn/BtnPrev").GetComponent<UIButtonExtension>();
            mBtnPlay = transform.Find("parent/bgBtn/BtnPlay").GetComponent<UIButtonExtension>();
            mBtnStop = transform.Find("parent/bgBtn/BtnStop").GetComponent<UIButtonExtension>();
            mShare = transform.Find("parent/AudioBg/Share").GetComponent<UIButtonExtension>();
            mShare.gameObject.SetActive(false);
            mWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            mBtnStop.gameObject.SetActive(false);
            mAudioTimeText = transform.Find("parent/bgBtn/audioTimeText").GetComponent<Text>();
            mTotalDurationTimeText = transform.Find("parent/bgBtn/TotalDurationTimeText").GetComponent<Text>();
            mAudioTimeSlider = transform.Find("parent/bgBtn/playprceSlider").GetComponent<Slider>();
            mAudioName = transform.Find("parent/AudioBg/AudioName").GetComponent<Text>();
            mLessonAudioName = transform.Find("parent/AudioBg/LessonAudioName").GetComponent<Text>();
            mTimedPlayText = mTimedPlay.transform.Find("Text").GetComponent<Text>();
            mRotatSpeed = 30;
            // InitAccpt needs mPanel and mTimedPlayText, so it must run after the lookups above.
            InitAccpt();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mTimedPlay.onClick.AddListener(OnOpenPanelTime);
            mBack.onClick.AddListener(OnReturn);
            mClosePanelTimer.onClick.AddListener(OnClosePanelTimer);
            // Both the close button and the dimmed panel itself close the timer panel. The same
            // pairing is used for the chapter list below.
            mPanelTimer.onClick.AddListener(OnClosePanelTimer);
            mDirectoryButton.onClick.AddListener(OnOpenAudioList);
            mCloasePanel.onClick.AddListener(OnCloseAudioList);
            mAudioList.onClick.AddListener(OnCloseAudioList);
            mBtnNext.onClick.AddListener(AudioPlayNext);
            mBtnPrev.onClick.AddListener(AudioPlayPrev);
            mBtnPlay.onClick.AddListener(AudioPlayAudio);
            mBtnStop.onClick.AddListener(ResetPlayVideo);
            mShare.onClick.AddListener(OnClickShare);
        }

        protected override void InitValue()
        {
            base.InitValue();
            // The player panel is created under the "parent" node and gets the slider and time
            // texts so it can update them itself.
            mAudioPlayerPanel = WObject.Create<AudioPlayerPanel>(UIWindowType.UI_AUDIOPLAYER_PANEL, transform.Find("parent"));
            if (mAudioPlayerPanel != null)
            {
                mAudioPlayerPanel.SetUI(mAudioTimeSlider, mTotalDurationTimeText, mAudioTimeText);
                // This runs when a clip finishes. It resets the progress display and the spin. In
                // list mode it plays the next chapter, and NEXT wraps from the last chapter to the
                // first. In single mode it shows the paused buttons and stops.
                mAudioPlayerPanel.SetOnAudioPlayEnd(() =>
                {
                    mAudioTimeSlider.value = 0;
                    mRotatSpeed = 0;
                    mAudioTimeText.text = "00:00";
                    if (!IsSingle)
                    {
                        PlaySong(PALYBTNTYPE.NEXT);
                    }
                    else
                    {
                        mBtnStop?.gameObject.SetActive(true);
                        mBtnPlay?.gameObject.SetActive(false);
                        PlaySong(PALYBTNTYPE.STOP);
                    }
                });

                // Two error codes get their own toast. Any reported code then stops playback.
                mAudioPlayerPanel.SetOnError((errorCode) =>
                {
                    switch (errorCode)
                    {
                        case 100:
                            Toast.Show("加载音频失败  请联系老师添加音频");
                            break;
                        case 200:
                            Toast.Show("解析音频视频  请联系老师更换音频");
                            break;
                    }
                    PlaySong(PALYBTNTYPE.STOP);
                });
            }
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            if (mWindow != null)
            {
                // The main menu's mini audio bar is hidden while the full player is on screen.
                mWindow.CloseAudioBg();
            }
            IsOpenVedio = true;
            // The window slides to y=0 over 0.2 seconds, and the book data loads only once the
            // slide completes.
            LeanTween.moveLocalY(gameObject, 0f, 0.2f).setOnComplete(FinishCallbacks);
        }

        private void FinishCallbacks()
        {
            // If mParam is not an AudioPayerParams, nothing here runs and the previous book's
            // state stays.
            if (mParam is AudioPayerParams param)
            {
                mBookYinPins = param.BookYinPins;
                mBookImage = param.bookImageURl;
                // The displayed title is compared before it is overwritten further down. If the
                // title matches, this is the same book reopened, and InitObjData keeps the index
                // and resumes instead of reloading.
                if (mAudioName.text == param.booknameText)
                {
                    InitObjData(true);                  
                }
                else
                {
                    InitObjData(false);
                }
                // The "_1" suffix separates the saved position from the saved chapter URL, which
                // is stored under the bare image key.
                if (PlayerPrefs.HasKey(mBookImage + "_1"))
                {
                    SaveTime = PlayerPrefs.GetFloat(mBookImage + "_1");
                }
                else
                {
                    SaveTime = 0.0f;
                }

                if (param.IsShare)
                {
                    mShare.gameObject.SetActive(true);
                }
                else
                {
                    mShare.gameObject.SetActive(false);
                }

                MianFeiContent = param.MianFeiContent;
                MianFeiTitle = param.MianFeiTitle;
                MianFeiImg = param.MianFeiImg;
                mAudioName.text = param.booknameText;
                BookID = param.BOOKID;
                StudentNum = param.StudentNum;
                // The book is cached in GameData. The existing record is updated in place, or a
                // new one is created on first use.
                if (TSingleton<GameData>.Singleton.AudioPayerData.data != null)
                {
                    TSingleton<GameData>.Singleton.AudioPayerData.data.bookImageURl = param.bookImageURl;
                    TSingleton<GameData>.Singleton.AudioPayerData.data.BookYinPins = param.BookYinPins;
                    TSingleton<GameData>.Singleton.AudioPayerData.data.booknameText = param.booknameText;
                }
                else
                {
                    TSingleton<GameData>.Singleton.AudioPayerData.Update(new AudioPayerParamTipeData()
                    {
                        bookImageURl = param.bookImageURl,
                        BookYinPins = param.BookYinPins,
                        booknameText = param.booknameText,
                    });
                }
            }
        }

        public void InitAudioUrl(string url)
        {
            // The save loop is paused here. LoadMusic re-registers it if a new clip loads.
            if (mSaveTimeLineTimer != null)
            {
                mSaveTimeLineTimer.Pause();
            }
            mRotatSpeed = 30;
            SaveTime = 0.0f;
            // The check against the current URL reads mFileNameList[mCurrentNum], so the list must
            // hold at least mCurrentNum + 1 entries.
            if (mFileNameList != null)
            {
                if (mFileNameList[mCurrentNum] == url)
                {
                    PlaySong(PALYBTNTYPE.RESUME);
                }
                else
                {
                    // LoadMusic starts only after DelayPlayAudio has yielded once. Because of
                    // that, the index set by the loop below is the one actually loaded.
                    PlaySong(PALYBTNTYPE.CURRENT);
                }

                // If the URL appears twice, the last match wins. If it is not found, the index and
                // the label stay unchanged.
                for (int i = 0; i < mFileNameList.Count; i++)
                {
                    if (mFileNameList[i] == url)
                    {
                        mCurrentNum = i;
                        KipeJudgment(i);
                    }
                }
            }

            mBtnFlag = true;
            UpdateObjects();
            mBtnStop.gameObject.SetActive(false);
            mBtnPlay.gameObject.SetActive(true);
        }



        private void InitAccpt()
        {
            // Clearing the lists and dropping any running sleep timer lets the rows be rebuilt
            // from mPanel's current children.
            mSelectBg.Clear();
            mUnSelectBg.Clear();
            if (mTimeLineTimer != null)
            {
                TimerManager.UnRegister(mTimeLineTimer);
            }
            for (int i = 0; i < mPanel.childCount; i++)
            {
                var mselect = mPanel.GetChild(i).Find("Select").gameObject;
                var selectTime = mselect.transform.Find("SelectIcon/TextTime").GetComponent<Text>();
                // Row 1's countdown text is kept so LoadMusic can restart the end-of-chapter
                // countdown later.
                if (i == 1)
                {
                    mGetText = selectTime;
                }
                mselect.SetActive(false);
                mSelectBg.Add(mselect);
                var munselect = mPanel.GetChild(i).Find("UnSelect").gameObject;
                mUnSelectBg.Add(munselect);
                // Copying i gives each click closure its own row index instead of the loop
                // variable's final value.
                int temp = i;
                mPanel.GetChild(i).GetComponent<UIButtonExtension>().onClick.AddListener(() =>
                {
                    OnSelectEvent(temp, selectTime);
                });
            }
        }

        /// <summary>
        /// 初始化音频列表
        /// </summary>
        /// <param name="Identical">再次点击当前音频</param>
        private void InitObjData(bool Identical)
        {
            mAudioTimeText.gameObject.SetActive(true);
            mAudioList.gameObject.SetActive(false);
            mBtnStop.gameObject.SetActive(false);
            mBtnPlay.gameObject.SetActive(true);
            mLoading.SetActive(false);
            mAnimationObj.Clear();
            mFileNameList.Clear();
            mAudioNameList.Clear();
            mBtnFlag = true;
            ISTiming = false;
            // State is reset before the null check, so a book with no chapters leaves empty lists;
            // the index returns to 0 unless the same book is reopened.
            if (!Identical)
            {
                mCurrentNum = 0;
            }

            if (mBookYinPins == null)
            {
                return;
            }
            for (int i = 0; i < mBookYinPins.Count; i++)
            {
                mFileNameList.Add(mBookYinPins[i].Url);
                mAudioNameList.Add(mBookYinPins[i].Name);
            }

            // Reopening the same book resumes the clip already loaded. A different book restores
            // the chapter URL saved under the image key, falling back to index 0.
            if (Identical)
            {
                PlaySong(PALYBTNTYPE.RESUME);
            }
            else
            {
                if (PlayerPrefs.HasKey(mBookImage))
                {
                    // Every saved-URL comparison runs, so if URLs repeat, the last matching
                    // chapter is chosen.
                    for (int i = 0; i < mFileNameList.Count; i++)
                    {
                        if (mFileNameList[i] == PlayerPrefs.GetString(mBookImage))
                        {
                            mCurrentNum = i;
                        }
                    }
                }
                KipeJudgment(mCurrentNum);
                PlaySong(PALYBTNTYPE.CURRENT);
            }
            UpdateObjects();
        }

        private void UpdateObjects()
        {
            // The cover is loaded into the spinning disc image. It is created from the full
            // texture with a zero pivot.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(mBookImage, (s, t) =>
             {
                 mCleImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
             },
             null, reult => {
                 LogUtils.Log("reult =  " + reult);
             });

            if (mBookYinPins == null || mBookYinPins.Count == 0)
            {
                Toast.Show("音频列表为空，请稍候重试");
                return;
            }
            if (mMyLoopList == null) return;
            // On the first call the list view is built with the chapter count. With the same count
            // it only redraws the visible items, and with a new count it is resized. For example,
            // going from a 12-chapter book to an 8-chapter book calls SetListItemCount(8).
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mBookYinPins.Count, (loop, index) =>
                {
                    return OnGetItemByIndex(loop, index);
                });
            }
            else if (mMyLoopList.ItemTotalCount == mBookYinPins.Count)
            {
                mMyLoopList.RefreshAllShownItem();
            }
            else
            {
                mMyLoopList.SetListItemCount(mBookYinPins.Count);
            }

            // Exactly the entries whose URL equals the current chapter's URL get Isselect true,
            // and all others get false.
            for (int i = 0; i < mBookYinPins.Count; i++)
            {
                if (mFileNameList[mCurrentNum] == mBookYinPins[i].Url)
                {
                    mBookYinPins[i].Isselect = true;
                }
                else
                {
                    mBookYinPins[i].Isselect = false;
                }
            }
        }

        private SuperScrollView.LoopListViewItem2 OnGetItemByIndex(SuperScrollView.LoopListView2 loopList, int index)
        {
            // The list can ask for indices outside the data, and for null entries. Returning null
            // tells it to show nothing there.
            if (index < 0 || index >= mBookYinPins.Count)
            {
                return null;
            }
            if (mBookYinPins[index] == null)
            {
                return null;
            }
            SuperScrollView.LoopListViewItem2 item = loopList.NewListViewItem("SystemNotification");
            // The list recycles items, so each AnimationObj is added only once, even when the same
            // item object is handed out again.
            if (!mAnimationObj.Contains(item.transform.Find("RecordsConsumption/AnimationObj").gameObject))
            {
                mAnimationObj.Add(item.transform.Find("RecordsConsumption/AnimationObj").gameObject);
            }
            ItemAudioName mItem = WObject.Create<ItemAudioName>(item.gameObject);
            mItem.InitItem(index, mBookYinPins[index], mAnimationObj, mBookYinPins);
            return item;
        }

        private void OnSelectEvent(int index, Text tex)
        {
            // Only the tapped row shows its selected overlay and countdown text. Every other row's
            // overlay is hidden.
            for (int i = 0; i < mUnSelectBg.Count; i++)
            {
                if (i == index)
                {
                    // Only row 1, end of chapter, puts the player in single mode. Any other
                    // choice, including None, returns it to list mode.
                    if (i == 1)
                    {
                        IsSingle = true;
                    }
                    else
                    {
                        IsSingle = false;
                    }
                    tex.gameObject.SetActive(true);
                    mSelectBg[i].SetActive(true);
                    ISTiming = false;
                    // A zero span cancels the sleep timer and restores the button label. Zero
                    // comes from row 0, or from any row while no chapter has loaded. Row 2, for
                    // example, gives 900 seconds, which counts down from 15:00.
                    if (DisplayInOrOutDescription(i) != 0)
                    {
                        GettimerLine(DisplayInOrOutDescription(i), tex);
                        Toast.Show(PlayTimerTitle);
                    }
                    else
                    {
                        TimerManager.UnRegister(mTimeLineTimer);
                        mTimedPlayText.text = "定时播放";
                    }
                }
                else
                {
                    mSelectBg[i].SetActive(false);
                }
            }
        }

        private void OnClickShare()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam()
            {
                name = MianFeiTitle,
                headingUrl = Utils.GetImageURL(MianFeiImg),
                ShareUrl = URLS.FREEZONEAUDIO,
                ShareContent = MianFeiContent,
                ShareType = true,
                IndexBtn = 2,
                ShareAdress = true,
                ShareAudioVideoUrl = mBookYinPins[Mathf.Clamp(mCurrentNum, 0, mBookYinPins.Count - 1)].Id,
                StudyNum = StudentNum,
                Mianfeitype = "3",
                BOOKID = BookID,
            });
        }

        private void OnOpenPanelTime()
        {
            mPanelTimer.gameObject.SetActive(true);
        }

        private void OnClosePanelTimer()
        {
            mPanelTimer.gameObject.SetActive(false);
        }

        private void OnOpenAudioList()
        {
            mAudioList.gameObject.SetActive(true);
            // The list is refreshed before it is shown, and then scrolled so the current chapter
            // sits at the top.
            UpdateObjects();
            mMyLoopList.MovePanelToItemIndex(mCurrentNum, 0);
        }

        private void OnCloseAudioList()
        {
            mAudioList.gameObject.SetActive(false);
        }
        /// <summary>
        /// This is the resume action, bound to mBtnStop, which is visible while paused. RESUME is
        /// sent only if the window was paused, so repeated taps don't restart the clip.
        /// </summary>
        public void ResetPlayVideo()
        {
            if (mSaveTimeLineTimer != null)
            {
                mSaveTimeLineTimer.Pause();
            }
            mRotatSpeed = 30;
            mBtnStop?.gameObject.SetActive(false);
            mBtnPlay?.gameObject.SetActive(true);
            if (!mBtnFlag)
            {
                PlaySong(PALYBTNTYPE.RESUME);
            }
            mBtnFlag = true;
        }
        /// <summary>
        /// This is the pause action, bound to mBtnPlay, which is visible while playing. PAUSE is
        /// sent only from the playing state, and the disc stops spinning.
        /// </summary>
        public void AudioPlayAudio()
        {
            if (mSaveTimeLineTimer != null)
            {
                mSaveTimeLineTimer.Pause();
            }
            mRotatSpeed = 0;
            mBtnStop?.gameObject.SetActive(true);
            mBtnPlay?.gameObject.SetActive(false);
            if (mBtnFlag)
            {
                PlaySong(PALYBTNTYPE.PAUSE);
            }
            mBtnFlag = false;
        }

        /// <summary>
        /// Track changes pause the save loop and restore the spin. LoadMusic then restarts the loop
        /// for the new clip.
        /// </summary>
        public void AudioPlayNext()
        {
            if (mSaveTimeLineTimer != null)
            {
                mSaveTimeLineTimer.Pause();
            }
            mRotatSpeed = 30;
            PlaySong(PALYBTNTYPE.NEXT);
        }

        public void AudioPlayPrev()
        {
            if (mSaveTimeLineTimer != null)
            {
                mSaveTimeLineTimer.Pause();
            }
            mRotatSpeed = 30;
            PlaySong(PALYBTNTYPE.PREV);
        }

        /// <summary>
        /// 播放按鈕
        /// </summary>
        /// <param name="playButton"></param>
        public void PlaySong(PALYBTNTYPE playButton)
        {
            if (mFileNameList == null) return; 
            // The swing arm moves to -15 degrees when mRotatSpeed is exactly 30, and to 0
            // otherwise. The callers set mRotatSpeed just before calling this.
            if (mRotatSpeed == 30f)
            {
                mSwing.transform.localRotation = Quaternion.Euler(0, 0, -15);
            }
            else
            {
                mSwing.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            MethodManager.Singleton.DoCoroutine(DelayPlayAudio(playButton));
        }
        //播放 下一个播放 上一个播放 暂停 重播
        IEnumerator DelayPlayAudio(PALYBTNTYPE playButton)
        {
            // Only NEXT and PREV move the index. CURRENT changes nothing here and goes straight
            // into the reload below.
            switch (playButton)
            {
                case PALYBTNTYPE.NEXT:
                    if (mFileNameList != null)
                    {
                        mCurrentNum++;
                        // Moving past the last chapter wraps to 0. For example, with 5 chapters,
                        // index 4 becomes 5 and then 0.
                        if (mCurrentNum < 0 || mCurrentNum > mFileNameList.Count - 1)
                        {
                            mCurrentNum = 0;
                        }
                        KipeJudgment(mCurrentNum);
                    }

                    for (int i = 0; i < mBookYinPins.Count; i++)
                    {
                        if (mFileNameList[Mathf.Clamp(mCurrentNum, 0, mFileNameList.Count - 1)] == mBookYinPins[i].Url)
                        {
                            mBookYinPins[i].Isselect = true;
                        }
                        else
                        {
                            mBookYinPins[i].Isselect = false;
                        }
                    }
                    UpdateObjects();
                    mBtnFlag = true;
                    LogUtils.Log("mCurrentNum NEXT " + mCurrentNum.ToString());
                    mMyLoopList.MovePanelToItemIndex(Mathf.Clamp(mCurrentNum, 0, mFileNameList.Count - 1), 0);
                    mBtnStop.gameObject.SetActive(false);
                    mBtnPlay.gameObject.SetActive(true);
                    SaveTime = 0.0f;
                    mSwing.transform.localRotation = Quaternion.Euler(0, 0, -15);
                    break;
                case PALYBTNTYPE.PREV:
                    if (mFileNameList != null)
                    {
                        mCurrentNum--;
                        // PREV doesn't wrap. From index 0 it goes to -1 and is set back to 0, so
                        // the first chapter stays selected.
                        if (mCurrentNum < 0 || mCurrentNum > mFileNameList.Count - 1)
                        {
                            mCurrentNum = 0;
                        }
                    }
                    for (int i = 0; i < mBookYinPins.Count; i++)
                    {
                        if (mFileNameList[Mathf.Clamp(mCurrentNum, 0, mFileNameList.Count - 1)] == mBookYinPins[i].Url)
                        {
                            mBookYinPins[i].Isselect = true;
                        }
                        else
                        {
                            mBookYinPins[i].Isselect = false;
                        }
                    }
                    UpdateObjects();
                    mBtnFlag = true;
                    LogUtils.Log("mCurrentNum PREV " + mCurrentNum.ToString());
                    mMyLoopList.MovePanelToItemIndex(Mathf.Clamp(mCurrentNum, 0, mFileNameList.Count - 1), 0);
                    KipeJudgment(mCurrentNum);
                    mBtnStop.gameObject.SetActive(false);
                    mBtnPlay.gameObject.SetActive(true);
                    SaveTime = 0.0f;
                    break;
                case PALYBTNTYPE.PAUSE:
                    mAudioPlayerPanel.Pause();
                    break;
                case PALYBTNTYPE.STOP:
                    mAudioPlayerPanel.Stop();
                    mBtnStop.gameObject.SetActive(true);
                    mBtnPlay.gameObject.SetActive(false);
                    break;
                case PALYBTNTYPE.RESUME:
                    // The index is clamped before resuming, so a count that shrank cannot leave it
                    // past the end.
                    mCurrentNum = Mathf.Clamp(mCurrentNum, 0, mFileNameList.Count - 1);
                    LogUtils.Log("mCurrentNum RESUME " + mCurrentNum.ToString());
                    mAudioPlayerPanel.Play();
                    break;
                case PALYBTNTYPE.CURRENT:

                    break;
            }
            // NEXT, PREV and CURRENT reach this reload. The old clip stops, one frame passes, and
            // then LoadMusic loads the chapter at mCurrentNum.
            if (playButton != PALYBTNTYPE.RESUME && playButton != PALYBTNTYPE.PAUSE && playButton != PALYBTNTYPE.STOP)
            {
                if (mAudioPlayerPanel != null)
                {
                    mAudioPlayerPanel.Stop();
                }
                yield return 5;
                MethodManager.Singleton.DoCoroutine(LoadMusic());
            }
        }

        private IEnumerator LoadMusic()
        {
            // Waiting until the end of the frame lets the index and list updates from the caller
            // settle before the chapter is read.
            yield return new WaitForEndOfFrame();
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast.Show("没有联网，请链接WIFI重试！");
                yield return null;
            }
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                Toast.Show("正在使用移动网络,请注意流量消耗！");
            }
            // A duration of "NULL" marks a chapter that is not loaded. Playback stays stopped and
            // the total time keeps its old text.
            if (mBookYinPins[mCurrentNum].ShiChang.Equals("NULL"))
            {
                yield break;
            }
            mAudioTimer = mBookYinPins[mCurrentNum].ShiChang;
            mAudioPlayerPanel.Stop();
            // The clip always starts from 0 seconds here, whatever position was saved.
            mAudioPlayerPanel.Play(mFileNameList[mCurrentNum], 0f);
            VideoLengths(GetAudioTime(mAudioTimer));
            mRotatSpeed = 30;
            // Each new clip restarts the five-second save loop, and in single mode it also re-arms
            // the end-of-chapter countdown with the remaining seconds.
            GettimerLineSave();
            if (IsSingle)
            {
                GettimerLine(DisplayInOrOutDescription(1), mGetText);
            }
        }
        /// <summary>
        /// 判断当前播放的数字 是否为个位数 是的话加上0
        /// </summary>  
        private void KipeJudgment(int index)
        {
            // Numbers below 10 get a leading zero. Index 0 becomes "01 " plus the name, and index
            // 9 becomes "10 " plus the name.
            if ((index + 1).ToString().Length == 1)
            {
                mLessonAudioName.text = StringUtils.LinkText("0", (index + 1).ToString(), " ", mAudioNameList[index]);
            }
            else
            {
                mLessonAudioName.text = StringUtils.LinkText((index + 1).ToString(), " ", mAudioNameList[index]);
            }
        }
        /// <summary>
        /// 音频 时长获取
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public int GetAudioTime(String s)
        {
            // The string is parsed as a time of day and turned into seconds. For example,
            // "00:12:34" gives 0*3600 + 12*60 + 34 = 754. A string that DateTime parsing rejects
            // throws.
            if (String.IsNullOrEmpty(s))
            {
                return 0;
            }
            DateTime dateTime = Convert.ToDateTime(s);
            return dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second;
        }
        /// <summary>
        /// 视频时长
        /// </summary>
        /// <param name="timer"></param>
        private void VideoLengths(int timer)
        {
            // For example, 754 seconds gives hour 0, minute 12 and second 34, so the label reads
            // "12:34". The hour is worked out but only minutes and seconds are formatted.
            mClipHour = timer / 3600;
            mClipMinute = (timer - mClipHour * 3600) / 60;
            mClipSecond = timer - mClipHour * 3600 - mClipMinute * 60;
            mTotalDurationTimeText.text = String.Format("{0:D2}:{1:D2}",
                mClipMinute,
                mClipSecond);
            mTotalDurationTimeText.gameObject.SetActive(true);

        }
        /// <summary>
        /// 定时播放
        /// </summary>
        /// <param name="Timer"></param>
        /// <param name="tex"></param>
        private void GettimerLine(int Timer, Text tex)
        {
            // Any earlier sleep timer is unregistered first, so only one countdown runs at a time.
            if (mTimeLineTimer != null)
            {
                TimerManager.UnRegister(mTimeLineTimer);
            }
            mTimeLineTimer = TimerManager.Register(Timer, (timeEnd) =>
            {
                // Each callback writes the remaining seconds to the row's text and to the button
                // label. When the timer reports that it has ended, playback stops, the UI is
                // reset, and ISTiming stays set until a new sleep option is chosen.
                SetTime((int)(timeEnd.Countdown), tex);
                if (timeEnd.IsEnd())
                {
                    // Clearing mBtnFlag means the next tap on the pause-side button is treated as
                    // a resume.
                    mBtnFlag = false;
                    ISTiming = true;
                    mAudioPlayerPanel.Stop();
                    LogUtils.Log("GettimerLine Timer = " + Timer.ToString());
                    mAudioTimeSlider.value = 0;
                    mRotatSpeed = 0;
                    mSwing.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    mAudioTimeText.text = "00:00";
                    mTimedPlayText.text = "定时播放";
                    if (mWindow != null)
                    {
                        mWindow.CloseAudioBg();
                    }
                    TimerManager.UnRegister(mTimeLineTimer);
                }

            }, true);
            mTimeLineTimer.CallbackInterval = 1;
        }
        /// <summary>
        /// 定时播放按钮
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int DisplayInOrOutDescription(int value)
        {
            // Returns 0 when there is no player panel or no loaded duration, so callers treat this
            // as no timer. Any value outside the enum gives 9999 and leaves PlayTimerTitle
            // unchanged.
            PLAYTIMETYPE enumType = (PLAYTIMETYPE)value;
            if (mAudioPlayerPanel == null) return 0;
            if (mAudioTimer == null) return 0;
            int AddTimer;
            switch (enumType)
            {
                case PLAYTIMETYPE.None:
                    AddTimer = 0;
                    PlayTimerTitle = null;
                    break;
                case PLAYTIMETYPE.DEFAULT:
                    // This is the time left in the chapter in whole seconds. For example,
                    // DurationMS 300000 and CurrentTime 120500 give 300 - 120 = 180.
                    AddTimer = (int)(mAudioPlayerPanel.DurationMS / 1000f) - (int)(mAudioPlayerPanel.CurrentTime / 1000f);
                    PlayTimerTitle = "播放当前章节后关闭";
                    break;
                case PLAYTIMETYPE.FIRSTGEAR:
                    AddTimer = 900;
                    PlayTimerTitle = "播放15分钟后关闭";
                    break;
                case PLAYTIMETYPE.TWOEAR:
                    AddTimer = 1800;
                    PlayTimerTitle = "播放30分钟后关闭";
                    break;

                case PLAYTIMETYPE.THREEGEAR:
                    AddTimer = 2700;
                    PlayTimerTitle = "播放45分钟后关闭";
                    break;
                case PLAYTIMETYPE.FOURGEAR:
                    AddTimer = 3600;
                    PlayTimerTitle = "播放60分钟后关闭";
                    break;
                default:
                    AddTimer = 9999;
                    break;
            }
            return AddTimer;
        }
        private void SetTime(int Jishi, Text show)
        {
            // The seconds are split into minutes and seconds, and each branch pads a part below 10
            // with a leading zero. For example, 65 gives "01:05" and 754 gives "12:34".
            int m = Jishi / 60;
            int s = Jishi % 60;

            if (s >= 10 && m >= 10)
            {
                show.text = StringUtils.LinkText(m.ToString(), ":", s.ToString());
            }
            else if (s < 10 && m >= 10)
            {
                show.text = StringUtils.LinkText(m.ToString(), ":0", s.ToString());
            }
            else if (s < 10 && m < 10)
            {
                show.text = StringUtils.LinkText("0", m.ToString(), ":0", s.ToString());
            }
            else if (s >= 10 && m < 10)
            {
                show.text = StringUtils.LinkText("0", m.ToString(), ":", s.ToString());
            }
            // The countdown is mirrored onto the timed-play button so it shows even when the panel
            // is closed.
            mTimedPlayText.text = show.text;
        }
        /// <summary>
        /// 五秒钟保存一次
        /// </summary>
        private void GettimerLineSave()
        {
            // Any earlier save timer is dropped, so only one save loop runs at a time.
            if (mSaveTimeLineTimer != null)
            {
                TimerManager.UnRegister(mSaveTimeLineTimer);
            }
            mSaveTimeLineTimer = TimerManager.Register(5, (timeEnd) =>
            {
                // When each five-second span ends, the current chapter URL is saved under the
                // image key and the timer registers itself again. This keeps the loop running
                // until a handler pauses it or LoadMusic replaces it.
                if (timeEnd.IsEnd())
                {
                    PlayerPrefs.SetString(mBookImage, mFileNameList[mCurrentNum]);
                    if (mAudioSource != null)
                    {
                        // The position is written as whole seconds under the "_1" key that
                        // FinishCallbacks reads back.
                        PlayerPrefs.SetFloat(mBookImage + "_1", (int)mAudioSource.time);
                    }
                    GettimerLineSave();
                }
            }, true);
            mSaveTimeLineTimer.CallbackInterval = 1;
        }

        private void OnReturn()
        {
            if (mWindow != null)
            {
                // The mini audio bar returns only if the sleep timer did not end playback.
                if (!ISTiming)
                {
                    mWindow.InitAudioBg(mBookImage);
                }
            }
            // The window slides off to y=3000 and is not closed, and nothing here stops playback.
            LeanTween.moveLocalY(gameObject, 3000f, 0.2f);
        }

        public override void ToBack()
        {
            OnReturn();
        }

        public void StopMusic()
        {
            // The pause happens only once per showing, because AfterShow sets IsOpenVedio again
            // each time.
            if (IsOpenVedio)
            {
                mAudioPlayerPanel.Pause();
                IsOpenVedio = false;
            }
        }

        public void Update()
        {
            if (mCleImage != null)
            {
                // The disc turns clockwise by mRotatSpeed degrees per second each frame, even
                // while paused, when the speed is 0.
                mCleImage.transform.Rotate(UnityEngine.Vector3.back, mRotatSpeed * Time.deltaTime, Space.Self);
            }

            if (mAudioPlayerPanel != null && mAudioPlayerPanel.IsPlaying)
            {
                mRotatSpeed = 30;
                mSwing.transform.localRotation = Quaternion.Euler(0, 0, -15);
                // The progress is the elapsed seconds over the chapter's parsed length. For
                // example, 120000 ms into "00:05:00" gives 120/300 = 0.4, and the same value goes
                // to the main menu bar.
                mAudioTimeSlider.value = (mAudioPlayerPanel.CurrentTime / 1000f) / GetAudioTime(mAudioTimer);
                if (mWindow != null)
                {
                    mWindow.OnfreshValue(mAudioTimeSlider.value);
                }
            }
        }

        public void AppPause(bool bpause)
        {
            // The app going to the background acts like the pause button, and returning acts like
            // the play button only if playback was active before.
            if (bpause)
            {
                // This has to be read before AudioPlayAudio clears mBtnFlag. Otherwise the window
                // would always seem paused when the app returns.
                mPausedByApp = mBtnFlag;
                AudioPlayAudio();
            }
            else if (mPausedByApp)
            {
                mPausedByApp = false;
                ResetPlayVideo();
            }
        }
    }
}
