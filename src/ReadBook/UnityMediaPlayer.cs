/*
 * Wraps Unity's VideoPlayer behind IMediaPlayer. Init finds or adds a VideoPlayer, renders it into
 * a RenderTexture, shows that texture on a RawImage and wires the player's events to the public
 * callbacks. Play sets the URL, hides the image until the started event, and stores a start offset
 * that the started handler turns into a seek. After preparation a coroutine letterboxes the video
 * through the material's border widths every frame. Destroy releases the texture, components and
 * coroutine.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Video;



namespace ReadBook
{
    public class UnityMediaPlayer : IMediaPlayer
    {
        private VideoPlayer mMediaPlayer;

        private RawImage mDisPlayGUI;
        /// <summary>
        /// Start offset in milliseconds from Play's process argument; the started handler applies
        /// it as a seek, then resets it to 0.
        /// </summary>
        private float delayTime;
        /// <summary>
        /// Server time recorded at each Play call.
        /// </summary>
        private long mStartTime;
        /// <summary>
        /// True from an accepted seek until seekCompleted fires; Play and Stop also clear it.
        /// </summary>
        private bool mSeeking;
        private SubTitleDisplay mSubTitleDisplay = new SubTitleDisplay();
        /// <summary>
        /// Play sets this false and the VideoPlayer started event sets it true.
        /// </summary>
        public bool started { get; private set; }
        public bool isBuffering
        {
            get
            {
                if (mMediaPlayer == null)
                {
                    return false;
                }
                // Counts as buffering whenever the player is not prepared, including before the
                // first Play.
                return !mMediaPlayer.isPrepared;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (mMediaPlayer == null)
                {
                    return false;
                }
                return mMediaPlayer.isPlaying;
            }
        }

        public float timeMS
        {
            get
            {
                if (mMediaPlayer == null)
                {
                    return 0;
                }
                // VideoPlayer.time is in seconds, so 2.5 s reports 2500.
                return (float)(mMediaPlayer.time * 1000);
            }
        }

        public float durationMS
        {
            get
            {
                if (mMediaPlayer == null)
                {
                    return 0;
                }
                return (float)(mMediaPlayer.length * 1000);
            }
        }

        public float playProgress
        {
            get
            {
                if (mMediaPlayer == null)
                {
                    return 0;
                }
                // A fraction from 0 to 1; before the length is known (length 0) this double
                // division gives NaN instead of 0.
                return (float)(mMediaPlayer.time / mMediaPlayer.length);
            }
        }

        /// <summary>
        /// Takes milliseconds: seek = 1500 sets time to 1.5 s. It is ignored, and mSeeking stays
        /// unchanged, without a player or when the source cannot set time.
        /// </summary>
        public float seek
        {
            set
            {
                if (mMediaPlayer == null)
                {
                    return;
                }
                if (!mMediaPlayer.canSetTime)
                {
                    return;
                }
                mSeeking = true;
                mMediaPlayer.time = (double)(value / 1000f);
            }
        }

        public bool isSeeking
        {
            get
            {
                return mSeeking;
            }
        }

        public bool PlayMediaOnAppUnpause { get; set; }
        public bool PauseMediaOnAppPause { get; set; }
        public Action onFirstFrameReady { get; set; }
        public Action onFinishedPlaying { get; set; }
        /// <summary>
        /// Unlike the other getters this has no null check, so it needs Init to have run and
        /// Destroy not to have run yet.
        /// </summary>
        public string videoPath
        {
            get
            {
                return mMediaPlayer.url;
            }
        }

        public bool cachePauseMediaOnAppPause { get; set; }
        public bool cachePlayMediaOnAppUnpause { get; set; }

        /// <summary>
        /// Every VideoPlayer error is reported as LoadFailed, whatever its message.
        /// </summary>
        public Action<RenderHeads.Media.AVProVideo.ErrorCode> onError { get; set; }

        public MediaPlayerType mediaPlayerType
        {
            get
            {
                return MediaPlayerType.UnityMP;
            }
        }

        public GameObject gameObject { get; private set; }

        /// <summary>
        /// Shader property names on the RawImage material that hold the horizontal and vertical
        /// letterbox border widths.
        /// </summary>
        private const string SHADER_BORDER_U_WIDTH = "_BorderUWidth";
        private const string SHADER_BORDER_V_WIDTH = "_BorderVWidth";

        private Material disPlayGUIMaterial;
        private Vector2 disPlayGUISize;
        /// <summary>
        /// Native video size in pixels, set when preparation completes; the ratio coroutine divides
        /// by it.
        /// </summary>
        private Vector2 videoSize;
        private Vector2 calcSize;
        private Vector2 borderUVSize;

        private IEnumerator _updateCanvasRatioEnum;

        /// <summary>
        /// Runs every frame until Destroy stops it. It fits the video inside the image by height
        /// and falls back to fitting by width when that would be too wide, then writes the leftover
        /// space per side as UV border widths.
        /// </summary>
        IEnumerator UpdateVideoCanvasRatio()
        {
            while (true)
            {
                disPlayGUISize = GetPixelSizeOfRawImage(mDisPlayGUI);
                calcSize = Vector2.zero;
                calcSize.x = disPlayGUISize.y / videoSize.y * videoSize.x;
                // Example: image 1000x500, video 1920x1080. calcSize.x = 500 / 1080 * 1920 ≈
                // 888.9, which is below 1000, so the fit is 888.9x500 and the U border is (1 -
                // 0.889) * 0.5 ≈ 0.056 with a V border of 0.
                if (calcSize.x < disPlayGUISize.x)
                {
                    calcSize.y = disPlayGUISize.y;
                }
                else
                {
                    calcSize = new Vector2(disPlayGUISize.x, disPlayGUISize.x / videoSize.x * videoSize.y);
                }

                borderUVSize = new Vector2((1 - calcSize.x / disPlayGUISize.x) * 0.5f,
                    (1 - calcSize.y / disPlayGUISize.y) * 0.5f);
                disPlayGUIMaterial.SetFloat(SHADER_BORDER_U_WIDTH, borderUVSize.x);
                disPlayGUIMaterial.SetFloat(SHADER_BORDER_V_WIDTH, borderUVSize.y);

                yield return null;
            }
        }

        /// <summary>
        /// Sets both borders fully on (1) or off (0). Init calls it before the coroutine writes
        /// real values, and Destroy calls it to reset them.
        /// </summary>
        private void ShowVideoCanvasBorder(bool state)
        {
            disPlayGUIMaterial.SetFloat(SHADER_BORDER_U_WIDTH, state ? 1 : 0);
            disPlayGUIMaterial.SetFloat(SHADER_BORDER_V_WIDTH, state ? 1 : 0);
        }

        /// <summary>
        /// Size of the RectTransform's rect in its local units, or zero for a null image.
        /// </summary>
        public static Vector2 GetPixelSizeOfRawImage(RawImage rawImage)
        {
            if (rawImage == null)
            {
                return Vector2.zero;
            }

            return new Vector2(rawImage.rectTransform.rect.width, rawImage.rectTransform.rect.height);
        }

        /// <summary>
        /// Must run before any other member is used; an existing VideoPlayer on the object is
        /// reused instead of adding a second one.
        /// </summary>
        public void Init(GameObject video, GameObject disPlayGUI)
        {
            gameObject = video;
            mMediaPlayer = video.GetComponent<VideoPlayer>();
            if (mMediaPlayer == null)
            {
                mMediaPlayer = video.AddComponent<VideoPlayer>();
            }

            mMediaPlayer.source = VideoSource.Url;
            mMediaPlayer.playOnAwake = false;
            mMediaPlayer.aspectRatio = VideoAspectRatio.FitInside;
            mMediaPlayer.audioOutputMode = VideoAudioOutputMode.Direct;
            mMediaPlayer.renderMode = VideoRenderMode.RenderTexture;

            // The target texture is sized to the CanvasScaler reference resolution, not to the
            // video; the coroutine's border widths handle the aspect difference.
            mMediaPlayer.targetTexture =
                new RenderTexture((int)WindowRoot.Singleton.CanvasScaler.referenceResolution.x,
                    (int)WindowRoot.Singleton.CanvasScaler.referenceResolution.y, 0);
            // The pending offset is applied here rather than in Play, because Play only sets it
            // and seeking is applied once playback has started. The image, disabled by Play, then
            // fades in from alpha 0 to 1 over 0.2 s.
            mMediaPlayer.started += source =>
            {
                started = true;
                if (delayTime > 0)
                {
                    seek = delayTime;
                    delayTime = 0;
                }

                if (mDisPlayGUI != null)
                {
                    if (!mDisPlayGUI.enabled)
                    {
                        mDisPlayGUI.enabled = true;
                        mDisPlayGUI.rectTransform.LeanAlpha(1f, 0.2f).setFrom(0).updateNow();
                    }
                }
            };
            // onFirstFrameReady fires before OnPrepareCompleted records the video size and starts
            // the ratio coroutine.
            mMediaPlayer.prepareCompleted += source =>
            {
                onFirstFrameReady?.Invoke();
                OnPrepareCompleted(source);
            };
            mMediaPlayer.errorReceived += (source, message) =>
            {
                onError?.Invoke(RenderHeads.Media.AVProVideo.ErrorCode.LoadFailed);

                LogUtils.LogError(message);
            };
            mMediaPlayer.loopPointReached += source =>
            {
                onFinishedPlaying?.Invoke();
            };
            // Only the seekCompleted event clears mSeeking for a seek that is still running.
            mMediaPlayer.seekCompleted += source => { mSeeking = false; };

            if (disPlayGUI != null)
            {
                mDisPlayGUI = disPlayGUI.GetComponent<RawImage>();
            }

            // A RawImage is added only when the display has none; if disPlayGUI is null this
            // throws. Either way it shows the render target.
            if (mDisPlayGUI == null)
            {
                mDisPlayGUI = disPlayGUI.AddComponent<RawImage>();
            }
            // The image shows the player's render target, so it updates as frames are decoded.
            mDisPlayGUI.texture = mMediaPlayer.targetTexture;

            disPlayGUIMaterial = mDisPlayGUI.material;

            ShowVideoCanvasBorder(true);
        }

        public void Pause()
        {
            if (mMediaPlayer == null)
            {
                return;
            }
            mMediaPlayer?.Pause();
        }

        /// <summary>
        /// Returns false only when there is no player (Init not run, or Destroy already run);
        /// process is a start offset in milliseconds.
        /// </summary>
        public bool Play(string url, float process = 0)
        {
            LogUtils.Log("Play video by unity url :" + url);
            if (mMediaPlayer == null)
            {
                Debug.LogError("Play video by unity, media player is nil url :" + url);
                return false;
            }
            mMediaPlayer.url = url;

            /**
             * 缓冲完成即可播放，不需要全部下载， 避免等待
             */
            mMediaPlayer?.Play();

            // Hidden until the started handler re-enables and fades it in.
            if (mDisPlayGUI != null)
            {
                mDisPlayGUI.enabled = false;
            }
            started = false;
            mSeeking = false;
            delayTime = process;
            mStartTime = TSingleton<SystemTime>.Singleton.ServerTime;
            return true;
        }

        public void Play()
        {
            mMediaPlayer?.Play();
        }

        /// <summary>
        /// Subtitle setup goes through VideoPlayerManager, using this player's own SubTitleDisplay.
        /// </summary>
        public void SetSubTitle(SubTitleDisplay.SubTittle subTittle)
        {
            VideoPlayerManager.SetSubTitle(this, subTittle, mSubTitleDisplay);
        }

        public void Stop()
        {
            mMediaPlayer?.Stop();
            mSeeking = false;
        }

        /// <summary>
        /// Extract a frame, typically used when taking a screenshot of the video
        /// </summary>
        /// <returns>A [Texture2D], creates a new texture instance each time it's called, so don't call every frame</returns>
        public Texture2D ExtractFrame()
        {
            if (mMediaPlayer == null)
            {
                return null;
            }

            var rt2D = new Texture2D(mMediaPlayer.targetTexture.width, mMediaPlayer.targetTexture.height,
                TextureFormat.RGBA32, false);
            // ReadPixels reads from RenderTexture.active, so that is pointed at the video target
            // and then set back to its earlier value.
            RenderTexture cache = RenderTexture.active;
            RenderTexture rt = mMediaPlayer.targetTexture;
            RenderTexture.active = rt;
            rt2D.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            rt2D.Apply();
            RenderTexture.active = cache;
            return rt2D;
        }

        /// <summary>
        /// Saves UnityMP as the current type, which VideoPlayerManager reads when it next creates a
        /// player with the Default type.
        /// </summary>
        private void OnPrepareCompleted(VideoPlayer source)
        {
            SystemPrefs.Current().currentVideoType = (int)MediaPlayerType.UnityMP;
            SystemPrefs.Current().Save();

            // A clip reports its own size; a URL source gets its size from the decoded texture.
            if (source.source == VideoSource.VideoClip)
            {
                videoSize = new Vector2((int)source.clip.width, (int)source.clip.height);
            }
            else if (source.source == VideoSource.Url)
            {
                videoSize = new Vector2(source.texture.width, source.texture.height);
            }

            // Started only once per instance, so preparing again after a new Play does not stack
            // coroutines; Destroy nulls the field.
            if (_updateCanvasRatioEnum == null)
            {
                _updateCanvasRatioEnum = UpdateVideoCanvasRatio();
                MethodManager.Singleton.DoCoroutine(_updateCanvasRatioEnum);
            }
        }

        /// <summary>
        /// Destroys the texture before the player, then the image, then stops the coroutine. The
        /// material is still held in a field, so the borders can be reset after the RawImage is
        /// gone.
        /// </summary>
        public void Destroy()
        {
            if (mMediaPlayer != null)
            {
                if (mMediaPlayer.targetTexture != null)
                {
                    UnityEngine.Object.DestroyImmediate(mMediaPlayer.targetTexture);
                    mMediaPlayer.targetTexture = null;
                }

                UnityEngine.Object.DestroyImmediate(mMediaPlayer);
                mMediaPlayer = null;
            }

            if (mDisPlayGUI != null)
            {
                UnityEngine.Object.DestroyImmediate(mDisPlayGUI);
                mDisPlayGUI = null;
            }

            if (_updateCanvasRatioEnum != null)
            {
                MethodManager.Singleton.StopCoroutine(_updateCanvasRatioEnum);
                _updateCanvasRatioEnum = null;
            }
            ShowVideoCanvasBorder(false);

            mSubTitleDisplay?.Stop();
        }
    }
}
