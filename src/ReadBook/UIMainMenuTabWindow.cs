/*
 * Runs the app's main screen: three bottom tab buttons decide which of three lazily created panels
 * under PanelRoot is visible. A floating audio button shows the current book cover with a looping
 * rotation and a fill bar. A free-lesson prompt (the BG container with Golesson and Close, plus a
 * standalone GolessonIsSelect button) is shown or hidden from PlayerPrefs flags and the user's
 * stored book count. InitUI wires the buttons and opens the first tab, then InitValue sets the
 * prompt state. Free-lesson clicks set IsFreshBookCount, and AppPause uses that flag to refetch
 * courses on resume; if courses exist, it opens the second tab and stores their count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SolreLor;
using MessageData;
using Newtonsoft.Json;
using Client;

namespace ReadBook
{
    public class UIMainMenuTabWindow :WWindow, IAppEvent
    {
        private Button button_xiuchang;
        private Button button_kecheng;
        private Button button_wode;
        private Transform mPanelRoot;
        /// <summary>
        /// Tab last passed to ShowTab; SetTabCanvas reads it to decide which other panels to hide.
        /// </summary>
        private MENUTYPE mCurrentType;

        /// <summary>
        /// The panels start null, are created by SetTabCanvas on the first visit to their tab and
        /// then reused, so every hide step null-checks them.
        /// </summary>
        public UIMinePanel mUIMinePanel;
        public UIMainPanel mUIMainPanel;
        public UILessonDiscussPanel mUILessonDiscussPanel;


        private Button mAudioBtn;
        private CircleImage mBookName;
        private Image mImageValue;

        /// <summary>
        /// Standalone free-lesson button outside BG, shown once the prompt has been taken or
        /// dismissed; mParent below is the BG container holding Golesson and its Close button.
        /// </summary>
        private UIButtonExtension mGolessonIsSelect;
        private Transform mParent;
        private UIButtonExtension mGolesson;
        private UIButtonExtension mClose;



        /// <summary>
        /// Course list read in the AppPause refresh callback.
        /// </summary>
        private List<CourseData> mMyCourseData;

        /// <summary>
        /// Set by the free-lesson handlers and cleared by CloseLessonSelect or after the AppPause
        /// refresh; while true, the next resume triggers a course refetch.
        /// </summary>
        bool IsFreshBookCount = false;
        protected override void InitUI()
        {
            base.InitUI();
            mPanelRoot = transform.Find("PanelRoot");
            button_xiuchang = transform.Find("dikuang/item_0").GetComponent<Button>();
            button_kecheng = transform.Find("dikuang/item_1").GetComponent<Button>();
            button_wode = transform.Find("dikuang/item_3").GetComponent<Button>();
            button_xiuchang.onClick.AddListener(OnClickXiuChang);
            button_kecheng.onClick.AddListener(OnClickKeCheng);
            button_wode.onClick.AddListener(OnClickWode);
            mAudioBtn = transform.Find("AudioBtn").GetComponent<Button>();
            mAudioBtn.onClick.AddListener(OnPenAudioPanel);
            mBookName = mAudioBtn.transform.Find("bookimage").GetComponent<CircleImage>();
            mImageValue = mAudioBtn.transform.Find("Value").GetComponent<Image>();

            // Starts the cover animation with a 0.6 s turn to 180 degrees, whose completion starts
            // the FinishCallback loop; it runs even though the button is hidden just below.
            LeanTween.rotateZ(mBookName.gameObject, 180, 0.6f).setOnComplete(FinishCallback);
            mAudioBtn.gameObject.SetActive(false);
            // Opens the first tab during setup so its panel exists from the start; ShowTab also
            // requests a token when none is held.
            ShowTab(MENUTYPE.MenuState_XiuChang);
          
          
            // The guardian-time window opens only when the stored toggle string is exactly
            // "False".
            if (PlayerPrefs.GetString("toggle_Guardian") == "False")
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UIGuardianTimeWindow>(UIWindowType.UI_GUARDIAN_TIME_WINDOW);

            }
            TSingleton<EyeshieldMgr>.Singleton.Start();

            mParent = transform.Find("BG");
            mGolesson = transform.Find("BG/Golesson").GetComponent<UIButtonExtension>();

            mGolessonIsSelect = transform.Find("GolessonIsSelect").GetComponent<UIButtonExtension>();

            mClose = transform.Find("BG/Close").GetComponent<UIButtonExtension>();

            SetGolessonIsSelect(false);

            mGolesson.onClick.AddListener(OnLessonEvent);
            mGolessonIsSelect.onClick.AddListener(OnGolessonIsSelect);
            SetGolessonIsSelect(false);
            mClose.onClick.AddListener(OnCloseLesson);
        }

        protected override void InitValue()
        {
            base.InitValue();
            // Cleared each time values are initialised, so a flag left over from an earlier use
            // does not trigger a refetch on resume.
            IsFreshBookCount = false;

            mBackOption = UIManager.BackOption.NeedBackRoot;

             // InitResetEvent sets the prompt from flags and user data, then ShowSelectObj makes a
             // second pass whose result wins where they differ; a user with BookNumber 2 ends with
             // all three widgets hidden either way.
             InitResetEvent();
            ShowSelectObj();
        }

        protected override void OnShow()
        {
            base.OnShow();            
        }




        /// <summary>
        /// 点击刚开始学习啦
        /// </summary>
        private void OnClickXiuChang()
        {
            ShowTab(MENUTYPE.MenuState_XiuChang);
        }

        /// <summary>
        /// 点击课程
        /// </summary>
        private void OnClickKeCheng()
        {
            // Leaving for another tab clears the refresh flag and hides the standalone free-lesson
            // button.
            ShowTab(MENUTYPE.MenuState_KeCheng);
            CloseLessonSelect();
        }

        private void OnClickWode()
        {
            ShowTab(MENUTYPE.MenuState_WoDe);
            CloseLessonSelect();
        }


        /// <summary>
        /// Accepting the prompt stores both PlayerPrefs flags as 1, so later passes skip the full
        /// prompt. It collapses BG and Close, shows the standalone button, and sets
        /// IsFreshBookCount so the next resume refetches courses.
        /// </summary>
        private void OnLessonEvent()
        {
            IsFreshBookCount = true;

            PlayerPrefs.SetInt("FirstLandingOnFreeLessons",1);
            PlayerPrefs.SetInt("OnCloseLeesonFree",1);
            SetClose(false);
            SetParent(false);
            SetGolessonIsSelect(true);
            Utils.GetFreeLesson();
        }


        /// <summary>
        /// 点击了免费课程
        /// </summary>
        private void OnGolessonIsSelect()
        {
            // Same flags and refresh as accepting the prompt, but the layout is left alone because
            // the full prompt is already gone.
            IsFreshBookCount = true;

            PlayerPrefs.SetInt("FirstLandingOnFreeLessons",
                1);
            PlayerPrefs.SetInt("OnCloseLeesonFree", 1);
            Utils.GetFreeLesson();
        }



        /// <summary>
        /// 点击了关闭免费课程
        /// </summary>
        private void OnCloseLesson()
        {
            // Dismissing also stores both flags, so the full prompt is not offered again on later
            // starts.
            PlayerPrefs.SetInt("FirstLandingOnFreeLessons",1);
            PlayerPrefs.SetInt("OnCloseLeesonFree",1);

            SetClose(false);
            // Slides Golesson 227 units right over 0.5 s while shrinking it to zero over 0.3 s;
            // only the slide's completion swaps BG for the standalone button, so the swap waits
            // for both animations.
            LeanTween.moveLocal(mGolesson.gameObject, new Vector3(227, 0, 0), 0.5f).setOnComplete(FinishCallbacksObj);
            LeanTween.scale(mGolesson.gameObject, Vector3.zero, 0.3f);
        }


        void FinishCallbacksObj()
        {
            SetParent(false);
            SetGolessonIsSelect(true);
        }


        /// <summary>
        /// Hides BG and the standalone button directly, without the setters' checks; the resume
        /// refresh calls it when courses are found.
        /// </summary>
        public void SussageEventBook()
        {
            mParent?.gameObject.SetActive(false);
            mGolessonIsSelect?.gameObject.SetActive(false);
        }


        /// <summary>
        /// 选择要显示的控件
        /// </summary>
        public void ShowSelectObj()
        {
            // Order matters: owning books beats the dismissed flag, which beats the full prompt.
            // Example: BookNumber 0 and OnCloseLeesonFree 1 leave BG and Close hidden and the
            // standalone button shown.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
            {
                SetClose(false);
                SetParent(false);
                SetGolessonIsSelect(false);
                return;
            }


            // GetInt returns 0 for a missing key, so a first launch falls through to the full
            // prompt.
            if (PlayerPrefs.GetInt("OnCloseLeesonFree") == 1)
            {
                SetClose(false);
                SetParent(false);
                SetGolessonIsSelect(true);
                return;
            }


            SetClose(true);
            SetParent(true);
            // Restores Golesson's position and scale, which the dismiss animation moved and scaled
            // to zero, so the prompt reappears at full size.
            mGolesson.gameObject.transform.position = Vector3.zero;
                        mGolesson.gameObject.transform.localScale = Vector3.one;
            SetGolessonIsSelect(false);
        }


        public void CloseLessonSelect()
        {
            IsFreshBookCount = false;
            SetGolessonIsSelect(false);
        }






        /// <summary>
        /// Same as ShowSelectObj without the book-count check; the resume refresh calls it when no
        /// courses came back, and the setters still apply their own BookNumber check.
        /// </summary>
        public void InitObjActive()
        {
            if (PlayerPrefs.GetInt("OnCloseLeesonFree") == 1)
            {
                SetClose(false);
                SetParent(false);
                SetGolessonIsSelect(true);
                return;
            }

            SetClose(true);
            SetParent(true);
            mGolesson.gameObject.transform.position = Vector3.zero;
            mGolesson.gameObject.transform.localScale = Vector3.one;
            SetGolessonIsSelect(false);

        }


        public void InitResetEvent()
        {
            mGolesson.gameObject.transform.position = Vector3.zero;
            mGolesson.gameObject.transform.localScale = Vector3.one;
         
            // Starts from everything hidden and lets later checks overwrite it; a new user returns
            // early, so the book count is checked only for returning users.
            SetClose(false);
            SetParent(false);
            SetGolessonIsSelect(false);

            if (PlayerPrefs.GetInt("FirstLandingOnFreeLessons") == 1)
            {
                SetClose(false);
                SetParent(false);
                SetGolessonIsSelect(true);
            }
            



            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).isnew)
            {
                // For a new user with the dismissed flag, only the standalone button is set; BG
                // and Close keep the hidden state set above.
                if (PlayerPrefs.GetInt("OnCloseLeesonFree") == 1)
                {
                    SetGolessonIsSelect(true);
                    return;
                }

                SetClose(true);
                SetParent(true);
                SetGolessonIsSelect(false);
                return;
            }

            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
            {
                SetClose(false);
                SetParent(false);
                SetGolessonIsSelect(false);
                return;
            }

            SetClose(true);
            SetParent(true);
            SetGolessonIsSelect(false);


        }


        /// <summary>
        /// Acts only when bpause is false and a free-lesson press set IsFreshBookCount, then
        /// requests the course list and updates the layout in the callback.
        /// </summary>
        public void AppPause(bool bpause)
        {
            if (!bpause)
            {
                if (IsFreshBookCount)
                {
                    CommonReqUtil.ReqMyCourseMsg(() =>
                    {
                        // GameData holds the response after ReqMyCourseMsg; both levels are
                        // null-checked before the course list is read.
                        if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                        {
                            mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                        }

                        // Example: with 3 courses, the second tab opens and BookNumber 3 is saved,
                        // which makes every setter hide its widget, and BG and the standalone
                        // button are hidden. An empty list re-applies the prompt through
                        // InitObjActive instead.
                        if (mMyCourseData != null && mMyCourseData.Count != 0)
                        {
                            ShowTab(MENUTYPE.MenuState_KeCheng);
                            UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = mMyCourseData.Count;
                            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
                            SussageEventBook();
                        }
                        else
                        {
                            InitObjActive();
                        }
                        // Cleared only after the response arrives, so a later resume without a new
                        // press does nothing.
                        IsFreshBookCount = false;
                    });
                }
            }

        }


        /// <summary>
        /// 显示底部Tab内容项
        /// </summary>
        /// <param name="menuType"></param>
        public void ShowTab(MENUTYPE menuType)
        {
            // Stored first because SetTabCanvas reads mCurrentType for its hide step.
            mCurrentType = menuType;
            // Each tab button gets state 1 only when it matches; MenuState_WoDe, for example,
            // opens item_3 and closes item_0 and item_1.
            SetTabState(button_xiuchang.transform, menuType == MENUTYPE.MenuState_XiuChang ? 1 : 0);
            SetTabState(button_kecheng.transform, menuType == MENUTYPE.MenuState_KeCheng ? 1 : 0);
            SetTabState(button_wode.transform, menuType == MENUTYPE.MenuState_WoDe ? 1 : 0);
            SetTabCanvas(menuType);
        }

        /// <summary>
        /// State 0 shows ImageClose and 1 shows ImageOpen; any other value hides both.
        /// </summary>
        private void SetTabState(Transform item, int state)
        {
            item.Find("ImageClose").gameObject.SetActive(state == 0);
            item.Find("ImageOpen").gameObject.SetActive(state == 1);
        }

        public void SetTabCanvas(MENUTYPE menuType)
        {    
			// With no token held, a token request is sent with no callback, and the panel is shown
			// without waiting for it.
			if(string.IsNullOrEmpty(TSingleton<Native>.Singleton.Token)){
		    	CommonReqUtil.ReqGetTokenMsg(null);
			}

            switch (menuType)
            {
                case MENUTYPE.MenuState_XiuChang:
                    {
                        if (mUIMainPanel == null)
                        {
                            mUIMainPanel = WObject.Create<UIMainPanel>(UIWindowType.UI_MAIN_PANEL, mPanelRoot);
                        }
                        mUIMainPanel.Show();
                    }
                    break;
                case MENUTYPE.MenuState_KeCheng:
                    {
                        if (mUILessonDiscussPanel == null)
                        {
                            mUILessonDiscussPanel = WObject.Create<UILessonDiscussPanel>(UIWindowType.UI_LESSON_DISCUSS_PANEL, mPanelRoot);
                        }
                        mUILessonDiscussPanel.Show();
                        break;
                    }
                case MENUTYPE.MenuState_WoDe:
                    {
                        if (mUIMinePanel == null)
                        {
                            mUIMinePanel = WObject.Create<UIMinePanel>(UIWindowType.UI_MINE_PANEL, mPanelRoot);
                        }
                        mUIMinePanel.Show();
                        break;
                    }
                default:
                    break;
            }

            // Hides the two panels that do not match mCurrentType; because ShowTab sets it to
            // menuType just before, the panel just shown stays visible.
            switch (mCurrentType)
            {
                case MENUTYPE.MenuState_XiuChang:
                    {
                        if (mUILessonDiscussPanel != null)
                        {
                            mUILessonDiscussPanel.Hide();
                        }
                        if (mUIMinePanel != null)
                        {
                            mUIMinePanel.Hide();
                        }
                    }
                    break;
                case MENUTYPE.MenuState_KeCheng:
                    {
                        if (mUIMainPanel != null)
                        {
                            mUIMainPanel.Hide();
                        }
                        if (mUIMinePanel != null)
                        {
                            mUIMinePanel.Hide();
                        }
                        break;
                    }
                case MENUTYPE.MenuState_WoDe:
                    {
                        if (mUILessonDiscussPanel != null)
                        {
                            mUILessonDiscussPanel.Hide();
                        }
                        if (mUIMainPanel != null)
                        {
                            mUIMainPanel.Hide();
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Blocks a second quit dialog while one is open; the dialog callback resets it whichever
        /// button was pressed.
        /// </summary>
        bool bExitPress = false;
        public void OnCloseClick()
        {
            if (bExitPress)
            {
                return;
            }
            bExitPress = true;
            DialogBox.ShowWith(DIALOG_TYPE.QUIT_GAME, delegate (DIALOG_BOTTON_TYPE buttonType, object[] param)
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    try
                    {
                        // A QuitApp exception is logged rather than thrown, so the guard below is
                        // still reset.
                        Client.NativePlugins.device.QuitApp();
                    }
                    catch (System.Exception e)
                    {
                        LogUtils.LogException(e);
                    }
                }
                bExitPress = false;
            });
        }

        public override bool OnEscPress()
        {
            OnCloseClick();
            return false;
        }


        public void InitAudioBg(string mBookImage)
        {
            // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on while audio is
            // active.
            Screen.sleepTimeout = -1;

            // Returns when the audio button was not found, such as before InitUI has run.
            if (mAudioBtn == null)
            {
                return;
            }


            // Moves the button under UIManager's top window root so it stays above other windows,
            // whichever tab is open.
            mAudioBtn.transform.SetParent(TSingleton<UIManager>.Singleton.mWindowTop);
         
            mAudioBtn.gameObject.SetActive(true);

            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(mBookImage, (string str, Texture2D tex) =>
            {
                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                mBookName.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width
                , tex.height), Vector2.zero);
            }, null, reult =>
            {
                LogUtils.Log("reult =  " + reult);
            });
        }

        public void CloseAudioBg()
        {
            mAudioBtn?.gameObject.SetActive(false);
        }



        /// <summary>
        /// With FinishCallbacks, forms an endless loop: each 3 s tween, to 360 or to 180 degrees,
        /// starts the other on completion, so the cover swings between those two angles.
        /// </summary>
        void FinishCallback()
        {
            LeanTween.rotateZ(mBookName.gameObject, 360, 3f).setOnComplete(FinishCallbacks);
        }

        void FinishCallbacks()
        {
            LeanTween.rotateZ(mBookName.gameObject, 180, 3f).setOnComplete(FinishCallback);
        }

        /// <summary>
        /// Image.fillAmount is clamped to 0..1; 0.4, for example, fills 40% of the image.
        /// </summary>
        public void OnfreshValue(float value)
        {
            mImageValue.fillAmount = value;

        }



        /// <summary>
        /// When the global AudioEntrance flag is false, opens the books window, then the detail
        /// window, then the player, each built from parameters held in global static objects;
        /// otherwise it opens only the player. Both paths read GameData.AudioPayerData.data, which
        /// must already be loaded.
        /// </summary>
        private void OnPenAudioPanel()
        {
            if (!HotFixGlobal.AudioEntrance)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UILessonBooksWindow>(UIWindowType.UI_LESSON_BOOKS_WINDOW
                    , new LessonBooksParam()
                    {
                        Books = HotFixGlobal.LessonBooksParams.Books,
                        CourseData = HotFixGlobal.LessonBooksParams.CourseData
                    });

                TSingleton<UIManager>.Singleton.ShowWindow<UILessonDetailWindow>(UIWindowType.UI_LESSON_DETAIL_WINDOW
                    , new LessonDetailParam()
                    {
                        CourseID = HotFixGlobal.LessonDetailParams.CourseID,
                        CourseBookID = HotFixGlobal.LessonDetailParams.CourseBookID,
                        Jieshao = HotFixGlobal.LessonDetailParams.Jieshao,
                        Kind = HotFixGlobal.LessonDetailParams.Kind,
                        ISGOBuy = HotFixGlobal.LessonDetailParams.ISGOBuy,
                        Jindu = HotFixGlobal.LessonDetailParams.Jindu,
                        MyKeChengBookInfo = HotFixGlobal.LessonDetailParams.MyKeChengBookInfo,
                        BookReadJiHua = HotFixGlobal.LessonDetailParams.BookReadJiHua,
                        BookYinPin = HotFixGlobal.LessonDetailParams.BookYinPin,
                        Book = HotFixGlobal.LessonDetailParams.Book,
                        CourseData = HotFixGlobal.LessonDetailParams.CourseData
                    });

                TSingleton<UIManager>.Singleton.ShowWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW, new AudioPayerParams()
                {
                    bookImageURl = TSingleton<GameData>.Singleton.AudioPayerData.data.bookImageURl,
                    BookYinPins = TSingleton<GameData>.Singleton.AudioPayerData.data.BookYinPins,
                    booknameText = TSingleton<GameData>.Singleton.AudioPayerData.data.booknameText,
                    IsShare = false
                });
                return;
            }

            TSingleton<UIManager>.Singleton.ShowWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW, new AudioPayerParams()
            {
                bookImageURl = TSingleton<GameData>.Singleton.AudioPayerData.data.bookImageURl,
                BookYinPins = TSingleton<GameData>.Singleton.AudioPayerData.data.BookYinPins,
                booknameText = TSingleton<GameData>.Singleton.AudioPayerData.data.booknameText,
                IsShare = false
            });
        }

        public override void OnRevMsg(string key, object msg)
        {
            base.OnRevMsg(key, msg);
            // On a course-list update, calls OpenMyPanel on the lesson panel if that tab was ever
            // opened; the panel is not created here.
            if (key == UIWindowType.KEY_UPDATE_MYCOURSES)
            {
                if (mUILessonDiscussPanel != null)
                {
                    mUILessonDiscussPanel.OpenMyPanel();
                }
            }
        }

        /// <summary>
        /// SetParent
        /// </summary>
        /// <param name="isShow"></param>
        private void SetParent(bool isShow)
        {
            LogUtils.Log("SetParent");
            // A stored BookNumber above 0 overrides isShow and hides BG; otherwise BG shows only
            // when isShow is true and the global iOS flag is false. Example: BookNumber 0, isShow
            // true, flag true gives hidden.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
            {
                mParent?.gameObject.SetActive(false);
                return;
            }
            mParent?.gameObject.SetActive(isShow && !HotFixGlobal.IsIOSReview);
        }

        /// <summary>
        /// 设置课程标签 是否选中  和一键解锁
        /// </summary>
        /// <param name="isShow"></param>
        private void SetGolessonIsSelect(bool isShow)
        {
            LogUtils.Log("SetGolessonIsSelect");
            // Same book-count and iOS-flag check as SetParent, applied to the standalone
            // free-lesson button.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
            {
                mGolessonIsSelect?.gameObject.SetActive(false);
                return;
            }
            mGolessonIsSelect?.gameObject.SetActive(isShow && !HotFixGlobal.IsIOSReview);
        }
        /// <summary>
        /// 关闭按钮是否现实
        /// </summary>
        /// <param name="isShow"></param>
        private void SetClose(bool isShow)
        {
            LogUtils.Log("SetClose");
            // Same check again for the Close button, so a user with stored books never sees any
            // part of the prompt.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
            {
                mClose?.gameObject.SetActive(false);
                return;
            }
            mClose?.gameObject.SetActive(isShow && !HotFixGlobal.IsIOSReview);
        }
    }
}
