// Stands in for UniWebView: a web view with no screen attached; it logs each URL it is asked to load and reports the page as loaded, as a plain device would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public struct UniWebViewMessage
{
    public string RawMessage;
    public string Scheme;
    public string Path;
    public Dictionary<string, string> Args;
}

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    readonly List<string> mHistory = new List<string>();

    public RectTransform ReferenceRectTransform { get; set; }
    public Rect Frame { get; set; }
    public string Url { get { return mHistory.Count > 0 ? mHistory[mHistory.Count - 1] : null; } }
    public bool CanGoBack { get { return mHistory.Count > 1; } }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        mHistory.Add(url);
        Open(url);
    }

    void Open(string url)
    {
        DeviceLog.Write("web view load " + url);
        MainThread.Post(() =>
        {
            if (this == null)
            {
                return;
            }
            OnPageStarted?.Invoke(this, url);
            OnPageFinished?.Invoke(this, 200, url);
        });
    }

    public void Reload()
    {
        if (Url != null)
        {
            Open(Url);
        }
    }

    public void GoBack()
    {
        if (CanGoBack)
        {
            mHistory.RemoveAt(mHistory.Count - 1);
            Open(Url);
        }
    }

    public bool Show(bool fade = false, Action completionHandler = null)
    {
        completionHandler?.Invoke();
        return true;
    }

    public bool Hide(bool fade = false, Action completionHandler = null)
    {
        completionHandler?.Invoke();
        return true;
    }

    public void AddUrlScheme(string scheme) { }

    public void SetHeaderField(string key, string value) { }

    /// <summary>No page script runs on the stand-in: the call is logged and answers with an empty result.</summary>
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        DeviceLog.Write("web view run script " + jsString);
        MainThread.Post(() => completionHandler?.Invoke(new UniWebViewNativeResultPayload { identifier = "", resultCode = "0", data = "" }));
    }
}
