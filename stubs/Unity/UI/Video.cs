// Stands in for UnityEngine.Video (VideoPlayer, VideoClip and their enums): plays nothing, but prepares, starts, seeks
// and reaches the end as the loop's time moves on. A video lasts the setting VIDEO_SECONDS (default 60) and has the
// size VIDEO_WIDTH x VIDEO_HEIGHT (default 1280 x 720).
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Video
{
    /// <summary>
    /// The stub always returns 30 frames per second, unlike Unity, whose frameRate is read from the
    /// prepared clip or URL, so the frame number here is always the time multiplied by 30.
    /// </summary>
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public sealed class VideoClip : Object
    {
        public uint width { get; internal set; }
        public uint height { get; internal set; }
        public double length { get; internal set; }
    }

    /// <summary>A MonoBehaviour here (a Behaviour in Unity) so that the player loop moves its clock each frame.</summary>
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool m_Preparing;
        private bool m_PlayWhenPrepared;
        private bool m_Seeking;
        private Texture2D m_Frame;
        private double m_Time;
        private string m_Url;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        // A new url is prepared again before it plays.
        public string url
        {
            get { return m_Url; }
            set
            {
                if (m_Url != value)
                {
                    m_Url = value;
                    isPlaying = isPrepared = false;
                    m_Time = 0;
                }
            }
        }
        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// The stub always allows setting the time, unlike Unity, where canSetTime depends on the
        /// source being played.
        /// </summary>
        public bool canSetTime { get { return true; } }
        public double length { get { return isPrepared ? Length : 0; } }
        public float frameRate { get { return 30; } }
        public long frame { get { return (long)(m_Time * frameRate); } }
        public Texture texture { get { return isPrepared ? m_Frame : null; } }

        private double Length
        {
            get { return source == VideoSource.VideoClip && clip != null ? clip.length : double.Parse(Settings.Get("VIDEO_SECONDS", "60"), System.Globalization.CultureInfo.InvariantCulture); }
        }

        public double time
        {
            get { return m_Time; }
            set
            {
                m_Time = Math.Max(0, Math.Min(value, Length));
                m_Seeking = true;
            }
        }

        private void Start()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        /// <summary>
        /// Preparing here finishes on the next Update, with no decoding. Unity prepares
        /// asynchronously and may take many frames.
        /// </summary>
        public void Prepare()
        {
            if (!isPrepared)
            {
                m_Preparing = true;
            }
        }

        public void Play()
        {
            if (isPrepared)
            {
                Begin();
                return;
            }
            m_PlayWhenPrepared = true;
            Prepare();
        }

        public void Pause()
        {
            isPlaying = false;
            m_PlayWhenPrepared = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            m_Preparing = false;
            m_PlayWhenPrepared = false;
            m_Time = 0;
        }

        private void Begin()
        {
            if (!isPlaying)
            {
                isPlaying = true;
                started?.Invoke(this);
            }
        }

        // Preparing takes one frame; a url that names nothing is an error, as the decoder reports it.
        private void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                if (source == VideoSource.Url ? string.IsNullOrEmpty(url) : clip == null)
                {
                    m_PlayWhenPrepared = false;
                    errorReceived?.Invoke(this, "VideoPlayer cannot play: no " + (source == VideoSource.Url ? "url" : "clip") + " set");
                    return;
                }
                isPrepared = true;
                m_Frame = new Texture2D(int.Parse(Settings.Get("VIDEO_WIDTH", "1280")), int.Parse(Settings.Get("VIDEO_HEIGHT", "720")));
                prepareCompleted?.Invoke(this);
                if (m_PlayWhenPrepared)
                {
                    m_PlayWhenPrepared = false;
                    Begin();
                }
                return;
            }
            if (m_Seeking)
            {
                m_Seeking = false;
                seekCompleted?.Invoke(this);
            }
            if (!isPlaying)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= Length)
            {
                m_Time = isLooping ? 0 : Length;
                isPlaying = isLooping;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
