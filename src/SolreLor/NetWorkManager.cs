using System;
using System.Net;
using System.Net.Http;
using BestHTTP;

namespace SolreLor
{
    /// <summary>
    /// Makes the HTTP requests of the message layer and the uploads, and holds the proxy they go
    /// through.
    /// </summary>
    public class NetWorkManager
    {
        private static NetWorkManager mInstance;

        public static NetWorkManager Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new NetWorkManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// A request that calls onSuccess with the reply text when the server answers 2xx, and
        /// onFail with the reason otherwise. The caller adds fields and sends it.
        /// </summary>
        public static HTTPRequest CreateMessage(HTTPMethods method, string url, Action<string> onSuccess, Action<string> onFail)
        {
            return new HTTPRequest(new Uri(url), method, (request, response) =>
            {
                if (response != null && response.StatusCode >= 200 && response.StatusCode < 300)
                {
                    onSuccess?.Invoke(response.DataAsText);
                    return;
                }
                onFail?.Invoke(response != null ? StringUtils.LinkText(response.StatusCode.ToString(), " ", response.Message) : "no response");
            });
        }

        public static HTTPRequest CreateMessage(HTTPMethods method, string url, Action<string> onSuccess, Action onFail)
        {
            return CreateMessage(method, url, onSuccess, (reason) => onFail?.Invoke());
        }

        /// <summary>
        /// "host:port" from the device sends every request through that proxy; empty goes direct.
        /// </summary>
        public void SetProxy(string proxy)
        {
            HTTPManager.Proxy = string.IsNullOrEmpty(proxy) ? null : new HTTPProxy(new Uri(proxy.Contains("://") ? proxy : "http://" + proxy));
        }

        /// <summary>
        /// Sends the requests through the proxy the system names for the server, if any.
        /// </summary>
        public void SetSystemProxy()
        {
            Uri server;
            if (!Uri.TryCreate(TSingleton<Native>.Singleton.Host, UriKind.Absolute, out server))
            {
                return;
            }
            IWebProxy system = HttpClient.DefaultProxy;
            Uri proxy = system.IsBypassed(server) ? null : system.GetProxy(server);
            HTTPManager.Proxy = proxy == null ? null : new HTTPProxy(proxy);
        }
    }
}
