/*
 * Shows a book's reading plan: the title, cover, study material text and a fixed tip, plus one row
 * per plan entry. AfterShow takes a PlanParam, copies the book, ID and progress from it, and calls
 * InitCanvas to fill the screen. The share button passes the same values on to the sign-book
 * window.
 */
using SolreLor;
using MessageData;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// Argument the caller passes when showing the window; Book and BookReadJiHua must both be set
    /// for anything to be drawn.
    /// </summary>
    public class PlanParam
    {
        public string bookID;
        public ReqMyBookInCourseJsonTypes.Book Book;
        public string Gradge;
        public List<BookReadJiHua> BookReadJiHua;
        public float progress;
    }
    public class UIReadPlanWindow : WWindow
    {
        private Button btnBack;
        private Text textName;
        private Text textTime;
        private Text mBookNmae;
        private RawImage imBook;
        private GameObject objItem1;
        private GameObject objItem2;
        private Transform Content;

        private PlanParam mPlan;
        private Button mShareBtn;
        private ReqMyBookInCourseJsonTypes.Book mBook;
        private string mCurCourseBookID;
        private float mParameter;
        private Text mTextTimeLope;

        protected override void InitUI()
        {
            base.InitUI();
            Transform bg = transform.Find("bg");

            btnBack = bg.Find("top/btn_back").GetComponent<Button>();
            btnBack.onClick.AddListener(OnClickBack);
            textName = bg.Find("middle/textbookname").GetComponent<Text>();
            textTime = bg.Find("middle/texttime_bg/texttime").GetComponent<Text>();
            imBook = bg.Find("middle/imgbook").GetComponent<RawImage>();
            mBookNmae = bg.Find("top/BookNmae").GetComponent<Text>();
            objItem1 = bg.Find("bottom/ItemReadPlan1").gameObject;
            objItem2 = bg.Find("bottom/ItemReadPlan2").gameObject;
            Content = bg.Find("bottom/Scroll View/Viewport/Content");
            mShareBtn = bg.Find("middle/ShareBtn").GetComponent<Button>();
            mTextTimeLope = bg.Find("middle/texttime (1)").GetComponent<Text>();

        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mPlan = this.mParam as PlanParam;
            // Without a parameter the fields stay unset and the screen is not filled.
            if (mPlan == null)
            {
                LogUtils.LogError("BookReadJiHua is null");
                return;
            }
            mBook = mPlan.Book;
            mCurCourseBookID = mPlan.bookID;
            mParameter = mPlan.progress;
            InitCanvas();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mShareBtn.onClick.AddListener(OnShareBtnEvent);
        }

        void OnClickBack()
        {
            ToBack();
        }

        /// <summary>
        /// Hands the book, grade, ID and progress from this window's parameter on to the sign-book
        /// window.
        /// </summary>
        void OnShareBtnEvent()
        {
            LogUtils.Log("BookGrade:" + mBook.BookGrade);
            TSingleton<UIManager>.Singleton.ShowWindow<UISignBookContentWindow>(UIWindowType.UI_SIGN_BOOK_CONTENT_WINDOW, new SignBookContentParam() { content = mBook.BookName, Gradge = mPlan.Gradge, bookID = mCurCourseBookID , progress = mParameter , Book = mBook});
        }

        public void InitCanvas()
        {
            // Both checks return before any widget changes, so a missing book or plan leaves the
            // previous content on screen.
            if (mPlan.Book == null)
                return;
            if (mPlan.BookReadJiHua == null)
                return;

            mBookNmae.text = mPlan.Book.BookName;
            textName.text = mPlan.Book.BookName;
            mTextTimeLope.text = mPlan.Book.XueXiZiLiao;

            string str = StringUtils.LinkText("           ", "小贴士：有计划的读书,效果会更好.此阅读计划供参考,小朋友也可以自行规划阅读安排哦");
            if (str.Contains(" "))
            {
                // Ordinary spaces become U+00A0 non-breaking spaces, so Unity's Text does not wrap
                // the line at them and the leading padding stays intact.
                textTime.text = str.Replace(" ", "\u00A0");
            }
            LogUtils.LogWarning("textTime.text.Length:" + textTime.text.Length);

            // Longer text drops its first 11 characters, keeps the next 49 and adds an ellipsis,
            // so a 70-character text becomes 50 characters.
            if (textTime.text.Length > 66)
            {
                string str2 = textTime.text.Substring(11, 49);
                str2 = str2 + "…";
                textTime.text = str2;
            }

            LogUtils.Log("plan.FengMianImg " + mPlan.Book.FengMianImg);

            ResManager.Instance.ShowImg(imBook, Utils.GetImageURL(mPlan.Book.FengMianImg));
            // Object.Destroy takes effect at the end of the frame, so childCount stays the same
            // during this loop and every old row is removed.
            for (int i = 0; i < Content.childCount; i++)
                UnityEngine.Object.Destroy(Content.GetChild(i).gameObject);

            LogUtils.Log("mPlan.BookReadJiHua .Count=" + mPlan.BookReadJiHua.Count) ;
            for (int i = 0; i < mPlan.BookReadJiHua.Count; i++)
            {
                GameObject item;
                // Only the final entry uses the second row template; every earlier entry uses the
                // first.
                if (i == mPlan.BookReadJiHua.Count - 1)
                    item = TSingleton<RPrefab>.Singleton.Instantiate(objItem2, Content, "");
                else
                    item = TSingleton<RPrefab>.Singleton.Instantiate(objItem1, Content, "");

                item.SetActive(true);
                item.transform.Find("text1").GetComponent<Text>().text = (i + 1) + "";
                item.transform.Find("text2").GetComponent<Text>().text = mPlan.BookReadJiHua[i].Name; 
                // Joins the two bounds with a hyphen; 12 and 20 display as "12-20".
                item.transform.Find("text3").GetComponent<Text>().text = mPlan.BookReadJiHua[i].YeMaBegin + "-" + mPlan.BookReadJiHua[i].YeMaEnd;
            }
        }
    }
}
