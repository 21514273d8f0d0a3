/*
 * Writes diagnostic records as lines in persistentDataPath/log/local_log.txt and can upload that
 * file or a zip of the log folder. Static helpers build pipe-separated messages and pass them to
 * LogInfo. LogInfo calls Log, which prefixes a header with time, host type, UUID, network state
 * and device fields cached by the constructor. SendLogToServer flattens the message parts into one
 * line, and AddTxtTextByFileInfo appends it to the file. SendFile posts a file as multipart form
 * data, and the zip path shares the mIsSending flag with it. OnUpdate watches for a two-finger tap
 * sequence that creates the zip.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Networking;
using Newtonsoft.Json;
using LitJson;
using SolreLor;
using BestHTTP;
using BestHTTP.Forms;
using BestHTTP.WebSocket;

namespace ReadBook
{
    public class LocalLogManager : TSingleton<LocalLogManager>, SubcribeClear, Subcribe
    {


        /// <summary>
        /// Log writes the level name into each record; LogInfo always passes info.
        /// </summary>
        public enum LogLevel
        {
            debug ,
            info ,
            warning ,
            error 
        }
        /// <summary>
        /// Each name is written as the record's type field.
        /// </summary>
        public enum LogType
        {
            network,
            chivox,
            socket1,
        }


        public LocalLogManager()
        {
            // Device and build fields are cached in statics once, when the singleton is built.
            // manufacturer and model both come from SystemInfo.deviceModel.
            msystem = Tools.GetPlatformDefines();
            mversion = GameConfig.Singleton.Version;
            mOSVersion = SystemInfo.operatingSystem;
            manufacturer = SystemInfo.deviceModel;
            model = SystemInfo.deviceModel;
            Init();
        }

        #region 日志初始化..

        /// <summary>
        /// Upload targets for SendFile. A successful upload to log_zip_url also deletes the whole
        /// log folder.
        /// </summary>
        public static string log_file_url = "";
        public static string log_zip_url = "";

        private static string msystem;
        private static string mversion;
        private static string mOSVersion;
        private static string manufacturer;
        private static string model;
        private string mLogZipPath;

        private static readonly object locker = new object();
        /// <summary>
        /// Same folder that AddTxtTextByFileInfo writes local_log.txt into. It is zipped by
        /// SendLogZipToServer.
        /// </summary>
        private static string m_sLogStorePath_ = Path.Combine(Application.persistentDataPath, "log");
        /// <summary>
        /// Tap counter for ContinueClick. startTime below is the realtime of the first tap in the
        /// current sequence, with 0 meaning none.
        /// </summary>
        private int clickCount;
        private float startTime;

        private void Init()
        {
        }

        #endregion

        #region 提供的Log

        /// <summary>
        /// The network helpers log under LogType.network as "active:
        /// &lt;event&gt;|reqType:&lt;reqType&gt;|msg:&lt;msg&gt;" or, for errors, without reqType.
        /// </summary>
        public static void LogNetworkSuccess(string reqType, string msg)
        {
            LogInfo(LogType.network,StringUtils.LinkText("active: networkSuccess|reqType:", reqType, "|msg:", msg));
        }




        public static void LogNetworkFail(string reqType, string msg)
        {
            LogInfo(LogType.network, StringUtils.LinkText("active: networkFail|reqType:", reqType, "|msg:", msg));
        }




        public static void LogNetworkError(string msg)
        {
            LogInfo(LogType.network, StringUtils.LinkText("active: networkError|msg:", msg));
        }



        /// <summary>
        /// The message is parsed as JSON for errId and error. For example, {"errId":1,"error":"x"}
        /// logs "1-x". If parsing or either cast throws, the raw message is logged instead.
        /// </summary>
        public static void LogChivoxFail(string coreType, string message)
        {
            try
            {
                JsonData json = JsonMapper.ToObject(message);
                int errID = (int)json["errId"];
                string err = (string)json["error"];
                LogInfo(LogType.chivox, StringUtils.LinkText("coreType:", coreType, "|error:", errID + "-" + err));
            }
            catch (Exception e)
            {
                LogInfo(LogType.chivox, StringUtils.LinkText("coreType:", coreType, "|error:", message));
            }
        }

        public static void LogChivoxAnalytics(string type){
            LogInfo(LogType.chivox, StringUtils.LinkText ("analyticsType:", type));
        }

        public static void LogChivoxJsonFail(string message, string error)
        {
            LogInfo(LogType.chivox, StringUtils.LinkText("error:", error, "|message:", message));
        }
        #endregion

        public static void LogConnect2Server(long mClassNumber, long mMiniClassId, string from, WebSocket ws = null, string error = "", int retryCount = 0)
        {
            int code = -1;
            string message = "";
            // Without a websocket response the record keeps code -1 and an empty server message.
            // Retry count and class ids are always included.
            if (ws != null && ws.InternalRequest != null && ws.InternalRequest.Response != null)
            {
                code = ws.InternalRequest.Response.StatusCode;
                message = ws.InternalRequest.Response.Message;
            }
            LogInfo(LogType.socket1, StringUtils.LinkText("active:", from, "|statusCode:", code.ToString(), "|srvMsg:", message, "|error:", error, "|reCount:", retryCount.ToString(), "|classNumber:", mClassNumber.ToString(), "|miniClassId:", mMiniClassId.ToString()));
        }

        public static void LogClose2Server(WebSocket ws, ushort code, string message)
        {
            int stateCode = -1;
            string srvMessage = "";
            if (ws != null && ws.InternalRequest.Response != null)
            {
                stateCode = ws.InternalRequest.Response.StatusCode;
                srvMessage = ws.InternalRequest.Response.Message;
            }
            // code and message are the close frame values passed in; stateCode and srvMessage come
            // from the HTTP response when present.
            LogInfo(LogType.socket1, StringUtils.LinkText("active:socket_closed", "|statusCode:", stateCode.ToString(),
                "|srvMsg:", srvMessage, "|code:", code.ToString(), "|msg:", message));
        }

        public static void LogError2Server(string active, WebSocket ws, string error)
        {
            int stateCode = -1;
            string srvMessage = "";
            if (ws != null && ws.InternalRequest.Response != null)
            {
                stateCode = ws.InternalRequest.Response.StatusCode;
                srvMessage = ws.InternalRequest.Response.Message;
            }
            LogInfo(LogType.socket1, StringUtils.LinkText("active:", active, "|statusCode:", stateCode.ToString(), "|srvMsg:", srvMessage, "|error:", error));
        }

        /// <summary>
        /// 日志分为error,debug,warning,info，debug一般用于调试，info一般用于记录重要的步骤和流程，warning用于做出了错误操作记录，
        /// error用于应用层逻辑错误记录
        /// </summary>
        /// <param name="type"></param>
        /// <param name="log"></param>
        public static void LogInfo(LogType type, params string[] log)
        {
            // Failures anywhere in Log or the file write go to LogUtils.LogException and are not
            // rethrown to the caller.
            try
            {
                LocalLogManager.Singleton.Log(type, LogLevel.info, log);
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
        }


        private void Log(LogType type, LogLevel level, params string[] log)
        {
            // These ids are written as 0 in every header.
            long userId = 0;
            long mobile = 0;

            long classId = 0;
            long bigClassId = 0;
            long courseId = 0;

            string NetworkStatusType = "";
            // Maps reachability to disabled, wifi or mobile. Any other value leaves the field
            // empty.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                NetworkStatusType = "disabled";
            }
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                NetworkStatusType = "wifi";
            }
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                NetworkStatusType = "mobile";
            }

            SendLogToServer(
                StringUtils.LinkText("BUG", ",role: student", ", date: ", DateTime.Now.ToString(), ", hostType: ", Native.Singleton.CurrentHostType.ToString(),
                            ", uuid: ", Utils.GetUUID(), ", connect_Type: ", NetworkStatusType, ", userId: ", userId.ToString(),
                    ", mobile: ", mobile.ToString(), ", classId: ", classId.ToString(), ", bigClassId: ", bigClassId.ToString(), ", courseId: ",
                    courseId.ToString(), ", level: ", level.ToString(), ", type: ", type.ToString(), ", system: ", msystem, ", version: ", mversion,
                    ", platform: ", msystem, ", OSVersion: ", mOSVersion, ", manufacturer: ", manufacturer, ", model: ", model, ", message: "), log);
        }

        /// <summary>
        /// Each part is followed by "|", so ["a","b"] becomes "a|b|". CR is removed and LF becomes
        /// a space, so each record stays on one line ending in CRLF.
        /// </summary>
        private static void SendLogToServer(string log, params string[] logs)
        {
            string logstr = string.Empty;
            if (logs != null)
            {
                for (int i = 0; i < logs.Length; i++)
                {
                    logstr = StringUtils.LinkText(logstr, logs[i], "|");
                }
            }
            logstr = logstr.Replace("\r", "").Replace("\n", " ");
            AddTxtTextByFileInfo(StringUtils.LinkText(log, logstr + "\r\n"));
        }

        private static void AddTxtTextByFileInfo(string txtText)
        {
            string path = Application.persistentDataPath + "/log" + "/local_log.txt";
            if (!Directory.Exists(Application.persistentDataPath + "/log"))
            {
                PathUtils.DirectoryCreate(Application.persistentDataPath + "/log", true);
            }
            // OpenOrCreate plus a seek to the end appends. The file is opened and closed on every
            // record.
            using (FileStream fs = File.Open(path, FileMode.OpenOrCreate))
            {
                fs.Seek(fs.Length, SeekOrigin.Begin);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(txtText);
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
                fs.Dispose();
            }
        }

        public void SendLogFileToServer()
        {
            string path = Application.persistentDataPath + "/log" + "/local_log.txt";
            // Returns without sending when no log has been written yet.
            if (!File.Exists(path))
            {
                return;
            }
            SendFile(path, log_file_url);
        }

        private bool mIsSending;

        public void SendLogZipToServer()
        {
            // Skipped while mIsSending is set. The flag stays set until a SendFile request
            // finishes or fails, because only those callbacks clear it.
            if (mIsSending)
            {
                return;
            }
            if (!Directory.Exists(m_sLogStorePath_))
            {
                return;
            }
            mIsSending = true;
            long userId = 0;
            long mobile = 0;
            // Name is userId_mobile_hostType_timestamp.zip with both ids 0. The "hh" format is a
            // 12-hour clock, so 09:00 and 21:00 give the same hour digits.
            mLogZipPath = Application.persistentDataPath + "/" + userId.ToString() + "_" + mobile.ToString() + "_" + Native.Singleton.CurrentHostType.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ".zip";
            LogUtils.Log("path:" + mLogZipPath);
            // A zip is created only when no file of that name exists yet.
            if (!File.Exists(mLogZipPath))
            {
                ZipHelper.Singleton.CreateZip(m_sLogStorePath_, mLogZipPath);
            }
        }

        public void SendFile(string filePath, string serverUrl)
        {
            LogUtils.Log("filePath:" + filePath);
            using (MemoryStream fileBytes = FileUtils.ReadFileByBytes(filePath))
            {
                // Returns without posting when the file cannot be read.
                if (fileBytes == null)
                {
                    return;
                }
                HTTPRequest request = NetWorkManager.CreateMessage(HTTPMethods.Post, serverUrl, (result) =>
                {
                    try
                    {
                        // On success the uploaded file is deleted, and for the zip URL the log
                        // folder as well. The finally block clears mIsSending even when deletion
                        // throws.
                        FileUtils.FileDelete(filePath);
                        if (serverUrl.Equals(log_zip_url))
                        {
                            PathUtils.DirectoryDelete(m_sLogStorePath_, true);
                        }
                    }
                    catch (Exception e)
                    {
                        LogUtils.LogException(e);
                    }
                    finally
                    {
                        mIsSending = false;
                    }
                    LogUtils.Log("SendLogToServer:" + serverUrl);
                }, (msg) =>
                {
                    // On failure only the flag is cleared; the file stays for a later attempt.
                    mIsSending = false;
                });
                HTTPMultiPartForm form = new HTTPMultiPartForm();
                // Sent as form field "file" under the file's own name.
                form.AddBinaryData("file", fileBytes.GetBuffer(), Path.GetFileName(filePath));
                request.SetForm(form);
                request.Send();

                fileBytes.Close();
                fileBytes.Dispose();
            }
        }

        public void OnDataChanged(System.Object data)
        {
        }

        public void OnDataClear(Type type)
        {
        }


        public void OnUpdate()
        {
            // A tap counts when two touches are down and the first one has just ended.
            if (Input.touchCount == 2)
            {
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    ContinueClick();
                }
            }
            return;
        }

        private void ContinueClick() 
        {
            // Taps 1 to 3 must each fall within 1 second of the first tap to raise the count to 3.
            // The next tap, at any time, creates the zip and resets, and its time check then finds
            // startTime 0 and leaves the count at 0. A late tap with a count below 3 resets the
            // count, and the following tap starts a new sequence.
            if (clickCount == 0)
            {
                startTime = Time.realtimeSinceStartup;
            }

            if (clickCount >= 3) 
            {
                LogUtils.Log("clickCount: " + clickCount + ",SendLogZipToServer");
                SendLogZipToServer();

                startTime = 0;
                clickCount = 0;
            }

            if (startTime > 0 && Time.realtimeSinceStartup <= (startTime + 1F))
            {
                clickCount++;
                LogUtils.Log("clickCount: " + clickCount);
            }
            else 
            {
                clickCount = 0;
            }
        }
    }
}
