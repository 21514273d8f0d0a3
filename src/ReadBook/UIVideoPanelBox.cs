/*
 * Shows a two-button dialog over the video player, filled from a VideoBoxContent. IsExit picks the
 * exit background or the homework background, and the three texts become the button and message
 * labels. Each button chooses its action by comparing its label with the strings
 * UILessonVideoWindow passes, so the two sides must use the same text. Either button can invoke
 * the caller's callbacks, and the leave paths also close the player and lesson windows and return
 * to portrait.
 */
using SolreLor;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MessageData;

namespace ReadBook
{
    /// <summary>
    /// Settings for one showing of the dialog: its buttons run the two callbacks, and the homework
    /// request needs CourseData, Book and BookInfoType.
    /// </summary>
    public class VideoBoxContent
    {
        public string TextConfirm;
        public string TextCancel;
        public string LabelText;
        public bool IsExit;
        public BookInfo BookInfoType;
        public CourseData CourseData;
        public ReqMyBookInCourseJsonTypes.Book Book;
        public System.Action OnOkCallBack;
        public System.Action OnCanelCallBack;
    }

    public class UIVideoPanelBox : WWindow
    {
        private UIButtonExtension mConfirm;
        private UIButtonExtension mCancel;
        private Text mTextConfirm;
        private Text mTextCancel;
        private Image mGohomework;
        private Image mExitBg;
        private Text mLabelText;
        private BookInfo mBookInfo;
        private SDK_Orientation StatusBar;
        private VideoBoxContent mBoxContent;

        protected override void InitUI()
        {
            base.InitUI();

            mTextConfirm = transform.Find("Animation/Layout/mConfirm/mTextConfirm").GetComponent<Text>();
            mTextCancel = transform.Find("Animation/Layout/mCancel/mTextCancel").GetComponent<Text>();
            mLabelText = transform.Find("Animation/background/mLabelText").GetComponent<Text>();
            mConfirm = transform.Find("Animation/Layout/mConfirm").GetComponent<UIButtonExtension>();
            mCancel = transform.Find("Animation/Layout/mCancel").GetComponent<UIButtonExtension>();
            mGohomework = transform.Find("Animation/background/Gohomework").GetComponent<Image>();
            mExitBg= transform.Find("Animation/background/ExitBg").GetComponent<Image>();
            // SDK_Orientation is found by object name; if it is absent, StatusBar stays null and
            // the ShowBar calls are skipped.
            GameObject orientationObject = GameObject.Find("SDK_Orientation");
            StatusBar = orientationObject != null ? orientationObject.GetComponent<SDK_Orientation>() : null;
        }

        /// <summary>
        /// Leaves the labels and backgrounds unchanged when the param is not a VideoBoxContent.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            mBoxContent = mParam as VideoBoxContent;
            if (mBoxContent == null)
            {
                return;
            }
            if (mBoxContent.IsExit)
            {
                mGohomework.gameObject.SetActive(false);
                mExitBg.gameObject.SetActive(true);
            }
            else
            {
                mGohomework.gameObject.SetActive(true);
                mExitBg.gameObject.SetActive(false);
            }
            mTextConfirm.text = mBoxContent.TextConfirm;
            mTextCancel.text = mBoxContent.TextCancel;
            mLabelText.text = mBoxContent.LabelText;
            mBookInfo = mBoxContent.BookInfoType;
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mConfirm.onClick.AddListener(OnClickConfim);
            mCancel.onClick.AddListener(OnCancel);
        }

        #region 点击事件处理

        /// <summary>
        /// The resume label only sends KEY_PLAY_VIDEO to the player. Any other label shows the
        /// status bar, starts the homework request, tells the detail window this plan was watched
        /// to the end and runs OnOkCallBack. The dialog hides itself in both cases.
        /// </summary>
        private void OnClickConfim()
        {
            if (mTextConfirm.text == "继续播放")
            {
                TSingleton<UIManager>.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PLAY_VIDEO);
            }
            else
            {
                if (StatusBar != null)
                {
                    StatusBar.ShowBar();
                }
                OnGoHomeWork();
                TSingleton<UIManager>.Singleton.SendMsg<UILessonDetailWindow>(UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL_WACTH_END, mBookInfo.Id);
                mBoxContent?.OnOkCallBack?.Invoke();

            }
            Hide();
        }

        /// <summary>
        /// The leave label runs OnCanelCallBack; any other label sends the watched-to-end message
        /// and runs OnOkCallBack. Both then show the status bar, step back and close the lesson
        /// window and the player, ending in portrait.
        /// </summary>
        private void OnCancel()
        {
            if (mTextCancel.text == "忍痛离开")
            {
                mBoxContent?.OnCanelCallBack?.Invoke();
            }
            else
            {
                TSingleton<UIManager>.Singleton.SendMsg<UILessonDetailWindow>(UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL_WACTH_END, mBookInfo.Id);
                mBoxContent?.OnOkCallBack?.Invoke();
            }

            if (StatusBar != null)
            {
                StatusBar.ShowBar();
            }

            ToBack();
            TSingleton<UIManager>.Singleton.GetWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW).Hide();
            TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>();
            Utils.SwitchOrientation(ScreenOrientation.Portrait);
        }

        /// <summary>
        /// Requests the plan's study tasks using the course, book and plan IDs. Only in the
        /// completion callback does it open the homework window and hide the player and lesson
        /// windows, so those stay open until the reply arrives.
        /// </summary>
        private void OnGoHomeWork()
        {
            CommonReqUtil.ReqGetBookPlanStudyRenWuMsg(mBoxContent.CourseData.ID, mBoxContent.Book.ID, mBookInfo.Id, () =>
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UISubmitHomeworkWindow>(UIWindowType.UI_SUBMIT_HOMEWORK_WINDOW, new SubmitHomeworkParam()
                {
                    PlanID = mBookInfo.Id,
                    BookInfo = mBookInfo,
                    CourseData = mBoxContent.CourseData,
                    Book = mBoxContent.Book,
                });
                Utils.SwitchOrientation(ScreenOrientation.Portrait);
                TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>();
                TSingleton<UIManager>.Singleton.HideWindows<UILessonVideoWindow>();
            });

        }
        #endregion

    }
}
