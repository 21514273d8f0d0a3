/*
 * Plays a course video in a full-screen window over a media player from VideoPlayerManager, with
 * resolution and subtitle choosers, loading, buffering, error and resume tips, and two control
 * skins. AfterShow clears the UI and hands the show parameter to PlayForParam, which stores it as
 * a ShowParam and then calls itself again with either a WSVodUrl, which allows resolution
 * switching, or a plain URL string. Player callbacks drive what happens next: the first frame
 * starts the progress timer and tips, finishing saves the last frame, and an error shows the
 * reload panel. The resolution and subtitle chosen for each resolutionId are kept in mRecords when
 * the window hides and restored when it is shown again.
 */
namespace ReadBook
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using SolreLor;
	using Object = UnityEngine.Object;

	/// <summary>
	/// Holds the HLS and MP4 URL sets for one video plus its subtitle list; Current picks which set
	/// the URL lookups use.
	/// </summary>
	public class WSVodUrl
	{
		public WSVodUrlData hls;
		public WSVodUrlData mp4;
		public List<SubTitleUrl> subTittleUrls;

		/// <summary>
		/// The MP4 set is used when the default player type for the saved video-type preference is
		/// UnityMP, or when IsWin8Below is true; otherwise the HLS set is used.
		/// </summary>
		public WSVodUrlData Current { get { return TSingleton<VideoPlayerManager>.Singleton.GetDefaultType((MediaPlayerType)SystemPrefs.Current().currentVideoType) == MediaPlayerType.UnityMP || VideoPlayerManager.IsWin8Below() ? mp4 : hls; } }
		public List<SubTitleUrl> SubTitles { get { return subTittleUrls; } }
	}

	public class WSCourseLiveVideoData
	{
		public long courseId;
		public WSVodUrl vodUrl;
		public List<SubTitleUrl> subtitleList;
		public int vodOffset;

		/// <summary>
		/// Copies subtitleList into vodUrl.subTittleUrls on read, but only when vodUrl has none
		/// yet, so subtitles sent apart from the URL set still reach it.
		/// </summary>
		public WSVodUrl VodUrl
		{
			get
			{
				if (subtitleList != null && vodUrl.subTittleUrls == null)
				{
					vodUrl.subTittleUrls = subtitleList;
				}
				return vodUrl;
			}
		}
	}

	public class VideoPlayerWindow : WWindow, IUpdateInterface
	{
		#region UI
		private VideoPlayerResolutionChoise mChoise;
		private VideoPlayerSubTitleChoise mSubTitleChoise;
		private VideoPlayerLoading mLoading;
		private VideoPlayerBuffing mBuffing;
		private VideoPlayerError mError;
		private VideoPlayerChoiceTip mChoiceTip;
		private VideoPlayerRecordTip mRecordTip;
		private VideoPlayerDefaultSkin mDefaultSkin;
		private VideoPlayerSkin mSkin;
		private VideoPlayerDefaultSkin mCurSkin;
		private RectTransform mBackground;
		private RawImage mVideoFrame;
		private GameObject mReplayFlag;
		#endregion
		private TimeLine mHideBtnTimer;
		private IMediaPlayer mVideo;
		private WSVodUrl mUrlData;
		private VideoResolution mResolution;
		/// <summary>
		/// The setter also pushes the value to mBuffing, so mBuffing must exist before the first
		/// assignment; InitValue creates it first.
		/// </summary>
		private VideoResolution resolution { get { return mResolution; } set { mResolution = value; mBuffing.UpdateResolutionType(value); } }
		private Text mSubTittleText;
		private VideoSubTitleType mSubTitle;
		private VideoSubTitleType subTitle { get { return mSubTitle; } set { mSubTitle = value; } }
		private bool mDisableResolutionChiose;
		private bool mDisableSubTitleChiose;
		private ShowParam mShowParam;
		private List<RecordData> mRecords;
		private Texture2D _lastFrame;
		private TimeLine mCallProgressTimer;
		/// <summary>
		/// Gives null whenever the current ShowParam has saveLastFrame turned off, even if a frame
		/// was captured earlier.
		/// </summary>
		public Texture2D lastFrame { get { if (!mShowParam.saveLastFrame) return null; return _lastFrame != null ? _lastFrame : null; } private set { _lastFrame = value; } }

		protected override void InitUI()
		{
			base.InitUI();
			mBackground = this.GetComponent<RectTransform>("Animations");
			mVideoFrame = this.GetComponent<RawImage>("Animations/videoFrame");
			mReplayFlag = FindObject("Animations/replayFlag");
			mSubTittleText = this.GetComponent<Text>("Animations/SubTittle");

			GameObject orientationObject = GameObject.Find("SDK_Orientation");
			StatusBar = orientationObject != null ? orientationObject.GetComponent<SDK_Orientation>() : null;
		}

		/// <summary>
		/// Creates the media player with the default type and wraps each child panel; the panel
		/// wrappers must exist before AddEvent wires their callbacks.
		/// </summary>
		protected override void InitValue()
		{
			base.InitValue();
			mRecords = new List<RecordData>();
			videoObj = FindObject("Video");
			imageObj = FindObject("Animations/VideoImage");
			videoObj.SetActive(true);
			imageObj.SetActive(true);
			mVideo = TSingleton<VideoPlayerManager>.Singleton.CreateMediaPlayer(videoObj, imageObj, MediaPlayerType.Default);
			mChoise = WObject.Create<VideoPlayerResolutionChoise>(FindObject("Animations/ResolutionChoise"));
			mSubTitleChoise = WObject.Create<VideoPlayerSubTitleChoise>(FindObject("Animations/SubTittleChoise"));
			mLoading = WObject.Create<VideoPlayerLoading>(FindObject("Loading"));
			mBuffing = WObject.Create<VideoPlayerBuffing>(FindObject("Animations/Buffing"));
			mError = WObject.Create<VideoPlayerError>(FindObject("LoadErr"));
			mChoiceTip = WObject.Create<VideoPlayerChoiceTip>(FindObject("Animations/ChoiceTip"));
			mRecordTip = WObject.Create<VideoPlayerRecordTip>(FindObject("Animations/Record"));
			mDefaultSkin = WObject.Create<VideoPlayerDefaultSkin>(FindObject("Animations/DefaultSkin"));
			mSkin = WObject.Create<VideoPlayerSkin>(FindObject("Animations/Skin"));
			mSliderProcess = FindObject("Animations/Skin/down/Slider").GetComponent<Slider>();
			resolution = VideoResolution.FD;
		}

		protected override void AddEvent()
		{
			base.AddEvent();
			HotFixAbsClass.ListenerEvent(mBackground.gameObject, EventTriggerType.PointerClick, OnPointerClick);
			mVideo.onFinishedPlaying = OnFinishedPlaying;
			mVideo.onError = OnErrorReceived;
			mVideo.onFirstFrameReady = OnStarted;
			mChoise.onValueChanged = OnResolutionChiose;
			mSubTitleChoise.onValueChanged = OnSubTitleChiose;
			mBuffing.SetOnResolutionClick(OnBuffingFDClick);
			mBuffing.InitShow(mVideo);
			mError.SetReloadClick(OnReloadClick);
			mRecordTip.InitShow(mVideo);
			mDefaultSkin.InitShow(mVideo);
			mDefaultSkin.SetOnBack(OnBack);
			mDefaultSkin.SetOnResolutionClick(OnResolutionClick);
			mDefaultSkin.SetOnSubTitleClick(OnSubTitleClick);
			mDefaultSkin.onOpeation = OnSkinOperation;
			mSkin.InitShow(mVideo);
			mSkin.SetOnBack(OnBack);
			mSkin.SetOnResolutionClick(OnResolutionClick);
			mSkin.SetOnSubTitleClick(OnSubTitleClick);
			mSkin.onOpeation = OnSkinOperation;
		}

		/// <summary>
		/// With no show parameter the window hides at once; otherwise it starts from a cleared UI
		/// with the default skin, which PlayForParam may swap for mSkin.
		/// </summary>
		protected override void AfterShow()
		{
			base.AfterShow();

			if (mParam == null)
			{
				Hide();
				return;
			}

			Utils.StopMusic();
			ClearUI();
			mCurSkin = mDefaultSkin;

			PlayForParam(mParam);
			if (mShowParam.VideoName != null) { mSkin.InitData(mShowParam.VideoName); }
			if (StatusBar != null) { StatusBar.HideBar(); }
		}

		public override void OnRevMsg(string key, object msg)
		{
			base.OnRevMsg(key, msg);
			if (key == UIWindowType.KEY_PAUSE_VIDEO)
			{
				if (mVideo.isPlaying)
				{
					mVideo.Pause();
				}
			}
			else if (key == UIWindowType.KEY_PLAY_VIDEO)
			{
				if (!mVideo.isPlaying)
				{
					mVideo.Play();
				}
			}
			else if (key == UIWindowType.KEY_REST_VIDEO)
			{
				OnReloadClick();
			}
		}

		/// <summary>
		/// Disables resume on app unpause so a hidden window stays silent, stops playback only if
		/// it is active, and saves the current choices under the current resolutionId.
		/// </summary>
		protected override void OnHide()
		{
			base.OnHide();
			mVideo.PlayMediaOnAppUnpause = false;
			if (mVideo.isPlaying || mVideo.isBuffering)
			{
				mVideo.Stop();
			}

			if (mShowParam != null) { SaveRecords(); }//mShowParam can be null
			ClearProgressTimer();
		}

		/// <summary>
		/// Upserts one record per resolutionId, so showing the same id again overwrites its stored
		/// resolution and subtitle and never adds a duplicate.
		/// </summary>
		private void SaveRecords()
		{
			RecordData data = mRecords.Find(item => item.recordId == mShowParam.resolutionId);
			if (data == null)
			{
				mRecords.Add(new RecordData() { resolution = resolution, subtitleType = subTitle, recordId = mShowParam.resolutionId });
			}
			else
			{
				data.resolution = resolution;
				data.subtitleType = subTitle;
			}
		}

		/// <summary>
		/// Returns NONE when this id has no record, which PlayForParam reads as "use the default
		/// resolution".
		/// </summary>
		private VideoResolution GetRecordResolution(int recordId)
		{
			RecordData data = mRecords.Find(item => item.recordId == recordId);
			if (data == null) { return VideoResolution.NONE; }
			return data.resolution;
		}

		/// <summary>
		/// Restores a saved subtitle only if the new subtitle list still has an entry of that type
		/// with a non-empty URL; for example, a saved EN with a list holding only a CN entry yields
		/// NONE.
		/// </summary>
		private VideoSubTitleType GetSubTitleType(int recordId, List<SubTitleUrl> subTitleUrls)
		{
			if (subTitleUrls == null) return VideoSubTitleType.NONE;
			RecordData data = mRecords.Find(item => item.recordId == recordId);
			if (data == null) { return VideoSubTitleType.NONE; }
			for (int i = 0; i < subTitleUrls.Count; i++)
			{
				SubTitleUrl url = subTitleUrls[i];
				if (url.type == (int)data.subtitleType && !string.IsNullOrEmpty(url.url))
				{
					return data.subtitleType;
				}
			}
			return VideoSubTitleType.NONE;
		}

		public override bool OnEscPress()
		{
			return false;
		}

		public override void ToBack()
		{
			Utils.SwitchOrientation(ScreenOrientation.Portrait);
			var panel = TSingleton<UIManager>.Singleton.GetWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL);
			if (panel != null) panel.SeleActive();
			base.ToBack();
		}

		/// <summary>
		/// Dispatches on the parameter's runtime type. The ShowParam branch settles the resolution
		/// (saved record, else default, then stepped down to one that has a URL) and the subtitle,
		/// then calls this method again with the URL data. The WSVodUrl and string branches read
		/// mShowParam, so a ShowParam call must come first.
		/// </summary>
		protected void PlayForParam(object param, float process = 0f)
		{
			if (param is ShowParam)
			{
				mShowParam = param as ShowParam;
				resolution = GetRecordResolution(mShowParam.resolutionId);
				if (resolution == VideoResolution.NONE) { resolution = mShowParam.defaultResolution; }
				resolution = EnsureResolutionType(resolution, mShowParam.volUrl);
				subTitle = GetSubTitleType(mShowParam.resolutionId, mShowParam.subtitle);

				mDefaultSkin.OnSelectedResolution(resolution);
				mSkin.OnSelectedResolution(resolution);
				mDefaultSkin.OnSelectSubTitle(subTitle);
				mSkin.OnSelectSubTitle(subTitle);
				mCurSkin = mShowParam.showSkin ? mSkin : mDefaultSkin;

				if (mShowParam.volUrl != null)
				{
					// process is multiplied by 1000 to reach the millisecond scale of timeMS;
					// onProgress divides timeMS by 1000 to report it back on the same scale as
					// process.
					PlayForParam(mShowParam.volUrl, mShowParam.process * 1000);
				}
				else if (!string.IsNullOrEmpty(mShowParam.url))
				{
					PlayForParam(mShowParam.url, mShowParam.process * 1000);
				}

				// The background is hidden here only when it will be animated in on the first
				// frame and a saved frame exists; otherwise it can show the saved frame while the
				// stream loads.
				if (mShowParam.startedShow && lastFrame != null)
				{
					mBackground.gameObject.SetActive(false);
				}
				else if (mShowParam.showLastFrame)
				{
					mBackground.gameObject.SetActive(true);
					SetVideoFrame();
				}

				mReplayFlag.SetActive(mShowParam.showReplayFlag);
				mCurSkin.EnableBack(mShowParam.showBack);
				mVideo.PlayMediaOnAppUnpause = mShowParam.playMediaOnAppUnPause;
				mVideo.PauseMediaOnAppPause = mShowParam.pauseMediaOnAppPause;
				mCurSkin.SetOnStartCallBack(mShowParam.OnStartCallBack);
			}
			else if (param is WSVodUrl)
			{
				mUrlData = param as WSVodUrl;
				// The loading panel appears only if the player accepted the URL; Play returns
				// false when mUrlData is null.
				if (Play(resolution, process)) { mLoading.Show(); }
				SetSubTitle(subTitle);
				mDisableResolutionChiose = false;
				mDisableSubTitleChiose = mShowParam.subtitle == null || mShowParam.subtitle.Count <= 0;
				mBuffing.disableResolutionChiose = false;
				mChoise.EnsureResolution(mUrlData);
				mSubTitleChoise.EnsureSubTitle(mShowParam.subtitle);
				mCurSkin.EnableResolutionSelect(!mDisableResolutionChiose);
				mCurSkin.EnableSubTitleSelect(!mDisableSubTitleChiose);
			}
			else if (param is string)
			{
				// A bare URL has no alternative resolutions, so resolution selection is turned off
				// in the skin and in the buffering panel.
				mDisableResolutionChiose = true;
				mDisableSubTitleChiose = mShowParam.subtitle == null || mShowParam.subtitle.Count <= 0;
				mBuffing.disableResolutionChiose = true;
				mUrlData = null;
				if (mVideo.Play((string)param, process)) { mLoading.Show(); }
				SetSubTitle(subTitle);
				mCurSkin.EnableResolutionSelect(!mDisableResolutionChiose);
				mCurSkin.EnableSubTitleSelect(!mDisableSubTitleChiose);
			}
			else
			{
				LogUtils.LogError("What parameter did you pass!???");
			}

			// Runs after each call, nested ones included, so an empty or missing subtitle list
			// always hides the subtitle text.
			if (mShowParam.subtitle == null || mShowParam.subtitle.Count <= 0)
			{
				mSubTittleText.gameObject.SetActive(false);
			}
		}

		private SDK_Orientation StatusBar;
		private GameObject videoObj;
		private GameObject imageObj;
		/// <summary>
		/// Uses the normal ToBack path when the ShowParam has no onBackClick; otherwise the
		/// callback receives the player and the window stays open, with the status bar shown,
		/// portrait orientation restored and the detail panel reselected.
		/// </summary>
		private void OnBack()
		{
			ClearProgressTimer();

			if (mShowParam != null && mShowParam.onBackClick == null)
			{
				ToBack();
			}
			else
			{ 
				if (StatusBar != null) { StatusBar.ShowBar(); }

				mShowParam?.onBackClick?.Invoke(mVideo);
				Utils.SwitchOrientation(ScreenOrientation.Portrait);
				var panel = TSingleton<UIManager>.Singleton.GetWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL);
				if (panel != null) panel.SeleActive();
			}
		}

		/// <summary>
		/// Restores the player's cached unpause behaviour, which OnHide turned off, and hides every
		/// panel at once without animation so no state from the last video shows.
		/// </summary>
		private void ClearUI()
		{
			mVideo.PlayMediaOnAppUnpause = mVideo.cachePlayMediaOnAppUnpause;
			ClearProgressTimer();
			mReplayFlag.gameObject.SetActive(false);
			mVideoFrame.gameObject.SetActive(false);
			mChoise.HideImmediate();
			mSubTitleChoise.HideImmediate();
			mLoading.HideImmediate();
			mError.HideImmediate();
			mBuffing.HideImmediate();
			mChoiceTip.HideImmediate();
			mDefaultSkin.HideImmediate();
			mSkin.HideImmediate();
			mRecordTip.HideImmediate();
		}

		/// <summary>
		/// Unregisters the progress timer and nulls the field, so calling it twice, or with no
		/// timer, does nothing.
		/// </summary>
		private void ClearProgressTimer()
		{
			if (mCallProgressTimer != null)
			{
				TimerManager.UnRegister(mCallProgressTimer);
				mCallProgressTimer = null;
			}
		}

		private void SetVideoFrame()
		{
			if (lastFrame != null)
			{
				mVideoFrame.gameObject.SetActive(true);
				mVideoFrame.texture = lastFrame;
				Utils.ScaleToFitRect(mVideoFrame.rectTransform, mVideoFrame.transform.parent as RectTransform, lastFrame);
			}
		}

		/// <summary>
		/// Called on the first frame. It drops the placeholder frame, raises onVideoStarted, starts
		/// progress reporting and shows the resume tip after a one-second LeanTween delay.
		/// </summary>
		private void OnStarted()
		{
			if (mShowParam != null)
			{
				if (mVideoFrame.gameObject.activeInHierarchy)
				{
					mVideoFrame.gameObject.SetActive(false);
				}
				mShowParam.onVideoStarted?.Invoke();
				if (mShowParam.startedShow)
				{
					VideoPlayerComp.AniShowObject(mBackground, true, false);
				}
				StartCallProcess();
				LeanTween.delayedCall(1, ShowRecordTip);
			}
			mLoading.Hide();
			mChoiceTip.Hide();
			mBuffing.Start();
		}

		/// <summary>
		/// Shows the reload panel and stops progress reporting; OnReloadClick restarts both.
		/// </summary>
		private void OnErrorReceived(RenderHeads.Media.AVProVideo.ErrorCode message)
		{
			mLoading.Hide();
			mError.Show();
			ClearProgressTimer();
		}

		private void OnFinishedPlaying()
		{
			if (mShowParam != null && mShowParam.saveLastFrame)
			{
				SaveFrameToPng();
			}
			mShowParam?.onVideoPlayEnd?.Invoke();
			mBuffing.Finish();
			ClearProgressTimer();
		}

		/// <summary>
		/// A negative or zero callProgressInterval (the default is -1) turns reporting off. The
		/// timer is registered with a countdown of Int32.MaxValue so it keeps ticking, and any tick
		/// that still sees that starting countdown is skipped before onProgress is called.
		/// </summary>
		private void StartCallProcess()
		{
			if (mShowParam != null && mShowParam.callProgressInterval > 0)
			{
				mCallProgressTimer = TimerManager.Register(Int32.MaxValue, tl =>
				{
					if (tl.Countdown == Int32.MaxValue) return;
					mShowParam.onProgress?.Invoke(mVideo.timeMS / 1000f);
				});
				mCallProgressTimer.CallbackInterval = mShowParam.callProgressInterval;
			}
		}

		/// <summary>
		/// The resume tip only makes sense when playback began from a saved position, so it needs
		/// process above zero as well as showRecordTip.
		/// </summary>
		private void ShowRecordTip()
		{
			if (mShowParam != null && mShowParam.showRecordTip && mShowParam.process > 0)
			{
				mRecordTip.Show();
			}
		}

		private void OnReloadClick()
		{
			ClearProgressTimer();//reload must destroy exist progress callback, it will generate a new callback after OnStarted
			// Replaces the media player object and resumes at timeMS, using mShowParam.url only
			// when no URL set was given; mSkin is re-bound because it holds the player reference.
			mVideo = TSingleton<VideoPlayerManager>.Singleton.ChangeMediaPlayer(videoObj, imageObj);
			mLoading.Hide();
			mError.Hide();
			if (mUrlData == null && mShowParam != null && !string.IsNullOrEmpty(mShowParam.url)) { mVideo.Play(mShowParam.url, mVideo.timeMS); }
			else { Play(resolution, mVideo.timeMS); }
			mSkin.InitShow(mVideo);
			SetSubTitle(subTitle);
		}

		/// <summary>
		/// Steps one level down per click, HD to SD and SD to FD; at FD the resolution stays as it
		/// is and the buffering panel just hides.
		/// </summary>
		private void OnBuffingFDClick()
		{
			if (mDisableResolutionChiose) { return; }
			if (resolution == VideoResolution.HD) { OnResolutionChiose(VideoResolution.SD); }
			else if (resolution == VideoResolution.SD) { OnResolutionChiose(VideoResolution.FD); }
			mBuffing.Hide();
		}

		/// <summary>
		/// Destroys the earlier captured texture before taking a new one so textures do not pile
		/// up, then replaces the PNG file at the save path. Any exception is logged instead of
		/// thrown, so a failed capture does not interrupt the end-of-video callbacks.
		/// </summary>
		private void SaveFrameToPng()
		{
			if (mVideo == null || !mVideo.started)
			{
				LogUtils.Log("Midea is not started and can't be saved!");
				return;
			}
			try
			{
				if (lastFrame != null)
				{
					DestroyImmediate(lastFrame);
				}
				lastFrame = mVideo.ExtractFrame();
				if (lastFrame != null)
				{
					string path = VideoPlayerManager.GetSaveFramePath();
					FileUtils.FileDelete(path);
					FileUtils.WriteAllBytes(path, lastFrame.EncodeToPNG());
				}
			}
			catch (Exception ex)
			{
				LogUtils.LogError(ex);
			}
		}

		/// <summary>
		/// Avoids restarting the stream when the selected resolution is already playing; otherwise
		/// it resumes at the current timeMS.
		/// </summary>
		private void PlayByType(VideoResolution type)
		{
			if (resolution == type) return;
			Play(type, mVideo.timeMS);
		}

		/// <summary>
		/// Rebinds the subtitle display to the URL for this type; an unknown type gives an empty
		/// URL, and NONE also hides the text.
		/// </summary>
		private void SetSubTitle(VideoSubTitleType type)
		{
			subTitle = type;
			mVideo.SetSubTitle(new SubTitleDisplay.SubTittle(mSubTittleText, GetSubTitleUrl(type, mShowParam.subtitle)));
			if (subTitle != VideoSubTitleType.NONE)
			{
				mSubTittleText.gameObject.SetActive(true);
			}
			else
			{
				mSubTittleText.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Despite its name it returns the media duration in milliseconds.
		/// </summary>
		public float PlayStart()
		{
			return mVideo.durationMS;
		}

		private Slider mSliderProcess;
		public void SetSlider(float value)
		{
			mSliderProcess.value = value;
		}

		/// <summary>
		/// Sets the resolution before playing so the buffering panel and later lookups agree, and
		/// clears the progress timer because OnStarted registers a new one.
		/// </summary>
		public bool Play(VideoResolution type, float process = 0)
		{
			if (mUrlData == null) return false;
			resolution = type;
			ClearProgressTimer();
			return mVideo.Play(GetResolutionUrl(type, mUrlData), process);
		}

		/// <summary>
		/// A tap first closes whichever chooser is open and only then toggles the skin; the
		/// auto-hide timer restarts only when the full skin is in use or the skin was just shown.
		/// </summary>
		public override void OnPointerClick(BaseEventData eventData)
		{
			base.OnPointerClick(eventData);
			KillHideTimer();
			if (mChoise.activeInHierarchy)
			{
				mChoise.Hide();
				if (mCurSkin is VideoPlayerSkin) { StartHideTimer(); }
			}
			else if (mSubTitleChoise.activeInHierarchy)
			{
				mSubTitleChoise.Hide();
				if (mCurSkin is VideoPlayerSkin) { StartHideTimer(); }
			}
			else
			{
				if (mCurSkin.activeInHierarchy)
				{
					mCurSkin.Hide();
				}
				else
				{
					mCurSkin.Show();
					StartHideTimer();
				}
			}
		}

		/// <summary>
		/// Any use of the skin's controls restarts the auto-hide countdown.
		/// </summary>
		private void OnSkinOperation()
		{
			KillHideTimer();
			StartHideTimer();
		}

		private void KillHideTimer()
		{
			if (mHideBtnTimer != null)
			{
				TimerManager.UnRegister(mHideBtnTimer);
				mHideBtnTimer = null;
			}
		}

		/// <summary>
		/// Registers a three-unit countdown on TimerManager that hides the current skin when it
		/// expires; callers kill the old timer first so only one is live.
		/// </summary>
		private void StartHideTimer()
		{
			mHideBtnTimer = TimerManager.Register(3, tl => { mCurSkin.Hide(); });
		}

		/// <summary>
		/// The switch tip and the skin label update only on a real change; the subtitle is
		/// re-applied because Play may restart the player.
		/// </summary>
		private void OnResolutionChiose(VideoResolution type)
		{
			if (resolution != type)
			{
				mCurSkin.OnSelectedResolution(type);
				mChoiceTip.Show();
			}

			PlayByType(type);
			SetSubTitle(subTitle);
			mChoise.Hide();
		}

		/// <summary>
		/// Opening the resolution chooser closes the subtitle chooser, so at most one is open; when
		/// it hides, the auto-hide timer restarts and the resolution button returns.
		/// </summary>
		private void OnResolutionClick()
		{
			KillHideTimer();
			if (mChoise.activeInHierarchy) { mChoise.Hide(); }
			else
			{
				mChoise.SetPos(mCurSkin is VideoPlayerSkin);
				mChoise.Show();
				mChoise.SelectTo(resolution);
				mChoise.OnHideAction = () =>
				{
					OnSkinOperation();
					mCurSkin.ShowResolutionBtn();
				};
				mSubTitleChoise.Hide();
			}
		}

		private void OnSubTitleChiose(VideoSubTitleType type)
		{
			if (subTitle != type)
			{
				mCurSkin.OnSelectSubTitle(type);
			}
			SetSubTitle(type);
			mSubTitleChoise.Hide();
		}

		private void OnSubTitleClick()
		{
			KillHideTimer();
			if (mSubTitleChoise.activeInHierarchy) { mSubTitleChoise.Hide(); }
			else
			{
				mSubTitleChoise.SetPos(mCurSkin is VideoPlayerSkin, mCurSkin.GetsSubTitleRect());
				mSubTitleChoise.Show();
				mSubTitleChoise.SelectTo(subTitle);
				mSubTitleChoise.OnHideAction = () =>
				{
					OnSkinOperation();
					mCurSkin.ShowSubTitleBtn();
				};
				mChoise.Hide();
			}
		}

		/// <summary>
		/// Every branch currently returns the CONFIRM text, whatever the type.
		/// </summary>
		public static string GetText(VideoSubTitleType type)
		{
			switch (type)
			{
				case VideoSubTitleType.NONE: return TextConfig.GetString(TEXT_TYPE.CONFIRM);
				case VideoSubTitleType.CN: return TextConfig.GetString(TEXT_TYPE.CONFIRM);
				case VideoSubTitleType.EN: return TextConfig.GetString(TEXT_TYPE.CONFIRM);
				case VideoSubTitleType.CN_EN: return TextConfig.GetString(TEXT_TYPE.CONFIRM);
				default: return TextConfig.GetString(TEXT_TYPE.CONFIRM);
			}
		}

		public static string GetText(VideoResolution type)
		{
			if (type == VideoResolution.FD) { return TextConfig.GetString(TEXT_TYPE.CONFIRM); }
			return TextConfig.GetString(TEXT_TYPE.CONFIRM);
		}

		/// <summary>
		/// Steps the resolution down one enum value at a time until it reaches FD or finds a
		/// non-empty URL; with no URL data the requested type is returned unchanged.
		/// </summary>
		public static VideoResolution EnsureResolutionType(VideoResolution type, WSVodUrl vodUrl)
		{
			if (vodUrl == null) { return type; }
			if (type == VideoResolution.FD) { return type; }
			if (string.IsNullOrEmpty(GetResolutionUrl(type, vodUrl))) { return EnsureResolutionType(--type, vodUrl); }
			return type;
		}

		/// <summary>
		/// FD reads the FD URL, SD reads the LD URL and every other value reads the SD URL from the
		/// chosen set; null data or a null set gives null.
		/// </summary>
		public static string GetResolutionUrl(VideoResolution type, WSVodUrl vodUrl)
		{
			if (type == VideoResolution.FD) { return vodUrl?.Current?.FD; }
			if (type == VideoResolution.SD) { return vodUrl?.Current?.LD; }
			return vodUrl?.Current?.SD;
		}

		/// <summary>
		/// Returns the URL of the first entry matching the type, or an empty string when the list
		/// is null or has no match.
		/// </summary>
		public static string GetSubTitleUrl(VideoSubTitleType type, List<SubTitleUrl> subTitleUrl)
		{
			if (subTitleUrl == null) return string.Empty;
			for (int i = 0; i < subTitleUrl.Count; i++)
			{
				if (subTitleUrl[i].type == (int)type) return subTitleUrl[i].url;
			}
			return String.Empty;
		}

		/// <summary>
		/// Releases the captured texture and returns the media player to the manager so neither
		/// outlives the window.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (_lastFrame != null)
			{
				DestroyImmediate(_lastFrame);
				_lastFrame = null;
			}
			if (mVideo != null)
			{
				mVideo.Stop();
				TSingleton<VideoPlayerManager>.Singleton.Destory(mVideo);
			}
		}
		/// <summary>
		/// One saved choice of resolution and subtitle, keyed by recordId, which matches
		/// ShowParam.resolutionId.
		/// </summary>
		public class RecordData
		{
			public VideoSubTitleType subtitleType;
			public VideoResolution resolution;
			public int recordId;
		}

		/// <summary>
		/// Options for one showing. process is a start position on the same scale as onProgress
		/// values; resolutionId keys the saved choices; callProgressInterval of zero or less turns
		/// progress callbacks off.
		/// </summary>
		public class ShowParam
		{
			public Action onVideoPlayEnd = null;
			public Action onVideoStarted = null;
			public WSVodUrl volUrl = null;
			public List<SubTitleUrl> subtitle = null;
			public string url = null;
			public bool startedShow = true;
			public bool showLastFrame = true;
			public bool playMediaOnAppUnPause = true;
			public bool pauseMediaOnAppPause = true;
			public float process = 0;
			public bool showSkin = false;
			public bool showBack = true;
			public Action<IMediaPlayer> onBackClick = null;
			public bool showReplayFlag = false;
			public bool saveLastFrame = true;
			public VideoResolution defaultResolution = VideoResolution.FD;
			public int resolutionId = 0;
			public int callProgressInterval = -1;
			public Action<float> onProgress = null;
			public bool showRecordTip = false;
			public string VideoName = null;
			public Action<bool> OnStartCallBack;
		}

		/// <summary>
		/// When the LeboEntrance flag is on, two presses less than half a second apart in real time
		/// flip IsTouch and pass the new state to mSkin.TouchEvent; every press resets the start
		/// time.
		/// </summary>
		public void Update()
		{
			if (Input.GetMouseButtonDown(0) && HotFixGlobal.LeboEntrance)
			{
				tTimeEnd = Time.realtimeSinceStartup;
				if (tTimeEnd - tTimeBegin < 0.5)
				{
					if (!IsTouch)
					{
						mSkin.TouchEvent(true);
						IsTouch = !IsTouch;
					}
					else
					{
						mSkin.TouchEvent(false);
						IsTouch = false;
					}
				}
				tTimeBegin = tTimeEnd;
			}
		}

		private bool IsTouch = false;
		private double tTimeBegin = 0;
		private double tTimeEnd = 0;
	}
}
