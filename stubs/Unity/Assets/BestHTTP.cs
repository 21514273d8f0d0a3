// Stands in for Best HTTP (BestHTTP, BestHTTP.Forms, BestHTTP.WebSocket): requests really go out over HttpClient and sockets over ClientWebSocket, on background tasks; callbacks run on the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine.StandIn;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    public class HTTPProxy
    {
        public Uri Address { get; set; }

        public HTTPProxy(Uri address) { Address = address; }
    }

    public static class HTTPManager
    {
        static readonly Dictionary<(string, TimeSpan), HttpClient> s_Clients = new Dictionary<(string, TimeSpan), HttpClient>();

        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);
        public static HTTPProxy Proxy { get; set; }

        /// <summary>One client per proxy and connect timeout; without a proxy none is used, not even the system's.</summary>
        internal static HttpClient Client(HTTPProxy proxy, TimeSpan connectTimeout)
        {
            lock (s_Clients)
            {
                var key = (proxy?.Address?.ToString() ?? "", connectTimeout);
                if (!s_Clients.TryGetValue(key, out HttpClient client))
                {
                    // UseCookies is off and no cookie store is kept, so cookies from one response
                    // are never sent again, unlike Best HTTP, which keeps and resends cookies by
                    // default.
                    var handler = new SocketsHttpHandler { ConnectTimeout = connectTimeout, UseProxy = proxy != null, UseCookies = false };
                    if (proxy != null)
                    {
                        handler.Proxy = new WebProxy(proxy.Address);
                    }
                    s_Clients[key] = client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                }
                return client;
            }
        }
    }

    public class HTTPResponse
    {
        readonly byte[] mData;

        public int StatusCode { get; }
        public string Message { get; }
        public string DataAsText { get { return mData == null ? null : Encoding.UTF8.GetString(mData); } }

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            mData = data;
        }
    }

    public class HTTPRequest
    {
        readonly List<KeyValuePair<string, string>> mHeaders = new List<KeyValuePair<string, string>>();
        readonly HTTPMultiPartForm mFields = new HTTPMultiPartForm();
        HTTPMultiPartForm mForm;
        byte[] mEntityBody;
        string mEntityContentType;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; set; }
        public OnUploadProgressDelegate OnUploadProgress { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = HTTPManager.RequestTimeout;
        internal TimeSpan ConnectTimeout { get; } = HTTPManager.ConnectTimeout;
        internal HTTPProxy Proxy { get; } = HTTPManager.Proxy;
        internal OnRequestFinishedDelegate Callback { get; }
        public HTTPResponse Response { get; internal set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddField(string fieldName, string value) { mFields.AddField(fieldName, value); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName) { mFields.AddBinaryData(fieldName, content, fileName); }

        public void SetForm(HTTPMultiPartForm form) { mForm = form; }

        public void AddHeader(string name, string value) { mHeaders.Add(new KeyValuePair<string, string>(name, value)); }

        public void SetHeader(string name, string value)
        {
            mHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            AddHeader(name, value);
        }

        /// <summary>
        /// The body as it will be sent: RawData, else the set form, else the added fields (multipart when
        /// they hold binary data, url-encoded otherwise). Built once.
        /// </summary>
        public byte[] GetEntityBody()
        {
            if (RawData != null)
            {
                return RawData;
            }
            if (mEntityBody == null)
            {
                HTTPMultiPartForm form = mForm ?? (mFields.IsEmpty ? null : mFields);
                if (form == null)
                {
                    return null;
                }
                bool multipart = form == mForm || form.HasBinary;
                mEntityBody = multipart ? form.EncodeMultipart(out mEntityContentType) : form.EncodeUrl(out mEntityContentType);
            }
            return mEntityBody;
        }

        public HTTPRequest Send()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            byte[] body = MethodType == HTTPMethods.Get || MethodType == HTTPMethods.Head ? null : GetEntityBody();
            if (body != null)
            {
                message.Content = new ProgressContent(this, body);
            }
            bool formType = message.Content != null && RawData == null && mEntityContentType != null;
            foreach (KeyValuePair<string, string> header in mHeaders)
            {
                if (!header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else if (message.Content != null && !(formType && header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (formType)
            {
                // The form's own type (with its boundary) wins over one the caller set.
                message.Content.Headers.TryAddWithoutValidation("Content-Type", mEntityContentType);
            }
            HttpClient client = HTTPManager.Client(Proxy, ConnectTimeout);
            TimeSpan timeout = Timeout;
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (var cts = new CancellationTokenSource(timeout))
                    using (HttpResponseMessage reply = await client.SendAsync(message, cts.Token))
                    {
                        byte[] data = await reply.Content.ReadAsByteArrayAsync(cts.Token);
                        response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, data);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("HTTP request to " + Uri + " failed: " + e.Message);
                }
                MainThread.Post(() =>
                {
                    Response = response;
                    Callback?.Invoke(this, response);
                });
            });
            return this;
        }

        /// <summary>Writes the body in pieces and reports each piece to OnUploadProgress on the player loop.</summary>
        sealed class ProgressContent : HttpContent
        {
            readonly HTTPRequest mRequest;
            readonly byte[] mBody;

            internal ProgressContent(HTTPRequest request, byte[] body)
            {
                mRequest = request;
                mBody = body;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                for (int sent = 0; sent < mBody.Length;)
                {
                    int count = Math.Min(64 * 1024, mBody.Length - sent);
                    await stream.WriteAsync(mBody, sent, count);
                    sent += count;
                    long uploaded = sent;
                    if (mRequest.OnUploadProgress != null)
                    {
                        MainThread.Post(() => mRequest.OnUploadProgress?.Invoke(mRequest, uploaded, mBody.Length));
                    }
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = mBody.Length;
                return true;
            }
        }
    }
}

namespace BestHTTP.Forms
{
    public class HTTPMultiPartForm
    {
        readonly List<(string name, string value, byte[] data, string fileName, string mimeType)> mFields = new List<(string, string, byte[], string, string)>();

        internal bool IsEmpty { get { return mFields.Count == 0; } }
        internal bool HasBinary { get { return mFields.Exists(f => f.data != null); } }

        public void AddField(string fieldName, string value) { mFields.Add((fieldName, value ?? "", null, null, null)); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
        {
            mFields.Add((fieldName, null, content ?? new byte[0], fileName ?? fieldName, mimeType ?? "application/octet-stream"));
        }

        internal byte[] EncodeMultipart(out string contentType)
        {
            string boundary = "BestHTTP_" + Guid.NewGuid().ToString("N");
            contentType = "multipart/form-data; boundary=" + boundary;
            var body = new MemoryStream();
            void Write(string text)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                body.Write(bytes, 0, bytes.Length);
            }
            foreach (var f in mFields)
            {
                Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                if (f.data == null)
                {
                    Write("\r\n\r\n" + f.value + "\r\n");
                    continue;
                }
                Write("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                body.Write(f.data, 0, f.data.Length);
                Write("\r\n");
            }
            Write("--" + boundary + "--\r\n");
            return body.ToArray();
        }

        internal byte[] EncodeUrl(out string contentType)
        {
            contentType = "application/x-www-form-urlencoded";
            var pairs = mFields.ConvertAll(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value ?? ""));
            return Encoding.UTF8.GetBytes(string.Join("&", pairs));
        }
    }
}

namespace BestHTTP.WebSocket
{
    public enum WebSocketStates : byte { Connecting, Open, Closing, Closed, Unknown }

    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, string reason);

    public class WebSocket
    {
        readonly object mSendLock = new object();
        ClientWebSocket mSocket;
        Task mSendChain = Task.CompletedTask;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        /// <summary>The upgrade request; its Response holds the server's answer to the handshake.</summary>
        public HTTPRequest InternalRequest { get; }
        public WebSocketStates State { get; private set; } = WebSocketStates.Unknown;
        public bool IsOpen { get { return State == WebSocketStates.Open; } }
        /// <summary>
        /// Never set, so it stays 0, whereas Best HTTP measures it from ping round trips when
        /// StartPingThread is on.
        /// </summary>
        public int Latency { get; private set; }
        public int PingFrequency { get; set; } = 1000;
        public bool StartPingThread { get; set; }

        public WebSocket(Uri uri) { InternalRequest = new HTTPRequest(uri); }

        public void Open()
        {
            State = WebSocketStates.Connecting;
            var socket = mSocket = new ClientWebSocket();
            socket.Options.CollectHttpResponseDetails = true;
            // Headers added to InternalRequest are not copied onto the socket, so the upgrade
            // request goes out without them, whereas Best HTTP sends them with the handshake.
            socket.Options.Proxy = InternalRequest.Proxy != null ? new WebProxy(InternalRequest.Proxy.Address) : null;
            if (StartPingThread)
            {
                socket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            }
            Task.Run(async () =>
            {
                try
                {
                    using (var cts = new CancellationTokenSource(InternalRequest.ConnectTimeout))
                    {
                        await socket.ConnectAsync(InternalRequest.Uri, cts.Token);
                    }
                }
                catch (Exception e)
                {
                    KeepHandshake(socket);
                    MainThread.Post(() =>
                    {
                        if (State != WebSocketStates.Closing)
                        {
                            OnError?.Invoke(this, e.Message);
                        }
                        State = WebSocketStates.Closed;
                    });
                    return;
                }
                KeepHandshake(socket);
                MainThread.Post(() =>
                {
                    if (socket == mSocket && State == WebSocketStates.Connecting)
                    {
                        State = WebSocketStates.Open;
                        OnOpen?.Invoke(this);
                    }
                });
                await Receive(socket);
            });
        }

        void KeepHandshake(ClientWebSocket socket)
        {
            int code = (int)socket.HttpStatusCode;
            if (code != 0)
            {
                // Only the status code is kept: the message is the code's HttpStatusCode name and
                // the body is empty, where Best HTTP keeps the server's reason phrase and body.
                InternalRequest.Response = new HTTPResponse(code, ((HttpStatusCode)code).ToString(), new byte[0]);
            }
        }

        async Task Receive(ClientWebSocket socket)
        {
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = socket.CloseStatusDescription;
                        if (socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        }
                        MainThread.Post(() =>
                        {
                            State = WebSocketStates.Closed;
                            OnClosed?.Invoke(this, code, reason);
                        });
                        return;
                    }
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        MainThread.Post(() => OnMessage?.Invoke(this, text));
                    }
                    else
                    {
                        MainThread.Post(() => OnBinary?.Invoke(this, data));
                    }
                }
            }
            catch (Exception e)
            {
                MainThread.Post(() =>
                {
                    bool closing = State == WebSocketStates.Closing;
                    State = WebSocketStates.Closed;
                    if (!closing)
                    {
                        OnError?.Invoke(this, e.Message);
                    }
                });
            }
        }

        /// <summary>Queued after the earlier sends, so messages leave in the order they were given.</summary>
        public void Send(string message)
        {
            if (!IsOpen)
            {
                return;
            }
            ClientWebSocket socket = mSocket;
            byte[] data = Encoding.UTF8.GetBytes(message);
            lock (mSendLock)
            {
                mSendChain = mSendChain.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
            }
        }

        public void Close()
        {
            if (mSocket == null || State == WebSocketStates.Closing || State == WebSocketStates.Closed)
            {
                return;
            }
            State = WebSocketStates.Closing;
            ClientWebSocket socket = mSocket;
            lock (mSendLock)
            {
                mSendChain = mSendChain.ContinueWith(async _ =>
                {
                    try
                    {
                        if (socket.State == System.Net.WebSockets.WebSocketState.Open)
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None);
                        }
                        else
                        {
                            socket.Abort();
                        }
                    }
                    catch (Exception)
                    {
                        socket.Abort();
                    }
                }).Unwrap();
            }
        }
    }
}
