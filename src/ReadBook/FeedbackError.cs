/*
 * Shows a single shared error window with a feedback button; the first use creates it under the UI
 * manager's top window root, and DontDestory returns true for it. ShowNow logs the message as an
 * error, stores the click callback and shows the window. AfterShow starts a timer, registered with
 * a count of 15, that acts like a button click when it ends. A click, by hand or by the timer,
 * runs the stored callback and then ToBack, which unregisters the timer.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class FeedbackError : WWindow
    {
        UIButtonExtension mBtnFeedback;
        Text mTextFeedbackTip;
        Text mTextFeedback;
        System.Action mOnFeedbackClick;
        TimeLine mTimeLine;

        /// <summary>
        /// Created lazily by the Singleton getter and kept for later calls.
        /// </summary>
        static FeedbackError mInstance = null;
        static FeedbackError Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = WObject.Create<FeedbackError>(UIWindowType.UI_FEEDBACK_ERROR, TSingleton<UIManager>.Singleton.mWindowTop);
                }

                return mInstance;
            }
        }


        public override bool DontDestory
        {
            get
            {
                return true;
            }
        }

        public static void ShowNow(TEXT_TYPE type, System.Action onFeedbackClick = null)
        {
            // Looks up the configured text for the type and shows it through the string overload.
            ShowNow(TextConfig.GetString(type), onFeedbackClick);
        }

        public static void ShowNow(string message = "", System.Action onFeedbackClick = null)
        {
            // Replaces any callback from an earlier ShowNow, including a null one.
            Singleton.mOnFeedbackClick = onFeedbackClick;
            LogUtils.LogError(message);
            Singleton.Show(message);
        }

        protected override void InitUI()
        {
            base.InitUI();

            mBtnFeedback = GetComponent<UIButtonExtension>("BtnFeedback");
            mTextFeedback = GetComponent<Text>("BtnFeedback/Text");
            mTextFeedbackTip = GetComponent<Text>("Text");
        }

        protected override void AddEvent()
        {
            base.AddEvent();

            UIManager.AddListenerAndVoice(mBtnFeedback, OnFeedbackClick, AUDIO_TYPE.COMMON_CLICK);
        }

        protected override void AfterShow()
        {
            base.AfterShow();

            // The callback runs at every interval but only acts once the timer reports it has
            // ended, triggering the same path as a click.
            mTimeLine = TimerManager.Register(15, (TimeLine tl) =>
            {
                if (tl.IsEnd())
                {
                    OnFeedbackClick();
                }
            }, true);

            // Sets the callback to fire every 1 unit of the timer's count.
            mTimeLine.CallbackInterval = 1;
        }

        private void OnFeedbackClick()
        {
            mOnFeedbackClick?.Invoke();
            // ToBack runs after the callback, so the window closes and its timer is dropped.
            ToBack();
        }

        public override void ToBack()
        {
            base.ToBack();
            // Unregistering here stops a timer left from this showing from clicking after the
            // window is gone.
            TimerManager.UnRegister(mTimeLine);
            mTimeLine = null;
        }
    }
}
