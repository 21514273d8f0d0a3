/*
 * Provides a shared fade-based show and hide for video player panels, plus two control bars built
 * on it. VideoPlayerComp fades a CanvasGroup in and out and fires a one-shot OnHideAction after
 * the hide completes. VideoPlayerDefaultSkin adds back, resolution and subtitle buttons that
 * forward clicks to handlers set by the owner. VideoPlayerSkin adds play and pause, fixed-step
 * skips, a seek slider and time labels, refreshed through Update. InitShow must supply the player
 * before the skin is shown or updated, because Show, Update and the click handlers read mPlayer.
 */
using SolreLor;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerComp : WObject
    {
        protected CanvasGroup mCanvasGroup;

        /// <summary>
        /// Set while a fade-out runs so that repeated Hide calls do not restart it; OnHide and Show
        /// clear it.
        /// </summary>
        private bool mHiding = false;
        /// <summary>
        /// One-shot flag read by the next Hide to skip the fade; it is reset after use.
        /// </summary>
        private bool mHideImmediate = false;

        /// <summary>
        /// Invoked once on the next completed hide and then cleared, so callers must set it again
        /// for each hide.
        /// </summary>
        public Action OnHideAction { get; set; }

        protected override void InitUI()
        {
            base.InitUI();
            mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        }

        public override void Show()
        {
            base.Show();
            mHiding = false;
            AniShowObject(mCanvasGroup, true);
        }

        public void HideImmediate()
        {
            mHideImmediate = true;
            Hide();
        }

        public override void Hide()
        {
            // If the panel is already fading out or already inactive, nothing happens and
            // OnHideAction stays pending.
            if (mHiding || !activeInHierarchy)
                return;

            mHiding = true;
            if (mHideImmediate)
            {
                OnHide();
                mHideImmediate = false;
            }
            else
                AniShowObject(mCanvasGroup, false, OnHide);
        }

        /// <summary>
        /// Runs the real WObject hide, then the one-shot callback; mHiding is cleared last.
        /// </summary>
        protected void OnHide()
        {
            base.Hide();
            OnHideAction?.Invoke();
            OnHideAction = null;
            mHiding = false;
        }

        /// <summary>
        /// 0.2-second alpha fade over a RectTransform tree. The object is activated before a
        /// fade-in and deactivated only when a fade-out completes.
        /// </summary>
        public static void AniShowObject(RectTransform rect, bool active, bool recursive = true)
        {
            if (rect == null)
                return;

            // Cancelling first stops an unfinished opposite fade, whose completion would otherwise
            // deactivate the object after it had been shown again.
            LeanTween.cancel(rect);
            if (active)
            {
                rect.gameObject.SetActive(active);
                LeanTween.alpha(rect, 1, 0.2f)
                    .setFrom(0)
                    .setRecursive(recursive)
                    .updateNow()
                    .setEaseInOutQuad();
            }
            else
            {
                LeanTween.alpha(rect, 0, 0.2f)
                    .setFrom(1)
                    .setRecursive(recursive)
                    .updateNow()
                    .setEaseInOutQuad()
                    .setOnComplete(() =>
                    {
                        rect.gameObject.SetActive(active);
                    });
            }
        }

        /// <summary>
        /// CanvasGroup variant: complete runs when the fade ends in both directions, and after the
        /// deactivation when hiding.
        /// </summary>
        public static void AniShowObject(CanvasGroup canvasGroup, bool active, Action complete = null)
        {
            if (canvasGroup == null)
                return;

            // Cancels by gameObject, so any earlier fade on this group is dropped together with
            // its pending SetActive(false).
            LeanTween.cancel(canvasGroup.gameObject);
            if (active)
            {
                canvasGroup.gameObject.SetActive(active);
                LeanTween.alphaCanvas(canvasGroup, 1, 0.2f)
                    .setFrom(0)
                    .updateNow()
                    .setEaseInOutQuad()
                    .setOnComplete(complete);
            }
            else
            {
                LeanTween.alphaCanvas(canvasGroup, 0, 0.2f)
                    .setFrom(1)
                    .updateNow()
                    .setEaseInOutQuad()
                    .setOnComplete(() =>
                    {
                        canvasGroup.gameObject.SetActive(active);
                        complete?.Invoke();
                    });
            }
        }
    }

    /// <summary>
    /// Control bar whose buttons forward to actions supplied by the owner; onOpeation is invoked
    /// before each forwarded action.
    /// </summary>
    public class VideoPlayerDefaultSkin : VideoPlayerComp
    {
        protected UIButtonExtension mBtnResolution;
        protected UIButtonExtension mBtnSubtitle;
        protected Text mBtnSubtitleText;
        protected Text mBtnResolutionText;
        protected UIButtonExtension mClose;
        public Action onOpeation;

        public Action<bool> OnStartCallBack;


        protected IMediaPlayer mPlayer;

        protected UnityEngine.Events.UnityAction mOnResolutionClick;
        protected UnityEngine.Events.UnityAction mOnSubTitleClick;


        protected override void InitUI()
        {
            base.InitUI();
            mBtnResolution = GetComponent<UIButtonExtension>("down/resolution");
            mBtnResolutionText = GetComponent<Text>("down/resolution/Text");
            mBtnSubtitle = GetComponent<UIButtonExtension>("down/subtitle");
            mBtnSubtitleText = GetComponent<Text>("down/subtitle/Text");
            mClose = GetComponent<UIButtonExtension>("up/back");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnResolution.onClick.AddListener(OnResolutionClick);
            mBtnSubtitle.onClick.AddListener(OnSubTitleClick);
        }

        public void ShowResolutionBtn()
        {
            mBtnResolution.gameObject.SetActive(true);
        }

        public void ShowSubTitleBtn()
        {
            mBtnSubtitle.gameObject.SetActive(true);
        }

        public void InitShow(IMediaPlayer player)
        {
            mPlayer = player;
        }

        public void EnableBack(bool enable)
        {
            mClose.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Adds a listener, so repeated calls stack handlers on the back button.
        /// </summary>
        public void SetOnBack(UnityEngine.Events.UnityAction onBack)
        {
            mClose.onClick.AddListener(onBack);
        }

        /// <summary>
        /// Stores the handler instead of adding a listener, so a later call replaces it; the button
        /// itself is wired once in AddEvent.
        /// </summary>
        public virtual void SetOnResolutionClick(UnityEngine.Events.UnityAction onResolutionClick)
        {
            mOnResolutionClick = onResolutionClick;
        }


        public virtual void SetOnSubTitleClick(UnityEngine.Events.UnityAction onSubTitleClick)
        {
            mOnSubTitleClick = onSubTitleClick;
        }

        protected virtual void OnResolutionClick()
        {
            onOpeation?.Invoke();
            mOnResolutionClick?.Invoke();
            // Hides the resolution button after a click; EnableResolutionSelect or
            // ShowResolutionBtn brings it back.
            mBtnResolution.gameObject.SetActive(false);
        }


        protected virtual void OnSubTitleClick()
        {
            onOpeation?.Invoke();
            mOnSubTitleClick?.Invoke();
            mBtnSubtitle.gameObject.SetActive(false);
        }

        public void EnableResolutionSelect(bool enbale)
        {
            mBtnResolution.gameObject.SetActive(enbale);
        }

        public void EnableSubTitleSelect(bool enable)
        {
            mBtnSubtitle.gameObject.SetActive(enable);
        }

        public void OnSelectedResolution(VideoResolution type)
        {
            mBtnResolutionText.text = VideoPlayerWindow.GetText(type);
        }

        public void OnSelectSubTitle(VideoSubTitleType type)
        {
            mBtnSubtitleText.text = VideoPlayerWindow.GetText(type);
        }

        public void SetOnStartCallBack(Action<bool> onStartCallBack)
        {
            OnStartCallBack = onStartCallBack;
        }

        public RectTransform GetsSubTitleRect()
        {
            return mBtnSubtitle.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Full control bar. The play toggle is inverted: isOn true means paused and false means
    /// playing.
    /// </summary>
    public class VideoPlayerSkin : VideoPlayerDefaultSkin, IUpdateInterface
    {
        private Toggle mTogPlay;
        private Image mTogPauseBg;
        private UIButtonExtension mBtnPre;
        private UIButtonExtension mBtnNext;
        private Text mTextTime;
        private Text mTimePlay;
        private Slider mSliderProcess;
        private Image mCheckMask;
        /// <summary>
        /// 快进秒数
        /// </summary>
        float SeekTime = 15000;
        /// <summary>
        /// Slider value last written by Update, in the range 0..1. OnSilderValueChanged compares
        /// against it to tell its own writes apart from user drags.
        /// </summary>
        private float mCurrentTime;
        /// <summary>
        /// Raised around code-driven changes to mTogPlay so that OnPlayToggleChanged only updates
        /// the graphics and does not play, pause or report.
        /// </summary>
        private bool mPlayToggleFlag;

        /// <summary>
        /// Whether playback was running when a drag began, so EndDrag resumes only in that case.
        /// </summary>
        private bool mWasPlayingOnScrub;

        /// <summary>
        /// True during a slider drag: Update stops overwriting the slider, and value changes move
        /// the labels without seeking.
        /// </summary>
        private bool mSeeking;
        Button mBtnPlayIng;
        Text mTextTitle;

        protected override void InitUI()
        {
            base.InitUI();
            mTogPlay = GetComponent<Toggle>("down/play");
            mTogPauseBg = GetComponent<Image>("down/play/Background");
            mCheckMask = GetComponent<Image>("down/play/Background/Checkmark");
            mBtnPre = GetComponent<UIButtonExtension>("down/pre");
            mBtnNext = GetComponent<UIButtonExtension>("down/next");
            mTimePlay = GetComponent<Text>("down/timePlay");
            mTextTime = GetComponent<Text>("down/Slider/time");
            mSliderProcess = GetComponent<Slider>("down/Slider");
            mTextTitle = GetComponent<Text>("up/bg/Text");
            // A sibling named PlayIng must exist under this object's parent; it is looked up
            // outside the skin's own hierarchy.
            mBtnPlayIng = transform.parent.transform.Find("PlayIng").GetComponent<Button>();
            mBtnPlayIng.gameObject.SetActive(false);
        }

        public void InitData(string content)
        {
            mTextTitle.text = content;
            mBtnPlayIng.gameObject.SetActive(false);
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mTogPlay.onValueChanged.AddListener(OnPlayToggleChanged);
            mBtnPre.onClick.AddListener(OnPreSeek);
            mBtnNext.onClick.AddListener(OnNextSeek);
            mSliderProcess.onValueChanged.AddListener(OnSilderValueChanged);
            /// 滑动条时添加事件
            mSliderProcess.gameObject.ListenerEvent(UnityEngine.EventSystems.EventTriggerType.BeginDrag, OnVideoSliderDown);
            mSliderProcess.gameObject.ListenerEvent(UnityEngine.EventSystems.EventTriggerType.EndDrag, OnVideoSliderUp);

            mBtnPlayIng.onClick.AddListener(OnmBtnPlayIngt);
        }

        /// <summary>
        /// Resume handler for the PlayIng overlay and for touch release. After Play it reruns the
        /// toggle logic with the inverse of isPlaying and sets the toggle and checkmark to match,
        /// so the graphics and OnStartCallBack follow the player's reported state.
        /// </summary>
        private void OnmBtnPlayIngt()
        {
            mPlayer.Play();
            OnPlayToggleChanged(!mPlayer.isPlaying);
            mTogPlay.isOn = !mPlayer.isPlaying;
            mCheckMask.enabled = !mPlayer.isPlaying;
        }

        protected override void InitValue()
        {
            base.InitValue();
            // The flag brackets this write so that resetting the toggle to off does not start
            // playback.
            mPlayToggleFlag = true;
            mTogPlay.isOn = false;
            mTogPauseBg.enabled = !mTogPlay.isOn;            
            mPlayToggleFlag = false;
            mSeeking = false;
        }

        public override void Show()
        {
            base.Show();
            mPlayToggleFlag = true;
            // The toggle shows paused when the player is not playing; the flag keeps this sync
            // from calling Play or Pause.
            mTogPlay.isOn = !mPlayer.isPlaying;
            mTogPauseBg.enabled = !mTogPlay.isOn;
            mPlayToggleFlag = false;
            mSeeking = false;
        }

        /// <summary>
        /// Unlike the base class, the button stays visible after a click.
        /// </summary>
        protected override void OnResolutionClick()
        {
            onOpeation?.Invoke();
            mOnResolutionClick?.Invoke();
        }

        protected override void OnSubTitleClick()
        {
            onOpeation?.Invoke();
            mOnSubTitleClick?.Invoke();
        }

        private bool InvalidVideo()
        {
            return mPlayer == null || !mPlayer.started;
        }

        private void OnPlayToggleChanged(bool isOn)
        {
            mTogPauseBg.enabled = !isOn;
            mCheckMask.enabled = isOn;

            if (mPlayToggleFlag)
                return;

            onOpeation?.Invoke();
            // With no started player, the toggle snaps back to the player's state under the guard
            // and nothing is reported.
            if (InvalidVideo())
            {
                mPlayToggleFlag = true;
                mTogPlay.isOn = !mPlayer.isPlaying;
                mPlayToggleFlag = false;
                return;
            }

            
            // isOn false means play and hides the PlayIng overlay; isOn true pauses and shows it.
            if (!isOn)
            {
                mBtnPlayIng.gameObject.SetActive(false);
                mPlayer.Play();
            }
            else
            {
                mBtnPlayIng.gameObject.SetActive(true);
                mPlayer.Pause();
            }

            OnStartCallBack?.Invoke(isOn);
        }

        /// <summary>
        /// 上一个
        /// </summary>
        private void OnPreSeek()
        {
            onOpeation?.Invoke();
            if (InvalidVideo())
            {
                return;
            }
            // Subtracts SeekTime (15000) from timeMS and lets QuickSeek clamp the result; at 9000
            // the target of -6000 becomes 0.
            QuickSeek(mPlayer.timeMS - SeekTime);
        }
        /// <summary>
        /// 下一个
        /// </summary>
        private void OnNextSeek()
        {
            onOpeation?.Invoke();
            if (InvalidVideo())
            {
                return;
            }
            QuickSeek(mPlayer.timeMS + SeekTime);
        }

        /// <summary>
        /// 快速时间定位
        /// </summary>
        /// <param name="timeMS"></param>
        private void QuickSeek(float timeMS)
        {
            // Clamps to 0..durationMS before seeking: 70000 + 15000 with a duration of 80000 seeks
            // to 80000. The labels update at once instead of waiting for Update.
            if (timeMS < 0)
            {
                timeMS = 0;
            }
            else if (timeMS > mPlayer.durationMS)
            {
                timeMS = mPlayer.durationMS;
            }
            mPlayer.seek = timeMS;
            UpdateProgress(timeMS);
        }


        private void OnSilderValueChanged(float value)
        {
            // An equal value is the slider echoing what Update wrote, not a user change; without
            // this check every Update would seek.
            if (mCurrentTime == value)
            {
                return;
            }
            onOpeation?.Invoke();
            UpdateProgress(mPlayer.durationMS * value);
            // During a drag only the labels follow; the seek happens once, on EndDrag.
            if (mSeeking)
                return;
            // The value is a fraction of durationMS, so 0.25 of 200000 seeks to 50000.
            mPlayer.seek = mPlayer.durationMS * value;
        }

        private void OnVideoSliderDown(BaseEventData eventData)
        {
            mWasPlayingOnScrub = mPlayer.isPlaying;
            if (mWasPlayingOnScrub)
            {
                mPlayer.Pause();
            }
            mSeeking = true;
        }

        private void OnVideoSliderUp(BaseEventData eventData)
        {
            if (mWasPlayingOnScrub)
            {
                mPlayer.Play();
                mWasPlayingOnScrub = false;
            }
            mSeeking = false;
            // Replays the final slider value now that mSeeking is false, so the seek is made; a
            // value equal to mCurrentTime makes no seek.
            OnSilderValueChanged(mSliderProcess.value);
        }

        public void Update()
        {
            // Skipped while dragging or while the player is seeking, so the slider does not jump
            // back to the old position.
            if (mSeeking || mPlayer.isSeeking)
                return;

            //  使用毫秒来计算比例，保留小数
            float targetTime = mPlayer.durationMS;
            // A duration of 0 or less is replaced by 1 to avoid division by zero, and the ratio is
            // then clamped to 0..1; timeMS 30000 over 120000 gives 0.25.
            targetTime = targetTime <= 0 ? 1 : targetTime;
            mCurrentTime = mPlayer.timeMS / targetTime;
            mCurrentTime = Mathf.Clamp01(mCurrentTime);
            mSliderProcess.value = mCurrentTime;
            UpdateProgress(mPlayer.timeMS);
        }

        /// <summary>
        /// true pauses and shows the PlayIng overlay; false resumes through the same path as that
        /// overlay's button.
        /// </summary>
        public void TouchEvent(bool istouch)
        {
            if (istouch)
            {
                mBtnPlayIng.gameObject.SetActive(true);
                mPlayer.Pause();
            }
            else
            {
                OnmBtnPlayIngt();
                mBtnPlayIng.gameObject.SetActive(false);
            }
        }

        public void UpdateProgress(float timeMS)
        {
            // Any progress update while playing hides the PlayIng overlay.
            if (mPlayer.isPlaying)
            {
                mBtnPlayIng.gameObject.SetActive(false);
            }
            // Both labels are rebuilt from milliseconds truncated to long, and the duration label
            // is rewritten on every call.
            mTimePlay.text = SystemTime.GetTimeFormatHideHour((long)timeMS, true);
            mTextTime.text = SystemTime.GetTimeFormatHideHour((long)mPlayer.durationMS, true);
        }
    }
}
