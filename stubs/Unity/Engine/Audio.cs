// Stands in for Unity's engine core: audio (AudioClip, AudioSource, Microphone). Nothing is heard; play time moves on with the loop.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public sealed class AudioClip : Object
    {
        float[] m_Data;

        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = Math.Max(1, channels), frequency = frequency };
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data != null)
            {
                Array.Copy(m_Data, Math.Min(offsetSamples * channels, m_Data.Length), data, 0, Math.Max(0, Math.Min(data.Length, m_Data.Length - offsetSamples * channels)));
            }
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data == null || m_Data.Length != samples * channels)
            {
                m_Data = new float[samples * channels];
            }
            Array.Copy(data, 0, m_Data, Math.Min(offsetSamples * channels, m_Data.Length), Math.Max(0, Math.Min(data.Length, m_Data.Length - offsetSamples * channels)));
            return true;
        }

        // A clip for audio file bytes: its length is read from the WAV, Ogg Vorbis or MP3 headers (nothing is decoded).
        internal static AudioClip FromData(string name, byte[] data)
        {
            AudioLength.Read(data ?? new byte[0], out int samples, out int channels, out int frequency);
            return Create(name, samples, channels, frequency, false);
        }
    }

    internal static class AudioLength
    {
        static bool At(byte[] d, int i, string s)
        {
            if (i + s.Length > d.Length)
            {
                return false;
            }
            for (int k = 0; k < s.Length; k++)
            {
                if (d[i + k] != s[k])
                {
                    return false;
                }
            }
            return true;
        }
        static int U16(byte[] d, int i) { return d[i] | (d[i + 1] << 8); }
        static int U32(byte[] d, int i) { return d[i] | (d[i + 1] << 8) | (d[i + 2] << 16) | (d[i + 3] << 24); }

        internal static void Read(byte[] d, out int samples, out int channels, out int frequency)
        {
            samples = 0;
            channels = 1;
            frequency = 44100;
            if (At(d, 0, "RIFF") && At(d, 8, "WAVE"))
            {
                int bits = 16;
                for (int i = 12; i + 8 <= d.Length;)
                {
                    int size = U32(d, i + 4);
                    if (At(d, i, "fmt ") && i + 24 <= d.Length)
                    {
                        channels = Math.Max(1, U16(d, i + 10));
                        frequency = U32(d, i + 12);
                        bits = Math.Max(8, U16(d, i + 22));
                    }
                    else if (At(d, i, "data"))
                    {
                        size = Math.Min(size, d.Length - i - 8);
                        samples = size / (channels * bits / 8);
                        return;
                    }
                    i += 8 + size + (size & 1);
                }
                return;
            }
            if (At(d, 0, "OggS"))
            {
                int v = Array.IndexOf(d, (byte)'v', 28);
                if (v > 0 && At(d, v, "vorbis") && v + 15 < d.Length)
                {
                    channels = Math.Max(1, (int)d[v + 10]);
                    frequency = U32(d, v + 11);
                }
                for (int i = d.Length - 14; i >= 0; i--)
                {
                    if (At(d, i, "OggS"))
                    {
                        samples = (int)Math.Min(int.MaxValue, BitConverter.ToInt64(d, i + 6));
                        break;
                    }
                }
                return;
            }
            // MPEG audio: skip an ID3 tag, then take the bit rate of the first frame (constant rate assumed).
            int p = 0;
            if (At(d, 0, "ID3") && d.Length > 10)
            {
                p = 10 + ((d[6] & 0x7F) << 21 | (d[7] & 0x7F) << 14 | (d[8] & 0x7F) << 7 | (d[9] & 0x7F));
            }
            for (; p + 4 < d.Length; p++)
            {
                if (d[p] == 0xFF && (d[p + 1] & 0xE0) == 0xE0)
                {
                    int version = (d[p + 1] >> 3) & 3, layer = (d[p + 1] >> 1) & 3;
                    int bi = d[p + 2] >> 4, si = (d[p + 2] >> 2) & 3;
                    if (layer != 1 || bi == 0 || bi == 15 || si == 3)
                    {
                        continue;
                    }
                    int[] v1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
                    int[] v2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
                    int[] rates = { 44100, 48000, 32000 };
                    int kbps = version == 3 ? v1[bi] : v2[bi];
                    frequency = rates[si] / (version == 3 ? 1 : version == 2 ? 2 : 4);
                    channels = (d[p + 3] >> 6) == 3 ? 1 : 2;
                    double seconds = (d.Length - p) * 8.0 / (kbps * 1000.0);
                    samples = (int)(seconds * frequency);
                    return;
                }
            }
        }
    }

    public class AudioBehaviour : Behaviour { }

    // Plays nothing; time runs from Play with the loop's clock and stops (or wraps when looping) at the clip's end.
    public sealed class AudioSource : AudioBehaviour
    {
        AudioClip m_Clip;
        bool m_Playing;
        double m_Start;
        float m_Pos;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                m_Pos = 0;
                m_Playing = false;
            }
        }
        public bool loop { get; set; }
        /// <summary>
        /// The value is kept as given, unlike Unity, which clamps volume to the range 0 to 1.
        /// </summary>
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        /// <summary>
        /// Only stored: nothing in this stub starts playback when the component is enabled, unlike
        /// Unity, which plays the clip then while this is true.
        /// </summary>
        public bool playOnAwake { get; set; } = true;

        void Refresh()
        {
            if (!m_Playing)
            {
                return;
            }
            float len = m_Clip != null ? m_Clip.length : 0;
            double t = Time.s_Time - m_Start;
            if (t < len)
            {
                m_Pos = (float)t;
            }
            else if (loop && len > 0)
            {
                m_Pos = (float)(t % len);
            }
            else
            {
                m_Playing = false;
                m_Pos = 0;
            }
        }

        public bool isPlaying { get { Refresh(); return m_Playing; } }
        public float time
        {
            get { Refresh(); return m_Pos; }
            set
            {
                m_Pos = Math.Max(0, value);
                m_Start = Time.s_Time - m_Pos;
            }
        }
        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
            set { time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0; }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Pos = 0;
            m_Start = Time.s_Time;
            m_Playing = true;
        }
        public void Pause()
        {
            Refresh();
            m_Playing = false;
        }
        public void UnPause()
        {
            if (m_Clip == null || m_Playing)
            {
                return;
            }
            m_Start = Time.s_Time - m_Pos;
            m_Playing = true;
        }
        public void Stop()
        {
            m_Playing = false;
            m_Pos = 0;
        }
    }

    // The microphone stand-in: a device exists when the setting MIC_FILE names an audio file, and a recording hands it over.
    public static class Microphone
    {
        static string s_Device;
        static AudioClip s_Clip;

        static string File { get { return Settings.Get("MIC_FILE", ""); } }

        public static string[] devices
        {
            get { return File.Length > 0 && System.IO.File.Exists(File) ? new[] { "StandIn Microphone" } : new string[0]; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (devices.Length == 0)
            {
                return null;
            }
            var path = File;
            // The clip's length, channels and rate come from the file's headers, and lengthSec,
            // frequency and loop are ignored, unlike Unity, where the clip holds lengthSec seconds
            // at the frequency asked for.
            s_Clip = AudioClip.FromData("Microphone", System.IO.File.ReadAllBytes(path));
            s_Device = deviceName ?? devices[0];
            DeviceLog.Write("microphone recording " + path);
            return s_Clip;
        }
        public static void End(string deviceName)
        {
            // Recording stops whatever device name is passed, unlike Unity, which ends only the
            // named device's recording.
            s_Device = null;
        }
        /// <summary>
        /// True while any recording runs, whatever device is named, unlike Unity, which answers for
        /// the given device.
        /// </summary>
        public static bool IsRecording(string deviceName) { return s_Device != null; }
    }
}
