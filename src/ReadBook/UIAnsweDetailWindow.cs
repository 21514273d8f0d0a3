/*
 * Runs a timed question set and then shows it again for review. AfterShow reads an AnsweDetail
 * parameter, and UpdateUI picks the mode from IsReset. In answer mode selections are cleared and a
 * countdown runs; in review mode the countdown stops and a retest button appears. The Up and Next
 * buttons page through a snapping LoopListView2, and the Next label decides whether that click
 * advances, submits or restarts. Submitting adds up four scores over all questions, sends them,
 * opens UIAnsweEndWindow with an AnswerResult and closes this window. The question list is shared
 * by reference with the parameter, so flag changes made here are seen by whoever holds the list.
 */
namespace ReadBook
{
    using SolreLor;
    using LitJson;
    using MessageData.ReqEvaluationJsonTypes;
    using SuperScrollView;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Utility;
    using Utils = Utility.Utils;

    //答疑详情
    public class UIAnsweDetailWindow : WWindow
    {
        /// <summary>
        /// Short timer that re-enables the paging buttons after a click (see GetBtnState).
        /// </summary>
        TimeLine mTimeLine;
        /// <summary>
        /// Answer countdown; when it ends, the answers are submitted automatically.
        /// </summary>
        TimeLine mTimeLineTimer;

        private Transform mBgTime;
        private Transform mBgBook;
        private Transform mParentScroview;
        private List<string> keyList;
        private List<JsonData> valueList;
        /// <summary>
        /// Same list object as the parameter's TiList, so IsSend and IsSelect changes are made in
        /// place.
        /// </summary>
        private List<QuestionList> mQuestionLists;

        private LoopListView2 mMyLoopList;
        private ScrollRect mScrollRect;
        private UIButtonExtension mBack;
        private UIButtonExtension mNextButton;
        private UIButtonExtension mUpButton;
        private UIButtonExtension mGoResevie;
        private UIButtonExtension mResetOne;

        private Text mTimer;
        private Text mNextButtonText;
        private Text mUpButtonText;
        private Text mSliderText;
        private Slider mSlider;

        /// <summary>
        /// Index of the question in view, updated both by the button handlers and by the snap
        /// callback.
        /// </summary>
        private int mIndex;
        public int mTime;
        /// <summary>
        /// Taken from the same parameter value as mTime; this copy is handed on to the end window
        /// so a later retest gets the original length.
        /// </summary>
        public int mTimeReset;
        private int GeneralizationScoreResult = 0;
        private int InferScoreResult = 0;
        private int FeelScoreResult = 0;
        private int AppreciateScoreResult = 0;
        /// <summary>
        /// Set by OnDownSubject when any option of the current question is selected.
        /// </summary>
        private bool mAswerTag = false;
        private string AllScore;
        private string bookPlanID;
         
        /// <summary>
        /// Copy of IsReset made when UpdateUI runs; when true, Next refuses to move past an
        /// unanswered question.
        /// </summary>
        private bool IsSeeAnswer;
        private AnsweDetail mAnwerParam;

        protected override void InitUI()
        {
            base.InitUI();
            mParentScroview = transform.Find("parent/bg/Bg_Down/ScrollView");
            mBack = transform.Find("parent/BG_Title/Title/Bnt_back").GetComponent<UIButtonExtension>();
            mBgTime = transform.Find("parent/bg/Bg_Down/TimerBg/Bg_time");
            mTimer = transform.Find("parent/bg/Bg_Down/TimerBg/Bg_time/Image/Timer").GetComponent<Text>();

            mNextButton = transform.Find("parent/bg/Bg_Down/ButtonPanel/Next").GetComponent<UIButtonExtension>();
            mUpButton = transform.Find("parent/bg/Bg_Down/ButtonPanel/Up").GetComponent<UIButtonExtension>();

            mNextButtonText = mNextButton.transform.Find("Text").GetComponent<Text>();
            mUpButtonText = mUpButton.transform.Find("Text").GetComponent<Text>();
            
            mSlider = transform.Find("parent/bg/Bg_Down/TimerBg/Slider").GetComponent<Slider>();
            mSliderText = transform.Find("parent/bg/Bg_Down/TimerBg/Text").GetComponent<Text>();

            mMyLoopList = mParentScroview.GetComponent<LoopListView2>();
            // Forces the first UpdateUI to call InitListView instead of refreshing a list that was
            // never built.
            mMyLoopList.mListViewInited = false;
            mScrollRect = mParentScroview.GetComponent<ScrollRect>();
            // Keeps mIndex and the progress display in step when the list snaps to another item.
            mMyLoopList.mOnSnapNearestChanged = OnSnapNearestChanged;
            mGoResevie = transform.Find("parent/bg/Bg_Down/TimerBg/GoResevie").GetComponent<UIButtonExtension>();
            mResetOne = transform.Find("parent/BG_Title/ResetOne").GetComponent<UIButtonExtension>();
            mResetOne.gameObject.SetActive(false);
            mBgBook = transform.Find("parent/BG_Title/BgBook");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            //按钮
            mUpButton.onClick.AddListener(OnUpSubject);
            mNextButton.onClick.AddListener(OnDownSubject);
            mBack.onClick.AddListener(OnClickBack);//返回
            mGoResevie.onClick.AddListener(OnGoResevie);//查看报告
            mResetOne.onClick.AddListener(OnClickResevie);//重测
        }

        //滚动控件
        void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
        {
            mIndex = item.ItemIndex;
            //按钮文字
            UpdateSlide();
        }

        protected override void AfterShow()
        {
            base.AfterShow();

            // With no parameter the window logs and stops, so no list or timer is set up.
            mAnwerParam = mParam as AnsweDetail;
            if (mAnwerParam == null)
            {
                LogUtils.LogError("ReviewAnwerParam is null ");
                return;
            }

            mTimeReset = mAnwerParam.time;
            mTime = mAnwerParam.time;
            mQuestionLists = mAnwerParam.TiList;
            bookPlanID = mAnwerParam.bookplanID;
            GeneralizationScoreResult = mAnwerParam.GeneralizationScore;
            InferScoreResult = mAnwerParam.InferScore;
            FeelScoreResult = mAnwerParam.FeelScore;
            AppreciateScoreResult = mAnwerParam.AppreciateScore;
            // UpdateUI turns scrolling off again at its end, so after setup the user moves between
            // questions only with the buttons.
            mScrollRect.enabled = true;
            UpdateUI();
        }

        void UpdateUI()
        {
            IsSeeAnswer = mAnwerParam.IsReset;
            mNextButton.enabled = true;
            mUpButton.enabled = true;
            if (mQuestionLists == null)
            {
                Toast.Show("题目列表为空，请稍候重试");
                return;
            }
            // The countdown is registered only once there are questions; review mode then
            // unregisters it below, so this order leaves no timer running while reviewing.
            GettimerLine(mTime);
            //再测
            if (mAnwerParam.IsReset)
            {
                if (mQuestionLists != null)
                {
                    for (int i = 0; i < mQuestionLists.Count; i++)
                    {
                        mQuestionLists[i].IsSend = false;

                        for (int j = 0; j < mQuestionLists[i].Option.Count; j++)
                        {
                            mQuestionLists[i].Option[j].IsSelect = false;
                        }
                    }
                }
                mBgBook.gameObject.SetActive(true);
                mResetOne.gameObject.SetActive(false);
            }
            else
            {
                mBgBook.gameObject.SetActive(false);
                mResetOne.gameObject.SetActive(true);
                if (mTimeLine != null)
                {
                    TimerManager.UnRegister(mTimeLine);
                }
                if (mTimeLineTimer != null)
                {
                    TimerManager.UnRegister(mTimeLineTimer);
                }
            }

            mIndex = 0;
            mGoResevie.gameObject.SetActive(false);

            //进度
            mSliderText.text = (mIndex + 1).ToString() + "/" + mQuestionLists.Count.ToString();
            // Fraction of the way through the set; for 5 questions, index 0 gives 0 and index 4
            // gives 1.
            mSlider.value = (float)mIndex / (mQuestionLists.Count - 1);

            //查看结果&计时
            if (mQuestionLists.Count > 0)
            {
                //查看结果
                if (mQuestionLists[0].IsSend == true)
                {
                    mGoResevie.gameObject.SetActive(true);
                    mBgTime.gameObject.SetActive(false);
                }
                else
                {
                    mGoResevie.gameObject.SetActive(false);
                    mBgTime.gameObject.SetActive(true);
                }
            }

            //按钮
            if (mIndex == 0)
            {
                mUpButton.gameObject.SetActive(false);
                mNextButtonText.text = "下一题";
                mNextButton.gameObject.transform.localPosition = new Vector3(-15, -542, 0);
            }

            //刷新列表
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mQuestionLists.Count, OnGetItemByIndex);
            }
            else if (mMyLoopList.ItemTotalCount == mQuestionLists.Count)
            {
                mMyLoopList.RefreshAllShownItem();
            }
            else
            {
                mMyLoopList.SetListItemCount(mQuestionLists.Count, true);
            }
            mScrollRect.enabled = false;
        }

        //Item
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mQuestionLists.Count)
            {
                return null;
            }
            QuestionList questionItemData = mQuestionLists[Mathf.Clamp(index, 0, mQuestionLists.Count - 1)];
            if (questionItemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = loopList.NewListViewItem("AnswerPanelitem");
            // Each item's content comes from an ItemCommentTempLate bound to its index, its
            // question and the shared scroll rect.
            ItemCommentTempLate itemCommentTempLate = WObject.Create<ItemCommentTempLate>(item.gameObject);
            itemCommentTempLate.InitItem(loopList, index, questionItemData, mScrollRect);
            return item;
        }

        //进度更新
        void UpdateSlide()
        {

            // Called from the snap callback, which can fire before AfterShow has set the list.
            if (null == mQuestionLists)
                return;

            if (mSliderText != null && mSlider != null)
            {
                // Same progress as UpdateUI; index 2 of 5 gives "3/5" and slider 0.5.
                mSliderText.text = StringUtils.LinkText((mIndex + 1).ToString(), "/", mQuestionLists.Count.ToString());
                mSlider.value = (float)mIndex / (mQuestionLists.Count - 1);
            }
        }

        //再测
        public void AginQuestion()
        {
            if (mMyLoopList != null)
            {
                // Dropping to zero items makes UpdateUI see a count mismatch, so the items are
                // rebuilt with the cleared selections.
                mMyLoopList.SetListItemCount(0, true);
                UpdateUI();
            }
        }

        //查看评价报告
        private void OnGoResevie()
        {
            string uriPath = URLS.EVALUATIONREPORT;
            // Each score becomes a query value, e.g. 5,3,0,2 gives
            // "?GeneralizationScoreresult=5&InferScoreresult=3&FeelScoreresult=0&AppreciateScoreresult=2"
            // after the report address.
            string uri = "?GeneralizationScoreresult={0}&InferScoreresult={1}&FeelScoreresult={2}&AppreciateScoreresult={3}";
            string reportPath = StringUtils.LinkText(uriPath, string.Format(uri, GeneralizationScoreResult, InferScoreResult, FeelScoreResult, AppreciateScoreResult));
            LogUtils.Log("查看地址：" + reportPath);

            TSingleton<UIManager>.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL,
            new WebUrlParam()
            {
                CoureName = "测评报告",
                WebUrl = reportPath,
                ISmall = false
            });
        }

        //重测
        private void OnClickResevie()
        {
            mIndex = 0;
            // Setting IsReset on the shared parameter sends UpdateUI down the retest branch, which
            // clears answers and starts the countdown again.
            mAnwerParam.IsReset = true;
            AginQuestion();
        }

        //上一题
        void OnUpSubject()
        {
            if (mIndex > 0)
            {
                mIndex--;
                OnMoveClicked(mIndex);
                mNextButtonText.text = "下一题";
            }
            if (mIndex == 0)
            {
                mUpButton.gameObject.SetActive(false);
                mNextButton.gameObject.transform.localPosition = new Vector3(-15, -542, 0);
            }
            // Turns off the button component until GetBtnState's timer turns it back on, which
            // ignores rapid repeated clicks.
            mUpButton.enabled = false;
            UpdateSlide();
            GetBtnState(1);
        }

        //下一题
        void OnDownSubject()
        {
            mAswerTag = false;
            // An answer counts as given if at least one option of the current question is
            // selected.
            for (int i = 0; i < mQuestionLists[mIndex].Option.Count; i++)
            {
                if (mQuestionLists[mIndex].Option[i].IsSelect == true)
                {
                    mAswerTag = true;
                }
            }
            //是本卷查看模式
            if (!mAswerTag && IsSeeAnswer)
            {
                Toast.Show("请作答本题");
                return;
            }
            // The label set on reaching the last question decides the action: restart, submit, or
            // just advance.
            if (mNextButtonText.text == "再测一次")
            {
                mIndex = 0;
                mAnwerParam.IsReset = true;
                AginQuestion();
                return;
            }
            if (mNextButtonText.text == "提交")
            {
                OnClickSubmitAnswers();
            }
            if (mIndex < mQuestionLists.Count - 1)
            {
                mIndex++;
                // With the Up button shown, Next moves to x = 170 so both buttons fit.
                mNextButton.gameObject.transform.localPosition = new Vector3(170, -542, 0);
                mUpButton.gameObject.SetActive(true);
                OnMoveClicked(mIndex);
                // On the last question the label becomes submit for an unsent set and retest for a
                // sent one.
                if (mIndex == mQuestionLists.Count - 1 && mQuestionLists[0].IsSend == false)
                {
                    mNextButtonText.text = "提交";
                }
                if (mIndex == mQuestionLists.Count - 1 && mQuestionLists[0].IsSend == true)
                {
                    mNextButtonText.text = "再测一次";
                }
            }
            UpdateSlide();
            mNextButton.enabled = false;
            GetBtnState(1);
        }

        void OnMoveClicked(int index)
        {
            // Moves only one item from the current snap position toward index, whatever the
            // distance; it does nothing while no item is snapped in range.
            int current = mMyLoopList.CurSnapNearestItemIndex;
            if (current < 0 || current >= mQuestionLists.Count)
                return;
            if (index == current)
                return;
            if (index > current)
            {
                mMyLoopList.SetSnapTargetItemIndex(current + 1, -1);
            }
            else
            {
                mMyLoopList.SetSnapTargetItemIndex(current - 1, -1);
            }
        }

        //答案结束
        void OnClickSubmitAnswers()
        {
            keyList = new List<string>();
            valueList = new List<JsonData>();

            // Totals restart at zero so values taken from the parameter are not added twice.
            GeneralizationScoreResult = 0;
            InferScoreResult = 0;
            FeelScoreResult = 0;
            AppreciateScoreResult = 0;
            for (int i = 0; i < mQuestionLists.Count; i++)
            {
                // Example: three questions with GeneralizationScore 2, 0 and 3 give a total of 5.
                GeneralizationScoreResult += mQuestionLists[i].GeneralizationScore;
                InferScoreResult += mQuestionLists[i].InferScore;
                FeelScoreResult += mQuestionLists[i].FeelScore;
                AppreciateScoreResult += mQuestionLists[i].AppreciateScore;
                // Marks the set as submitted, which later switches views to review mode.
                mQuestionLists[i].IsSend = true;
            }
            LogUtils.Log("提交报告a=====" + GeneralizationScoreResult.ToString());
            LogUtils.Log("提交报告b=====" + InferScoreResult.ToString());
            LogUtils.Log("提交报告c=====" + FeelScoreResult.ToString());
            LogUtils.Log("提交报告d=====" + AppreciateScoreResult.ToString());
            // The four totals joined by commas, e.g. "5,3,0,2".
            AllScore = GeneralizationScoreResult.ToString() + "," + InferScoreResult.ToString() + "," + FeelScoreResult.ToString() + "," + AppreciateScoreResult.ToString();
            // int.Parse throws if the plan id or user id is not a whole number; the empty callback
            // means the end window opens without waiting for the request.
            CommonReqUtil.ReqStudentAnwser(keyList, valueList, int.Parse(bookPlanID), int.Parse(SystemPrefs.Current().lastUserId), 2, AllScore, ()=> { });
            TSingleton<GameData>.Singleton.GetMyEvaluation.data.AnSwerSelect.Clear();

            TSingleton<UIManager>.Singleton.ShowWindow<UIAnsweEndWindow>(UIWindowType.UI_ANSWER_END,
                new AnswerResult()
                {
                    GeneralizationScore = GeneralizationScoreResult,
                    InferScore = InferScoreResult,
                    FeelScore = FeelScoreResult,
                    AppreciateScore = AppreciateScoreResult,
                    TiList = mQuestionLists,
                    timer = mTimeReset,
                    bookPlanID = bookPlanID,
                    IsAgain = false
                });
            ToBack();
        }

        private void OnClickBack()
        {
            ToBack();
            mIndex = 0;
        }

        //计时器
        void SetTime(int Jishi, Text show)
        {
            // Splits seconds into minutes and seconds, each padded to two digits: 125 gives
            // "02:05", 754 gives "12:34", and 6000 gives "100:00".
            int fen = Jishi / 60;
            int miao = Jishi % 60;
            if (miao >= 10 && fen >= 10)
            {
                show.text = StringUtils.LinkText(fen.ToString(), ":", miao.ToString());
            }
            else if (miao < 10 && fen >= 10)
            {
                show.text = StringUtils.LinkText(fen.ToString(), ":0", miao.ToString());
            }
            else if (miao < 10 && fen < 10)
            {
                show.text = StringUtils.LinkText("0", fen.ToString(), ":0", miao.ToString());
            }
            else if (miao >= 10 && fen < 10)
            {
                show.text = StringUtils.LinkText("0", fen.ToString(), ":", miao.ToString());
            }
        }

        //计时
        void GettimerLine(int Timer)
        {
            // Unregistering the previous countdown first keeps two countdowns from updating the
            // text at once.
            if (mTimeLineTimer != null)
            {
                TimerManager.UnRegister(mTimeLineTimer);
            }

            mTimeLineTimer = TimerManager.Register(Timer, (TimeLine timeEnd) =>
            {
                SetTime((int)timeEnd.Countdown, mTimer);
                if (timeEnd.IsEnd())
                {
                    //时间到
                    OnClickSubmitAnswers();
                }
                return;
            },
            true);
            // Runs the callback at each interval of 1, so the label follows the countdown.
            mTimeLineTimer.CallbackInterval = 1;

        }

        //点击按钮动画效果
        void GetBtnState(int Timer)
        {
            // Re-registering restarts the wait, so rapid clicks extend it rather than stacking
            // timers.
            if (mTimeLine != null)
            {
                TimerManager.UnRegister(mTimeLine);
            }
            mTimeLine = TimerManager.Register(Timer, (TimeLine timeEnd) =>
            {
                if (timeEnd.IsEnd())
                {
                    mNextButton.enabled = true;
                    mUpButton.enabled = true;
                }
                return;
            },
            true);
        }

        public override void ToBack()
        {
            // Pausing and unregistering both timers stops the countdown from submitting after the
            // window has closed.
            if (mTimeLine != null)
            {
                mTimeLine.Pause();
                TimerManager.UnRegister(mTimeLine);
            }
            if (mTimeLineTimer != null)
            {
                mTimeLineTimer.Pause();
                TimerManager.UnRegister(mTimeLineTimer);
            }

            if (mMyLoopList != null)
            {
                // Empties the loop list so the items are rebuilt from scratch when the window is
                // shown again.
                mMyLoopList.SetListItemCount(0, true);
            }
            mAnwerParam = null;
            base.ToBack();
        }

    }

    /// <summary>
    /// Carries the totals, the question list, the original countdown length and the plan id to the
    /// end window; IsAgain tells it whether to restore stored answers.
    /// </summary>
    public class AnswerResult
    {
        public int GeneralizationScore;
        public int InferScore;
        public int FeelScore;
        public int AppreciateScore;
        public List<QuestionList> TiList;
        public int timer;
        public string bookPlanID;
        public bool IsAgain;
    }
}
