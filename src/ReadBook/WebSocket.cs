/*
 * Keeps one WebSocket session per class open with BestHTTP and routes incoming JSON to handlers by
 * action id. Open stores the class ids and ConnectImpl builds the query URI. OnMessage
 * deserializes each successful reply into the type registered with AddCallback and hands it to
 * WSQueue, which calls Dispatch back. Errors schedule ReConnect after a second, up to
 * MAX_RECONNECT_COUNT tries before a dialog asks to start over. A loader that blocks input appears
 * one second after selected sends and ends the session through onExit thirty seconds later;
 * mNetLoaderDelay and mReconnectDelay each hold at most one pending LeanTween call.
 */
using UnityEngine;
using UnityEngine.Networking;
using SolreLor;
using System.Collections.Generic;
using System;
using BestHTTP.WebSocket;
using BestHTTP;
using System.Text;
using LitJson;

namespace ReadBook
{
    public class WebSocketManager : TSingleton<WebSocketManager>
    {
        public Action<string, TEXT_TYPE> onExit;

        private WSQueue mQueue { get; set; }

        private const int MAX_RECONNECT_COUNT = 10;//最大重连数
        private const int PING_FREQUENCY = 2000;

        /// <summary>
        /// Both ids stay -1 until Open, and ConnectImpl refuses to connect while either is zero or
        /// below.
        /// </summary>
        private long mClassNumber = -1;
        private long mMiniClassId = -1;
        /// <summary>
        /// Open overwrites this default, with -1 when no course type is passed, and only values
        /// above zero reach the URI.
        /// </summary>
        private long mCourseType = 5;

        private WebSocket mWebSocket = null;
        private Dictionary<int, Callback> mRecvCallback = null;
        private Dictionary<int, System.Type> mRecvTypes = null;
        /// <summary>
        /// Counts retries since the last successful open. OnOpen, OnExit and reaching the max-retry
        /// dialog all reset it.
        /// </summary>
        private int mReconnectCount = 0;

        private LTDescr mNetLoaderDelay;
        private LTDescr mReconnectDelay;

        public int Latency { get { return mWebSocket != null ? mWebSocket.Latency : 0; } }
        public long ClassId { get { return mMiniClassId; } }
        public long ClassNumber { get { return mClassNumber; } }
        /// <summary>
        /// Raw text of the last frame received, stored before any parsing.
        /// </summary>
        public string lastRecv { get; private set; } = null;

        public WebSocketManager()
        {
            mRecvCallback = new Dictionary<int, Callback>();
            mRecvTypes = new Dictionary<int, Type>();

            // The queue gets Dispatch as its sink, so queued receivers come back here to find
            // their callbacks.
            mQueue = new WSQueue(Dispatch);
        }

        public static void AddBlock(int actionId)
        {
            Singleton.mQueue.AddBlock(actionId);
        }

        public static void RemoveBlock(int actionId)
        {
            Singleton.mQueue.RemoveBlock(actionId);
        }

        public static void BlockComplete(int actionId)
        {
            Singleton.mQueue.BlockComplete(actionId);
        }

        public void AddCallback<T>(int actionId, Action<WSReceiver> action)
        {
            // Removing first lets a second registration replace the first, where Dictionary.Add
            // would throw on a duplicate key. T is the type that later messages for this action
            // are deserialized into; successful messages for an action with no registration are
            // dropped.
            RemoveCallback(actionId);
            mRecvCallback.Add(actionId, new Callback(action));
            mRecvTypes.Add(actionId, typeof(T));
        }

        public void RemoveCallback(int actionId)
        {
            if (mRecvTypes.ContainsKey(actionId))
            {
                mRecvTypes.Remove(actionId);
            }
            if (mRecvCallback.ContainsKey(actionId))
            {
                mRecvCallback.Remove(actionId);
            }
        }

        /// <summary>
        /// Changes the ids used by the next URI. The retry counter is left as it is.
        /// </summary>
        public void Open(long classNumber, long classId, int courseType = -1)
        {
            mMiniClassId = classId;
            mClassNumber = classNumber;
            mCourseType = courseType;
            ConnectImpl("first");
        }

        public void ReOpen(string param = null)
        {
            LogUtils.Log("On Reconnect");
            // Does nothing before the first Open, after Close, or while the socket is open.
            if (mWebSocket != null && !mWebSocket.IsOpen)
            {
                ConnectImpl("reOpen");
            }
        }

        public void Send(WSSender sender)
        {
            // Only actions listed for sends in WSReplyMsg block input and show the loader.
            // OnMessage hides it when a reply with a listed action arrives.
            if (WSReplyMsg.ContainsSend(sender.action))
            {
                ShowLoader();
            }
            Send(sender.FormatToJson());
        }

        public void Send(string message)
        {
            // While the socket is missing or not open, the message is dropped without error or
            // queueing.
            if (mWebSocket != null && mWebSocket.IsOpen)
            {
                if (GameConfig.Singleton.ShowLogFlag) LogUtils.Log($"{message}");
                mWebSocket.Send(message);
            }
        }

        /// <summary>
        /// Callbacks are detached before closing so the close does not fire OnClosed or OnError
        /// into this manager, and a pending retry is dropped.
        /// </summary>
        public void Close()
        {
            HideLoader();
            ClearReconnectDelay();
            // Nulling the socket makes IsOpened false and turns later ReOpen calls into no-ops
            // until Open runs again.
            if (mWebSocket != null)
            {
                ClearCallback();
                mWebSocket.Close();
                mWebSocket = null;
            }
        }

        private void ShowLoader()
        {
            // Input is disabled at once, while the visible loader waits one second, and any
            // earlier loader timer is cancelled so only one chain runs. E.g. a reply within the
            // second cancels the timer in HideLoader and the loader never appears. With no reply,
            // the loader shows at 1 s, and at 31 s it is hidden and OnExit fires.
            TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, false);
            if (mNetLoaderDelay != null)
            {
                LeanTween.cancel(mNetLoaderDelay.id);
            }
            mNetLoaderDelay = LeanTween.delayedCall(1f, () =>
            {
                NetLoader.ShowNow();
                mNetLoaderDelay = LeanTween.delayedCall(30f, () =>
                {
                    HideLoader();
                    OnExit("ShowLoaderTimeOut", TEXT_TYPE.NETWORK_ERROR);
                });
            });
        }

        private void HideLoader()
        {
            if (mNetLoaderDelay != null)
            {
                LeanTween.cancel(mNetLoaderDelay.id);
                mNetLoaderDelay = null;
            }
            // The loader itself is hidden only when re-enabling the event system returns true.
            if (TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, true))
            {
                NetLoader.HideNow();
            }
        }

        private void ReConnect(WebSocket errorSocket, string error)
        {
            // Each pass through the else branch adds one, so after ten reconnect attempts the next
            // error lands here, the count is zeroed and a dialog offers to retry. Confirming calls
            // ReConnect again with a count of 0, which starts a fresh run of ten. Any other button
            // leaves the session with no retry scheduled.
            if (mReconnectCount >= MAX_RECONNECT_COUNT)
            {
                mReconnectCount = 0;
                DialogBox.ShowWith(DIALOG_TYPE.RECONNECT_FAILED_MAXTIME, ((buttonType, param) =>
                {
                    if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        HideLoader();
                        ClearReconnectDelay();
                        ReConnect(errorSocket, error);
                    }
                }));
            }
            else
            {
                if (mWebSocket != null)
                {
                    if (mWebSocket.State == BestHTTP.WebSocket.WebSocketStates.Connecting
                        || mWebSocket.State == BestHTTP.WebSocket.WebSocketStates.Open)
                    {
                        // Close detaches the callbacks first, so tearing down the old socket does
                        // not raise another OnError and a further retry.
                        Close();
                    }
                }
                ConnectImpl("reconnect", errorSocket, error);
                LogUtils.Log("ReConnect count=" + mReconnectCount);
                mReconnectCount += 1;
            }
        }

        private void ConnectImpl(string from, WebSocket errorSocket = null, string error = null)
        {
            // Missing ids are logged as fail_1 and nothing else happens: no loader, no socket and
            // no retry.
            if (mClassNumber <= 0 || mMiniClassId <= 0)
            {
                LogConnect2Server(from + "-fail_1", errorSocket, error, mReconnectCount);
                LocalLogManager.LogConnect2Server(mClassNumber, mMiniClassId, from + "-fail_1", errorSocket, error, mReconnectCount);
            }
            else
            {
                ShowLoader();
                StringBuilder uri = new StringBuilder();
                uri.Append(Native.Singleton.WSHost);
                uri.Append("?");
                uri.Append("token=");
                // Only the token is URL-escaped; the other values are appended as they are. sid
                // carries the class number and miniClassNumber carries the class id.
                uri.Append(UnityWebRequest.EscapeURL(Native.Singleton.Token));
                uri.Append("&");
                uri.Append("sid=");
                uri.Append(mClassNumber);
                uri.Append("&");
                uri.Append("version=");
                uri.Append(Native.Singleton.APIVersion);
                uri.Append("&");
                uri.Append("from=");
                uri.Append(Native.Singleton.Source);
                uri.Append("&");
                uri.Append("miniClassNumber=");
                uri.Append(mMiniClassId);
                if (mCourseType > 0)
                {
                    uri.Append("&");
                    uri.Append("courseType=");
                    uri.Append(mCourseType);
                }
                Open(uri.ToString(), from, errorSocket, error);
            }
        }

        private void Open(string uri, string from, WebSocket errorSocket = null, string error = null, string origin = null, string protocol = null)
        {
            // An existing socket that is connecting or open is kept, and the new attempt is logged
            // as fail_2. Otherwise the old socket is detached and its queued messages are dropped
            // before a new one is made.
            if (mWebSocket != null)
            {
                if (mWebSocket.State == BestHTTP.WebSocket.WebSocketStates.Connecting
                    || mWebSocket.State == BestHTTP.WebSocket.WebSocketStates.Open)
                {
                    LogConnect2Server(from + "-fail_2", errorSocket, error, mReconnectCount);
                    LocalLogManager.LogConnect2Server(mClassNumber, mMiniClassId, from + "-fail_2", errorSocket, error, mReconnectCount);
                    LogUtils.Log("webSocket is connecting or open!");
                    HideLoader();
                    return;
                }
                ClearSocket();
            }
            Uri socketUri = new Uri(uri);
            // GetLeftPart(UriPartial.Path) stops before the query, so the token is not written to
            // the log.
            LogUtils.Log("websocket open uri=" + socketUri.GetLeftPart(UriPartial.Path));
            mWebSocket = new WebSocket(socketUri);
            mWebSocket.PingFrequency = PING_FREQUENCY;
            mWebSocket.StartPingThread = true;

            // Handlers are attached before Open so that no event from the new socket is missed.
            mWebSocket.OnOpen = OnOpen;
            mWebSocket.OnMessage = OnMessage;
            mWebSocket.OnBinary = OnBinary;
            mWebSocket.OnClosed = OnClosed;
            mWebSocket.OnError = OnError;
            mWebSocket.Open();
            LogConnect2Server(from + "-begin_connect", errorSocket, error, mReconnectCount);
            LocalLogManager.LogConnect2Server(mClassNumber, mMiniClassId, from + "-begin_connect", errorSocket, error, mReconnectCount);
        }

        private void ClearCallback()
        {
            if (mWebSocket == null)
            {
                return;
            }
            mWebSocket.OnOpen = null;
            mWebSocket.OnMessage = null;
            mWebSocket.OnBinary = null;
            mWebSocket.OnClosed = null;
            mWebSocket.OnError = null;
        }

        private void ClearSocket()
        {
            if (mWebSocket == null)
            {
                return;
            }
            ClearCallback();
            mQueue.ClearMessage();
            mWebSocket = null;
        }

        private void ClearReconnectDelay()
        {
            if (mReconnectDelay != null)
            {
                LeanTween.cancel(mReconnectDelay.id);
                mReconnectDelay = null;
            }
        }

        void OnOpen(WebSocket ws)
        {
            LogUtils.Log("OnWebSocketOpen");
            // A successful open ends the retry run: the counter goes back to 0, any pending retry
            // is cancelled, and the loader and input are released.
            mReconnectCount = 0;
            ClearReconnectDelay();
            HideLoader();
            ServerLog.LogInfo(LogType.socket1, "desc:socket_connected");
            LocalLogManager.LogInfo(LocalLogManager.LogType.socket1, "desc:socket_connected");
        }

        private void OnExit(string reason, TEXT_TYPE textType)
        {
            mReconnectCount = 0;
            onExit?.Invoke(reason, textType);
        }

        public bool IsOpened()
        {
            if (mWebSocket == null)
            {
                return false;
            }
            return mWebSocket.State == WebSocketStates.Open;
        }

        public void OnMessage(WebSocket ws, string message)
        {
            if (GameConfig.Singleton.ShowLogFlag) LogUtils.Log($"{message}");
            lastRecv = message;
            // Only status, action and message are pulled out first. Each key is pre-seeded with
            // null so a missing key reads as null, and a null or empty status or action becomes
            // -1.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(WSReceiver.STATUS_KEY, null);
            dic.Add(WSReceiver.ACTION_KEY, null);
            dic.Add("message", null);
            JsonMapper.ParseCustom(message, dic);
            int statusCode = string.IsNullOrEmpty(dic[WSReceiver.STATUS_KEY]) ? -1 : dic[WSReceiver.STATUS_KEY].StringToInt();
            int actionId = string.IsNullOrEmpty(dic[WSReceiver.ACTION_KEY]) ? -1 : dic[WSReceiver.ACTION_KEY].StringToInt();

            // The loader is released for listed reply actions whatever their status.
            if (WSReplyMsg.ContainsRecv(actionId))
            {
                HideLoader();
            }

            // E.g. status 200 with a registered action is deserialized into its registered type
            // and queued. Status 200 with no registration is ignored. Any other status, including
            // a missing one read as -1, is parsed as an error.
            if (WSReceiver.IsSucc(statusCode))
            {
                Type type;
                if (mRecvTypes.TryGetValue(actionId, out type))
                {
                    WSReceiver receiver = JsonMapper.ToObject(message, type) as WSReceiver;
                    mQueue.OnMessage(receiver);
                }
            }
            else
            {
                LogUtils.LogError("message error actionId=" + actionId + " code=" + statusCode);
                WSWSErrorRecv wsError = JsonMapper.ToObject(message, typeof(WSWSErrorRecv)) as WSWSErrorRecv;
                // Errors with an errorLevel below 4 show a toast and higher levels are only
                // logged. The loader is released in every error case.
                if (wsError.data.errorLevel < 4)
                    Toast.Show(wsError.message, wsError.data);
                HideLoader();
            }
        }

        private void Dispatch(WSReceiver recv)
        {
            // Looks up the handler by the action field of the deserialized receiver.
            mRecvCallback[recv.action]?.Invoke(recv);
        }

        void OnBinary(WebSocket ws, byte[] message)
        {
            LogUtils.Log("OnBinaryMessageReceived");
        }

        void OnClosed(WebSocket ws, ushort code, string message)
        {
            // A close is only logged; retries start from OnError alone.
            LogClose2Server(ws, code, message);
            LocalLogManager.LogClose2Server(ws, code, message);
        }

        void OnError(WebSocket ws, string ex)
        {
            HideLoader();
            // Cancelling first keeps only one retry pending, even when errors arrive back to back.
            ClearReconnectDelay();
            // When the handshake got HTTP 200 with a body while still connecting, the code field
            // of the body's JSON is appended to the error text. E.g. code 5 makes ex end in
            // |code:5, and ReConnect passes that text on to the connect logs.
            if (ws != null
                && ws.State == WebSocketStates.Connecting
                && ws.InternalRequest != null
                && ws.InternalRequest.Response != null
                && ws.InternalRequest.Response.StatusCode == 200
                && !string.IsNullOrEmpty(ws.InternalRequest.Response.DataAsText))
            {
                JsonData data = JsonMapper.ToObject(ws.InternalRequest.Response.DataAsText);
                if (data != null && data.Keys.Contains("code"))
                {
                    int responseCode = (int)data["code"];
                    ex = ex + "|code:" + responseCode;
                }
            }
            // The retry runs after a second; OnOpen and a later error clear it.
            mReconnectDelay = LeanTween.delayedCall(1f, () => ReConnect(ws, ex));
        }

        void OnErrorDesc(WebSocket ws, string error)
        {
            LogError2Server("error_desc", ws, error);
            LocalLogManager.LogError2Server("error_desc", ws, error);
        }



        private void LogConnect2Server(string from, WebSocket ws = null, string error = "", int retryCount = 0)
        {
            // Without a response, the log carries statusCode -1 and an empty server message. The
            // fields are joined with |. The counter is raised only after ConnectImpl returns, so
            // the third ReConnect logs reCount:2.
            int statusCode = -1;
            string srvMsg = "";
            if (ws != null && ws.InternalRequest != null && ws.InternalRequest.Response != null)
            {
                statusCode = ws.InternalRequest.Response.StatusCode;
                srvMsg = ws.InternalRequest.Response.Message;
            }
            StringBuilder desc = new StringBuilder();
            desc.Append("active:" + from);
            desc.Append("|statusCode:" + statusCode);
            desc.Append("|srvMsg:" + srvMsg);
            desc.Append("|error:" + error);
            desc.Append("|reCount:" + retryCount);
            desc.Append("|classNumber:" + mClassNumber);
            desc.Append("|miniClassId:" + mMiniClassId);
            ServerLog.LogInfo(LogType.socket1, desc.ToString());
        }

        private void LogClose2Server(WebSocket ws, ushort code, string message)
        {
            int statusCode = -1;
            string srvMsg = "";
            if (ws != null && ws.InternalRequest.Response != null)
            {
                statusCode = ws.InternalRequest.Response.StatusCode;
                srvMsg = ws.InternalRequest.Response.Message;
            }
            StringBuilder desc = new StringBuilder();
            desc.Append("active:socket_closed");
            desc.Append("|statusCode:" + statusCode);
            desc.Append("|srvMsg:" + srvMsg);
            desc.Append("|code:" + code);
            desc.Append("|msg:" + message);
            ServerLog.LogInfo(LogType.socket1, desc.ToString());
        }

        private void LogError2Server(string active, WebSocket ws, string error)
        {
            int statusCode = -1;
            string srvMsg = "";
            if (ws != null && ws.InternalRequest.Response != null)
            {
                statusCode = ws.InternalRequest.Response.StatusCode;
                srvMsg = ws.InternalRequest.Response.Message;
            }
            StringBuilder desc = new StringBuilder();
            desc.Append("active:" + active);
            desc.Append("|statusCode:" + statusCode);
            desc.Append("|srvMsg:" + srvMsg);
            desc.Append("|error:" + error);
            ServerLog.LogInfo(LogType.socket1, desc.ToString());
        }

        private class Callback
        {
            /// <summary>
            /// May be null, in which case Invoke does nothing.
            /// </summary>
            private Action<WSReceiver> mAction;

            public Callback(Action<WSReceiver> action)
            {
                mAction = action;
            }

            public void Invoke(WSReceiver receiver)
            {
                mAction?.Invoke(receiver);
            }
        }
    }

    public class WSReceiver
    {
        /// <summary>
        /// Key names that OnMessage reads before full deserialization.
        /// </summary>
        public const string ACTION_KEY = "action";
        public const string STATUS_KEY = "status";

        public const int SUCC_CODE = 200;

        public string uuid;
        public int action;
        public int status;
        public string message;

        /// <summary>
        /// Only 200 counts as success, so the -1 that OnMessage uses for a missing status always
        /// fails.
        /// </summary>
        public static bool IsSucc(int statusCode)
        {
            return statusCode == SUCC_CODE;
        }
    }
}
