// Stands in for the phone's native side of Client.NativePlugins.device (quit, microphone permission, proxy, dialler, device id): a plain phone with no proxy that grants the microphone; quitting and dialling are logged.
using UnityEngine;
using UnityEngine.StandIn;

namespace Client.NativePlugins
{
    public static class device
    {
        public static void QuitApp()
        {
            Application.Quit();
        }

        /// <summary>0 means the microphone may be used.</summary>
        public static int GetMicAuth()
        {
            return 0;
        }

        /// <summary>The proxy the phone's connection is set to ("host:port"); none.</summary>
        public static string GetURLConnection()
        {
            return string.Empty;
        }

        public static void TelPhone(string number)
        {
            DeviceLog.Write("dial " + number);
        }

        public static string GetIdentifier()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
