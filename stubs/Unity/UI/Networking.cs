// Stands in for UnityEngine.Networking (UnityWebRequest and its handlers) and UnityEngine.WWWForm: real HTTP over
// HttpClient (and file:// reads) on a background task, finished on the player loop through MainThread.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Url-encoded fields, or multipart/form-data once binary data is added, as Unity builds them.</summary>
    public class WWWForm
    {
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> m_Parts = new List<(string, byte[], string, string)>();
        private readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        private bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            m_Parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            m_Parts.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"
                };
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                void Write(string s)
                {
                    byte[] b = Encoding.UTF8.GetBytes(s);
                    ms.Write(b, 0, b.Length);
                }
                foreach (var p in m_Parts)
                {
                    if (!m_Multipart)
                    {
                        Write((ms.Length > 0 ? "&" : "") + Networking.UnityWebRequest.EscapeURL(p.name) + "="
                            + Networking.UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(p.data)));
                        continue;
                    }
                    Write("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\""
                        + (p.fileName != null ? "; filename=\"" + p.fileName + "\"" : "") + "\r\nContent-Type: " + p.mimeType + "\r\n\r\n");
                    ms.Write(p.data, 0, p.data.Length);
                    Write("\r\n");
                }
                if (m_Multipart)
                {
                    Write("--" + m_Boundary + "--\r\n");
                }
                return ms.ToArray();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    /// <summary>Receives the whole body when the request ends.</summary>
    public class DownloadHandler : IDisposable
    {
        public virtual byte[] data { get; private set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }

        internal virtual void Receive(byte[] body, bool success)
        {
            data = body;
        }

        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes the body to its file.</summary>
    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_Path;

        public DownloadHandlerFile(string path)
        {
            m_Path = path;
        }

        public bool removeFileOnAbort { get; set; }
        public override byte[] data { get { return null; } }

        /// <summary>
        /// The whole body is written once, when the request ends; Unity's handler writes to the
        /// file as data arrives.
        /// </summary>
        internal override void Receive(byte[] body, bool success)
        {
            base.Receive(body, success);
            if (body != null && (success || !removeFileOnAbort))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_Path)));
                File.WriteAllBytes(m_Path, body);
            }
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;
        private bool m_Success;

        public DownloadHandlerTexture() { }

        /// <summary>
        /// The readable flag is ignored; in Unity a texture fetched as non-readable has no CPU-side
        /// copy of its pixels.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        internal override void Receive(byte[] body, bool success)
        {
            base.Receive(body, success);
            m_Success = success;
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Success && data != null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data);
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerTexture)?.texture;
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string m_Url;
        private AudioClip m_Clip;
        private bool m_Success;

        /// <summary>
        /// The audio type is ignored here; Unity uses it to choose how the body is decoded.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            m_Url = url;
        }

        internal override void Receive(byte[] body, bool success)
        {
            base.Receive(body, success);
            m_Success = success;
        }

        public AudioClip audioClip
        {
            get
            {
                if (m_Clip == null && m_Success && data != null)
                {
                    m_Clip = AudioClip.FromData(Path.GetFileNameWithoutExtension(m_Url.Split('?')[0]), data);
                }
                return m_Clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return GetTexture(uri, false);
        }

        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }

    /// <summary>Sent on a background task; the result, isDone and the handler's data are set on the player loop.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";

        private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource m_Cancel;
        private UnityWebRequestAsyncOperation m_Operation;
        private volatile float m_Progress;
        private volatile bool m_Aborted;

        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public float downloadProgress { get { return isDone ? 1 : m_Progress; } }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData));
        }

        /// <summary>The string is url-encoded before it is sent, as Unity does.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(EscapeURL(postData ?? "").Replace("+", "%20"));
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                body.Length > 0 ? new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" } : null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] body = formData?.data;
            UnityWebRequest req = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                body != null && body.Length > 0 ? new UploadHandlerRaw(body) : null);
            if (formData != null)
            {
                foreach (var h in formData.headers)
                {
                    req.SetRequestHeader(h.Key, h.Value);
                }
            }
            return req;
        }

        /// <summary>As Unity escapes: UTF-8, a space as '+', and every byte outside printable ASCII or in
        /// <c>@&amp;;:&lt;&gt;=?"'/\!#%+$,{}|^[]`</c> as %xx.</summary>
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ')
                {
                    sb.Append('+');
                }
                else if (b < 32 || b > 126 || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be changed");
            }
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            CancellationToken token = m_Cancel.Token;
            Task.Run(() => Send(token));
            return m_Operation;
        }

        private async Task Send(CancellationToken token)
        {
            long code = 0;
            byte[] body = null;
            string err = null;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    body = await File.ReadAllBytesAsync(uri.LocalPath, token);
                }
                else
                {
                    using HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), uri);
                    if (uploadHandler?.data != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        if (uploadHandler.contentType != null)
                        {
                            msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                        }
                    }
                    foreach (var h in m_Headers)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (msg.Content != null)
                            {
                                msg.Content.Headers.Remove(h.Key);
                                msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                        else
                        {
                            msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using HttpResponseMessage resp = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, token);
                    code = (long)resp.StatusCode;
                    long? length = resp.Content.Headers.ContentLength;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync(token))
                    {
                        byte[] buf = new byte[81920];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, token)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            m_Progress = length > 0 ? Math.Min(1f, (float)ms.Length / length.Value) : 0.5f;
                            m_Operation.m_Progress = m_Progress;
                        }
                    }
                    body = ms.ToArray();
                    if (code >= 400)
                    {
                        err = "HTTP/1.1 " + code + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                err = m_Cancel.IsCancellationRequested && timeout > 0 && !m_Aborted ? "Request timeout" : "Request aborted";
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UnauthorizedAccessException)
            {
                // Every HttpRequestException, I/O failure or access failure gets this one message;
                // Unity reports name-resolution and SSL failures with messages of their own.
                err = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            MainThread.Post(() => Finish(code, body, err));
        }

        private void Finish(long code, byte[] body, string err)
        {
            if (isDone)
            {
                return;
            }
            responseCode = code;
            error = err;
            // DataProcessingError is never chosen here; Unity gives it when the download handler
            // fails to process the body. Any error with a code under 400 counts as a connection
            // error: a timeout with code 0 gives ConnectionError, and a 404 gives ProtocolError.
            result = err == null ? Result.Success : code >= 400 ? Result.ProtocolError : Result.ConnectionError;
            // A body is handed over on success or on an HTTP error, so a 404 page can still be
            // read; after a timeout or abort the handler gets null.
            downloadHandler?.Receive(err == null || code >= 400 ? body : null, err == null);
            isDone = true;
            m_Operation.Complete();
        }

        /// <summary>Ends the request at once as a connection error, as Unity does.</summary>
        public void Abort()
        {
            if (m_Operation == null || isDone)
            {
                return;
            }
            m_Aborted = true;
            m_Cancel.Cancel();
            Finish(0, null, "Request aborted");
        }

        public void Dispose()
        {
            if (m_Operation != null && !isDone)
            {
                Abort();
            }
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}
