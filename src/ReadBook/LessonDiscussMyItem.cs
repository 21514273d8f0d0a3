/*
 * Fills one card in the user's own course list and sends taps to the next step for that course.
 * InitUI looks up the widgets and hides the three teacher avatar slots, and AddEvent routes both
 * the button and the background to OnClickEventGO. SetContent stores the course and calls
 * UpdateMyUI, which writes the start date, avatars, cover, progress slider, button caption and
 * lesson counter. On a tap, a course with unpicked optional books opens the book picker and a
 * course not yet begun shows a notice. Otherwise the course's books are requested after a login
 * check and shown either as one book's detail or as a book list.
 */
using System;
using SolreLor;
using MessageData;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ReadBook
{
    public class LessonDiscussMyItem : WObject
    {
        private UIButtonExtension uibuttonextension_bg;
        private RawImage rawimage_RawImage;//背景
        private Text text_CouresName;
        private Text text_BeginTime;
        private Slider slider_Slider;
        private Text text_TotalCourse;
        private UIButtonExtension uibuttonextension_ButtonEx;
        private Text text_Text;
        /// <summary>
        /// Null until SetContent runs, and null again if SetContent is given null; OnClickEventGO
        /// checks for that.
        /// </summary>
        private CourseData mMyCourseData;

        private CircleImage mHeadTeacher;
        private CircleImage mHeadTeacherTwo;
        private CircleImage mHeadTeacherThree;
        /// <summary>
        /// Avatar slots in display order; teacher i goes into slot i.
        /// </summary>
        private List<CircleImage> mCirCleImage;

        protected override void InitUI()
        {
            base.InitUI();
            mCirCleImage = new List<CircleImage>();
            uibuttonextension_bg = transform.Find("bg").GetComponent<UIButtonExtension>();
            rawimage_RawImage = transform.Find("RawImage").GetComponent<RawImage>();
            text_CouresName = transform.Find("CouresName").GetComponent<Text>();
            text_BeginTime = transform.Find("BeginTime").GetComponent<Text>();
            slider_Slider = transform.Find("Slider").GetComponent<Slider>();
            text_TotalCourse = transform.Find("TotalCourse").GetComponent<Text>();
            uibuttonextension_ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            text_Text = transform.Find("ButtonEx/Text").GetComponent<Text>();
            // These slot paths differ from the catalogue card's (HeadTeacher rather than
            // HeadImage), so the prefab must use these names.
            mHeadTeacher = transform.Find("HeadTeacher").GetComponent<CircleImage>();
            mHeadTeacherTwo = transform.Find("HeadTeacherTwo").GetComponent<CircleImage>();
            mHeadTeacherThree = transform.Find("HeadTeacherThree").GetComponent<CircleImage>();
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
            // Both the button and the background lead to the same handler. The ID is read from
            // mMyCourseData when the click happens, not when the listener is added, so a later
            // SetContent changes what a click opens.
            uibuttonextension_ButtonEx.onClick.AddListener(() =>
            {
                OnClickEventGO(mMyCourseData.ID);
            });
            uibuttonextension_bg.onClick.AddListener(() =>
            {
                OnClickEventGO(mMyCourseData.ID);
            });
        }


        void OnSliderValueChanged(float arg)
        {
        }

        public void SetContent(CourseData myCourseData)
        {
            // The field is assigned before the null test, so a null argument clears the binding
            // instead of keeping the previous course.
            mMyCourseData = myCourseData;
            if (mMyCourseData == null)
            {
                LogUtils.Log("mMyCourseData is null");
                return;
            }

            UpdateMyUI();
        }

        private void UpdateMyUI()
        {
            string COUREID = mMyCourseData.ID;
            string KIND = mMyCourseData.Kind;
            string COUSREGUANG = mMyCourseData.KeChengName;
            string URL = mMyCourseData.WebUrl;
            string begintime = mMyCourseData.BeginTime;
            DateTime begin;
            // A failed or empty parse leaves begin at DateTime.MinValue, so the label then shows
            // that earliest date instead of a real one.
            DateTime.TryParse(begintime, out begin);
            string SPLITtime = begin.ToString("yyyy-MM-dd");
            text_BeginTime.text = StringUtils.LinkText("开课时间:", SPLITtime);
            // All avatar slots are switched off first, then one is switched on per teacher.
            for (int i = 0; i < mCirCleImage.Count; i++)
            {
                mCirCleImage[i]?.gameObject.SetActive(false);
            }
            // A null teacher list is tolerated here and leaves all slots hidden. At most three
            // teachers are shown.
            if (mMyCourseData.Teacher != null && mMyCourseData.Teacher.Count > 0)
            {
                for (int i = 0; i < mMyCourseData.Teacher.Count && i < mCirCleImage.Count; i++)
                {
                    mCirCleImage[i]?.gameObject.SetActive(true);
                    Utils.GetRealPictures(Utils.GetImageURL(mMyCourseData.Teacher[i].TeacherImg), mCirCleImage[i]);
                }
            }

            if (rawimage_RawImage != null)
            {
                var boundCourse = mMyCourseData;
                // The captured course lets the callback drop a cover that arrives after the card
                // has been rebound to another course.
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(mMyCourseData.FengMianImg),
                    (str, texture) => { if (boundCourse != mMyCourseData) return; rawimage_RawImage.texture = texture; }, null,
                    reult => { LogUtils.Log("reult =  " + reult); });
            }

            // The baseline progress is studied lessons over planned lessons: "3" of "12" sets the
            // slider to 0.25, and values past the total clamp to 1. A zero or unparsable total
            // skips the update and leaves the slider at whatever it showed before. An unparsable
            // studied count reads as 0.
            if (!string.IsNullOrEmpty(mMyCourseData.StudyedCoursePlanNum) && !string.IsNullOrEmpty(mMyCourseData.CoursePlanNum))
            {
                int smallermum;
                int.TryParse(mMyCourseData.StudyedCoursePlanNum, out smallermum);
                int biggernum;
                int.TryParse(mMyCourseData.CoursePlanNum, out biggernum);
                if (biggernum != 0)
                {
                    float fdushu = ((float)smallermum) / biggernum;
                    slider_Slider.value = Mathf.Clamp(fdushu, 0f, 1f);
                }
            }

            // An optional-book course whose picked count differs from the required count counts as
            // unfilled. The caption switches to the book-picking prompt, and progress is measured
            // against ZiXuanCoursePlanNum instead, overriding the value set above. Only an
            // IsZiXuanCourse of exactly "1" takes this path.
            if (mMyCourseData.IsZiXuanCourse.Equals("1") && mMyCourseData.HaveZiXuanBookCount != mMyCourseData.ZiXuanBookCount)
            {
                //自选课未选满
                text_Text.text = "开始选书";
                if (!string.IsNullOrEmpty(mMyCourseData.StudyedCoursePlanNum) && !string.IsNullOrEmpty(mMyCourseData.ZiXuanCoursePlanNum))
                {
                    int smallermum;
                    int.TryParse(mMyCourseData.StudyedCoursePlanNum, out smallermum);
                    int biggernum;
                    int.TryParse(mMyCourseData.ZiXuanCoursePlanNum, out biggernum);
                    if (biggernum != 0)
                    {
                        float fdushu = ((float)smallermum) / biggernum;
                        slider_Slider.value = Mathf.Clamp(fdushu, 0f, 1f);
                    }
                }

                // An empty studied count is written back into the bound CourseData as "0", so the
                // counter reads "0/8课时" for an 8-lesson plan. This changes the shared data object
                // as well as the label.
                if (string.IsNullOrEmpty(mMyCourseData.StudyedCoursePlanNum))
                {
                    mMyCourseData.StudyedCoursePlanNum = "0";
                }

                text_TotalCourse.text = StringUtils.LinkText(mMyCourseData.StudyedCoursePlanNum, "/",
                    mMyCourseData.ZiXuanCoursePlanNum, "课时");
            }
            else
            {
                //非自选课或自选课 已选满书
                if (!string.IsNullOrEmpty(mMyCourseData.StudyedCoursePlanNum) && !string.IsNullOrEmpty(mMyCourseData.CoursePlanNum))
                {
                    // For ordinary or filled courses, progress uses CoursePlanNum and the counter
                    // prints the studied count as it stands, with no default when it is empty.
                    int smallermum;
                    int.TryParse(mMyCourseData.StudyedCoursePlanNum, out smallermum);
                    int biggernum;
                    int.TryParse(mMyCourseData.CoursePlanNum, out biggernum);
                    if (biggernum != 0)
                    {
                        float fdushu = ((float)smallermum) / biggernum;
                        slider_Slider.value = Mathf.Clamp(fdushu, 0f, 1f);
                    }
                }

                text_Text.text = "开始学习";
                text_TotalCourse.text = StringUtils.LinkText(mMyCourseData.StudyedCoursePlanNum, "/", mMyCourseData.CoursePlanNum,
                    "课时");
            }

            text_CouresName.text = COUSREGUANG;
        }

        private void OnClickEventGO(string courseid)
        {
            // This returns without action when no course is bound.
            if (mMyCourseData == null)
            {
                LogUtils.Log("mMyCourseData OnClickEventGO");
                return;
            }

            // This is the same unfilled test as in UpdateMyUI, so the caption and the tap agree.
            // The required count is parsed up front (0 if unparsable), and the picker opens only
            // once ReqGetAllBookMsg calls back. The return keeps the start and expiry checks from
            // running.
            if (mMyCourseData.IsZiXuanCourse.Equals("1") && mMyCourseData.HaveZiXuanBookCount != mMyCourseData.ZiXuanBookCount)
            {
                int count;
                int.TryParse(mMyCourseData.ZiXuanBookCount, out count);
                CommonReqUtil.ReqGetAllBookMsg(() =>
                {
                    TSingleton<UIManager>.Singleton.ShowWindow<UIOptionalBookWindow>(UIWindowType.UI_OPTIONAL_BOOK_WINDOW,new OptionalBookParam()
                    {
                        CourseId = mMyCourseData.ID,
                        BookNum = count
                    });
                }) ;
                return;
            }

            //还没开始
            if (!string.IsNullOrEmpty(mMyCourseData.IsBegin) && mMyCourseData.IsBegin.Equals("0"))
            {
                // Only an IsBegin of exactly "0" counts as not started; an empty or any other
                // value goes on to the study path. The notice embeds Utils.TimeLateRoot of the
                // begin time, and the dialog's callback does nothing.
                var msg = "课程将于" + Utils.TimeLateRoot(mMyCourseData.BeginTime) + "\n开课，记得准时来上课哦！";
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) => { }, "上课提示", msg, "确定");
            }
            else
            {
                // showNext runs after ReqMyBookInCourseMsg completes. It reads the book list that
                // request leaves in GameData.MyBooksInCourse and stops silently when that list or
                // its data is absent.
                System.Action showNext = () =>
                {
                    if (TSingleton<GameData>.Singleton.MyBooksInCourse == null || TSingleton<GameData>.Singleton.MyBooksInCourse.data == null)
                    {
                        return;
                    }

                    #region change

                    //暂停了不能学习
                    if (mMyCourseData != null)
                    {
                        LogUtils.Log("mMyCourseData.ExpireTime = " + mMyCourseData.IsPause + "  " + mMyCourseData.ExpireTime + mMyCourseData.KeChengName);
                        DateTime currentTime = DateTime.Now;
                        //课程 已过期不能学习
                        if (string.IsNullOrEmpty(mMyCourseData.ExpireTime) || string.IsNullOrEmpty(mMyCourseData.IsPause))
                        {
                            // Missing expiry or pause data is only logged, and the course then
                            // goes through without the expiry test.
                            LogUtils.Log("当前数据有问题 IsPause ExpireTime ");
                        }
                        else
                        {
                            DateTime expiredate;
                            // An unparsable ExpireTime leaves expiredate at DateTime.MinValue,
                            // which gives a negative span and reports the course as expired. Any
                            // IsPause other than "0" blocks too, even with time left.
                            DateTime.TryParse(mMyCourseData.ExpireTime, out expiredate);
                            TimeSpan timeSpan;
                            timeSpan = expiredate - currentTime;
                            LogUtils.Log("这个课距离到期时间还有" + timeSpan.TotalSeconds + "秒");

                            if (!mMyCourseData.IsPause.Equals("0") || timeSpan.TotalSeconds <= 0)
                            {
                                Toast.Show("课程已到期，请联系老师重新购买");
                                return;
                            }
                        }
                    }

                    #endregion

                    // Exactly one book skips the list: its info is fetched with ReqBookInfoMsg,
                    // and the detail window opens in the callback. Zero or several books open the
                    // book list window. A null list also goes there, and that window closes at
                    // once when Books is null.
                    List<MessageData.ReqMyBookInCourseJsonTypes.Book> books = TSingleton<GameData>.Singleton.MyBooksInCourse.data.MyKeChengBook;
                    //当课程绘本数目为1时 直接进
                    if (books != null && books.Count == 1)
                    {
                        string boodid = books[0].ID;
                        string begintime = books[0].BeginTime;
                        System.Action callBack = () =>
                        {
                            LessonDetailParam data = new LessonDetailParam();
                            data.CourseID = mMyCourseData.ID;
                            data.CourseBookID = books[0].ID.ToString();
                            // The reading plan, audio and per-book info are copied from
                            // GameData.BookInfo only when that request left data there. Otherwise
                            // those fields stay unset.
                            if (TSingleton<GameData>.Singleton.BookInfo != null && TSingleton<GameData>.Singleton.BookInfo.data != null)
                            {
                                data.BookReadJiHua = TSingleton<GameData>.Singleton.BookInfo.data.BookReadJiHua;
                                data.BookYinPin = TSingleton<GameData>.Singleton.BookInfo.data.BookYinPin;
                                data.MyKeChengBookInfo = TSingleton<GameData>.Singleton.BookInfo.data.MyKeChengBookInfo;
                            }

                            data.Book = books[0];
                            data.CourseData = mMyCourseData;
                            TSingleton<UIManager>.Singleton.ShowWindow<UILessonDetailWindow>(UIWindowType.UI_LESSON_DETAIL_WINDOW,
                                data);

                        };
                        CommonReqUtil.ReqBookInfoMsg(mMyCourseData.ID, boodid, begintime, callBack);
                    }
                    else
                    {
                        TSingleton<UIManager>.Singleton.ShowWindow<UILessonBooksWindow>(UIWindowType.UI_LESSON_BOOKS_WINDOW, new LessonBooksParam()
                        {
                            Books = TSingleton<GameData>.Singleton.MyBooksInCourse.data.MyKeChengBook,
                            CourseData = mMyCourseData,
                        });
                    }
                };

                // Books are requested only inside Utils.IsHaveLogin's callback, using the course
                // ID passed from the click and the course's IsZiXuanCourse value.
                Utils.IsHaveLogin(() =>
                {
                    CommonReqUtil.ReqMyBookInCourseMsg(courseid, mMyCourseData.IsZiXuanCourse, showNext);
                    return;
                }, false);
            }
        }
    }
}
