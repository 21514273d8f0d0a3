// Stands in for ShareSDK for Unity (cn.sharesdk.unity3d): sign-in answers with the account in the settings WECHAT_ACCOUNT / QQ_ACCOUNT (an openid), else it is cancelled; shares are logged as the device was asked, and the chat app then has the screen for SHARE_SECONDS (real seconds, default 0) while the app is paused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QZone, WeChat, WeChatMoments, QQ, Dingding }

    public enum ResponseState { Success, Fail, Cancel }

    public static class ContentType
    {
        public const int Image = 2;
        public const int Webpage = 4;
    }

    public class ShareContent
    {
        readonly Hashtable mContent = new Hashtable();

        public void SetTitle(string title) { mContent["title"] = title; }
        public void SetText(string text) { mContent["text"] = text; }
        public void SetUrl(string url) { mContent["url"] = url; }
        public void SetTitleUrl(string titleUrl) { mContent["titleUrl"] = titleUrl; }
        public void SetImageUrl(string imageUrl) { mContent["imageUrl"] = imageUrl; }
        public void SetImagePath(string imagePath) { mContent["imagePath"] = imagePath; }
        public void SetShareType(int shareType) { mContent["shareType"] = shareType; }

        public override string ToString() { return MiniJSON.jsonEncode(mContent); }
    }

    public class RestoreSceneInfo
    {
        public string path;
        public Hashtable customParams;
    }

    /// <summary>The app is never reopened from a shared link on the device stand-in, so the listener is kept and not called.</summary>
    public static class ShareSDKRestoreScene
    {
        static Action<RestoreSceneInfo> s_Listener;

        public static void setRestoreSceneListener(Action<RestoreSceneInfo> listener) { s_Listener = listener; }
    }

    public class MiniJSON
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string jsonEncode(object json) { return JsonSerializer.Serialize(json, s_Options); }
    }

    public static class MiniJsonExtensions
    {
        public static string toJson(this Hashtable obj) { return MiniJSON.jsonEncode(obj); }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler showUserHandler;

        /// <summary>Authorisations outlive the component, as the native SDK keeps them.</summary>
        static readonly Dictionary<PlatformType, string> s_Authorized = new Dictionary<PlatformType, string>();
        static int s_ReqId;

        static string Account(PlatformType platform)
        {
            string key = platform == PlatformType.QQ || platform == PlatformType.QZone ? "QQ_ACCOUNT"
                : platform == PlatformType.WeChat || platform == PlatformType.WeChatMoments ? "WECHAT_ACCOUNT" : null;
            string account = key == null ? null : Settings.Get(key, "");
            return string.IsNullOrEmpty(account) ? null : account;
        }

        static Hashtable AuthInfo(string account)
        {
            return new Hashtable
            {
                ["openID"] = account, ["userID"] = account, ["unionID"] = account, ["userName"] = account, ["userIcon"] = "",
                ["token"] = "", ["refresh_token"] = "", ["tokenSecret"] = "", ["expiresIn"] = 0, ["expiresTime"] = 0L, ["scope"] = "",
                ["credential"] = new Hashtable { ["openid"] = account, ["unionid"] = account },
            };
        }

        public int Authorize(PlatformType platform)
        {
            int id = ++s_ReqId;
            string account = Account(platform);
            MainThread.Post(() =>
            {
                if (account == null)
                {
                    authHandler?.Invoke(id, ResponseState.Cancel, platform, null);
                    return;
                }
                s_Authorized[platform] = account;
                authHandler?.Invoke(id, ResponseState.Success, platform, AuthInfo(account));
            });
            return id;
        }

        public void CancelAuthorize(PlatformType platform) { s_Authorized.Remove(platform); }

        public bool IsAuthorized(PlatformType platform) { return s_Authorized.ContainsKey(platform); }

        /// <summary>The client apps count as installed, so that sign-in and share reach the SDK.</summary>
        public bool IsClientValid(PlatformType platform) { return true; }

        public Hashtable GetAuthInfo(PlatformType platform)
        {
            return s_Authorized.TryGetValue(platform, out string account) ? AuthInfo(account) : new Hashtable();
        }

        public int GetUserInfo(PlatformType platform)
        {
            int id = ++s_ReqId;
            string account = s_Authorized.TryGetValue(platform, out string authorized) ? authorized : Account(platform);
            MainThread.Post(() =>
            {
                if (account == null)
                {
                    showUserHandler?.Invoke(id, ResponseState.Cancel, platform, null);
                    return;
                }
                s_Authorized[platform] = account;
                var user = new Hashtable { ["openid"] = account, ["unionid"] = account, ["nickname"] = account, ["headimgurl"] = "", ["sex"] = 0 };
                showUserHandler?.Invoke(id, ResponseState.Success, platform, user);
            });
            return id;
        }

        /// <summary>
        /// No share result is ever reported back here, unlike ShareSDK, which tells the app through
        /// its share handler whether the share succeeded, failed or was cancelled.
        /// </summary>
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            DeviceLog.Write("share to " + platform + ": " + content);
            AppPause(true);
            double.TryParse(Settings.Get("SHARE_SECONDS", "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out double away);
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, away))).ContinueWith(_ => AppPause(false));
            return ++s_ReqId;
        }

        /// <summary>The phone tells the app it goes to the background or comes back, as its native side does.</summary>
        static void AppPause(bool pause)
        {
            NativeMessage.Send("ClientApp", "ClientCallBack", "{\"funName\":\"OnApplicationPause\",\"params\":{\"bPause\":\"" + (pause ? "1" : "0") + "\"}}");
        }

        public void openMiniProgram(string userName, string path, int miniProgramType)
        {
            // Only logs the request in this stub, unlike ShareSDK, which hands over to WeChat to
            // open the mini program.
            DeviceLog.Write("open WeChat mini program " + userName + " path " + path + " type " + miniProgramType);
        }
    }
}
