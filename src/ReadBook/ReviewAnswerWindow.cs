/*
 * Runs a timed multiple-choice review quiz. AfterShow takes a ReviewAnwerParam, resets the per-tag
 * totals and shows the first question through SetTi, while Update counts the time limit down once
 * per second. Picking an option highlights its button and records its index. The Next button,
 * shown only after a pick, scores that option against the question's Tag, advances the progress
 * bar and loads the next question. When the last question is scored or the timer reaches zero,
 * InitReviewHistogran stops the timer, closes this window and opens the histogram window with the
 * four tag totals.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using System.Collections.Generic;
using MessageData;

namespace ReadBook
{
    //窗口参数
    public class ReviewAnwerParam
    {
        /// <summary>
        /// Questions in display order; each one's Option list fills the answer buttons, and its Tag
        /// and Score decide which total a right answer adds to.
        /// </summary>
        public List<ReqEvaluationJsonTypes.QuestionList> TiList;
        /// <summary>
        /// Time limit in seconds; Update lowers it by one each second and ends the quiz when it
        /// reaches zero.
        /// </summary>
        public int time;
        public string BookName;
        public string bookplanID;
        public string courseBookID;
    }
    /// <summary>
    /// 复习中答题界面
    /// </summary>
    public class UIReviewAnswerWindow : WWindow, IUpdateInterface
    {
        private Button mBtn_Back;
        private Image mImage_jindu;
        private Text mText_jindu;
        private Text mText_time;
        private Text mText_tiwenzhang;
        private Text mText_timu;
        private Button mButtonA;
        private Button mButtonB;
        private Button mButtonC;
        private Button mButtonD;
        private Button mButton_Next;

        /// <summary>
        /// Seconds gathered from frame times; Update subtracts one for each second it ticks off, so
        /// leftover fractions carry into the next tick.
        /// </summary>
        float mDeltime;
        public int mTime;
        /// <summary>
        /// Turns the countdown in Update on and off; AfterShow sets it and InitReviewHistogran
        /// clears it, so the finish step runs once.
        /// </summary>
        bool mIsTime = false;

        public string mBookName;
        public string mBookplanID; //题目ID 
        public string mCourseBookID;
        /// <summary>
        /// Question count kept as a float so the progress ratio in OnNextClick uses floating-point
        /// division instead of integer division.
        /// </summary>
        float mAnswerIndex;         //答题进度
        int mCurrentAnswerIndex;//用来计数当前第几题
        /// <summary>
        /// These four totals add up each right question's Score, not a count of questions, grouped
        /// by the question's Tag from 1 to 4.
        /// </summary>
        int mOK1Index = 0;  //1类题的正确题数
        int mOK2Index = 0;  //2类题的正确题数
        int mOK3Index = 0;  //3类题的正确题数
        int mOK4Index = 0;  //4类题的正确题数
        string mCurrOkAnswer;    //当前题目的正确答案
        /// <summary>
        /// Option index 0 to 3, set from the clicked button's name in OnAnswerClick and used by
        /// OnNextClick to pick from mOplist.
        /// </summary>
        int mCurrSelectAnswer;   //当前玩家选择答案

        public List<ReqEvaluationJsonTypes.QuestionList> mTiList;
        /// <summary>
        /// Options of the question now on screen, set by SetTi.
        /// </summary>
        List<ReqEvaluationJsonTypes.Option> mOplist;
        protected override void InitUI()
        {
            base.InitUI();
            mCurrentAnswerIndex = 0;
            mBtn_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            mBtn_Back.onClick.AddListener(OnBackClick);

            mImage_jindu = transform.Find("Review_Topic/toptag/imjindubg/imjindu").GetComponent<Image>();
            mText_jindu = transform.Find("Review_Topic/toptag/imjindubg/textjindu").GetComponent<Text>();

            mText_time = transform.Find("Review_Topic/toptag/imtime/texttime").GetComponent<Text>();
            mText_tiwenzhang = transform.Find("Review_Topic/TopicBack/Text").GetComponent<Text>();
            mText_timu = transform.Find("Review_Answer/TopicBack/Title/Text").GetComponent<Text>();

            mButtonA = transform.Find("Review_Answer/TopicBack/ButtonA").GetComponent<Button>();
            // Each listener passes its own button field, so OnAnswerClick can tell the options
            // apart by name.
            mButtonA.onClick.AddListener(delegate { OnAnswerClick(mButtonA); });
            mButtonB = transform.Find("Review_Answer/TopicBack/ButtonB").GetComponent<Button>();
            mButtonB.onClick.AddListener(delegate { OnAnswerClick(mButtonB); });
            mButtonC = transform.Find("Review_Answer/TopicBack/ButtonC").GetComponent<Button>();
            mButtonC.onClick.AddListener(delegate { OnAnswerClick(mButtonC); });
            mButtonD = transform.Find("Review_Answer/TopicBack/ButtonD").GetComponent<Button>();
            mButtonD.onClick.AddListener(delegate { OnAnswerClick(mButtonD); });

            mButton_Next = transform.Find("Review_Answer/TopicBack/Button_Next").GetComponent<Button>();
            mButton_Next.onClick.AddListener(OnNextClick);

            // Next starts hidden and appears only after an option is picked, so a selection exists
            // before OnNextClick can be clicked.
            mButton_Next.enabled = true;
            // The same highlight color that OKFun gives a picked option.
            mButton_Next.GetComponent<Image>().color = new Color(1f, 0.5058824f, 0.101960786f);
            mButton_Next.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            mButton_Next.gameObject.SetActive(false);
        }


        protected override void AfterShow()
        {
            base.AfterShow();

            // The questions arrive as the window parameter; any other type logs an error and
            // leaves the window without a question.
            var data = mParam as ReviewAnwerParam;
            if (data == null)
            {
                LogUtils.LogError("ReviewAnwerParam is null ");
                return;
            }
            // Counters are reset on every show so totals from an earlier run do not carry into
            // this one.
            mCurrentAnswerIndex = 0;
            mOK1Index = 0;
            mOK2Index = 0;
            mOK3Index = 0;
            mOK4Index = 0;
            mText_jindu.text = "答题进度0%";
            mImage_jindu.fillAmount = 0;

            mTiList = data.TiList;
            mTime = data.time;
            mBookName = data.BookName;
            mBookplanID = data.bookplanID;
            mCourseBookID = data.courseBookID;


            // The countdown starts even when the list is empty, so such a quiz still ends through
            // the timer.
            mIsTime = true;

            // For 5 questions mAnswerIndex is 5.0, the divisor for progress.
            mAnswerIndex = mTiList == null ? 0 : mTiList.Count;
            if (mTiList == null || mTiList.Count == 0) return;

            SetTi(mCurrentAnswerIndex);
        }

        public void Update()
        {
            if (mIsTime == true)
            {
                mDeltime += Time.deltaTime;
                // mDeltime starts at zero, so the first frame ticks at once; after one is
                // subtracted it stays negative until about a second of frames has added up.
                // Example: mTime 300 becomes 299 on the first frame and shows 04:59.
                if (mDeltime >= 0)
                {
                    if (mTime > 0)
                    {
                        mTime--;
                        mDeltime--;
                        SetTime(mTime, mText_time);
                    }
                    else
                    {
                        // At zero the quiz ends with whatever has been scored so far;
                        // InitReviewHistogran clears mIsTime, so this branch runs once.
                        InitReviewHistogran();
                    }
                }
            }
        }

        private void OnAnswerClick(Button button)
        {
            // All four buttons are cleared before the chosen one is highlighted, so only one
            // option shows as selected.
            NoFun(mButtonA);
            NoFun(mButtonB);
            NoFun(mButtonC);
            NoFun(mButtonD);
            OKFun(button);

            mButton_Next.gameObject.SetActive(true);
            // The index comes from the GameObject names ButtonA to ButtonD, matching the order in
            // which SetTi writes the options; an unmatched name leaves the previous index in
            // place.
            if (button.name == "ButtonA")
            {
                mCurrSelectAnswer = 0;
            }
            else if (button.name == "ButtonB")
            {
                mCurrSelectAnswer = 1;
            }
            else if (button.name == "ButtonC")
            {
                mCurrSelectAnswer = 2;
            }
            else if (button.name == "ButtonD")
            {
                mCurrSelectAnswer = 3;
            }
        }

        private void OnNextClick()
        {
            if (mCurrentAnswerIndex >= mTiList.Count || mCurrentAnswerIndex < 0)
            {
                return;
            }

            //计算当前题目的分数
            if (mOplist[mCurrSelectAnswer].IsRight == "1")
            {
                // A right answer adds the question's Score to the total for its Tag; int.Parse
                // throws if Score is not an integer, and any Tag other than 1 to 4 adds nothing.
                if (mTiList[mCurrentAnswerIndex].Tag == "1")//如果是1类题
                {
                    mOK1Index += int.Parse(mTiList[mCurrentAnswerIndex].Score);
                }
                else if (mTiList[mCurrentAnswerIndex].Tag == "2")//2类题
                {
                    mOK2Index += int.Parse(mTiList[mCurrentAnswerIndex].Score);
                }
                else if (mTiList[mCurrentAnswerIndex].Tag == "3")//3类题
                {
                    mOK3Index += int.Parse(mTiList[mCurrentAnswerIndex].Score);
                }
                else if (mTiList[mCurrentAnswerIndex].Tag == "4")//4类题
                {
                    mOK4Index += int.Parse(mTiList[mCurrentAnswerIndex].Score);
                }
            }

            mCurrentAnswerIndex++;//每做一题增加一个进度 进度加+mAnswerIndex1
            // Example: after the 2nd of 5 questions, 2 / 5.0 * 100 gives 40, so the label reads
            // 答题进度40% and the bar fill is 0.4.
            mText_jindu.text = "答题进度" + ((mCurrentAnswerIndex / mAnswerIndex) * 100).ToString("f0") + "%";

            mImage_jindu.fillAmount = mCurrentAnswerIndex / mAnswerIndex;

            NoFun(mButtonA);
            NoFun(mButtonB);
            NoFun(mButtonC);
            NoFun(mButtonD);

            mButton_Next.gameObject.SetActive(false);
            // The int index is compared with the float count, so the quiz ends right after the
            // last question is scored.
            if (mCurrentAnswerIndex == mAnswerIndex)//全部做完了上传分数显示报告
            {
                InitReviewHistogran();
            }
            else//没全部做完就继续设置题
            {
                SetTi(mCurrentAnswerIndex);
            }
        }

        void OKFun(Button button)
        {
            // Each option button needs children named text0, text and OK; the highlight recolors
            // both labels and shows the OK mark.
            button.transform.Find("text0").GetComponent<Text>().color = new Color(1f, 0.5058824f, 0.101960786f);
            button.transform.Find("text").GetComponent<Text>().color = new Color(1f, 0.5058824f, 0.101960786f);
            button.transform.Find("OK").gameObject.SetActive(true);
        }

        //关闭
        void NoFun(Button button)
        {
            // Undoes OKFun: both labels go black and the OK mark is hidden.
            button.transform.Find("text0").GetComponent<Text>().color = Color.black;
            button.transform.Find("text").GetComponent<Text>().color = Color.black;
            button.transform.Find("OK").gameObject.SetActive(false);
        }


        private void OnBackClick()
        {
            // Leaves the quiz without opening the histogram window.
            ToBack();
        }


        /// <summary>
        /// 显示测试时间
        /// </summary>
        /// <param name="Jishi">秒</param>
        /// <param name="show">时间文本</param>
        void SetTime(int Jishi, Text show)
        {
            // Example: 65 seconds gives 1 minute and 5 seconds, which the third branch shows as
            // 剩余时间: 01:05; each part gets a leading zero only when it is below 10.
            int _min = Jishi / 60;
            int _sed = Jishi % 60;
            if (_sed >= 10 && _min >= 10) { show.text = StringUtils.LinkText("剩余时间: ", _min.ToString(), ":", _sed.ToString()); }
            else if (_sed < 10 && _min >= 10) { show.text = StringUtils.LinkText("剩余时间: ", _min.ToString(), ":0", _sed.ToString()); }
            else if (_sed < 10 && _min < 10) { show.text = StringUtils.LinkText("剩余时间: ", "0", _min.ToString(), ":0", _sed.ToString()); }
            else if (_sed >= 10 && _min < 10) { show.text = StringUtils.LinkText("剩余时间: ", "0", _min.ToString(), ":", _sed.ToString()); }
        }

        /// <summary>
        /// 初始化题目内容
        /// </summary>
        private void SetTi(int index)
        {
            // Out-of-range indexes are ignored, so an index past the last question changes nothing
            // on screen.
            if (index >= mTiList.Count || index < 0)
            {
                return;
            }
            mText_tiwenzhang.text = mTiList[index].Title;

            List<string> mOpContent = new List<string>();
            mOplist = mTiList[index].Option;
            LogUtils.Log("题类型：" + mTiList[index].Tag);

            for (int i = 0; i < mOplist.Count; i++)//设置此次答题的选项 会有2-4个选项
            {
                mOpContent.Add(mOplist[i].Content);
                LogUtils.Log("答案编号：" + mOplist[i].Id);
            }

            for (int i = 0; i < mOpContent.Count; i++)
            {
                if (i == 0)
                {
                    // Child 1 of each option button holds the option text.
                    mButtonA.transform.GetChild(1).GetComponent<Text>().text = mOpContent[i];
                }

                if (i == 1)
                {
                    mButtonB.transform.GetChild(1).GetComponent<Text>().text = mOpContent[i];
                }
                if (i == 2)
                {
                    mButtonC.transform.GetChild(1).GetComponent<Text>().text = mOpContent[i];
                }
                if (i == 3)
                {
                    mButtonD.transform.GetChild(1).GetComponent<Text>().text = mOpContent[i];
                }
            }


            // Only counts of 2, 3 or 4 change which buttons are visible; any other count keeps the
            // visibility from the previous question.
            if (mOpContent.Count == 2)
            {
                mButtonA.gameObject.SetActive(true);
                mButtonB.gameObject.SetActive(true);
                mButtonC.gameObject.SetActive(false);
                mButtonD.gameObject.SetActive(false);
            }
            else if (mOpContent.Count == 3)
            {
                mButtonA.gameObject.SetActive(true);
                mButtonB.gameObject.SetActive(true);
                mButtonC.gameObject.SetActive(true);
                mButtonD.gameObject.SetActive(false);
            }
            else if (mOpContent.Count == 4)
            {
                mButtonA.gameObject.SetActive(true);
                mButtonB.gameObject.SetActive(true);
                mButtonC.gameObject.SetActive(true);
                mButtonD.gameObject.SetActive(true);
            }

            //存储本题的正确答案
            for (int i = 0; i < mTiList[index].Option.Count; i++)
            {
                // If several options are marked right, the last one's QuestionsId is the one kept.
                if (mTiList[index].Option[i].IsRight == "1")//说明是正确答案
                {
                    mCurrOkAnswer = mTiList[index].Option[i].QuestionsId;
                }
            }
        }

        /// <summary>
        /// 答题结束 显示结果直方图
        /// </summary>
        private void InitReviewHistogran()
        {
            // The timer is stopped first so Update does not reach this method again on the next
            // frame.
            mIsTime = false;
            ToBack();
            // The histogram window receives the book name and plan ID, the four per-tag totals and
            // the course book ID.
            TSingleton<UIManager>.Singleton.ShowWindow<UIReviewHistogramWindow>(UIWindowType.UI_REVIEW_HISTOGRAM_WINDOW).Init(mBookName, mBookplanID, mOK1Index, mOK2Index, mOK3Index, mOK4Index, true, mCourseBookID);
        }
    }
}
