/*
 * Wraps an IMediaPlayer, built from the panel's parent/Audio and parent/AudioImg children, with
 * play, pause, stop, 15-second skips and slider scrubbing, and mirrors its position into an
 * optional progress slider and two time labels. InitUI must run before InitValue, because the
 * player is built from the objects InitUI finds, and most entry points return early while no
 * player exists. SetUI attaches the slider and labels and hooks pointer down and up on the slider.
 * Update polls the player each frame, except while a drag or a player seek is in progress, so
 * polling never overwrites a value the user is dragging.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLor;
using RenderHeads.Media.AVProVideo;

namespace ReadBook
{
    /// <summary>
    /// 音频播放栏，用于视频播放
    /// </summary>
    public class AudioPlayerPanel : WObject,IUpdateInterface
    {
        GameObject mAudio = null;
        GameObject AudioImg = null;
        Slider mSliderProcess;
        Text mAllTimeText;
        Text mCurrentTimeText;
        IMediaPlayer mPlayer;
        /// <summary>
        /// Last polled position as a fraction from 0 to 1 of the duration. OnSilderValueChanged
        /// compares the released slider value with it to skip a seek when the slider was not moved.
        /// </summary>
        float mCurrentTime = 0;
        /// <summary>
        /// Set on pointer down when the player was playing, so pointer up knows to resume.
        /// </summary>
        bool mWasPlayingOnScrub = false;
        /// <summary>
        /// True between slider pointer down and up. It keeps Update from overwriting the slider
        /// while the user drags.
        /// </summary>
        bool mSeeking = false;
        /// <summary>
        /// Skip step in milliseconds (15 s) used by OnPreSeek and OnNextSeek.
        /// </summary>
        float SeekTime = 15000f;

        public bool IsPlaying { get { return mPlayer != null && mPlayer.isPlaying; } }
        public float CurrentTime { get { if (mPlayer == null) return 0; return mPlayer.timeMS; } }
        public float DurationMS { get { if (mPlayer == null) return 0;  return mPlayer.durationMS; } }

        protected override void InitUI()
        {
            base.InitUI();

            AudioImg = transform.Find("parent/AudioImg").gameObject;
            mAudio = transform.Find("parent/Audio").gameObject;
        }

        protected override void AddEvent()
        {
            base.AddEvent();
        }

        protected override void InitValue()
        {
            base.InitValue();

            // Depends on mAudio and AudioImg having been found in InitUI.
            mPlayer = TSingleton<VideoPlayerManager>.Singleton.CreateMediaPlayer(mAudio, AudioImg, MediaPlayerType.AVProMP);
        }

        public void SetUI(Slider sliderProcess, Text allTime, Text currentTime)
        {
            mSliderProcess = sliderProcess;
            mAllTimeText = allTime;
            mCurrentTimeText = currentTime;

            // Labels can still be set without a slider; only the drag listeners need it.
            if (mSliderProcess == null)
                return;

            HotFixAbsClass.ListenerEvent(mSliderProcess.gameObject, EventTriggerType.PointerDown, OnVideoSliderDown);
            HotFixAbsClass.ListenerEvent(mSliderProcess.gameObject, EventTriggerType.PointerUp, OnVideoSliderUp);
        }

        public void SetOnAudioPlayEnd(Action action)
        {
            if (mPlayer == null)
                return;

            mPlayer.onFinishedPlaying = action;
        }

        public void SetOnError(Action<int> action)
        {
            if (mPlayer == null)
                return;

            // Wraps the callback so each error is logged and its code reaches the caller as an
            // int. With a null action the error is only logged.
            mPlayer.onError = (ErrorCode errorCode) =>
            {
                LogUtils.LogError("ErrorCode " + errorCode);
                action?.Invoke((int)errorCode);
            };
        }

        public void Update()
        {
            if (mPlayer == null)
                return;

            if(mSeeking || mPlayer.isSeeking)
                return;

            float allTime = mPlayer.durationMS;
            // A zero or negative duration, such as before media loads, is treated as 1 ms to avoid
            // dividing by zero. Example: 30000 ms played of 120000 gives 0.25.
            allTime = allTime <= 0 ? 1 : allTime;
            mCurrentTime = mPlayer.timeMS / allTime;
            mCurrentTime = Mathf.Clamp01(mCurrentTime);
            if (mSliderProcess != null)
                mSliderProcess.value = mCurrentTime;

            UpdateProgress(mPlayer.timeMS);
        }

        public bool Play(string url,float delayTime = 0)
        {
            if (mPlayer == null)
                return false;

            LogUtils.Log("Play url = " + url);

            return mPlayer.Play(url,delayTime);
        }

        public void Play()
        {
            if (mPlayer == null)
                return;

            if (!mPlayer.isPlaying)
            {
                LogUtils.Log("Play ()");
                mPlayer.Play();
            }
        }

        public void Pause()
        {
            if (mPlayer == null)
                return;

            if (mPlayer.isPlaying)
            {
                LogUtils.Log("Pause ()");
                mPlayer.Pause();
            }
        }

        public void Stop()
        {
            if (mPlayer == null)
                return;

            if (mPlayer.isPlaying)
            {
                LogUtils.Log("Stop ()");
                mPlayer.Stop();
            }
        }

        /// <summary>
        /// 无效视频
        /// </summary>
        /// <returns></returns>
        bool InvalidVideo()
        {
            // The video counts as invalid until the player reports started, so skip buttons do
            // nothing before playback begins.
            return mPlayer == null || !mPlayer.started;
        }

        /// <summary>
        /// 回退15s
        /// </summary>
        public void OnPreSeek()
        {
            if (InvalidVideo()) return;

            QuickSeek(mPlayer.timeMS - SeekTime);
        }

        /// <summary>
        /// 前进15s
        /// </summary>
        public void OnNextSeek()
        {
            if (InvalidVideo()) return;

            QuickSeek(mPlayer.timeMS + SeekTime);
        }

        public void QuickSeek(float timeMS)
        {
            // Clamps the target into 0..durationMS. Example: at 8000 ms, OnPreSeek asks for -7000,
            // which becomes 0. The labels update at once, before the player reports the new time.
            if (timeMS < 0f)
            {
                timeMS = 0;
            }
            else if (timeMS > mPlayer.durationMS)
            {
                timeMS = mPlayer.durationMS;
            }

            LogUtils.Log("QuickSeek timeMS = " + timeMS);

            mPlayer.seek = timeMS;

            UpdateProgress(timeMS);
        }

        /// <summary>
        /// 滑条值改变
        /// </summary>
        /// <param name="value"></param>
        void OnSilderValueChanged(float value)
        {
            // An unchanged value since the last poll means the slider was not moved, so no seek is
            // made.
            if (mCurrentTime == value)
                return;

            UpdateProgress(mPlayer.durationMS * value);
            
            // While dragging, only the labels follow the slider; the seek happens once, on
            // release.
            if (mSeeking)
                return;

            LogUtils.Log("OnSilderValueChanged value = " + value);

            // Seek target is the fraction times the duration: 0.5 of 200000 ms seeks to 100000 ms.
            mPlayer.seek = mPlayer.durationMS * value;
            
        }

        void OnVideoSliderDown(BaseEventData eventData)
        {
            mWasPlayingOnScrub = mPlayer.isPlaying;
            if (mWasPlayingOnScrub)
            {
                // Playback is held during the drag and resumed on pointer up.
                mPlayer.Pause();
            }
            mSeeking = true;
        }

        void OnVideoSliderUp(BaseEventData eventData)
        {
            // Playback resumes and mSeeking clears before the final call, so OnSilderValueChanged
            // passes its mSeeking check and applies the released value.
            if (mWasPlayingOnScrub)
            {
                mPlayer.Play();
                mWasPlayingOnScrub = false;
            }
            mSeeking = false;

            if (mSliderProcess != null)
                OnSilderValueChanged(mSliderProcess.value);
        }

        public void UpdateProgress(float timeMS)
        {
            if(mCurrentTimeText != null)
                mCurrentTimeText.text =  SystemTime.GetTimeFormatHideHour((long)timeMS, true);

            if (mAllTimeText != null)
                mAllTimeText.text = SystemTime.GetTimeFormatHideHour((long)mPlayer.durationMS, true);
        }
    }
}
