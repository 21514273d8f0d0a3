/*
 * Static helpers that format playback, speech-scoring, scene-switch and board events as
 * pipe-separated text and pass them to ServerLog.LogInfo under a matching log type.
 */
using System;
using LitJson;

namespace ReadBook
{
    public class LogHelper
    {
        public static void LogPlayStart(string url, float progress)
        {
            // progress is written with float.ToString, so its format follows the current culture.
            ServerLog.LogInfo(LogType.videoPlay, StringUtils.LinkText("active: startPlay", "|url:", url, "|progress:", progress.ToString()));
        }

        public static void LogPlayError(string url, string reason)
        {
            ServerLog.LogInfo(LogType.videoPlay, StringUtils.LinkText("active: playError", "|url:", url, "|reason:", reason));
        }

        public static void LogPlayComplete(string url)
        {
            ServerLog.LogInfo(LogType.videoPlay, StringUtils.LinkText("active: playComplete", "|url:", url));
        }


        public static void LogPlayFirstFrameReady(string url)
        {
            ServerLog.LogInfo(LogType.videoPlay, StringUtils.LinkText("active: firstFrameReady", "|url:", url));
        }

        public static void LogPlayStarted(string url, float progress)
        {
            ServerLog.LogInfo(LogType.videoPlay, StringUtils.LinkText("active: playStarted", "|url:", url, "|progress:", progress.ToString()));
        }

        public static void LogChivoxFail(string coreType, string message)
        {
            try
            {
                // Reads errId and error from the JSON message and logs "errId-error". If parsing
                // or a cast throws, the raw message is logged instead.
                JsonData json = JsonMapper.ToObject(message);
                int errID = (int)json["errId"];
                string err = (string)json["error"];
                ServerLog.LogInfo(LogType.chivox, StringUtils.LinkText("coreType:", coreType, "|error:", errID + "-" + err));
            }catch(Exception e)
            {
                ServerLog.LogInfo(LogType.chivox, StringUtils.LinkText("coreType:", coreType, "|error:", message));
            }
        }

        public static void LogSwitch2Login(string reason, int errorCode = -1)
        {
            // errorCode defaults to -1 when the caller gives none.
            ServerLog.LogInfo(LogType.switch2Login, StringUtils.LinkText("reason:", reason, "|errorCode:", errorCode.ToString()));
        }

        public static void LogSwitchScene(string reason)
        {
            ServerLog.LogInfo(LogType.switchScene, StringUtils.LinkText("reason:", reason));
        }

        public static void LogBoard(string reason)
        {
            // The reason is logged as given, with no field prefix.
            ServerLog.LogInfo(LogType.board, reason);
        }
    }
}
