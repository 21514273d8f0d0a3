// Stands in for the phone's microphone recorder (Client.UniMic.Mic): a recording hands over the sound file named in the setting MIC_FILE, else it is cancelled and gives no file.
using UnityEngine.StandIn;

namespace Client.UniMic
{
    public class Mic
    {
        static Mic s_Singleton;

        public static Mic Singleton
        {
            get { return s_Singleton ?? (s_Singleton = new Mic()); }
        }

        public bool IsRecording { get; private set; }

        public void StartRecording()
        {
            IsRecording = true;
        }

        /// <summary>The path of the recorded file, or null when there is none.</summary>
        public string StopRecording()
        {
            IsRecording = false;
            string file = Settings.Get("MIC_FILE", null);
            return string.IsNullOrEmpty(file) ? null : file;
        }
    }
}
