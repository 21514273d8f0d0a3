/*
 * Shown after a set is submitted, this window keeps the totals, question list, timer length and
 * plan id from an AnswerResult. It offers back, a web report built from the four totals, and a
 * review that reopens UIAnsweDetailWindow in review mode. Before review it marks every question as
 * sent and, when IsAgain is set, restores stored student answers by matching question ids position
 * by position.
 */
using SolreLor;
using MessageData.ReqEvaluationJsonTypes;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIAnsweEndWindow : WWindow
    {
        private Button mBack;
        private Button mSeeResult;
        private Button mSeeReport;
        public List<QuestionList> mQuestionLists;
        private int GeneralizationScoreResult;
        private int InferScoreResult;
        private int FeelScoreResult;
        private int AppreciateScoreResult;
        private int mTimer;
        private string bookPlanID;
        /// <summary>
        /// Only when true does review copy stored student answers back into the options.
        /// </summary>
        private bool IsAgainTipe;
        protected override void InitUI()
        {
            base.InitUI();
            mSeeResult = transform.Find("parent/bg/Bg_Down/ButtonPanel/SeeResult").GetComponent<Button>();
            mSeeReport = transform.Find("parent/bg/Bg_Down/ButtonPanel/SeeReport").GetComponent<Button>();
            mBack = transform.Find("parent/BG_Title/Title/Bnt_back").GetComponent<Button>();
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            AnswerResult mAnwerParam;
            mAnwerParam = mParam as AnswerResult;

            // On a missing parameter the fields keep whatever values they held before.
            if (mAnwerParam == null)
            {
                LogUtils.LogError("ReviewAnwerParam is null ");
                return;
            }
            GeneralizationScoreResult = mAnwerParam.GeneralizationScore;
            InferScoreResult = mAnwerParam.InferScore;
            FeelScoreResult = mAnwerParam.FeelScore;
            AppreciateScoreResult = mAnwerParam.AppreciateScore;
            mQuestionLists = mAnwerParam.TiList;
            bookPlanID = mAnwerParam.bookPlanID;
            mTimer = mAnwerParam.timer;
            IsAgainTipe = mAnwerParam.IsAgain;
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(OnClickBack);//返回
            mSeeResult.onClick.AddListener(OnClickResult);//再看看
            mSeeReport.onClick.AddListener(OnClickReport);//查看报告
        }

        //再看看
        private void OnClickResult()
        {

            // Marking all questions as sent makes the detail window show the report button and the
            // retest label on the last question.
            for (int i = 0; i < mQuestionLists.Count; i++)
            {
                mQuestionLists[i].IsSend = true;
            }

            if (TSingleton<GameData>.Singleton.GetMyEvaluation.data.StudentAnswer.Count!=0 && IsAgainTipe)
            {
                // Answers are paired with questions by position, up to the shorter of the two
                // lists.
                for (int i = 0; i < TSingleton<GameData>.Singleton.GetMyEvaluation.data.StudentAnswer.Count && i < mQuestionLists.Count; i++)
                {
                    // If the ids at a position differ, that question's selections stay as they
                    // are.
                    if (mQuestionLists[i].Id == TSingleton<GameData>.Singleton.GetMyEvaluation.data.StudentAnswer[i].QuestionId)
                    {
                        // Each string from the stored answer is compared with option ids; parts
                        // like "B" and "D" would select those two options.
                        string[] strlist = Utility.Utils.TruncateComma(TSingleton<GameData>.Singleton.GetMyEvaluation.data.StudentAnswer[i].AnswerList);
                        for (int j = 0; j < mQuestionLists[i].Option.Count; j++)
                        {
                            // Clearing first leaves only the stored answers selected.
                            mQuestionLists[i].Option[j].IsSelect = false;
                        }
                        for (int length = 0; length < strlist.Length; length++)
                        {
                            for (int j = 0; j < mQuestionLists[i].Option.Count; j++)
                            {
                                if (strlist[length] == mQuestionLists[i].Option[j].Id)
                                {
                                    mQuestionLists[i].Option[j].IsSelect = true;
                                }
                                
                            }
                        }
                    }

                   
                }
            }

            // IsReset false sends the detail window into review mode; the original time goes with
            // it so a retest from there counts down the full length.
            TSingleton<UIManager>.Singleton.ShowWindow<UIAnsweDetailWindow>(UIWindowType.UI_ANSWER_DETAIL, new AnsweDetail()
            {
                TiList = mQuestionLists,
                IsReset = false,
                time = mTimer,
                bookplanID = bookPlanID,
                GeneralizationScore = GeneralizationScoreResult,
                InferScore = InferScoreResult,
                FeelScore = FeelScoreResult,
                AppreciateScore = AppreciateScoreResult,
            });
            ToBack();
        }

        //查看评价报告
        private void OnClickReport()
        {
            string uriPath = URLS.EVALUATIONREPORT;
            string uri = "?GeneralizationScoreresult={0}&InferScoreresult={1}&FeelScoreresult={2}&AppreciateScoreresult={3}";
            // Builds the same query as the detail window, so both show the report for the same
            // four totals.
            string reportPath = StringUtils.LinkText(uriPath, string.Format(uri, GeneralizationScoreResult, InferScoreResult, FeelScoreResult, AppreciateScoreResult));

            TSingleton<UIManager>.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL,
            new WebUrlParam()
            {
                CoureName = "测评报告",
                WebUrl = reportPath,
                ISmall = false
            });
        }

        //返回
        private void OnClickBack()
        {
            ToBack();
        }
    }
}
