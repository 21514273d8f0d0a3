// Stands in for AVPro Video (RenderHeads.Media.AVProVideo): plays nothing, but an opened video reports its time moving on with the player loop and raises the player's events.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None = 0, LoadFailed = 100 }

    public interface IMediaControl
    {
        float GetCurrentTimeMs();
        bool IsBuffering();
        bool IsPlaying();
        bool IsSeeking();
        void Seek(float timeMs);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        public class OptionsIOS
        {
            public bool useYpCbCr420Textures = true;
        }

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool PauseMediaOnAppPause = true;
        public bool PlayMediaOnAppUnpause = true;
        public OptionsIOS PlatformOptionsIOS = new OptionsIOS();

        MediaPlayerEvent mEvents;
        readonly Playback mPlayback = new Playback();
        readonly Queue<(MediaPlayerEvent.EventType, ErrorCode)> mPending = new Queue<(MediaPlayerEvent.EventType, ErrorCode)>();

        public IMediaControl Control { get { return mPlayback; } }
        public IMediaInfo Info { get { return mPlayback; } }
        public MediaPlayerEvent Events { get { return mEvents ??= new MediaPlayerEvent(); } }

        /// <summary>
        /// Opens the media: a local file that is missing fails to load; anything else opens with the
        /// length named by the setting MEDIA_SECONDS (default 60 s).
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoLocation = location;
            m_VideoPath = path;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string full = location == FileLocation.RelativeToStreamingAssetsFolder ? Path.Combine(Application.streamingAssetsPath, path) : path;
            bool isUrl = full.Contains("://") && !full.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
            if (!isUrl && !File.Exists(full.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(full).LocalPath : full))
            {
                mPending.Enqueue((MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed));
                return true;
            }
            float.TryParse(UnityEngine.StandIn.Settings.Get("MEDIA_SECONDS", "60"), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float seconds);
            mPlayback.opened = true;
            mPlayback.durationMs = seconds * 1000f;
            mPending.Enqueue((MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None));
            mPending.Enqueue((MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None));
            if (autoPlay)
            {
                Play();
            }
            return true;
        }

        public void Play()
        {
            if (!mPlayback.opened || mPlayback.playing)
            {
                return;
            }
            mPlayback.playing = true;
            if (!mPlayback.started)
            {
                mPlayback.started = true;
                mPending.Enqueue((MediaPlayerEvent.EventType.Started, ErrorCode.None));
                mPending.Enqueue((MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None));
            }
        }

        public void Pause() { mPlayback.playing = false; }

        public void Stop() { mPlayback.playing = false; }

        public void CloseVideo()
        {
            if (mPlayback.opened)
            {
                Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            }
            mPending.Clear();
            mPlayback.Reset();
        }

        /// <summary>
        /// This stub reads no file and answers true for any non-empty path, even one that does not
        /// exist, whereas AVPro Video loads the subtitle file and reports whether that worked.
        /// </summary>
        public bool EnableSubtitles(FileLocation fileLocation, string filePath) { return !string.IsNullOrEmpty(filePath); }

        /// <summary>There is no picture, so the frame is a blank texture.</summary>
        public Texture2D ExtractFrame(Texture2D target, float timeSeconds = -1f, bool accurateSeek = true, int timeoutMs = 1000, int timeThresholdMs = 100)
        {
            return target != null ? target : new Texture2D(16, 16);
        }

        void Update()
        {
            while (mPending.Count > 0)
            {
                (MediaPlayerEvent.EventType type, ErrorCode code) = mPending.Dequeue();
                Events.Invoke(this, type, code);
            }
            if (!mPlayback.playing)
            {
                return;
            }
            mPlayback.timeMs += Time.deltaTime * 1000f;
            if (mPlayback.timeMs < mPlayback.durationMs)
            {
                return;
            }
            mPlayback.timeMs = mPlayback.durationMs;
            mPlayback.playing = false;
            Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }

        class Playback : IMediaControl, IMediaInfo
        {
            internal bool opened;
            internal bool started;
            internal bool playing;
            internal float timeMs;
            internal float durationMs;

            internal void Reset()
            {
                opened = started = playing = false;
                timeMs = durationMs = 0f;
            }

            public float GetCurrentTimeMs() { return timeMs; }
            /// <summary>
            /// Always false in this stub, while AVPro Video reports true when a stream is waiting
            /// for data.
            /// </summary>
            public bool IsBuffering() { return false; }
            public bool IsPlaying() { return playing; }
            public bool IsSeeking() { return false; }
            public void Seek(float timeMs) { this.timeMs = Mathf.Clamp(timeMs, 0f, durationMs); }
            public float GetDurationMs() { return opened ? durationMs : 0f; }
        }
    }

    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;
        public bool _noDefaultDisplay = true;
        public bool _displayInEditor = true;
    }

    public class SubtitlesUGUI : MonoBehaviour
    {
        public Text _text;
        MediaPlayer mMediaPlayer;

        /// <summary>
        /// Only the player is kept and nothing is ever written to _text, whereas AVPro Video's
        /// component shows the current subtitle in it.
        /// </summary>
        public void ChangeMediaPlayer(MediaPlayer newPlayer) { mMediaPlayer = newPlayer; }
    }

    public class AudioOutput : MonoBehaviour
    {
        MediaPlayer mMediaPlayer;

        public void ChangeMediaPlayer(MediaPlayer newPlayer) { mMediaPlayer = newPlayer; }
    }
}
