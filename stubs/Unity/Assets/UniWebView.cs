// Stands in for UniWebView: a web view with no screen attached; it logs each URL it is asked to load and reports the page as loaded, as a plain device would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public struct UniWebViewMessage
{
    public string Path;
    public Dictionary<string, string> Args;
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;

    readonly List<string> mHistory = new List<string>();

    public RectTransform ReferenceRectTransform { get; set; }
    public Rect Frame { get; set; }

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
            OnPageFinished?.Invoke(this, 200, url);
        });
    }

    public void GoBack()
    {
        if (mHistory.Count > 1)
        {
            mHistory.RemoveAt(mHistory.Count - 1);
            Open(mHistory[mHistory.Count - 1]);
        }
    }

    public bool Show(bool fade = false) { return true; }

    public void AddUrlScheme(string scheme) { }

    public void SetHeaderField(string key, string value) { }

    /// <summary>No page script runs on the stand-in: the call is only logged.</summary>
    public void EvaluateJavaScript(string jsString) { DeviceLog.Write("web view run script " + jsString); }
}
