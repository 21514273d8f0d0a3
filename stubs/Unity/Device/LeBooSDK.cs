// Stands in for the LeBo screen-cast SDK (Client.NativePlugins.LeBooSDK): the search finds the TV named by the setting CAST_TV, else none.
// Nothing is cast: the TV logs what it is asked and reports a video of MEDIA_SECONDS (default 60) playing on with the loop.
using System;
using System.Text.Json;
using UnityEngine;
using UnityEngine.StandIn;

namespace Client.NativePlugins
{
    public static class LeBooSDK
    {
        public static Action<string> ActionConecct;
        public static Action<string> ActionError;
        public static Action<int, int> UpdateSliderAction;

        static string Tv { get { return Settings.Get("CAST_TV", ""); } }
        static bool s_Playing;
        static float s_Seconds;
        static int s_Length, s_Reported;

        static LeBooSDK()
        {
            PlayerLoop.Frame += Tick;
        }

        /// <summary>Answers "0": the SDK is ready.</summary>
        public static void OpenLeBoInitSDK(string appId, string appSecret, Action<string> callback)
        {
            MainThread.Post(() => callback?.Invoke("0"));
        }

        /// <summary>Searches for TVs and answers the list found, as JSON: the TV in the settings, else none.</summary>
        public static void StartInstance(Action<string> callback)
        {
            string tv = Tv;
            DeviceLog.Write("screen cast search: " + (tv == "" ? "no device" : "found " + tv));
            MainThread.Post(() => callback?.Invoke(tv == "" ? "[]" : JsonSerializer.Serialize(new[] { new { Name = tv, Index = "0" } })));
        }

        public static void StartPlay(int index, string url, int type, int timeStart)
        {
            if (Tv == "" || index != 0)
            {
                DeviceLog.Write("screen cast play " + url + " on device " + index + ": no device");
                return;
            }
            DeviceLog.Write("screen cast play " + url + " on " + Tv + " from " + timeStart + " s");
            float.TryParse(Settings.Get("MEDIA_SECONDS", "60"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds);
            s_Length = (int)seconds;
            s_Seconds = s_Reported = Math.Min(timeStart, s_Length);
            s_Playing = true;
            ActionConecct?.Invoke(Tv);
            ActionError?.Invoke("正在播放");
            UpdateSliderAction?.Invoke(s_Length, s_Reported);
        }

        public static void ControlProgress(int time)
        {
            DeviceLog.Write("screen cast seek to " + time + " s");
            s_Seconds = s_Reported = Math.Clamp(time, 0, s_Length);
            UpdateSliderAction?.Invoke(s_Length, s_Reported);
        }

        public static void PauseConnectPlay()
        {
            DeviceLog.Write("screen cast pause at " + s_Reported + " s");
            s_Playing = false;
            ActionError?.Invoke("已暂停");
        }

        public static void ResetPlay()
        {
            DeviceLog.Write("screen cast resume at " + s_Reported + " s");
            s_Playing = true;
            ActionError?.Invoke("正在播放");
        }

        public static void StopConnectPlay(Action<string> callback)
        {
            DeviceLog.Write("screen cast stop at " + s_Reported + " s");
            s_Playing = false;
            MainThread.Post(() => callback?.Invoke("0"));
        }

        public static void UnbindDestory() { }

        /// <summary>The TV reports where it is, once a second of play.</summary>
        static void Tick()
        {
            if (!s_Playing)
            {
                return;
            }
            s_Seconds = Math.Min(s_Seconds + Time.deltaTime, s_Length);
            if ((int)s_Seconds != s_Reported)
            {
                s_Reported = (int)s_Seconds;
                UpdateSliderAction?.Invoke(s_Length, s_Reported);
            }
        }
    }
}
