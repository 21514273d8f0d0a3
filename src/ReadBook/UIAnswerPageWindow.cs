/*
 * Shows the intro page before a book's test. AfterShow reads an AnswerParam, totals the question
 * scores and fills the summary and title labels. The start button opens the answer detail window
 * with the same question list, time and plan ID, then closes this window. AnswerParam is the data
 * the caller passes in as mParam; without it AfterShow logs an error and leaves the labels as they
 * were.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine.UI;
using UnityEngine;

namespace ReadBook
{
    public class AnswerParam
    {
        public List<MessageData.ReqEvaluationJsonTypes.QuestionList> TiList;
        public int time;
        public string BookName;
        public string bookplanID;
        public string courseBookID;
        public int Duration;
    }

    public class UIAnswerPageWindow : WWindow
    {

        private Text mBookName;
        private Button mGoInto;
        private Button mBack;

        private Text mBoardTitleContent;

        private List<MessageData.ReqEvaluationJsonTypes.QuestionList> mQuestionLists;
        private int mTimer;

        private int AllScore;

        private int ScoreText;

        private string PlanID;

        protected override void InitUI()
        {
            base.InitUI();
            mBookName = transform.Find("Parent/Bg/BoardTitle").GetComponent<Text>();
            mGoInto = transform.Find("Parent/BtnPanel/Btn_Start").GetComponent<Button>();
            mBack = transform.Find("Parent/BtnPanel/Btn_Back").GetComponent<Button>();
            mBoardTitleContent = transform.Find("Parent/Bg/BoardTitleContent").GetComponent<Text>();
            // The start button pulses without end between its size and 1/1.2 of it, taking 0.7
            // seconds each way.
            LeanTween.scale(mGoInto.gameObject, Vector3.one / 1.2f, 0.7f).setLoopPingPong();
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            var data = mParam as AnswerParam;
            if (data == null)
            {
                LogUtils.LogError("ReviewAnwerParam is null ");
                return;
            }
            // The total is reset on each show so repeated showings do not add up.
            AllScore = 0;
            mQuestionLists = data.TiList;
            mTimer = data.time;
            PlanID = data.bookplanID;
            if (mQuestionLists.Count > 0)
            {
                for (int i = 0; i < mQuestionLists.Count; i++)
                {
                    // A Score that does not parse leaves ScoreText at 0 and adds nothing; for
                    // example, scores "5", "x" and "10" give 15.
                    int.TryParse(mQuestionLists[i].Score, out ScoreText);
                    AllScore += ScoreText;
                }
            }
            // Duration is divided as an int, so 150 seconds shows as 2 minutes.
            mBoardTitleContent.text = string.Format("本次测评包括{0}道小题，测试时间{1}分钟，满分{2}分。", mQuestionLists.Count, data.Duration / 60, AllScore);
            mBookName.text = StringUtils.LinkText("恭喜你已经学完", string.Format("<color=#FFEEB2><size=30>{0}</size></color>", Utils.ReservedDecimal(data.BookName)), "整本书的课程,下面是激动人心的测试环节啦!");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mGoInto.onClick.AddListener(OnStartAnswer);
            mBack.onClick.AddListener(OnClickBack);
        }

        /// <summary>
        /// 跳转到题目页面
        /// </summary>
        private void OnStartAnswer()
        {
            // The detail window gets the question list, timer and plan ID kept from AfterShow,
            // with IsReset set to true.
            TSingleton<UIManager>.Singleton.ShowWindow<UIAnsweDetailWindow>(UIWindowType.UI_ANSWER_DETAIL, new AnsweDetail()
            {
                TiList = mQuestionLists,
                time = Int32.Parse(mTimer.ToString()),
                IsReset = true,
                bookplanID = PlanID,
            });
            // This window closes only after the detail window has been asked to open.
            ToBack();
        }

        private void OnClickBack()
        {
            ToBack();

        }
    }
}
