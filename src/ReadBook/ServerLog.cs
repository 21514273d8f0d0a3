/*
 * Singleton for log upload, with empty subscription and clear hooks. The static LogDebug, LogInfo,
 * LogWarning and LogError helpers each forward to Log with their own LogLevel, and Log reads the
 * current host type from Native. SendLogToServer builds one comma-separated text record of role,
 * ids, log type, platform, version and device fields, followed by the messages.
 */
using System;
using System.Linq;
using System.Text;
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// 日志上传管理
    /// </summary>
    public class ServerLog : TSingleton<ServerLog>, SubcribeClear, Subcribe
    {
        public ServerLog()
        {
            Init();
        }

        private void Init()
        {

        }

        #region override SubcribeClear

        public void Clear()
        {

        }

        #endregion

        #region override Subcribe

        /// <summary>
        /// Each level helper only sets the LogLevel; the type and messages pass through unchanged.
        /// </summary>
        public static void LogDebug(LogType type, params string[] log)
        {
            Log(type, LogLevel.debug, log);
        }

        public static void LogInfo(LogType type, params string[] log)
        {
            Log(type, LogLevel.info, log);
        }

        public static void LogWarning(LogType type, params string[] log)
        {
            Log(type, LogLevel.warning, log);
        }

        public static void LogError(LogType type, params string[] log)
        {
            Log(type, LogLevel.error, log);
        }

        public static void Log(LogType type, LogLevel level, params string[] log)
        {
            HostType hostType = TSingleton<Native>.Singleton.CurrentHostType;
        }

        private void SendLogToServer(LogType type, params string[] logs)
        {
            // These ids are local zeros, so each record built here reports 0 for userId, mobile,
            // classId, bigClassId and courseId.
            long userId = 0;
            long mobile = 0;
            long classId = 0;
            long bigClassId = 0;
            long courseId = 0;

            StringBuilder logBuilder = new StringBuilder();
            logBuilder.Append("role: student");
            logBuilder.Append(", userId: ").Append(userId);
            logBuilder.Append(", mobile: ").Append(mobile);
            logBuilder.Append(", classId: ").Append(classId);
            logBuilder.Append(", type: ").Append(type.ToString());
            logBuilder.Append(", bigClassId: ").Append(bigClassId);
            logBuilder.Append(", courseId: ").Append(courseId);
            // System and platform both come from Tools.GetPlatformDefines, and manufacturer and
            // model both come from SystemInfo.deviceModel, so each pair repeats one value.
            logBuilder.Append(", system: ").Append(Tools.GetPlatformDefines());
            logBuilder.Append(", version: ").Append(GameConfig.Singleton.Version);
            logBuilder.Append(", platform: ").Append(Tools.GetPlatformDefines());
            logBuilder.Append(", OSVersion: ").Append(SystemInfo.operatingSystem);
            logBuilder.Append(", manufacturer: ").Append(SystemInfo.deviceModel);
            logBuilder.Append(", model: ").Append(SystemInfo.deviceModel);
            logBuilder.Append(", message: ");
            // Each message gets a trailing "|". Messages "a" and "b" end the record with "message:
            // a|b|"; a null or empty array leaves it at "message: ".
            if (logs != null)
            {
                for (int i = 0; i < logs.Length; i++)
                {
                    logBuilder.Append(logs[i]).Append("|");
                }
            }
        }

        public void OnDataChanged(object data)
        {

        }

        public void OnDataClear(Type type)
        {

        }
        #endregion
    }
}
