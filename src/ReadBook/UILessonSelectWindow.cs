/*
 * Lists the courses found in the main banner data for the GGID passed in through mParam, lets the
 * user tick any of them, and hands the chosen course ids to the caller's callback as one
 * comma-joined string. InitUI must run before OnShow, since OnShow and the list callbacks use the
 * list view and buttons it looks up. Each visible row is a SelectItem bound back to this window,
 * and its toggle adds or removes that course's id in the window's shared selection list through
 * SetCourseId. Pressing the pay button reads that list, and the window stays open afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using System;
using System.Globalization;
using SuperScrollView;
using System.Collections.Generic;
using MessageData;

namespace ReadBook
{
    public class UILessonSelectWindow : WWindow
    {
        private Button ExitBtn;
        private UIButtonExtension mButtonExtension;
        private LoopListView2 mLoopList;
        /// <summary>
        /// Public because SelectItem.SetContent copies it from the window; rows bound while it is
        /// null ignore their toggle.
        /// </summary>
        public  LessonSelectParam mLessonSelectParam;
        /// <summary>
        /// Selected course ids in the order they were ticked; Add does not check for duplicates,
        /// and Remove drops only the first match.
        /// </summary>
        private List<string> mCourseList = new List<string>();
        private ReqMainBannerJsonTypes.CourseAdvertisingDetails mCadData;

        protected override void InitUI()
        {
            base.InitUI();
            mLoopList = transform.Find("parent/ScrollView").GetComponent<LoopListView2>();
            // Marking the list uninitialised makes the first UpdateLoopView call InitListView
            // rather than refresh a list that was never built.
            mLoopList.mListViewInited = false;
            if (mCourseList == null)
            {
                mCourseList = new List<string>();
            }
            mCourseList.Clear();

            ExitBtn = transform.Find("parent/top/btn_Back").GetComponent<Button>();
            ExitBtn.onClick.AddListener(OnClickBack);

            mButtonExtension = transform.Find("parent/SumbButtonEx").GetComponent<UIButtonExtension>();
            mButtonExtension.onClick.AddListener(OnPay);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // A missing or wrong-typed parameter returns before the selection is cleared, so the
            // ids from the last show are kept.
            mLessonSelectParam = mParam as LessonSelectParam;
            if(mLessonSelectParam==null)
            {
                return;
            }
            if (mCourseList == null)
            {
                mCourseList = new List<string>();
            }
            // Clearing on each show stops ids ticked during an earlier show from reaching OnPay.
            mCourseList.Clear();
            if (TSingleton<GameData>.Singleton.MainBannerData == null)
            {
                return;
            }
            if (TSingleton<GameData>.Singleton.MainBannerData.data == null)
            {
                return;
            }
            // The list is only rebuilt when details for this GGID exist and carry a course list;
            // otherwise the view keeps what it showed before.
            mCadData = TSingleton<GameData>.Singleton.MainBannerData.data.GetCourseAdvertisingDetails(mLessonSelectParam.GGID);
            if (mCadData != null && mCadData.CourseList != null)
            {
                UpdateLoopView();
            }
        }

        void UpdateLoopView()
        {
            // The first call builds the list, later calls with the same count only redraw the
            // visible rows, and a changed count resizes the list.
            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mCadData.CourseList.Count, OnGetItemByIndex);
            }
            else
            {
                if (mLoopList.ItemTotalCount == mCadData.CourseList.Count)
                {
                    mLoopList.RefreshAllShownItem();
                }
                else
                {
                    mLoopList.SetListItemCount(mCadData.CourseList.Count, true);
                }
            }
        }

        /// <summary>
        /// 创建Item
        /// </summary>
        /// <param name="loopList"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // An index outside the course list or a null entry returns null, so no row is built
            // for it.
            if (index < 0 || index >= mCadData.CourseList.Count)
            {
                return null;
            }
            ReqMainBannerJsonTypes.CourseList data = mCadData.CourseList[index];
            if (data == null)
            {
                return null;
            }

            LoopListViewItem2 item = loopList.NewListViewItem("BookItem");
            // The pooled row's GameObject is wrapped in a SelectItem and bound to this window and
            // its course entry.
            SelectItem bookItem = WObject.Create<SelectItem>(item.gameObject);
            bookItem.SetContent(data, this, index);
            return item;
        }

        public void SetCourseId(string courseid,bool isAdd)
        {
            if (mCourseList != null)
            {
                if (isAdd)
                {
                    // Called by SelectItem's toggle listener: true appends the id and false
                    // removes it.
                    mCourseList.Add(courseid);
                }
                else
                {
                    mCourseList.Remove(courseid);
                }
            }
        }

        private void OnClickBack()
        {
            ToBack();
        }

        void OnPay()
        {
            if (mCourseList == null)
            {
                return;
            }
            // Both the empty-selection case and the missing-parameter case show the same toast and
            // return without calling back.
            if (mCourseList.Count == 0)
            {
                Toast.Show("请选择课程");
                return;
            }
            if (mLessonSelectParam == null)
            {
                Toast.Show("请选择课程");
                return;
            }
            string coursestr = "";
            // The first id is taken as it is and each later id is linked after a comma, so there
            // is no leading separator; ids "3" then "7" give "3,7".
            foreach(string courseid in mCourseList)
            {
                coursestr = coursestr.Length == 0 ? courseid : StringUtils.LinkText(coursestr, ",", courseid);
            }
            LogUtils.Log(" 已经选择的课程  "+ coursestr);
            // No callback means nothing further happens, and the window is not closed here either
            // way.
            mLessonSelectParam.CallBack?.Invoke(coursestr);
        }

        public override void ToBack()
        {
            base.ToBack();
        }

    }

    /// <summary>
    /// One row of the course list: a toggle whose label shows the course name and price, and which
    /// reports its course id to the owning window.
    /// </summary>
    public class SelectItem : WObject
    {
        private Toggle mToggle;
        private Text text_Text;
        private LessonSelectParam mlessonSelectParam;
        private ReqMainBannerJsonTypes.CourseList mcourseList;
        private UILessonSelectWindow mLessonSelect;
        private int mIndex;
       

        protected override void InitUI()
        {
            base.InitUI();
            mToggle = transform.Find("ButtonEx").GetComponent<Toggle>();
            text_Text = transform.Find("ButtonEx/Text").GetComponent<Text>();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mToggle.onValueChanged.AddListener((bool isselect) =>
            {
                // Until SetContent has bound all three references, a toggle change does nothing.
                if (mcourseList != null &&
                    mlessonSelectParam != null &&
                    mLessonSelect != null)
                {
                    if (isselect)
                    {
                        text_Text.color = Utils.GetColorForHtmlString("FB6F45");
                    }else
                    {
                        text_Text.color = Utils.GetColorForHtmlString("666666");
                    }
                    // The numeric course Id is sent as a string, so it matches how the window's
                    // list stores and removes ids.
                    mLessonSelect.SetCourseId(mcourseList.Id.ToString(), isselect);
                }

            });
        }
        
        public void SetContent(ReqMainBannerJsonTypes.CourseList courseList, UILessonSelectWindow lessonSelect, int index)
        {
            // Resetting the toggle before the fields change means that, for a recycled row left
            // on, the change listener still sees the previous course and removes that course's id
            // from the window's selection.
            mToggle.isOn = false;
            mlessonSelectParam = lessonSelect.mLessonSelectParam;
            mLessonSelect = lessonSelect;
            mcourseList = courseList;
            mIndex = index;
            if (mcourseList == null ||
                mlessonSelectParam == null||
                mLessonSelect==null)
            {
                return;
            }
            text_Text.color = Utils.GetColorForHtmlString("666666");
            float price;
            // A price that fails to parse leaves price at 0; "12.50" parses to 12.5 and "G" writes
            // it as "12.5".
            float.TryParse(mcourseList.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out price);
            string convertPrice = price.ToString("G");
            // Label is the course name, a spaced currency sign, then the formatted price.
            text_Text.text = StringUtils.LinkText(mcourseList.CourseName,"       ￥", convertPrice);
        }
    }
}
