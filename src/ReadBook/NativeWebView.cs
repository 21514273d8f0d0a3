using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// The web view of the web pages: a UniWebView on the page's container. Pages call the app
    /// through url messages such as "uniwebview://method/exit?a=1", which go to the function
    /// registered under their path ("method/exit") with their arguments.
    /// </summary>
    public class NativeWebView
    {
        private static NativeWebView mInstance;

        public static NativeWebView Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new NativeWebView();
                }
                return mInstance;
            }
        }

        private readonly Dictionary<string, Action<Dictionary<string, string>>> mFunctions = new Dictionary<string, Action<Dictionary<string, string>>>();
        private UniWebView mView;
        private Action<string, string> mOnLoaded;
        private Action<string, string> mOnFailed;

        /// <summary>
        /// Puts the web view on container, the size given or, for a zero size, the container's;
        /// the functions of an earlier page are dropped.
        /// </summary>
        public void Init(GameObject container, Vector2 size)
        {
            mFunctions.Clear();
            mView = container.GetComponent<UniWebView>();
            if (mView == null)
            {
                mView = container.AddComponent<UniWebView>();
            }
            if (size == Vector2.zero)
            {
                mView.ReferenceRectTransform = container.GetComponent<RectTransform>();
            }
            else
            {
                mView.Frame = new Rect(0, 0, size.x, size.y);
            }
            mView.OnPageFinished += (view, statusCode, url) => mOnLoaded?.Invoke(statusCode.ToString(), url);
            mView.OnPageErrorReceived += (view, errorCode, errorMessage) => mOnFailed?.Invoke(errorCode.ToString(), errorMessage);
            mView.OnMessageReceived += (view, message) =>
            {
                Action<Dictionary<string, string>> function;
                if (message.Path != null && mFunctions.TryGetValue(message.Path, out function))
                {
                    function(message.Args);
                }
            };
        }

        /// <summary>
        /// Opens url; onLoaded gets the status code and url when the page is there, onFailed the
        /// error code and message.
        /// </summary>
        public void Load(string url, Action<string, string> onLoaded, Action<string, string> onFailed, bool skipEncoding, string readAccessURL = null)
        {
            mOnLoaded = onLoaded;
            mOnFailed = onFailed;
            mView.Load(url, skipEncoding, readAccessURL);
            mView.Show();
        }

        public void RegisterFunction(string name, Action<Dictionary<string, string>> function)
        {
            mFunctions[name] = function;
        }

        /// <summary>
        /// Lets links of this scheme reach the registered functions.
        /// </summary>
        public void AddUrlScheme(string scheme)
        {
            mView.AddUrlScheme(scheme);
        }

        /// <summary>
        /// Calls the page's script function name with data.
        /// </summary>
        public void CallFunction(string name, string data)
        {
            mView.EvaluateJavaScript(StringUtils.LinkText(name, "('", data, "')"));
        }

        public void SetHeaderField(string key, string value)
        {
            mView.SetHeaderField(key, value);
        }
    }
}
