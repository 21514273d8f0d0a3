/*
 * Shows the books of one course in a recycling scroll list and keeps their lock flags current.
 * AfterShow takes a LessonBooksParam, copies its book list and course into
 * HotFixGlobal.LessonBooksParams, and builds or refreshes the list. Each row requested by the list
 * gets a UILessonBooksMyItem bound to its book, the course, this window and its index.
 * KEY_UPDATE_BOOKS refreshes the rows, and KEY_UPDATE_BOOKS_ITEM first unlocks the book that
 * follows a given ID. The book list is held by reference, so flag changes made here are also seen
 * through the global and the param.
 */
using SolreLor;
using MessageData;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// Used to open this window and the study-plan window; this window reads only Books and
    /// CourseData.
    /// </summary>
    public class LessonBooksParam
    {
        public string ID;

        public string Kind;

        public string ISGOBuy;

        public Dictionary<string, int> BookDic;

        public CourseData CourseData;

        public List<ReqMyBookInCourseJsonTypes.Book> Books;
    }

    public class UILessonBooksWindow : WWindow
    {
        private Button ExitBtn;
        private Text mCouresName;
        LoopListView2 mLoopList;
        private CourseData mCourseData;

        private List<ReqMyBookInCourseJsonTypes.Book> mBooks;

        protected override void InitUI()
        {
            base.InitUI();
            mLoopList = transform.Find("parent/ScrollView").GetComponent<LoopListView2>();
            // Cleared so that the first UpdateLoopView takes the InitListView path.
            mLoopList.mListViewInited = false;
            mCouresName = transform.Find("parent/top/CoureName").GetComponent<Text>();
            ExitBtn = transform.Find("parent/top/btn_Back").GetComponent<Button>();
            ExitBtn.onClick.AddListener(OnClickBack);
        }


        void OnClickStudyPlan()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UILessonStudyPlanWinodw>(UIWindowType.UI_LESSON_STUDY_PLAN_WINDOW, new LessonBooksParam()
            {
                ID = mCourseData.ID,
                Kind = mCourseData.Kind,
                ISGOBuy = "",
                BookDic = new Dictionary<string, int>()
            });
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            LessonBooksParam data = mParam as LessonBooksParam;
            if (data == null)
            {
                LogUtils.LogError("LessonBooksParam is null");
                return;
            }

            mBooks = data.Books;
            // The global is written before the null check, so a null book list is stored there too
            // before the window closes.
            HotFixGlobal.LessonBooksParams.Books = mBooks;
            mCourseData = data.CourseData;
            HotFixGlobal.LessonBooksParams.CourseData = mCourseData;
            if (mBooks == null)
            {
                ToBack();
                return;
            }

            mCouresName.text = mCourseData.KeChengName;
            UpdateLoopView();
        }

        private void UpdateLoopView()
        {
            if (mBooks == null)
                return;
            // The first call builds the list. Later calls refresh the shown rows in place when the
            // count is unchanged, or resize the list when it differs.
            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mBooks.Count, OnGetItemByIndex);
                return;
            }

            if (mLoopList.ItemTotalCount == mBooks.Count)
            {
                mLoopList.RefreshAllShownItem();
                return;
            }

            mLoopList.SetListItemCount(mBooks.Count);
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // An out-of-range index or a null book entry returns null, and no row is built for it.
            if (index < 0 || index >= mBooks.Count)
            {
                return null;
            }

            ReqMyBookInCourseJsonTypes.Book data = mBooks[index];
            if (data == null)
                return null;
            LoopListViewItem2 item = loopList.NewListViewItem("BookItem");
            // Every request calls WObject.Create on the row's GameObject and binds it to this
            // window, the book, the course and the index.
            WObject.Create<UILessonBooksMyItem>(item.gameObject).SetContent(this, data, mCourseData, index);

            return item;
        }

        void OnClickBack()
        {
            ToBack();
        }

        public override void OnRevMsg(string key, object msg)
        {
            base.OnRevMsg(key, msg);
            if (key == UIWindowType.KEY_UPDATE_BOOKS)
            {
                UpdateLoopView();
            }
            else if (key == UIWindowType.KEY_UPDATE_BOOKS_ITEM)
            {
                // msg should be a book ID string; anything else becomes null, which
                // SetBookDataByID ignores.
                SetBookDataByID(msg as string);
                UpdateLoopView();
            }

           
        }

        public void SetBookDataByID(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;
            if (mBooks == null)
                return;

            for (int i = 0; i < mBooks.Count; i++)
            {
                // Every matching book, not just the first, unlocks its successor. A match on the
                // last book asks for index Count, which SetNextBookDataByIndex rejects.
                if (mBooks[i].ID.Equals(id))
                {
                    SetNextBookDataByIndex(i + 1);
                    LogUtils.Log("mBooks[i] " + mBooks[i].IsLock + "  mBooks[i]  " + mBooks[i].IsCePing);
                }
            }
        }

        public void SetNextBookDataByIndex(int index)
        {
            if (mBooks == null)
                return;
            if (index < 0 || index > mBooks.Count - 1)
            {
                return;
            }

            for (int i = 0; i < mBooks.Count; i++)
            {
                // This amounts to updating mBooks[index]: that book is marked unlocked ("0") and
                // its IsCePing is set to "1".
                if (i == index)
                {
                    var data = mBooks[i];
                    if (data != null)
                    {
                        data.IsLock = "0";
                        data.IsCePing = "1";
                        LogUtils.Log("SetNextBookDataByIndex mBooks[i] " + mBooks[i].IsLock + "  mBooks[i]  " +
                                     mBooks[i].IsCePing);
                    }
                }
            }
        }

        public int GetCurrentUnlockIndex()
        {
            if (mBooks == null)
                return 0;

            for (int i = 0; i < mBooks.Count; i++)
            {
                var data = mBooks[i];
                // Returns the first book whose IsLock is set and not "0", so flags "0","0","1","1"
                // give 2. With no such book, or with an empty or null list, it returns 0, the same
                // result as when the first book is locked.
                if (data != null && !string.IsNullOrEmpty(data.IsLock) && !data.IsLock.Equals("0"))
                {
                    return i;
                }
            }

            return 0;
        }
    }
}
