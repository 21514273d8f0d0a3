/*
 * Watches playback on a repeating timer and shows a stall notice when the player's reported time
 * stops advancing for longer than mDelayShowTime, then hides it once time moves again. InitShow
 * must supply the player before Start, because the timer callback reads mPlayer on every tick.
 * Start registers the poll and Finish unregisters it and hides the panel. Show picks the notice
 * text from the value last passed to UpdateResolutionType.
 */
using System.Text;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerBuffing:VideoPlayerComp
    {
        protected IMediaPlayer mPlayer;
        UIButtonExtension mBtnClose;
        UIButtonExtension mBtnSwitch;
        Text mBtnText;
        public bool disableResolutionChiose { get; set; }
        /// <summary>
        /// Set while the stall notice is up, so Show runs only once per stall and Buffed only on
        /// recovery; Hide also clears it.
        /// </summary>
        bool mBuffingFlag;
        TimeLine mBurferingTimer;
        /// <summary>
        /// 延迟显示弹出时间 
        /// </summary>
        long mDelayShowTime = 1000*5;
        /// <summary>
        /// Timer reading (tl.Clockwise) at the last observed time change; a stall is measured from
        /// this point.
        /// </summary>
        long mDelayWaiting;
        VideoResolution mResolutionType;
        /// <summary>
        /// Last seen play time divided by 10, so changes smaller than 10 units of timeMS do not
        /// count as progress.
        /// </summary>
        long mPreTime;
        protected override void InitUI()
        {
            base.InitUI();
            mBtnSwitch = GetComponent<UIButtonExtension>("Text");
            mBtnText = GetComponent<Text>("Text");
            mBtnClose = GetComponent<UIButtonExtension>("close");
            mBtnText.horizontalOverflow = HorizontalWrapMode.Overflow;
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnClose, Hide);
        }
        public void InitShow(IMediaPlayer player)
        {
            mPlayer = player;
        }

        public override void Show()
        {
            base.Show();
            // A locked resolution choice, Auto, or any value ordered below Auto falls back to the
            // configured network error text.
            if (disableResolutionChiose || mResolutionType<=VideoResolution.Auto)
            {
                mBtnText.text = TextConfig.GetString(TEXT_TYPE.NETWORK_ERROR);
            }
            else if (mResolutionType == VideoResolution.HD)
            {
                mBtnText.text = "网络卡住了,请等一下";                
            }
            else if (mResolutionType == VideoResolution.SD)
            {
                mBtnText.text = "网络卡住了,请等一下";
            }
        }

        public void UpdateResolutionType(VideoResolution type)
        {
            mResolutionType = type;
        }

        public void SetOnResolutionClick(UnityEngine.Events.UnityAction onResolutionClick)
        {
            mBtnSwitch.onClick.AddListener(onResolutionClick);
        }

        public override void Hide()
        {
            base.Hide();
            mBuffingFlag = false;
        }

        private void Buffed()
        {
            Hide();
        }

        public void Start()
        {

            Finish();
            mBuffingFlag = false;
            mDelayWaiting = 0;
            mPreTime = 0;
            // Registered with long.MaxValue so it keeps running until Finish unregisters it; the
            // Finish call above drops any earlier timer, so two polls never overlap.
            mBurferingTimer = TimerManager.RegisterMsec(long.MaxValue, (tl) =>
            {
                if (!mPlayer.started || !mPlayer.isPlaying || mPlayer.isSeeking)
                {
                    return;
                }

                if (mPlayer.playProgress >= 1)
                {
                    Finish();
                    return;
                }

                // Example: timeMS 12345 and later 12349 both give 1234, so the stall clock keeps
                // running; 12350 gives 1235 and resets it.
                if ((long)mPlayer.timeMS / 10 == mPreTime)
                {
                    // The notice appears once per stall, after more than mDelayShowTime of
                    // Clockwise has passed since the last time change.
                    if (!mBuffingFlag && tl.Clockwise - mDelayWaiting > mDelayShowTime)
                    {
                        mBuffingFlag = true;
                        Show();
                    }
                }
                else
                {
                    if (mBuffingFlag)
                    {
                        mBuffingFlag = false;
                        Buffed();
                    }
                    mDelayWaiting = tl.Clockwise;
                    mPreTime = (long)mPlayer.timeMS / 10;
                }
            });
            // Set after registration; the callback above runs at this interval.
            mBurferingTimer.CallbackInterval = 100;
        }

        public void Finish()
        {
            Hide();
            mDelayWaiting = 0;
            mBuffingFlag = false;
            if (mBurferingTimer != null)
            {
                TimerManager.UnRegister(mBurferingTimer);
                mBurferingTimer = null;
            }
        }
    }
}
