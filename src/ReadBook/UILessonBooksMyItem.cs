/*
 * Shows one book of a course in the user's own lesson list: its cover, up to three teacher
 * avatars, a progress slider, start time and lock state. Opening it loads the book's info first,
 * then shows lesson details. InitUI finds the child controls and hides the avatar slots. AddEvent
 * sends clicks on both the background and the button to EnteringStage. SetContent stores the book,
 * course, list index and owning window, then refreshes. GetLockState decides the lock from the
 * course kind, the book's start time, its index against the window's unlock index, and the book's
 * test and lock flags. SetLockUI uses that result for colours, and EnteringStage uses it for the
 * blocking toasts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Networking;

using MessageData;
using SolreLor;
namespace ReadBook
{
    public class UILessonBooksMyItem : global::SolreLor.WObject
    {
        private ReqMyBookInCourseJsonTypes.Book mBook = null;
        private MessageData.CourseData mCourseData;

        /// <summary>
        /// 教师头像的3种情况
        /// </summary>
        private CircleImage mHeadTeacher;
        private CircleImage mHeadTeacherTwo;
        private CircleImage mHeadTeacherThree;

        private List<CircleImage> mCirCleImage;

        private UIButtonExtension uibuttonextension_bg;
        private RawImage rawimage_RawImage;
        private Text text_CouresName;
        private Text text_BeginTime;

        private Slider slider_Slider;
        private Text text_TotalCourse;

        private UIButtonExtension uibuttonextension_ButtonEx;
        private Text text_Text;
        private Image mGrayStarImage;
        private GameObject mNormalImage;
        private GameObject mLockImage;
     
         
        /// <summary>
        /// GetLockState never returns NONE. UNLOCK and NONE both let EnteringStage go on, while the
        /// other three block it and show a toast.
        /// </summary>
        public enum RESULTTYPE
        {
            NONE,
            UNLOCK,

            NOTTIME,
            NOTFINISH,
            NOTWORKHOME
        }

        private MessageData.CourseData mMyCourseData;
        private int mIndex;
        /// <summary>
        /// Owning window; its GetCurrentUnlockIndex sets how far the sequential unlock reaches.
        /// </summary>
        UILessonBooksWindow mUILessonBooksWindow;

        private Dictionary<string, int> mDic = new Dictionary<string, int>();


        protected override void InitUI()
        {
            base.InitUI();
            mCirCleImage = new List<CircleImage>();

            uibuttonextension_bg = transform.Find("bg").GetComponent<UIButtonExtension>();
            rawimage_RawImage = transform.Find("RawImage").GetComponent<RawImage>();
            text_CouresName = transform.Find("CouresName").GetComponent<Text>();
            text_BeginTime = transform.Find("BeginTime").GetComponent<Text>();

            slider_Slider = transform.Find("Slider").GetComponent<Slider>();
            mGrayStarImage = transform.Find("Slider/Handle Slide Area/Handle/Image").GetComponent<Image>();
            text_TotalCourse = transform.Find("TotalCourse").GetComponent<Text>();

            uibuttonextension_ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            mNormalImage = transform.Find("ButtonEx/NormalImage").gameObject;
            mLockImage = transform.Find("ButtonEx/LockImage").gameObject;
            text_Text = transform.Find("ButtonEx/Text").GetComponent<Text>();


            mHeadTeacher = transform.Find("HeadTeacher").GetComponent<CircleImage>();
            mHeadTeacherTwo = transform.Find("HeadTeacherTwo").GetComponent<CircleImage>();
            mHeadTeacherThree = transform.Find("HeadTeacherThree").GetComponent<CircleImage>();
            // The list order is the slot order: teacher i is drawn into slot i.
            mCirCleImage.Clear();
            mCirCleImage.Add(mHeadTeacher);
            mCirCleImage.Add(mHeadTeacherTwo);
            mCirCleImage.Add(mHeadTeacherThree);
            for (int i = 0; i < mCirCleImage.Count; i++)
            {
                mCirCleImage[i].gameObject.SetActive(false);
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            slider_Slider.onValueChanged.AddListener(OnSliderValueChanged);
            uibuttonextension_ButtonEx.onClick.AddListener(() =>
            {
                EnteringStage();
            });

            uibuttonextension_bg.onClick.AddListener(() => {
                EnteringStage();
            });
        }

        private void OnSliderValueChanged(float arg)
        {
        }

        /// <summary>
        /// If the book or course is null, the call logs and returns without refreshing, so the item
        /// keeps showing its previous data. The fields are still overwritten first.
        /// </summary>
        public void SetContent(UILessonBooksWindow uILessonBooksWindow, ReqMyBookInCourseJsonTypes.Book bookPlan, MessageData.CourseData courseData, int index)
        {
            mBook = bookPlan;
            mCourseData = courseData;
            mIndex = index;
            mUILessonBooksWindow = uILessonBooksWindow;

            if (mBook == null)
            {
                LogUtils.LogError("mBookPlan == null  ");
                return;
            }
            if (mCourseData == null)
            {
                LogUtils.LogError("mCourseData == null  ");
                return;
            }
            UpdateUI();

        }

        private void UpdateUI()
        {
            // Must run before the progress calculation: UpadeLockUI resets the slider to 0, and
            // the value set below would otherwise be lost.
            SetLockUI();
            text_CouresName.text = mBook.BookName;
            // Captures the book bound now. If SetContent rebinds the item before the download
            // finishes, the callback sees a different mBook and drops the texture.
            var boundBook = mBook;

            SolreLor.TSingleton<SolreLor.RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(mBook.FengMianImg), (u, texture) =>
            {
                if (boundBook != mBook) return;
                rawimage_RawImage.texture = texture;
            },
            null,
            (result) =>
            {
                LogUtils.Log("下载图片失败 " + result);
            });

            if (mBook.Teacher.Count > 0)
            {
                // At most three teachers are shown, because the loop also stops at the slot count;
                // extra teachers are ignored.
                for (int i = 0; i < mBook.Teacher.Count && i < mCirCleImage.Count; i++)
                {
                    mCirCleImage[i].gameObject.SetActive(true);
                    Utils.GetRealPictures(Utils.GetImageURL(mBook.Teacher[i].TeacherImg), mCirCleImage[i]);
                }
            }
            else
            {
                for (int i = 0; i < mCirCleImage.Count; i++)
                {
                    mCirCleImage[i].gameObject.SetActive(false);
                }
            }

            // Progress is studied / planned, clamped to 0..1; "3" and "12" give 0.25. A value
            // TryParse rejects counts as 0. A planned count of 0 leaves the slider at the 0 set by
            // UpadeLockUI.
            if (!string.IsNullOrEmpty(mBook.StudyedCoursePlanNum) && !string.IsNullOrEmpty(mBook.PlanNum))
            {
                int studyedPlanNum;
                int.TryParse(mBook.StudyedCoursePlanNum, out studyedPlanNum);
                int bookPlanNum;
                int.TryParse(mBook.PlanNum, out bookPlanNum);
                if (bookPlanNum != 0)
                {
                    float v = (float)(studyedPlanNum) / (bookPlanNum);
                    slider_Slider.value = Mathf.Clamp(v, 0f, 1f);
                }
            }

            text_BeginTime.text = String.Format("开课时间: {0}", Utils.GetDataTimeString(mBook.BeginTime));
            // Shows the two count strings as received, not the parsed numbers.
            text_TotalCourse.text = StringUtils.LinkText(mBook.StudyedCoursePlanNum, "/", mBook.PlanNum, "课时");

        }
   
        private void SetLockUI()
        {
            LogUtils.Log(mBook.BookName + " result = " + GetLockState().ToString());
            switch (GetLockState())
            {
                case RESULTTYPE.NOTTIME:
                case RESULTTYPE.NOTFINISH:
                case RESULTTYPE.NOTWORKHOME:
                    UpadeLockUI(true);
                    break;
                case RESULTTYPE.UNLOCK:
                default:
                    UpadeLockUI(false);
                    break;
            }
        }

        private void UpadeLockUI(bool isLock)
        {
            // Locked items are greyed out. The slider resets to 0 in both states, and only the
            // handle's colour depends on the lock.
            rawimage_RawImage.color = Utils.GetColorForHtmlString(isLock == true ? "ADADAD" : "FFFFFF");
            text_CouresName.color = Utils.GetColorForHtmlString(isLock == true ? "CCCCCC" : "333333");
            text_BeginTime.color = Utils.GetColorForHtmlString(isLock == true ? "CCCCCC" : "666666");
            text_TotalCourse.color = Utils.GetColorForHtmlString(isLock == true ? "CCCCCC" : "666666");

            slider_Slider.value = 0f;
            mGrayStarImage.color = Utils.GetColorForHtmlString(isLock == true ? "CCCCCC" : "FFFFFF");

            mNormalImage.SetActive(!isLock);
            mLockImage.SetActive(isLock);
        }

        private void EnteringStage()
        {
            // Guards clicks that arrive before SetContent has bound valid data.
            if (mBook == null || mCourseData == null)
            {
                return;
            }
            LogUtils.Log(mBook.BookName + " result = " + GetLockState().ToString());
            switch (GetLockState())
            {
                case RESULTTYPE.NOTTIME:
                    Toast.Show("上课时间未到 请静静等待哦");
                    return;
                case RESULTTYPE.NOTFINISH:
                    Toast.Show("请完成上一课次后再进行本课次学习哦");
                    return;
                case RESULTTYPE.NOTWORKHOME:
                    Toast.Show("请完成上一课次课后作业后再进行本课次学习哦");
                    return;
                case RESULTTYPE.NONE:
                default:
                    break;
            }
            // Detail parameters are built only after the book info request calls back. The
            // BookInfo fields are copied only when loaded data exists; otherwise the window gets
            // just the IDs, book and course.
            CommonReqUtil.ReqBookInfoMsg(mCourseData.ID, mBook.ID, mBook.BeginTime, () =>
            {
                LessonDetailParam param = new LessonDetailParam();
                LogUtils.Log("courseId = " + mCourseData.ID);
                param.CourseID = mCourseData.ID;
                param.CourseBookID = mBook.ID.ToString();
                if(GameData.Singleton.BookInfo!=null && GameData.Singleton.BookInfo.data != null)
                { 
                    param.BookReadJiHua = GameData.Singleton.BookInfo.data.BookReadJiHua;
                    param.BookYinPin = GameData.Singleton.BookInfo.data.BookYinPin;
                    param.MyKeChengBookInfo = GameData.Singleton.BookInfo.data.MyKeChengBookInfo;
                }
                param.Book = mBook;
                param.CourseData = mCourseData;
                UIManager.Singleton.ShowWindow<UILessonDetailWindow>(UIWindowType.UI_LESSON_DETAIL_WINDOW, param);
            });
        }

        /// <summary>
        /// 解锁条件  阅读课与选书课按时间控制，课次按顺序解锁
        ///          其余课程类型 课次全部解锁，无顺序
        /// </summary>
        /// <returns></returns>
        private RESULTTYPE GetLockState()
        {
            int kind = 0;
            // A Kind that TryParse rejects becomes 0 and is cast to KINDTYPE as is.
            int.TryParse(mCourseData.Kind, out kind);
            KINDTYPE kindType = (KINDTYPE)kind;
            switch (kindType)
            {
                case KINDTYPE.READCLASS:
                case KINDTYPE.CHOICEBOOK:
                    // An empty course BeginTime unlocks every book of a timed course. When it is
                    // set, the book's own BeginTime is what gets compared.
                    if (string.IsNullOrEmpty(mCourseData.BeginTime))
                    {
                        return RESULTTYPE.UNLOCK;
                    }
                    DateTime courseStartTime = DateTime.Now;
                    DateTime dateTime;
                    // If TryParse fails, dateTime is DateTime.MinValue. The difference is then
                    // large and positive, so the book is never NOTTIME.
                    DateTime.TryParse(mBook.BeginTime, out dateTime);
                    TimeSpan time = courseStartTime - dateTime;
                    // Right up to and including the book's start instant the item counts as not
                    // yet open.
                    if (time.TotalSeconds <= 0)  //当前时间小于课次开始时间，则锁定
                    {
                        return RESULTTYPE.NOTTIME;
                    }

                    // Once its time has passed, the first book is always unlocked, and books up to
                    // the window's unlock index follow.
                    if(mIndex == 0)
                    {
                        return RESULTTYPE.UNLOCK;
                    }
                    if(mUILessonBooksWindow != null && mIndex <= mUILessonBooksWindow.GetCurrentUnlockIndex())
                    { 
                        return RESULTTYPE.UNLOCK;
                    }
                    //判断是否必做测评未提交
                    if (!string.IsNullOrEmpty(mBook.IsCePing) && mBook.IsCePing.Equals("0"))
                    {
                        return RESULTTYPE.NOTWORKHOME;
                    }
                    if (!string.IsNullOrEmpty(mBook.IsLock) && mBook.IsLock.Equals("1"))
                    {
                        return RESULTTYPE.NOTFINISH;
                    }
                    return RESULTTYPE.UNLOCK;
                // Every other kind falls through to the default and is always unlocked, with no
                // time or order check.
                case KINDTYPE.PUBILCCLASS:
                case KINDTYPE.EXPERIENCELESSON:
                case KINDTYPE.WORDFORWORD:
                case KINDTYPE.FAMOUSTEACHERS:

                case KINDTYPE.SMARLLCLASS:
                case KINDTYPE.FREEZONE:
                case KINDTYPE.SUMMER:


                default:
                    return RESULTTYPE.UNLOCK;
            }
        }
    }
}
