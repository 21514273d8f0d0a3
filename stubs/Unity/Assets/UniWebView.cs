// Stands in for UniWebView: a web view with no screen attached; it logs each URL it is asked to load, fetches an http page and
// reports it loaded, as a plain device would. The page's links to the app (uniwebview:// or a scheme added by AddUrlScheme) are
// shown as buttons under the view, so that a tap on one sends its message to the app as the page would.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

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

    static readonly HttpClient s_Http = new HttpClient();
    static readonly Regex s_Link = new Regex("<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

    readonly List<string> mHistory = new List<string>();
    readonly List<string> mSchemes = new List<string> { "uniwebview" };
    readonly List<GameObject> mLinks = new List<GameObject>();

    public RectTransform ReferenceRectTransform { get; set; }
    public Rect Frame { get; set; }

    /// <summary>
    /// skipEncoding and readAccessURL are ignored in this stub; UniWebView uses them to control URL
    /// encoding and local file read access.
    /// </summary>
    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        mHistory.Add(url);
        Open(url);
    }

    void Open(string url)
    {
        DeviceLog.Write("web view load " + url);
        if (!url.StartsWith("http"))
        {
            MainThread.Post(() => Loaded(url, 200, ""));
            return;
        }
        s_Http.GetAsync(url).ContinueWith(t =>
        {
            int status = t.IsCompletedSuccessfully ? (int)t.Result.StatusCode : 0;
            string page = t.IsCompletedSuccessfully ? t.Result.Content.ReadAsStringAsync().Result : "";
            MainThread.Post(() => Loaded(url, status, page));
        });
    }

    void Loaded(string url, int status, string page)
    {
        if (this == null || mHistory.Count == 0 || mHistory[mHistory.Count - 1] != url)
        {
            return;
        }
        mLinks.ForEach(Destroy);
        mLinks.Clear();
        foreach (Match m in s_Link.Matches(page))
        {
            string href = WebUtility.HtmlDecode(m.Groups[1].Value);
            int at = href.IndexOf("://");
            if (at < 0 || !mSchemes.Contains(href.Substring(0, at)))
            {
                continue;
            }
            string[] parts = href.Substring(at + 3).Split('?');
            var message = new UniWebViewMessage { Path = parts[0], Args = new Dictionary<string, string>() };
            foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
            {
                string[] kv = pair.Split('=');
                message.Args[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            var link = new GameObject(parts[0].Substring(parts[0].LastIndexOf('/') + 1));
            link.transform.SetParent(transform, false);
            link.AddComponent<Text>().text = WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim();
            link.AddComponent<Button>().onClick.AddListener(() => OnMessageReceived?.Invoke(this, message));
            mLinks.Add(link);
        }
        if (status == 0)
        {
            OnPageErrorReceived?.Invoke(this, -1, "cannot reach " + url);
            return;
        }
        OnPageFinished?.Invoke(this, status, url);
    }

    public void GoBack()
    {
        if (mHistory.Count > 1)
        {
            mHistory.RemoveAt(mHistory.Count - 1);
            Open(mHistory[mHistory.Count - 1]);
        }
    }

    /// <summary>
    /// Nothing is drawn and fade is ignored in this stub, whereas UniWebView puts the view on
    /// screen, optionally fading it in.
    /// </summary>
    public bool Show(bool fade = false) { return true; }

    public void AddUrlScheme(string scheme) { mSchemes.Add(scheme); }

    /// <summary>
    /// The header is dropped in this stub, unlike UniWebView, which adds it to the requests its
    /// view makes.
    /// </summary>
    public void SetHeaderField(string key, string value) { }

    /// <summary>No page script runs on the stand-in: the call is only logged.</summary>
    public void EvaluateJavaScript(string jsString) { DeviceLog.Write("web view run script " + jsString); }
}
