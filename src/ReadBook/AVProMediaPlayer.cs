/*
 * Wraps an AVPro Video MediaPlayer behind IMediaPlayer so callers can open a URL, control
 * playback, attach subtitles and grab frames. Init must run first: it finds or adds the
 * MediaPlayer, AudioOutput and DisplayUGUI components, turns off auto open and auto start, and
 * subscribes OnMedioEvent to the player's events. Most state getters check the player and its
 * Control for null and return false or 0 instead of throwing. Play(url, process) opens the file
 * and stores a start offset, and the Started event later seeks to that offset once and clears it.
 * Player events are forwarded to the onFirstFrameReady, onError and onFinishedPlaying callbacks,
 * and Destroy removes the player, audio, display and subtitle components this wrapper holds.
 */
using RenderHeads.Media.AVProVideo;
using SolreLor;
using UnityEngine;
using System;

namespace ReadBook
{
    public class AVProMediaPlayer : IMediaPlayer
    {
        private MediaPlayer mMediaPlayer;
        private RenderHeads.Media.AVProVideo.DisplayUGUI mDisPlayUGUI;
        private RenderHeads.Media.AVProVideo.SubtitlesUGUI mSubtittleGUI;
        /// <summary>
        /// Start offset given to Play(url, process); it is held until the Started event seeks to
        /// it, and zero means no seek.
        /// </summary>
        private float delayTime;
        /// <summary>
        /// Server time recorded when Play(url) successfully opens a video.
        /// </summary>
        private long mStartTime;

        /// <summary>
        /// Play(url) sets this to false and the Started event sets it to true, so playProgress
        /// reads 0 between opening a video and the start of playback.
        /// </summary>
        public bool started
        {
            get;
            private set;
        }

        public bool isBuffering
        {
            get
            {
                // Before Init, or while the player has no Control, the getter reports not
                // buffering instead of dereferencing null.
                if (!CheckValid())
                    return false;
                return mMediaPlayer.Control.IsBuffering();
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!CheckValid())
                    return false;
                return mMediaPlayer.Control.IsPlaying();
            }
        }

        public float timeMS
        {
            get
            {
                if (!CheckValid())
                    return 0;
                return mMediaPlayer.Control.GetCurrentTimeMs();
            }
        }

        public float durationMS
        {
            get
            {
                // Unlike the other getters, this one checks Info rather than Control, and reports
                // 0 until Init has run and the player exposes media info.
                if (mMediaPlayer != null && mMediaPlayer.Info != null)
                {
                    return mMediaPlayer.Info.GetDurationMs();
                }
                return 0;
            }
        }

        public float playProgress
        {
            get
            {
                if (!started) return 0;
                // Fraction of the video played, e.g. 30000 ms into a 120000 ms video gives 0.25.
                return timeMS / durationMS;
            }
        }

        public float seek
        {
            set
            {
                // Seeks made before Init or without a Control are silently dropped.
                if (!CheckValid())
                    return;
                mMediaPlayer.Control.Seek(value);
            }
        }

        public bool isSeeking
        {
            get
            {
                if (!CheckValid())
                    return false;
                return mMediaPlayer.Control.IsSeeking();
            }
        }

        /// <summary>
        /// Shared guard for every getter and setter that goes through Control.
        /// </summary>
        bool CheckValid()
        {
            return mMediaPlayer != null && mMediaPlayer.Control != null;
        }

        public Action onFirstFrameReady { get; set; }
        public Action<ErrorCode> onError { get; set; }
        public Action onFinishedPlaying { get; set; }

        /// <summary>
        /// Snapshot of the player's PauseMediaOnAppPause taken at the end of Init, before any
        /// change through the PauseMediaOnAppPause property below.
        /// </summary>
        public bool cachePauseMediaOnAppPause { get; private set; }
        /// <summary>
        /// Snapshot of the player's PlayMediaOnAppUnpause taken at the end of Init.
        /// </summary>
        public bool cachePlayMediaOnAppUnpause { get; private set; }

        public bool PlayMediaOnAppUnpause
        {
            get
            {
                // Reads straight from the MediaPlayer with no null check, so this property needs
                // Init to have run.
                return mMediaPlayer.PlayMediaOnAppUnpause;
            }
            set
            {
                mMediaPlayer.PlayMediaOnAppUnpause = value;
            }
        }

        public bool PauseMediaOnAppPause
        {
            get
            {
                return mMediaPlayer.PauseMediaOnAppPause;
            }
            set
            {
                mMediaPlayer.PauseMediaOnAppPause = value;
            }
        }

        public string videoPath
        {
            get
            {
                // Reads the player's m_VideoPath field directly, which also requires Init.
                return mMediaPlayer.m_VideoPath;
            }
        }

        public MediaPlayerType mediaPlayerType
        {
            get
            {
                return MediaPlayerType.AVProMP;
            } 
        }

        public GameObject gameObject
        {
            get; private set;
        }

        public bool Play(string url, float process = 0)
        {
            LogUtils.Log($"Play video by avpro url :{url}");
            if(mMediaPlayer == null)
            {
                Debug.LogError($"Play video by avpro, media player is nil url :{url}");
                return false;
            }
            // Reset before opening so progress reads 0 until this new video raises Started.
            started = false;

            // Opens the URL with the location Init set (absolute path or URL) and autoplay on; on
            // failure onError receives LoadFailed and the earlier start offset is left as it was.
            if (!mMediaPlayer.OpenVideoFromFile(mMediaPlayer.m_VideoLocation, url, true))
            {
                onError?.Invoke(ErrorCode.LoadFailed);
                return false;
            }
            // The offset is stored only after a successful open, for OnMedioEvent to apply when
            // playback starts.
            delayTime = process;
            mStartTime = TSingleton<SystemTime>.Singleton.ServerTime;
            return true;
        }

        public void Play()
        {
            mMediaPlayer?.Play();
        }

        public void Pause()
        {
            // Forwards only while playing; isPlaying is also false when Control is null.
            if (isPlaying)
            {
                mMediaPlayer?.Pause();
            }
        }

        public void Stop()
        {
            // Stop is followed by CloseVideo, so the loaded video is released and a later Play()
            // without Play(url) has nothing open to play.
            mMediaPlayer?.Stop();
            mMediaPlayer?.CloseVideo();
        }

        /// <summary>
        /// Single listener for all player events, registered in Init; event types other than the
        /// four handled here only get logged.
        /// </summary>
        private void OnMedioEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            LogUtils.Log("OnMedioEvent " + Enum.GetName(typeof(MediaPlayerEvent.EventType), et));
            switch (et)
            {
                case MediaPlayerEvent.EventType.Started:
                    {
                        started = true;
                        // The one-time seek to the start offset happens here rather than in Play,
                        // since the player is only started by this point; clearing the offset
                        // stops a later Started event from seeking again.
                        if (delayTime > 0)
                        {
                            mMediaPlayer?.Control.Seek(delayTime);
                            delayTime = 0;
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    {
                        onFirstFrameReady?.Invoke();

                        // Each time a first frame is ready, 2 is stored as the current video type
                        // and the preferences are saved.
                        SystemPrefs.Current().currentVideoType = 2;
                        SystemPrefs.Current().Save();
                    }
                    break;
                case MediaPlayerEvent.EventType.Error:
                    {
                        onError?.Invoke(errorCode);
                    }
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    {
                        onFinishedPlaying?.Invoke();
                    }
                    break;
            }
        }

        public void Init(GameObject video, GameObject disPlayGUI)
        {
            gameObject = video;
            mMediaPlayer = video.GetComponent<MediaPlayer>();
            if (mMediaPlayer == null)
            {
                mMediaPlayer = video.AddComponent<MediaPlayer>();
            }
            // Paths are read as absolute paths or URLs, and with auto open and auto start off
            // nothing loads or plays until Play(url).
            mMediaPlayer.m_VideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
            mMediaPlayer.m_AutoOpen = false;
            mMediaPlayer.m_AutoStart = false;
            mMediaPlayer.PlatformOptionsIOS.useYpCbCr420Textures = false;

            AudioOutput ao = video.GetComponent<AudioOutput>();
            if (ao == null)
            {
                ao = video.AddComponent<AudioOutput>();
            }

            // Binds the AudioOutput, found or added, to this player so its audio is routed through
            // that component.
            ao.ChangeMediaPlayer(mMediaPlayer);

            mDisPlayUGUI = disPlayGUI.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>();
            if (mDisPlayUGUI == null)
            {
                mDisPlayUGUI = disPlayGUI.AddComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>();
            }

            // The display component lives on a separate object given by the caller and is bound to
            // this player; it is set not to draw a default image and not to display in the editor.
            mDisPlayUGUI._mediaPlayer = mMediaPlayer;
            mDisPlayUGUI._noDefaultDisplay = true;
            mDisPlayUGUI._displayInEditor = false;

            mMediaPlayer.Events.AddListener(OnMedioEvent);
            cachePauseMediaOnAppPause = mMediaPlayer.PauseMediaOnAppPause;
            // Taken after the event subscription, these caches hold the player's settings as they
            // stood when Init ran.
            cachePlayMediaOnAppUnpause = mMediaPlayer.PlayMediaOnAppUnpause;

        }

        public void SetSubTitle(SubTitleDisplay.SubTittle subTittle)
        {
            // Without a Text component there is nothing to bind, so the call is ignored.
            if(subTittle.SubTittleText == null)
            {
                return;
            }
            // An empty URL clears any old subtitle text; the SubtitlesUGUI is still bound below,
            // but no subtitle file is enabled.
            if (string.IsNullOrEmpty(subTittle.Url))
            {
                subTittle.SetSubTittleTxt("");
            }
            mSubtittleGUI = subTittle.SubTittleText.gameObject.GetComponent<RenderHeads.Media.AVProVideo.SubtitlesUGUI>();
            if (mSubtittleGUI == null)
            {
                mSubtittleGUI = subTittle.SubTittleText.gameObject.AddComponent<RenderHeads.Media.AVProVideo.SubtitlesUGUI>();
            }
            // The SubtitlesUGUI is found or added on the text's object and pointed at this player
            // and that Text on every call.
            mSubtittleGUI.ChangeMediaPlayer(mMediaPlayer);
            mSubtittleGUI._text = subTittle.SubTittleText;

            if (mMediaPlayer == null || string.IsNullOrEmpty(subTittle.Url))
                return;
 
            // Loads the subtitle file from the URL, which is read as an absolute path or URL.
            mMediaPlayer.EnableSubtitles(MediaPlayer.FileLocation.AbsolutePathOrURL, subTittle.Url);
        }

        public Texture2D ExtractFrame()
        {
            if (mMediaPlayer == null)
            {
                // Before Init there is no player, so no frame.
                return null;
            }
            // Asks AVPro for a frame without passing an existing texture, with the remaining
            // arguments handed over as written.
            return mMediaPlayer.ExtractFrame(null, -1, true, 1000, 100);
        }

        public void Destroy()
        {
            if (mMediaPlayer != null)
            {
                // The AudioOutput bound in Init is removed first, while the player reference is
                // still available to find it.
                AudioOutput ao = mMediaPlayer.GetComponent<AudioOutput>();
                if (ao != null)
                {
                    UnityEngine.Object.DestroyImmediate(ao);
                }

                // DestroyImmediate removes the components at once rather than at the end of the
                // frame, and nulling the field makes the null-checked members fall back to their
                // defaults.
                UnityEngine.Object.DestroyImmediate(mMediaPlayer);
                mMediaPlayer = null;
            }

            if (mDisPlayUGUI != null)
            {
                UnityEngine.Object.DestroyImmediate(mDisPlayUGUI);
                mDisPlayUGUI = null;
            }

            if (mSubtittleGUI != null)
            {
                UnityEngine.Object.DestroyImmediate(mSubtittleGUI);
            }
            // The subtitle field is cleared whether or not a component was there to destroy.
            mSubtittleGUI = null;
        }
    }
}
