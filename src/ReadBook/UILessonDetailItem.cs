/*
 * Renders one lesson row in a scrolling lesson list and sends taps on it to video playback, live
 * classes, exams, homework submission or a purchase page. SetContent takes the owning window, the
 * lesson record, the course and the book. It then parses the lesson's show type, collapses the row
 * and redraws the text, icon and lock overlay. Lock state depends on the course kind, the show
 * type, the begin date, the watch and homework flags, the row index and queries to the owning
 * window. Expanding or collapsing resizes the row one frame later and tells the SuperScrollView
 * list to lay it out again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SolreLor;
using MessageData;

namespace ReadBook
{
	/// <summary>
	/// One instance per visible list row. The loop list can reuse it for a different lesson, so
	/// SetContent has to set everything the row draws.
	/// </summary>
	public class UILessonDetailItem : WObject
	{
		Image image_item_template;
		UIButtonExtension mBgBtn;
		Image image_ItemTag;
		UIButtonExtension uibuttonextension_RowBtn;
		Image image_Row;
		UIButtonExtension mWorkBtnFlat;
		Text text_Time;
		Text text_ItemName;
		UIButtonExtension uibuttonextension_WorkBtn9;
		Image image_Row10;
		Text text_Text;
		Text text_Text12;
		Text text_Text13;
		UIButtonExtension uibuttonextension_LockBtn;
		/// <summary>
		/// Detail panel that holds the introduction text. Its height sets the expanded row size in
		/// SetText.
		/// </summary>
		Transform Panel;
		Image image_Image;
		/// <summary>
		/// Lesson record shown by this row. SetContent replaces it on each reuse, and the handlers
		/// read it without a null check.
		/// </summary>
		BookInfo mBookInfo;
        CourseData mCourseData;
        ReqMyBookInCourseJsonTypes.Book mBook;
		/// <summary>
		/// Numeric show type parsed from mBookInfo.ShowType in SetContent; a failed parse leaves 0.
		/// It drives the icon, the row button, the lock rules and what OnPlay opens.
		/// </summary>
		int ShowType;
		/// <summary>
		/// Whether the detail panel is open. SetContent resets it to false and OnExpandBtnClicked
		/// flips it.
		/// </summary>
		bool mIsExpand;
        /// <summary>
        /// Position of this row in the list, -1 until SetContent runs. Index 0 gets its own
        /// branches in the lock checks and in OnPlay for live lessons.
        /// </summary>
        int mIndex = -1;

		/// <summary>
		/// Each pair holds a course ID followed by the ID that Get69CourseId maps it to. Index 0 is
		/// the lookup key and index 1 is the result.
		/// </summary>
		public string[] mCourse1 = { HotFixGlobal.CourseId_1_1, HotFixGlobal.CourseId_1_69 };
		public string[] mCourse2 = { HotFixGlobal.CourseId_2_1, HotFixGlobal.CourseId_2_69 };

        /// <summary>
        /// Filled by GetScore from the evaluation response and passed to the end-of-exam window. If
        /// a tag is missing from a later response, the field keeps its value from an earlier call.
        /// </summary>
        private int GeneralizationScoreResult;
        private int InferScoreResult;
        private int FeelScoreResult;
        private int AppreciateScoreResult;
        /// <summary>
        /// InitOneLive fills this with keys 1 and 2, which point at mCourse1 and mCourse2.
        /// IsHaveBuyOneCourse1 reads it.
        /// </summary>
        public Dictionary<int, string[]> mdic = new Dictionary<int, string[]>();

        private UILessonDetailWindow mUILessonDetailWindow;
        /// <summary>
        /// Results of the lock checks. SetLockUI maps them to the lock overlay and the flat work
        /// button, and OnLockBtnClick maps them to a toast. The checks shown here never return
        /// NONE.
        /// </summary>
        public enum RESULTTYPE
        {
            NONE,
            UNLOCK,
            NOTTIME,
            NOTFINISH,
            NOTWORKHOME,
            NOTWACTH
        }
		/// <summary>
		/// Finds child widgets by path relative to this row, so renaming or moving a child in the
		/// prefab means changing these paths.
		/// </summary>
		protected override void InitUI()
		{
			base.InitUI();
			image_item_template = this.transform.GetComponent<Image>();
			mBgBtn = this.transform.Find("bg").GetComponent<UIButtonExtension>();
			image_ItemTag = this.transform.Find("ItemTag").GetComponent<Image>();
			uibuttonextension_RowBtn = this.transform.Find("RowBtn").GetComponent<UIButtonExtension>();
			image_Row = this.transform.Find("RowBtn/Row").GetComponent<Image>();
			mWorkBtnFlat = this.transform.Find("WorkBtnFlat").GetComponent<UIButtonExtension>();


            text_Time = this.transform.Find("Time").GetComponent<Text>();
            text_ItemName = this.transform.Find("ItemName").GetComponent<Text>();
            uibuttonextension_WorkBtn9 = this.transform.Find("WorkBtn").GetComponent<UIButtonExtension>();
            image_Row10 = this.transform.Find("WorkBtn/Row").GetComponent<Image>();
            text_Text = this.transform.Find("WorkBtn/Text").GetComponent<Text>();
            Panel = this.transform.Find("Panel");
            text_Text12 = this.transform.Find("Panel/Text").GetComponent<Text>();
            text_Text13 = this.transform.Find("WorkBtn/DesText").GetComponent<Text>();
            uibuttonextension_LockBtn = this.transform.Find("LockBtn").GetComponent<UIButtonExtension>();
            image_Image = this.transform.Find("LockBtn/Image").GetComponent<Image>();
            // Both start hidden; SetLockUI later decides whether either one appears.
            mWorkBtnFlat.gameObject.SetActive(false);
            uibuttonextension_LockBtn.gameObject.SetActive(false);
        }

		/// <summary>
		/// A background tap opens the lesson, the row arrow toggles the detail panel, the work
		/// button opens homework and the lock button explains why the lesson is locked.
		/// </summary>
		protected override void AddEvent()
		{
			base.AddEvent();
            mBgBtn.onClick.AddListener(OnBgBtnClick);
            uibuttonextension_RowBtn.onClick.AddListener(OnRowBtnClick);
            uibuttonextension_WorkBtn9.onClick.AddListener(OnWorkBtnClick);
            mWorkBtnFlat.onClick.AddListener(OnWorkBtnFlatClick);

            uibuttonextension_LockBtn.onClick.AddListener(OnLockBtnClick);
        }

		public void OnBgBtnClick()
		{
            // A tap on the row background takes the same path as a play request.
            OnPlay();
        }

		public void OnRowBtnClick()
		{
            OnExpandBtnClicked();
		}

		public void OnWorkBtnClick()
		{
            // For the two course IDs checked here, the purchase dialog replaces homework
            // submission.
            if (mCourseData.ID.Equals(HotFixGlobal.CourseId_1_1) || mCourseData.ID.Equals(HotFixGlobal.CourseId_2_1))
            {
                PayTips();
                return;
            }

            // The homework window opens only in the request callback, after the task data for this
            // course, book and lesson has been requested. The callback then forces portrait and
            // hides the video player window.
            CommonReqUtil.ReqGetBookPlanStudyRenWuMsg(mCourseData.ID, mBook.ID, mBookInfo.Id, () => {
                TSingleton<UIManager>.Singleton.ShowWindow<UISubmitHomeworkWindow>(UIWindowType.UI_SUBMIT_HOMEWORK_WINDOW, new SubmitHomeworkParam() { PlanID = mBookInfo.Id, BookInfo = mBookInfo, CourseData = mCourseData, Book = mBook });
                Utils.SwitchOrientation(ScreenOrientation.Portrait);
                TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            });
		}

		public void OnWorkBtnFlatClick()
		{
			
		}

        public void OnLockBtnClick()
        {
            // This uses GetLockState, not GetLockStateUI which drew the overlay, so the toast can
            // reflect a different state from the one that showed the lock. An UNLOCK or NONE
            // result shows nothing.
            RESULTTYPE mResultType = GetLockState();

            switch (mResultType)
            {
                case RESULTTYPE.NOTTIME:
                    Toast.Show("上课时间未到，请稍后再来学习");
                    break;
                case RESULTTYPE.NOTFINISH:
                    Toast.Show("上一节课还没有学完，请继续学习");
                    break;
                case RESULTTYPE.NOTWORKHOME:
                    Toast.Show("请先完成作业");
                    break;
                case RESULTTYPE.NOTWACTH:
                    Toast.Show("请先看视频内容");
                    break;
            }

        }


        /// <summary>
        /// 设置UI 
        /// </summary>
        public void SetContent(UILessonDetailWindow uILessonDetailWindow, BookInfo bookInfo, CourseData courseData, ReqMyBookInCourseJsonTypes.Book book, int index)
        {
            // The references are stored before the null check, so a null lesson record leaves the
            // previous text, icon and lock overlay on a reused row.
            mUILessonDetailWindow = uILessonDetailWindow;
            mBookInfo = bookInfo;
            mCourseData = courseData;
            mBook = book;
            mIndex = index;
            if (mBookInfo == null)
            {
                return;
            }
            // Failed parses here and below leave ShowType and KindType at 0.
            int.TryParse(mBookInfo.ShowType, out ShowType);
            mIsExpand = false;
            int KindType = 0;
            int.TryParse(mCourseData.Kind, out KindType);
            // UpdateMyUI and then UpadeLockUI set the row button again. The last write decides, so
            // the button is visible whenever the lesson is not drawn as locked.
            switch ((KINDTYPE)KindType)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.CHOICEBOOK:
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.EXPERIENCELESSON:
                    uibuttonextension_RowBtn.gameObject.SetActive(true);
                    break;
                case KINDTYPE.SMARLLCLASS:
                    uibuttonextension_RowBtn.gameObject.SetActive(false);
                    break;
            }
 
            // Order matters: first collapse, then the text and normal icon, then the lock state,
            // which may swap in the gray icon and hide the row button.
            OnExpandChanged();
            UpdateMyUI();
            SetLockUI();   
        }

        private void SetLockUI()
        {
            // Hidden first so a recycled row does not keep the flat work button from an earlier
            // lesson; only NOTWORKHOME shows it again.
            mWorkBtnFlat.gameObject.SetActive(false);
            // Example: a video lesson marked as watched whose IsEnd is "0" yields NOTWORKHOME. The
            // row then looks unlocked but shows the flat work button.
            RESULTTYPE mResultTypeUI = GetLockStateUI();
            switch (mResultTypeUI)
            {
                case RESULTTYPE.NONE:
                case RESULTTYPE.UNLOCK:
                    UpadeLockUI(false);
                    break;
                case RESULTTYPE.NOTTIME:
                case RESULTTYPE.NOTFINISH:
                case RESULTTYPE.NOTWACTH:
                    UpadeLockUI(true);
                    break;
                case RESULTTYPE.NOTWORKHOME:
                    UpadeLockUI(false);
                    mWorkBtnFlat.gameObject.SetActive(true);
                    break;

                default:
                    UpadeLockUI(false);
                    break;
            }
        }

        void UpadeLockUI(bool isLock)
        {
            // A locked row gets a light gray name and the gray icon, and the lock button covers
            // the row and takes its taps.
            text_ItemName.color = Utils.GetColorForHtmlString(isLock ? "CCCCCC" : "222222");
            uibuttonextension_LockBtn.gameObject.SetActive(isLock);
            LogUtils.Log("GetGrayShowType() = " + GetGrayShowType());
            LogUtils.Log("GetShowType() = " + GetShowType());
            LogUtils.Log("ShowType  = " + ShowType);

            if (isLock)
            {
                image_ItemTag.sprite = TSingleton<RTexture>.Singleton.LoadSprite(GetGrayShowType());
            }
            else
            {
                image_ItemTag.sprite = TSingleton<RTexture>.Singleton.LoadSprite(GetShowType());
            }
            // SetContent applies this last, so it decides the row button's final visibility.
            uibuttonextension_RowBtn.gameObject.SetActive(!isLock);
        }

        private void UpdateMyUI()
        {
            text_ItemName.text = mBookInfo.BookPlanName;
            image_ItemTag.sprite = TSingleton<RTexture>.Singleton.LoadSprite(GetShowType());
            if (text_Time != null)
            {
                DateTime mBeginDate;
                // A failed parse leaves the earliest DateTime, and that value's date is then
                // shown.
                DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate);
                text_Time.text = mBeginDate.ToString("yyyy-MM-dd");
            }
            int KindType = 0;
            int.TryParse(mCourseData.Kind, out KindType);
            // Only READCLASS and CHOICEBOOK courses show the begin date. The other listed kinds
            // hide it, and kinds not listed leave it as it was.
            switch ((KINDTYPE)KindType)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.CHOICEBOOK:
                    if (text_Time != null)
                    {
                        text_Time.gameObject.SetActive(true);
                    }
                    break;
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.EXPERIENCELESSON:
                case KINDTYPE.SMARLLCLASS:
                    if (text_Time != null)
                    {
                        text_Time.gameObject.SetActive(false);
                    }
                    break;
            }
            // The panel text is the lesson introduction; its laid-out height later sets the
            // expanded row size.
            text_Text12.text = mBookInfo.PlanIntroduce;
            // Video show types turn the row button on and all others turn it off, but UpadeLockUI
            // overrides this afterwards.
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    uibuttonextension_RowBtn.gameObject.SetActive(true);
                    break;
                case SHOWTYPE.LIVE:
                case SHOWTYPE.SCHOOLLIVE:
                    uibuttonextension_RowBtn.gameObject.SetActive(false);
                    break;
                case SHOWTYPE.MIDTERM://期中考试
                case SHOWTYPE.REVIEW://期末考试
                    uibuttonextension_RowBtn.gameObject.SetActive(false);
                    break;
                default:
                    uibuttonextension_RowBtn.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 第几节课显示什么图片
        /// </summary>
        /// <returns></returns>
        public string GetShowType()
        {
            // Maps ShowType to a sprite name for RTexture.LoadSprite. Values not listed fall back
            // to the same name as VEDIO.
            var mString = "Book_Item_1";
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                    mString = "Book_Item_1";
                    break;
                case SHOWTYPE.MASTERVIDEO:
                    mString = "Book_Item_6";
                    break;
                case SHOWTYPE.TEACHERSVIDEO:
                    mString = "Book_Item_7";
                    break;
                case SHOWTYPE.SOLUTIONVIDEO:
                    mString = "Book_Item_8";
                    break;
                case SHOWTYPE.LIVE:
                case SHOWTYPE.SCHOOLLIVE:
                    mString = "Book_Item_2";
                    break;
                case SHOWTYPE.MIDTERM://期中考试
                case SHOWTYPE.REVIEW://期末考试
                    mString = "Book_Item_4";
                    break;
                default:
                    mString = "Book_Item_1";
                    break;
            }
            return mString;
        }

        /// <summary>
        /// 第几节课显示什么图片,未开始状态
        /// </summary>
        /// <returns></returns>
        public string GetGrayShowType()
        {
            // Same mapping as GetShowType but with the gray sprite names, used while the row is
            // drawn as locked.
            var mString = "Book_Item_1_gray";
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                    mString = "Book_Item_1_gray";
                    break;
                case SHOWTYPE.MASTERVIDEO:
                    mString = "Book_Item_6_gray";
                    break;
                case SHOWTYPE.TEACHERSVIDEO:
                    mString = "Book_Item_7_gray";
                    break;
                case SHOWTYPE.SOLUTIONVIDEO:
                    mString = "Book_Item_8_gray";
                    break;
                case SHOWTYPE.LIVE:
                case SHOWTYPE.SCHOOLLIVE:
                    mString = "Book_Item_2_gray";
                    break;
                case SHOWTYPE.MIDTERM://期中考试
                case SHOWTYPE.REVIEW://期末考试
                    mString = "Book_Item_4_gray";
                    break;
                default:
                    mString = "Book_Item_1_gray";
                    break;
            }
            return mString;
        }


        public void OnExpandChanged()
        {
            RectTransform mRect = this.gameObject.GetComponent<RectTransform>();
            // Visibility changes at once, while the resize waits a frame in SetText or ResText.
            // Those coroutines are started through MethodManager, not through this object.
            if (mIsExpand)
            { 
                text_Text13.gameObject.SetActive(true);
                uibuttonextension_WorkBtn9.gameObject.SetActive(true);
                Panel.gameObject.SetActive(true);
                MethodManager.Singleton.DoCoroutine(SetText());
            }
            else
            {
                text_Text13.gameObject.SetActive(false);
                uibuttonextension_WorkBtn9.gameObject.SetActive(false);
                Panel.gameObject.SetActive(false);
                MethodManager.Singleton.DoCoroutine(ResText());
            }
        }

        IEnumerator SetText()
        {
            // Waiting for the end of the frame lets layout update the sizes of the newly activated
            // panel and work button, so the heights read below are current.
            yield return new WaitForEndOfFrame();
            RectTransform mRect = this.gameObject.GetComponent<RectTransform>();
            Vector2 mSizeWorkBtn = uibuttonextension_WorkBtn9.gameObject.GetComponent<RectTransform>().sizeDelta;
            float mPanel = Panel.gameObject.GetComponent<RectTransform>().sizeDelta.y;
            float mSumSize = mPanel + mSizeWorkBtn.y;
            // Expanded height is the panel height plus the work-button height plus the collapsed
            // height of 125. For example, a 200 panel and an 80 button give 405.
            mRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mSumSize + 125f);
            // A 180-degree turn about X flips the arrow to show the row is open.
            image_Row.transform.localRotation = Quaternion.Euler(180, 0, 0);
            LoopListViewItem2 mListView = this.gameObject.GetComponent<LoopListViewItem2>();
            // Without this call the loop list would keep placing the row at its old height and
            // rows would overlap or leave gaps.
            mListView.ParentListView.OnItemSizeChanged(mListView.ItemIndex);

        }

        IEnumerator ResText()
        {
            yield return new WaitForEndOfFrame();
            RectTransform mRect = this.gameObject.GetComponent<RectTransform>();
            // Back to the fixed collapsed height of 125 and the arrow's normal rotation.
            mRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 125f);
            image_Row.transform.localRotation = Quaternion.Euler(0, 0, 0);
            LoopListViewItem2 mListView = this.gameObject.GetComponent<LoopListViewItem2>();
            mListView.ParentListView.OnItemSizeChanged(mListView.ItemIndex);
        }

        /// <summary>
        /// 展开按钮 
        /// </summary>
        private void OnExpandBtnClicked()
        {
            // A video lesson without a StudyUrl shows a toast and stays collapsed; every other
            // show type toggles freely.
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    if (string.IsNullOrEmpty(mBookInfo.StudyUrl))
                    {
                        Toast.Show("等待开课！");
                        return;
                    }
                    break;
            }
            mIsExpand = !mIsExpand;
            OnExpandChanged();
        }

        /// <summary>
        /// 进入课程
        /// </summary>
        public void OnPlay()
        {
            // Dispatches by show type. Video lessons go through EnteringStage, live lessons open a
            // web page, exams first request the student's evaluation, and the three reading types
            // do nothing.
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    if (mCourseData.ID.Equals(HotFixGlobal.CourseId_1_1) || mCourseData.ID.Equals(HotFixGlobal.CourseId_2_1))
                    {
                        PayTips();
                        return;
                    }
                    EnteringStage(mBookInfo);
                    break;
                case SHOWTYPE.LIVE:
                case SHOWTYPE.SCHOOLLIVE:
                    // Example: in one of the two checked courses, a live lesson at index 0 gets
                    // past this check, while the one at index 1 gets the purchase dialog.
                    if (mCourseData.ID.Equals(HotFixGlobal.CourseId_1_1) || mCourseData.ID.Equals(HotFixGlobal.CourseId_2_1))
                    {
                        if (mIndex != 0)
                        {
                            PayTips();
                            return;
                        }
                    }
                    // The live page opens only when StudyUrl is set and BeginTime is exactly "0";
                    // otherwise a waiting toast appears.
                    if (!string.IsNullOrEmpty(mBookInfo.StudyUrl) && mBookInfo.BeginTime == "0")
                    {
                        string mUrl = "https://live.example/index.html";
                        // The student name is URL-escaped before it goes into the query string.
                        string mName = UnityWebRequest.EscapeURL(UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName);
                        string mVars = "?courseid={0}&nickname={1}";
                        // Spaces are removed from StudyUrl. A value that is then exactly "0" is
                        // treated as not started and shows a toast.
                        string mCourse = mBookInfo.StudyUrl.Replace(" ","");
                        LogUtils.LogWarning("studyUrl:" + mCourse);
                        if (mCourse != "0")
                        {
                            // Example: StudyUrl " 12 " becomes "12", so the query is
                            // "?courseid=12&nickname=" plus the escaped name, joined to the base
                            // page by StringUtils.LinkText.
                            string mPrame = StringUtils.LinkText(mUrl, (string.Format(mVars, mCourse, mName)));
                            TSingleton<UIManager>.Singleton.ShowWindow<WebLivePanel>(UIWindowType.UI_WEB_LIVE_PANEL, new WebLiveParam() { VideoUrl = mPrame, CoureName = mBookInfo.BookPlanName });
                        }
                        else
                        {
                            Toast.Show("直播尚未开始！");
                        }
                    }
                    else
                    {
                        Toast.Show("等待开课！");
                    }
                    break;
                case SHOWTYPE.MIDTERM://期中考试
                case SHOWTYPE.REVIEW://期末考试
                    if (mCourseData.ID.Equals(HotFixGlobal.CourseId_1_1) || mCourseData.ID.Equals(HotFixGlobal.CourseId_2_1))
                    {
                        PayTips();
                        return;
                    }
                    // The result is read from GameData inside the callback, so nothing below runs
                    // until the request completes.
                    CommonReqUtil.ReqMyEvaluation(mBookInfo.Id, SystemPrefs.Current().lastUserId, "2", () =>
                    {
                        // Missing data stops here with an error log and no message to the student.
                        if (TSingleton<GameData>.Singleton.GetMyEvaluation.data == null)
                        {
                            LogUtils.LogError("GameData.Singleton.GetMyEvaluation.data == null");
                            return;
                        }
                        List<ReqEvaluationJsonTypes.QuestionList> mQuestionList = TSingleton<GameData>.Singleton.GetMyEvaluation.data.QuestionList;
                        // An empty question list or a missing lesson Duration is treated as the
                        // exam not having started yet.
                        if (mQuestionList == null || mQuestionList.Count == 0 || string.IsNullOrEmpty(mBookInfo.Duration))
                        {
                            Toast.Show("时间未到，考试还没开始哦!");
                            return;
                        }
                        LoadCallTest(mBookInfo, mQuestionList, TSingleton<GameData>.Singleton.GetMyEvaluation.data.StudentScore, TSingleton<GameData>.Singleton.GetMyEvaluation.data.Paper);
                    });
                    break;
                case SHOWTYPE.ALLREAD://随堂绘本
                case SHOWTYPE.DISCUSSION://绘本共读
                case SHOWTYPE.MYTELLSTORY://我来讲故事
                    break;
            }
        }

        /// <summary>
        ///  进入视频播放 需要先完成作业检测
        /// </summary>
        /// <param name="bookInfo"></param>
        private void EnteringStage(BookInfo bookInfo)
        {
            // All audio is paused before any dialog or video window appears.
            TSingleton<AudioManager>.Singleton.PauseAll(true);

            LogUtils.Log("视频地址：" + bookInfo.StudyUrl);
            LogUtils.Log("EnteringStage GetLockState  ："+ GetLockState());
            // Only NOTWORKHOME changes the flow; every other state goes straight to the video when
            // StudyUrl is set.
            switch (GetLockState())
            {
                case RESULTTYPE.NOTWORKHOME:
                    // Confirm goes to OnWorkBtnClick, which repeats the purchase check and then
                    // opens homework. Cancel opens the video only when StudyUrl is set.
                    DialogBox.Show((DIALOG_BOTTON_TYPE.CANCELANDCONFIRMLFROM), (type, param) =>
                    {
                        if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            OnWorkBtnClick();
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(bookInfo.StudyUrl))
                            {
                                Toast.Show("等待开课！");
                                return;
                            }
                            TSingleton<UIManager>.Singleton.ShowWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW, new LessonVideoParam() { BookInfo = bookInfo, courseName = bookInfo.BookPlanName, Book = mBook, CourseData = mCourseData });
                        }
                    }, "学习提醒", "恭喜你成功完成本课次视频学习，是否去做作业检测学习效果？",
                     "去做作业", "去看视频");
                    break;
                default:
                    if (string.IsNullOrEmpty(bookInfo.StudyUrl))
                    {
                        Toast.Show("等待开课！");
                        return;
                    }
                    TSingleton<UIManager>.Singleton.ShowWindow<UILessonVideoWindow>(UIWindowType.UI_LESSON_VIDEO_WINDOW, new LessonVideoParam() { BookInfo = bookInfo, courseName = bookInfo.BookPlanName, Book = mBook, CourseData = mCourseData });
                    break;
            }

        }


        /// <summary>
        /// Only READCLASS and CHOICEBOOK courses get per-lesson locking; every other kind, and any
        /// value not listed, is unlocked.
        /// </summary>
        private RESULTTYPE GetLockState()
        {
            int KindType = 0;
            int.TryParse(mCourseData.Kind, out KindType);
            switch ((KINDTYPE)KindType)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.CHOICEBOOK:
                    return GetShowTypeLockState();
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.EXPERIENCELESSON:
                case KINDTYPE.SMARLLCLASS:
                    return RESULTTYPE.UNLOCK;
            }
            return RESULTTYPE.UNLOCK;
        }

        private RESULTTYPE GetShowTypeLockState()
        {
            // An empty begin date unlocks the lesson outright, before the show type is checked.
            if (string.IsNullOrEmpty(mBookInfo.StudyBeginDate)) return RESULTTYPE.UNLOCK;
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    DateTime mBeginDate;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate);
                    // A failed parse leaves DateTime.MinValue, which makes the span large and
                    // positive, so the lesson counts as started. A begin time one hour ahead gives
                    // a negative span and NOTTIME.
                    TimeSpan mTimeSpan = DateTime.Now - mBeginDate;
                    if (mTimeSpan.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {

                        // Earlier lessons never block the first row. It is unlocked unless the
                        // video is marked watched (IsWatchVideo set and not "0") while IsEnd is
                        // "0", which asks for homework.
                        if (mIndex == 0)
                        {
                            if (!string.IsNullOrEmpty(mBookInfo.IsWatchVideo) && !mBookInfo.IsWatchVideo.Equals("0") && !string.IsNullOrEmpty(mBookInfo.IsEnd) && mBookInfo.IsEnd.Equals("0"))
                            {
                                return RESULTTYPE.NOTWORKHOME;
                            }
                            return RESULTTYPE.UNLOCK;
                        }
                        // Later rows are checked in this order: an earlier lesson still locked
                        // according to the owning window, then an unwatched video, then unfinished
                        // homework. An empty flag passes its check.
                        if (mUILessonDetailWindow != null && mUILessonDetailWindow.IsLockBeforeBookInfoByID(mBookInfo.Id))
                        {
                            return RESULTTYPE.NOTFINISH;
                        }
                        if (!string.IsNullOrEmpty(mBookInfo.IsWatchVideo) && mBookInfo.IsWatchVideo.Equals("0"))
                        {
                            return RESULTTYPE.NOTWACTH;
                        }

                        if (!string.IsNullOrEmpty(mBookInfo.IsEnd) && mBookInfo.IsEnd.Equals("0"))
                        {
                            return RESULTTYPE.NOTWORKHOME;
                        }
                        return RESULTTYPE.UNLOCK;
                    }
                case SHOWTYPE.LIVE://直播
                case SHOWTYPE.SCHOOLLIVE://讲座
                    DateTime mBeginDate1;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate1);
                    TimeSpan mTimeSpan1 = DateTime.Now - mBeginDate1;
                    // Live lessons and lectures only wait for their start time.
                    if (mTimeSpan1.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {
                        return RESULTTYPE.UNLOCK;
                    }
                // A final exam needs its start time to have passed and, except on the first row,
                // the owning window must report no locked earlier lesson. MIDTERM goes to the
                // default branch and only checks the start time.
                case SHOWTYPE.REVIEW://期末考试
                                     //判断是否上课了
                    DateTime mBeginDate3;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate3);
                    TimeSpan mTimeSpan3 = DateTime.Now - mBeginDate3;
                    if (mTimeSpan3.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    if (mIndex == 0)
                    {
                        return RESULTTYPE.UNLOCK;
                    }
                    if (mUILessonDetailWindow != null && mUILessonDetailWindow.IsLockBeforeBookInfoByID(mBookInfo.Id))
                    {
                        return RESULTTYPE.NOTFINISH;
                    }
                    return RESULTTYPE.UNLOCK;
                // Any other show type, including MIDTERM and the reading types, only waits for its
                // start time.
                default:
                    DateTime mBeginDate2;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate2);
                    TimeSpan mTimeSpan2 = DateTime.Now - mBeginDate2;
                    if (mTimeSpan2.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {
                        return RESULTTYPE.UNLOCK;
                    }
            }
        }


        /// <summary>
        /// Same course-kind rule as GetLockState; this variant feeds the row's look through
        /// SetLockUI.
        /// </summary>
        private RESULTTYPE GetLockStateUI()
        {
            int KindType = 0;
            int.TryParse(mCourseData.Kind, out KindType);
            switch ((KINDTYPE)KindType)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.CHOICEBOOK:
                    return GetShowTypeLockStateUI();
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.EXPERIENCELESSON:
                case KINDTYPE.SMARLLCLASS:
                    return RESULTTYPE.UNLOCK;
            }
            return RESULTTYPE.UNLOCK;
        }

        /// <summary>
        /// 界面标签
        /// </summary>
        /// <returns></returns>
        private RESULTTYPE GetShowTypeLockStateUI()
        {
            // For video rows this differs from GetShowTypeLockState. A null owning window unlocks
            // later rows, a row past the window's CurrentUnlockIndex is NOTFINISH, and NOTWACTH is
            // never returned, so an unwatched video is drawn unlocked.
            if (string.IsNullOrEmpty(mBookInfo.StudyBeginDate)) return RESULTTYPE.UNLOCK;
            switch ((SHOWTYPE)ShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    DateTime mBeginDate;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate);
                    TimeSpan mTimeSpan = DateTime.Now - mBeginDate;
                    if (mTimeSpan.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {

                        if (mIndex == 0)
                        {
                            if (!string.IsNullOrEmpty(mBookInfo.IsWatchVideo) && !mBookInfo.IsWatchVideo.Equals("0") && !string.IsNullOrEmpty(mBookInfo.IsEnd) && mBookInfo.IsEnd.Equals("0"))
                            {
                                return RESULTTYPE.NOTWORKHOME;
                            }
                            return RESULTTYPE.UNLOCK;
                        }
                        if (mUILessonDetailWindow != null)
                        {
                            if (mUILessonDetailWindow.IsLockBeforeBookInfoByID(mBookInfo.Id))
                            {
                                return RESULTTYPE.NOTFINISH;
                            }

                            // Example: if CurrentUnlockIndex returns 2, rows at index 3 and beyond
                            // show the lock even when IsLockBeforeBookInfoByID is false.
                            if (mIndex > mUILessonDetailWindow.CurrentUnlockIndex())
                            {
                                return RESULTTYPE.NOTFINISH;
                            }

                            if (!string.IsNullOrEmpty(mBookInfo.IsWatchVideo) && !mBookInfo.IsWatchVideo.Equals("0") && !string.IsNullOrEmpty(mBookInfo.IsEnd) && mBookInfo.IsEnd.Equals("0"))
                            {
                                return RESULTTYPE.NOTWORKHOME;
                            }
                        }
                        return RESULTTYPE.UNLOCK;
                    }
                case SHOWTYPE.LIVE://直播
                case SHOWTYPE.SCHOOLLIVE://讲座
                    DateTime mBeginDate1;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate1);
                    TimeSpan mTimeSpan1 = DateTime.Now - mBeginDate1;
                    if (mTimeSpan1.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {
                        return RESULTTYPE.UNLOCK;
                    }
                // Unlike GetShowTypeLockState, the first row gets no shortcut here; it goes
                // through the same window checks as the others.
                case SHOWTYPE.REVIEW://期末考试
                                     //判断是否上课了
                    DateTime mBeginDate3;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate3);
                    TimeSpan mTimeSpan3 = DateTime.Now - mBeginDate3;
                    if (mTimeSpan3.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }

                    if (mUILessonDetailWindow != null)
                    {
                        if (mUILessonDetailWindow.IsLockBeforeBookInfoByID(mBookInfo.Id))
                        {
                            return RESULTTYPE.NOTFINISH;
                        }

                        if (mIndex > mUILessonDetailWindow.CurrentUnlockIndex())
                        {
                            return RESULTTYPE.NOTFINISH;
                        }
                    }
                    return RESULTTYPE.UNLOCK;

                default:
                    DateTime mBeginDate2;
                    DateTime.TryParse(mBookInfo.StudyBeginDate, out mBeginDate2);
                    TimeSpan mTimeSpan2 = DateTime.Now - mBeginDate2;
                    if (mTimeSpan2.TotalSeconds <= 0)
                    {
                        return RESULTTYPE.NOTTIME;
                    }
                    else
                    {
                        return RESULTTYPE.UNLOCK;
                    }
            }
        }

        /// <summary>
        /// Scores from the response are stored first. If the paper was already sent (IsSend is 1),
        /// the end window reopens with those scores and IsAgain set. Otherwise the questions are
        /// copied and the answer page opens with the lesson and paper durations.
        /// </summary>
        private void LoadCallTest(BookInfo bookInfo, List<ReqEvaluationJsonTypes.QuestionList> questionList, List<ReqEvaluationJsonTypes.StudentScore> scores, ReqEvaluationJsonTypes.Paper paper)
        {
            if(bookInfo == null)
            {
                return;
            }
            string mDuration = bookInfo.Duration;
            string mBookName = bookInfo.BookPlanName;
            string mbookID = bookInfo.Id;

            for (int i = 0; i < scores.Count; i++)
            {
                // Each StudentScore is handled by its Tag; see GetScore.
                GetScore(scores[i].Tag, i, scores);
            }
            if (TSingleton<GameData>.Singleton.GetMyEvaluation.data.IsSend == 1)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UIAnsweEndWindow>(UIWindowType.UI_ANSWER_END, new AnswerResult()
                {
                    GeneralizationScore = GeneralizationScoreResult,
                    InferScore = InferScoreResult,
                    FeelScore = FeelScoreResult,
                    AppreciateScore = AppreciateScoreResult,
                    TiList = questionList,
                    timer = int.Parse(paper.Duration),
                    bookPlanID = mbookID,
                    IsAgain = true
                });
                return;
            }

            // A new list, so the answer page does not hold the same list object that GameData
            // keeps.
            List<ReqEvaluationJsonTypes.QuestionList> TiList = new List<ReqEvaluationJsonTypes.QuestionList>();
            TiList.Clear();
            if (questionList != null)
            {
                for (int i = 0; i < questionList.Count; i++)
                {
                    TiList.Add(questionList[i]);
                }

                TSingleton<UIManager>.Singleton.ShowWindow<UIAnswerPageWindow>(UIWindowType.UI_ANSWER_PAGE, new AnswerParam()
                {
                    TiList = TiList,
                    BookName = mBook.BookName,
                    bookplanID = mbookID,
                    courseBookID = mBookInfo.Id,
                    time = int.Parse(mDuration),
                    Duration = int.Parse(TSingleton<GameData>.Singleton.GetMyEvaluation.data.Paper.Duration)
                });
            }

        }

        /// <summary>
        /// Tags "1" to "4" fill the four score fields and other tags are ignored. A later entry
        /// with the same tag overwrites an earlier one, and int.Parse throws on a score that is not
        /// numeric.
        /// </summary>
        private void GetScore(string tag, int index, List<ReqEvaluationJsonTypes.StudentScore> scores)
        {
            switch (tag)
            {
                case "1":
                    GeneralizationScoreResult = int.Parse(scores[index].Score);
                    break;
                case "2":
                    InferScoreResult = int.Parse(scores[index].Score);
                    break;
                case "3":
                    FeelScoreResult = int.Parse(scores[index].Score);
                    break;
                case "4":
                    AppreciateScoreResult = int.Parse(scores[index].Score);
                    break;
            }

        }


        /// <summary>
        /// Confirm hides the lesson detail window and opens the purchase page; cancel only closes
        /// the dialog.
        /// </summary>
        public void PayTips()
        {
            DialogBox.Show((DIALOG_BOTTON_TYPE.CANCELANDCONFIRMLFROM), (type, param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    TSingleton<UIManager>.Singleton.HideWindows<UILessonDetailWindow>(true);
                    Pay();
                }
                return;
            }, "确认购买", "立即购买解锁更多精彩课程", "购买", "取消");
        }



        /// <summary>
        /// 购买
        /// </summary>
        public void Pay()
        {
            // InitOneLive fills mdic again before the purchase URL is built.
            InitOneLive();
            // The query is formatted from URLS.PAYPANARM with the user ID, the mapped course ID,
            // an empty string and the native token, then joined to URLS.DATEILURLV2. If the
            // current course is not the first ID of either pair, the mapped ID is empty.
            string mURL = StringUtils.LinkText(URLS.DATEILURLV2, string.Format(URLS.PAYPANARM, SystemPrefs.Current().lastUserId, Get69CourseId(mCourseData.ID), "", TSingleton<Native>.Singleton.Token));
            LogUtils.Log("mData.CourseName = " + mCourseData.KeChengName);
            // The same mapped course ID goes into Id and CoureId; the price and title are fixed
            // literals.
            TSingleton<UIManager>.Singleton.ShowWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL
                , new WebUrlParam()
                {
                    WebUrl = mURL,
                    Id = Get69CourseId(mCourseData.ID),
                    CoureId = Get69CourseId(mCourseData.ID),
                    WEBTYPE = WEBTYPE.ALLCOURES,
                    TruePrice = 49.ToString(),
                    CoureName = "解锁剩余课程".ToString()
                }
                );
        }





        public void InitOneLive()
        {
            // The dictionary is created again if null and cleared before adding, so repeated calls
            // do not throw on duplicate keys.
            if (mdic == null)
            {
                mdic = new Dictionary<int, string[]>();
            }
            mdic.Clear();
            mdic.Add(1, mCourse1);
            mdic.Add(2, mCourse2);
        }

        /// <summary>
        /// Expects InitOneLive to have run, because keys 1 and 2 are read with the indexer, which
        /// throws when they are missing. Returns true when the ID equals the first entry of either
        /// pair.
        /// </summary>
        public bool IsHaveBuyOneCourse1(string courseid)
        {
            if (mdic == null)
            {
                return false;
            }
            if (mdic[1][0].Equals(courseid))
            {
                return true;
            }
            if (mdic[2][0].Equals(courseid))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: passing mCourse2[0] returns mCourse2[1]. A null, empty or any other ID returns
        /// an empty string.
        /// </summary>
        public string Get69CourseId(string courseid)
        {
            if (string.IsNullOrEmpty(courseid))
            {
                return "";
            }
            if (courseid.Equals(mCourse1[0]))
            {
                return mCourse1[1];
            }
            if (courseid.Equals(mCourse2[0]))
            {
                return mCourse2[1];
            }
            return "";

        }
    }


}
