// Stands in for the LeBo screen-cast SDK (Client.NativePlugins.LeBooSDK): it starts, but the search finds no TV, so nothing is ever cast.
using System;
using UnityEngine.StandIn;

namespace Client.NativePlugins
{
    public static class LeBooSDK
    {
        public static Action<string> ActionConecct;
        public static Action<string> ActionError;
        public static Action<int, int> UpdateSliderAction;

        /// <summary>Answers "0": the SDK is ready.</summary>
        public static void OpenLeBoInitSDK(string appId, string appSecret, Action<string> callback)
        {
            MainThread.Post(() => callback?.Invoke("0"));
        }

        /// <summary>Searches for TVs and answers the list found, as JSON: none.</summary>
        public static void StartInstance(Action<string> callback)
        {
            DeviceLog.Write("screen cast search: no device");
            MainThread.Post(() => callback?.Invoke("[]"));
        }

        public static void StartPlay(int index, string url, int type, int timeStart)
        {
            DeviceLog.Write("screen cast play " + url + " on device " + index + ": no device");
        }

        public static void ControlProgress(int time) { }

        public static void PauseConnectPlay() { }

        public static void ResetPlay() { }

        public static void StopConnectPlay(Action<string> callback) { }

        public static void UnbindDestory() { }
    }
}
