/*
 * Shows the detail page of one book in a course: a header with cover, name and introduction,
 * action buttons, and a scrolling list of the course's tasks. OnShow takes a LessonDetailParam,
 * stores its parts in fields, copies them into HotFixGlobal.LessonDetailParams, then filters
 * mBooks into mBooklist, fills the header and list, and tints the background. The list builds each
 * row through OnGetItemByIndex and hands the row this window, whose public lookup methods answer
 * from mBooklist. Incoming messages and InitData change mBooklist and then call UpdateAllLoopView
 * again, so the list always redraws from that field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SolreLor;
using MessageData;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// InitUI must run before AddEvent and OnShow, because both use the components it looks up.
    /// </summary>
    public class UILessonDetailWindow : WWindow
    {
        private UIButtonExtension uibuttonextension_BackBtn;
        private UIButtonExtension uibuttonextension_ShareBtn;
        private Text mCourseName;
        private Image image_BookDes;
        private RawImage rawimage_BookImage;
        private Text text_BookName6;
        private Text text_Title;
        private ScrollRect scrollrect_introduce;
        private Text text_Bookcontent;
        private HorizontalLayoutGroup horizontallayoutgroup_Panel;
        private UIButtonExtension mListenBook;
        private UIButtonExtension mReadRank;
        private UIButtonExtension mReadPlan;
        private LoopListView2 mLoopList;
        private Image mImageBg;

        /// <summary>
        /// Built from the cover image name in UpdateBookUI and passed on to the audio player
        /// window, so listening shows the same cover.
        /// </summary>
        private string bookImageUrl;

        /// <summary>
        /// Holds the book's study material text, which UpdateBookUI writes into the introduction
        /// text.
        /// </summary>
        private string bookJieshao;

        private string curCourseBookID;

        /// <summary>
        /// Filtered copy of mBooks that the list view actually shows; every index the public lookup
        /// methods take or return refers to this list, not to mBooks.
        /// </summary>
        private List<BookInfo> mBooklist = null;

        //课程一条Booklist
        private List<BookInfo> mBooks;

        //读书计划
        private List<BookReadJiHua> mBookReadJiHua;

        //音频
        private List<BookYinPin> mBookYinPin;

        /// <summary>
        /// The book whose details are shown; null until OnShow sets it, and most button handlers
        /// return or show a toast while it is null.
        /// </summary>
        private ReqMyBookInCourseJsonTypes.Book mBook = null;

        private CourseData mCourseData = null;

        private string mCourseID;


        /// <summary>
        /// Overlay that holds two tip panels shown in turn: the work tip first, then the video tip.
        /// </summary>
        private Transform mBgTipes;

        private Transform mMyWorkTipes;

        private Transform mMyVideoTipes;


        private UIButtonExtension mTipsBtnWork;

        private UIButtonExtension mVideoTipes;

        private UIButtonExtension mMindMap;

        /// <summary>
        /// Every lookup uses a fixed child path, so if a path is renamed in the prefab, Find
        /// returns null and the GetComponent call on it throws.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();

            mImageBg = transform.Find("parent/bg2").GetComponent<Image>();

            uibuttonextension_BackBtn         = transform.Find("parent/top/BackBtn").GetComponent<UIButtonExtension>();
            uibuttonextension_ShareBtn        = transform.Find("parent/top/ShareBtn").GetComponent<UIButtonExtension>();
            mCourseName                       = transform.Find("parent/top/CourseName").GetComponent<Text>();
            image_BookDes                     = transform.Find("parent/BookDes").GetComponent<Image>();
            rawimage_BookImage                = transform.Find("parent/BookDes/BookImage").GetComponent<RawImage>();
            text_BookName6                    = transform.Find("parent/BookDes/BookName").GetComponent<Text>();
            text_Title                        = transform.Find("parent/BookDes/Title").GetComponent<Text>();
            scrollrect_introduce              = transform.Find("parent/BookDes/introduce").GetComponent<ScrollRect>();
            text_Bookcontent                  = transform.Find("parent/BookDes/introduce/mask/Bookcontent").GetComponent<Text>();
            horizontallayoutgroup_Panel       = transform.Find("parent/BookDes/Panel").GetComponent<HorizontalLayoutGroup>();
            mListenBook                       = transform.Find("parent/BookDes/Panel/ListenBook").GetComponent<UIButtonExtension>();
            mReadRank                         = transform.Find("parent/BookDes/Panel/ReadRank").GetComponent<UIButtonExtension>();
            mReadPlan                         = transform.Find("parent/BookDes/Panel/ReadPlan").GetComponent<UIButtonExtension>();
            mMindMap                          = transform.Find("parent/BookDes/Panel/MindMap").GetComponent<UIButtonExtension>();
            mLoopList                         = transform.Find("parent/ScrollView").GetComponent<LoopListView2>();
            // Cleared so the first UpdateAllLoopView calls InitListView instead of refreshing a
            // list that was never set up.
            mLoopList.mListViewInited         = false;

            mBgTipes                          = transform.Find("parent/BgTipes");
            mMyWorkTipes                      = mBgTipes.Find("MyWorkTipes");
            mMyVideoTipes                     = mBgTipes.Find("MyVideoTipes");

            mTipsBtnWork                      = mBgTipes.Find("MyWorkTipes/TipsBtnWork").GetComponent<UIButtonExtension>();
            mVideoTipes                       = mBgTipes.Find("MyVideoTipes/VideoTipes").GetComponent<UIButtonExtension>();

            // Both tips start hidden; OnGetItemByIndex later shows the overlay unless the
            // PlayerPrefs flag says the tips were already seen.
            mMyVideoTipes.gameObject.SetActive(false);
            mBgTipes.gameObject.SetActive(false);
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            uibuttonextension_BackBtn.onClick.AddListener(ToBack);
            uibuttonextension_ShareBtn.onClick.AddListener(OnShareEvent);
            mListenBook.onClick.AddListener(OnListenBook);
            mReadRank.onClick.AddListener(OnWorkWallEvent);
            mReadPlan.onClick.AddListener(OnReadPlan);
            mTipsBtnWork.onClick.AddListener(OnTipsBtnWork);
            mVideoTipes.onClick.AddListener(OnVideoTipes);
            mMindMap.onClick.AddListener(OnOpenMindMap);
            // The handler attached here has an empty body, so scrolling the introduction changes
            // nothing.
            scrollrect_introduce.onValueChanged.AddListener(OnintroduceValueChanged);
        }

        private void OnintroduceValueChanged(Vector2 arg)
        {
        }

        private void OnScrollViewValueChanged(Vector2 arg)
        {
        }

        /// <summary>
        /// Opens the mind map only when the book, the course and all five fields it needs are
        /// present; any empty field or a null book or course gives the same waiting toast instead.
        /// </summary>
        private void OnOpenMindMap()
        {
            if (mBook != null && mCourseData != null )
            {
                if (string.IsNullOrEmpty(mBook.SiWeiIsPause) ||
                    string.IsNullOrEmpty(mBook.SiWeiImg) ||
                    string.IsNullOrEmpty(mBook.SiWeiBgColor) ||
                    string.IsNullOrEmpty(mCourseData.ID)|| 
                    string.IsNullOrEmpty(mBook.ID) ) {
                    Toast.Show("老师上传中，请耐心等待哦！");
                    return;
                }
                UIManager.Singleton.ShowWindow<AdjustMindMapWindow>(UIWindowType.UI_ADJUST_MindMap_WINDOW, new MindMapClass { background = mBook.SiWeiBgColor, MinMapBg = mBook.SiWeiImg, SiWeiIsPause = mBook.SiWeiIsPause, courseID= mCourseData.ID, bookID= mBook.ID });
            }
            else
            {
                Toast.Show("老师上传中，请耐心等待哦！");
            }
        }

        /// <summary>
        /// First step of the tip sequence: the work tip gives way to the video tip inside the same
        /// overlay.
        /// </summary>
        private void OnTipsBtnWork()
        {
            mMyWorkTipes.gameObject.SetActive(false);
            mMyVideoTipes.gameObject.SetActive(true);
        }

        /// <summary>
        /// Last step of the tip sequence; saving FirstLandingOnLesson as 1 keeps OnGetItemByIndex
        /// from showing the overlay again on later visits.
        /// </summary>
        private void OnVideoTipes()
        {
            PlayerPrefs.SetInt("FirstLandingOnLesson", 1);
            mMyVideoTipes.gameObject.SetActive(false);
            mBgTipes.gameObject.SetActive(false);
        }

        /// <summary>
        /// Chooses the share link and text from the course kind; kind "2" gets the URLS.ALTHOUGH
        /// link and every other kind, including null, gets the book share link.
        /// </summary>
        private void OnShareEvent()
        {
            if(mBook == null)
            {
                return;
            }

            // The progress worked out in this block is not used by the share call below.
            if (!string.IsNullOrEmpty(mBook.StudyedCoursePlanNum) && !string.IsNullOrEmpty(mBook.PlanNum))
            {
                int StudyedCoursePlanNum = 0;
                int PlanNum = 0;
                int.TryParse(mBook.StudyedCoursePlanNum, out StudyedCoursePlanNum);
                int.TryParse(mBook.PlanNum, out PlanNum);
                float progress = (float)StudyedCoursePlanNum / (float)PlanNum;
            }

            // Kind is compared as a raw string here, while UpdateBookUI parses it to KINDTYPE
            // first.
            if (mCourseData.Kind == "2")
            {
                ShareEvent(URLS.ALTHOUGH, "每天15分钟，快速搞定识字造句难题");
            }
            else
            {
                ShareEvent(URLS.BOOKSHARE, "名师带你读名著，养成阅读好习惯！！");
            }

        }

        /// <summary>
        /// Reads the current student's name and icon from the prefs of the last logged-in user and
        /// sends them with the URL and text to the share window.
        /// </summary>
        private void ShareEvent(string Url, string TitleContent)
        {
            UIManager.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam
            {
                name = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName,
                headingUrl = UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon,
                ShareUrl = Url,
                ShareContent = TitleContent,
                ShareType = true,
                IndexBtn = 3
            });
        }

        /// <summary>
        /// Opens the homework wall for this course and book; unparseable IDs become 0 through
        /// TryParse, and the plan ID and the "mine" flag are always 0.
        /// </summary>
        private void OnWorkWallEvent()
        {
            int ismy = 0;
            int courseid;
            int bookId;
            int bookplanid = 0;

            int.TryParse(mCourseData.ID, out courseid);
            int.TryParse(mBook.ID, out bookId);
            UIManager.Singleton.ShowWindow<UIMyHomeWorkWindow>(UIWindowType.UI_MY_HOME_WORK_WINDOW, new HomeWorkShowWindowParam
            {
                BookId = bookId,
                Courseid = courseid,
                Bookplanid = bookplanid,
                Ismy = ismy
            });
        }

        /// <summary>
        /// Progress is studied plan count over total plan count, both parsed as floats; for example
        /// 3 of 12 gives 0.25. A zero or unparseable total gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        private void OnReadPlan()
        {
            float StudyedCoursePlanNum = 0;
            float PlanNum = 0;
            float.TryParse(mBook.StudyedCoursePlanNum, out StudyedCoursePlanNum);
            float.TryParse(mBook.PlanNum, out PlanNum);
            float progress2 = StudyedCoursePlanNum / PlanNum;

            // A null plan list returns silently, while an empty one shows a "no reading plan"
            // toast.
            if (mBookReadJiHua == null)
            {
                return;
            }
            if (mBookReadJiHua.Count == 0)
            {
                Toast.Show("没有读书计划");
            }
            else
            {
                UIManager.Singleton.ShowWindow<UIReadPlanWindow>(UIWindowType.UI_READ_PLAN_WINDOW, new PlanParam
                {
                    Book = mBook,
                    Gradge = mCourseData.Grade,
                    bookID = curCourseBookID,
                    progress = progress2,
                    BookReadJiHua = mBookReadJiHua
                });
            }
        }

        /// <summary>
        /// Opens the audio player with the book cover, name and audio list; a null list is only
        /// logged, while an empty list shows a "no audio file" toast.
        /// </summary>
        private void OnListenBook()
        {
            if (mBookYinPin == null)
            {
                LogUtils.Log("mBookYinPin == null ");
                return;
            }

            if (mBookYinPin.Count == 0)
            {
                Toast.Show("没有音频文件");
            }
            else
            {
                // The flag is cleared before the player window opens, so the window sees it as
                // false when it starts.
                HotFixGlobal.AudioEntrance = false;
                UIManager.Singleton.ShowWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW, new AudioPayerParams
                {
                    bookImageURl = bookImageUrl,
                    BookYinPins = mBookYinPin,
                    booknameText = mBook.BookName
                });
            }
        }

        /// <summary>
        /// Each showing replaces all course and book fields from the new parameter; a parameter of
        /// the wrong type is logged and leaves the previous fields in place.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            LessonDetailParam detailParam = mParam as LessonDetailParam;

            if (detailParam == null)
            {
                LogUtils.LogError("detailParam is null");
                return;
            }

            mBooks = detailParam.MyKeChengBookInfo;
            mBookReadJiHua = detailParam.BookReadJiHua;
            mBookYinPin = detailParam.BookYinPin;
            mBook = detailParam.Book;
            mCourseData = detailParam.CourseData;
            curCourseBookID = detailParam.CourseBookID;
            mCourseID = detailParam.CourseID;

            // The shared copy is written before the null checks below, so it is updated even when
            // this show stops early.
            HotFixGlobal.LessonDetailParams.MyKeChengBookInfo = mBooks;
            HotFixGlobal.LessonDetailParams.Book = mBook;
            HotFixGlobal.LessonDetailParams.CourseData = mCourseData;
            HotFixGlobal.LessonDetailParams.BookYinPin = mBookYinPin;
            HotFixGlobal.LessonDetailParams.CourseBookID = curCourseBookID;
            HotFixGlobal.LessonDetailParams.CourseID = mCourseID;
            HotFixGlobal.LessonDetailParams.BookReadJiHua = mBookReadJiHua;

            if (mCourseData == null)
            {
                return;
            }

            // Without task data the header is not filled either, since UpdateBookUI runs only
            // after these checks.
            if (mBooks == null)
            {
                return;
            }

            if (mBooklist == null)
            {
                mBooklist = new List<BookInfo>();
            }

            // InitBookInfoData only appends, so the list must be cleared first or tasks from an
            // earlier show would remain.
            mBooklist.Clear();

            InitBookInfoData();

            UpdateBookUI();

            SetColor();
        }

        /// <summary>
        /// Picks which tasks are listed from the course's order source: English, Chinese and Math
        /// sources drop MASTER tasks, distribution-school sources drop COURSEKIT tasks, and any
        /// other source, including an unparseable one read as 0, keeps all tasks.
        /// </summary>
        private void InitBookInfoData()
        {
            int DingDanSource = 0;
            int.TryParse(mCourseData.DingDanSource, out DingDanSource);
            ORDERSOURCETYPE orderType = (ORDERSOURCETYPE)DingDanSource;
            if (orderType == ORDERSOURCETYPE.FIVEENGLISH || orderType == ORDERSOURCETYPE.ONEENGLISH ||
                orderType == ORDERSOURCETYPE.PRIMARYENGLISH1 || orderType == ORDERSOURCETYPE.PRIMARYENGLISH2 ||
                orderType == ORDERSOURCETYPE.CHINERSE || orderType == ORDERSOURCETYPE.MATH
                )
            {
                if (mBooks != null && mBooks.Count > 0)
                {
                    for (int i = 0; i < mBooks.Count; i++)
                    {
                        // ShowType is stored as text, so the enum is turned into its number string
                        // before comparing; for example a MASTER value of 3 would be matched
                        // against "3".
                        if (!mBooks[i].ShowType.Equals(((int)SHOWTYPE.MASTER).ToString()))
                        {
                            mBooklist.Add(mBooks[i]);
                        }
                    }
                }
            }
            else if (orderType == ORDERSOURCETYPE.DISTRIBUTIONSCHOOL)
            {
                if (mBooks != null && mBooks.Count > 0)
                {
                    for (int i = 0; i < mBooks.Count; i++)
                    {
                        if (!mBooks[i].ShowType.Equals(((int)SHOWTYPE.COURSEKIT).ToString()))
                        {
                            mBooklist.Add(mBooks[i]);
                        }
                    }
                }
            }
            else
            {
                if (mBooks != null && mBooks.Count > 0)
                {
                    mBooklist.AddRange(mBooks);
                }
            }
        }

        /// <summary>
        /// Sets which buttons show for the course kind, fills the header from mBook, then refreshes
        /// the list; kinds that no case names leave the buttons as an earlier show set them.
        /// </summary>
        private void UpdateBookUI()
        {
            int Kind = 0;
            int.TryParse(mCourseData.Kind, out Kind);

            switch ((KINDTYPE)Kind)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.EXPERIENCELESSON:
                case KINDTYPE.CHOICEBOOK:
                    mReadPlan.gameObject.SetActive(true);
                    mListenBook.gameObject.SetActive(true);
                    break;
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.SMARLLCLASS:
                    mReadPlan.gameObject.SetActive(false);
                    mListenBook.gameObject.SetActive(false);
                    break;
            }
        
            // The mind map button is shown only for reading classes and experience lessons.
            switch ((KINDTYPE)Kind)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.EXPERIENCELESSON:
                    mMindMap.gameObject.SetActive(true);
                    break;
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.SUMMER:
                case KINDTYPE.CHOICEBOOK:
                case KINDTYPE.SMARLLCLASS:
                    mMindMap.gameObject.SetActive(false);
                    break;
            }

            if (mBook != null)
            {
                mCourseName.text = mCourseData.KeChengName;
                text_BookName6.text = mBook.BookName;
                bookImageUrl = Utils.GetImageURL(mBook.FengMianImg);
                bookJieshao = mBook.XueXiZiLiao;

                // The cover loads through a callback that sets the texture when the image is
                // ready, so the text below is set before the cover appears.
                if (rawimage_BookImage != null)
                {
                    TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(bookImageUrl, (str, texture) =>
                    {
                        rawimage_BookImage.texture = texture;
                    }, null, result =>
                    {
                        LogUtils.Log("reult =  " + result);
                    });
                }

                text_Bookcontent.text = bookJieshao;
            }

            UpdateAllLoopView();
        }

        /// <summary>
        /// The first call creates the list with the current count; later calls only redraw the
        /// shown rows when the count is unchanged, and otherwise pass the new count to
        /// SetListItemCount with true.
        /// </summary>
        public void UpdateAllLoopView()
        {
            if (mBooklist == null)
            {
                return;
            }

            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mBooklist.Count, OnGetItemByIndex);
            }
            else
            {
                if (mLoopList.ItemTotalCount == mBooklist.Count)
                {
                    mLoopList.RefreshAllShownItem();
                    return;
                }

                mLoopList.SetListItemCount(mBooklist.Count, true);
            }
        }

        /// <summary>
        /// Called by the list view for each row it needs; it returns null for an index outside
        /// mBooklist or for a null entry.
        /// </summary>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mBooklist.Count)
            {
                return null;
            }

            BookInfo bookInfo = mBooklist[index];
            if (bookInfo == null)
            {
                return null;
            }

            // The tips overlay is set again each time a row is built, so it follows the saved flag
            // as soon as the list draws its first row.
            if (PlayerPrefs.GetInt("FirstLandingOnLesson") == 1)
            {
                mBgTipes.gameObject.SetActive(false);
            }
            else
            {
                mBgTipes.gameObject.SetActive(true);
            }
          

            LoopListViewItem2 item = loopList.NewListViewItem("item_template");
            // Each new row gets a UILessonDetailItem that receives this window, the task, the
            // course, the book and the row index.
            UILessonDetailItem uILessonDetailItem = WObject.Create<UILessonDetailItem>(item.gameObject);
            uILessonDetailItem.SetContent(this, bookInfo, mCourseData, mBook, index);

            return item;
        }

        /// <summary>
        /// Re-requests the course's task info. The callback refreshes mBooks and rebuilds
        /// mBooklist from it before refreshing the list.
        /// </summary>
        public void InitData()
        {
            CommonReqUtil.ReqBookInfoMsg(mCourseData.ID, mBook.ID, mBook.BeginTime, () =>
            {
                mBooks = TSingleton<GameData>.Singleton.BookInfo.data.MyKeChengBookInfo;
                if (mBooklist == null)
                {
                    mBooklist = new List<BookInfo>();
                }
                mBooklist.Clear();
                InitBookInfoData();
                UpdateAllLoopView();
            });
        }

        /// <summary>
        /// Tints the page background by the book's type; nothing changes while mBook is null.
        /// </summary>
        public void SetColor()
        {
            if (mBook != null)
            {              
               mImageBg.color = Utils.GetColorForHtmlString(GetHtml(mBook.BookType));
            }
        }

        /// <summary>
        /// Types "1" to "5" each map to a fixed hex colour; any other value, null included, falls
        /// back to the colour of type "1".
        /// </summary>
        public string GetHtml(string type)
        {
            string html = "";
            switch (type)
            {
                case "1":
                    html = "D39B51";
                    break;
                case "2":
                    html = "5B8DA7";
                    break;
                case "3":
                    html = "B2625B";
                    break;
                case "4":
                    html = "88759F";
                    break;
                case "5":
                    html = "6D988E";
                    break;
                default:
                    html = "D39B51";
                    break;
            }
            return html;
        }

        //Index of the first locked item, or the last index if none is locked
        public int CurrentUnlockIndex()
        {
            // With an empty list the loop is skipped and Count - 1 gives -1, the same value
            // returned for a null list.
            if (mBooklist == null)
            {
                return -1;
            }
            for (int i = 0; i < mBooklist.Count; i++)
            {
                BookInfo bookInfo = mBooklist[i];
                if (bookInfo != null)
                {
                    // Null entries are skipped, so they never count as locked.
                    if (IsLockBookInfo(bookInfo))
                    {
                        return i;
                    }
                }
            }
            return mBooklist.Count - 1;
        }

        public int GetItemCount()
        {
            if (mBooklist == null)
            {
                return 0;
            }

            return mBooklist.Count;
        }

        /// <summary>
        /// Returns the show type of the task just before the one with the given ID; when the ID is
        /// the first task (index 0 minus 1 gives -1) or is not found (-1 minus 1 gives -2), the
        /// result is NONE.
        /// </summary>
        public SHOWTYPE GetShowTypeBeforeBookInfoByID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return SHOWTYPE.NONE;
            }
            if (mBooklist == null)
            {
                return SHOWTYPE.NONE;
            }

            int index = GetIndexByID(id) - 1;
            if (index < 0 || index >= mBooklist.Count)
            {
                return SHOWTYPE.NONE;
            }
            BookInfo bookInfo = mBooklist[index];
            if (bookInfo == null)
            {
                return SHOWTYPE.NONE;
            }

            int showType = 0;
            // A show type that does not parse becomes 0 and is returned cast to SHOWTYPE.
            int.TryParse(bookInfo.ShowType, out showType);

            return (SHOWTYPE)showType;
        }

        /// <summary>
        /// Tells whether the task before the given one is locked; the first task and unknown IDs
        /// give false, the same as an unlocked task.
        /// </summary>
        public bool IsLockBeforeBookInfoByID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            if (mBooklist == null)
            {
                return false;
            }

            int index = GetIndexByID(id) - 1;
            if (index < 0 || index >= mBooklist.Count)
            {
                return false;
            }
            return IsLockBookInfo(mBooklist[index]);
        }

        /// <summary>
        /// Decides lock state from the show type: video tasks lock while IsEnd is "0", tests lock
        /// while IsCePing is "0", and live and other dated tasks lock until StudyBeginDate is
        /// reached. Types that no case names are never locked.
        /// </summary>
        public bool IsLockBookInfo(BookInfo infoData)
        {
            if (infoData == null)
            {
                return false;
            }

            int showType = 0;
            int.TryParse(infoData.ShowType, out showType);
            SHOWTYPE iShowType = (SHOWTYPE)showType;

            switch (iShowType)
            {
                case SHOWTYPE.VEDIO:
                case SHOWTYPE.MASTERVIDEO:
                case SHOWTYPE.TEACHERSVIDEO:
                case SHOWTYPE.SOLUTIONVIDEO:
                    // A null or empty IsEnd counts as unlocked, as does any value other than "0".
                    if (!string.IsNullOrEmpty(infoData.IsEnd) && infoData.IsEnd.Equals("0"))
                    {
                        return true;
                    }
                    return false;
                case SHOWTYPE.LIVE:
                case SHOWTYPE.SCHOOLLIVE:
                    System.DateTime t1 = DateTime.Now;
                    System.DateTime t2;
                    // A date that does not parse leaves DateTime.MinValue, so the difference is
                    // large and positive and the task counts as unlocked.
                    DateTime.TryParse(infoData.StudyBeginDate, out t2);
                    TimeSpan timeDifference = t1 - t2;
                    // Zero or negative seconds means the start time is now or later; for example a
                    // start one minute ahead gives -60 and the task is locked.
                    if (timeDifference.TotalSeconds <= 0)
                    {
                        return true;
                    }
                    // Checking the lock also changes the data: once the start time has passed the
                    // task is marked ended, which later readers of IsEnd will see.
                    infoData.IsEnd = "1";
                    return false;
                case SHOWTYPE.MIDTERM:
                case SHOWTYPE.REVIEW:
                    if (!string.IsNullOrEmpty(infoData.IsCePing) && infoData.IsCePing.Equals("0"))
                    {
                        return true;
                    }
                    return false;
                //其他各种
                case SHOWTYPE.ALLREAD:
                case SHOWTYPE.DISCUSSION:
                case SHOWTYPE.MYTELLSTORY:
                    // Works the same as the live case above: locked before StudyBeginDate,
                    // otherwise marked ended and unlocked.
                    System.DateTime reqDate = DateTime.Now;
                    System.DateTime curDate;
                    DateTime.TryParse(infoData.StudyBeginDate, out curDate);
                    TimeSpan timeDifference2 = reqDate - curDate;
                    if (timeDifference2.TotalSeconds <= 0)
                    {
                        return true;
                    }
                    infoData.IsEnd = "1";
                    return false;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns the first position in mBooklist whose Id matches, or -1 when the ID is empty,
        /// the list is null or nothing matches.
        /// </summary>
        public int GetIndexByID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return -1;
            }
            if (mBooklist == null)
            {
                return -1;
            }

            for (int i = 0; i < mBooklist.Count; i++)
            {
                if (mBooklist[i].Id.Equals(id))
                {
                    return i;
                }
            }
            return -1;
        }

        //The current task has been completed
        public void SetBookInfoEnd(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            if (mBooklist == null)
            {
                return;
            }

            for (int i = 0; i < mBooklist.Count; i++)
            {
                BookInfo curBookInfo = mBooklist[i];
                if (curBookInfo.Id.Equals(id))
                    curBookInfo.IsEnd = "1";
            }
        }

        //The video of the task has been watched
        public void SetBookInfoWacthEnd(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            if (mBooklist == null)
            {
                return;
            }

            for (int i = 0; i < mBooklist.Count; i++)
            {
                BookInfo curBookInfo = mBooklist[i];
                if (curBookInfo.Id.Equals(id))
                    curBookInfo.IsWatchVideo = "1";
            }
        }

        /// <summary>
        /// Each message redraws the list; the end and watched keys first mark the task whose ID is
        /// carried as a string in msg. A msg that is not a string becomes null, and the marking
        /// step then returns without changes.
        /// </summary>
        public override void OnRevMsg(string key, object msg)
        {
            base.OnRevMsg(key, msg);

            if (key == UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL)
            {
                UpdateAllLoopView();
            }
            else if (key == UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL_END)
            {
                string id = msg as string;
                SetBookInfoEnd(id);
                UpdateAllLoopView();
            }
            else if (key == UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL_WACTH_END)
            {
                string id = msg as string;
                SetBookInfoWacthEnd(id);
                UpdateAllLoopView();
            }
        }
    }
}
