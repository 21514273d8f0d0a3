/*
 * Hosts a native web view that loads an invite page for the last user. It listens for a
 * "method/hb" call from the page that carries image data and an IsShow flag. The handler
 * URL-unescapes the data into imgData and shares it to WeChat when IsShow is "0", or to WeChat
 * Moments otherwise. Sharing is skipped with a toast when ShareManeger.HasInstalled_WX fails.
 * InitUI registers the handler once, and OnShow reloads the page each time the window opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SolreLor;
using cn.sharesdk.unity3d;
using UnityEngine.Networking;
using MessageData;
using ICSharpCode.SharpZipLib.Zip;

namespace ReadBook
{
    public class WebSharePanel : WWindow
    {
        private UIButtonExtension mBack;
        GameObject WebView;
        /// <summary>
        /// Shared by the page callback and the share coroutine, and kept between messages: a
        /// message without baseImg reuses the previous image.
        /// </summary>
        string imgData = "";
        protected override void InitUI()
        {
            base.InitUI();

            mBack = transform.Find("Parent/top/btn_back").GetComponent<UIButtonExtension>();
            mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            Debug.Log("webview :" + WebView);
            NativeWebView.Singleton.Init(WebView, new Vector2(0, 0));
            LogUtils.Log("WebIDEILRPanel InitUI");
            // Every key is checked. IsShow "0" selects WeChat; any other value, or no IsShow key,
            // selects Moments. baseImg replaces imgData.
            NativeWebView.Singleton.RegisterFunction("method/hb", (Dictionary<string, string> rawMessage) => {
                Boolean WX = false;
                Boolean received = false;
                foreach (var item in rawMessage)
                {
                    if (item.Key.Equals("IsShow"))
                    {
                        if (item.Value.Equals("0"))
                        {
                            WX = true;
                        }
                        else
                        {
                            WX = false;
                        }
                    }
                    if (item.Key.Equals("baseImg"))
                    {
                        imgData = item.Value;
                        received = true;
                    }
                }
                // Nothing is shared while there is no image data at all.
                if (string.IsNullOrEmpty(imgData))
                {
                    LogUtils.Log("没有生成图片数据");
                    return;
                }
                else
                {
                    LogUtils.Log(" FileStream  解码前长度 = " + imgData.Length.ToString());

                    // Only data that arrived in this message is unescaped, so data reused from an
                    // earlier message is not decoded twice.
                    if (received)
                    {
                        imgData = UnityWebRequest.UnEscapeURL(imgData);
                    }
                }

                if (WX)
                {
                    OnOpenWechat();
                }
                else {
                    OnOpenFriend();
                }
            
            });
        }
        protected override void OnShow()
        {
            base.OnShow();
            // The inner URL is escaped so that its own '?', '&' and '=' stay part of the url
            // parameter and do not split the outer query.
            string path = URLS.INVITESHARECUTOM+ "?stuid=" + SystemPrefs.Current().lastUserId  + "&url="+UnityWebRequest.EscapeURL(URLS.TIYANKE);
            LogUtils.Log("OnShow :   path = "+ path);
            // The catch only covers exceptions thrown synchronously by Load; a failed page load
            // goes to the fail callback, which only logs.
            try
            {
                LogUtils.Log("OnShow :try");
                NativeWebView.Singleton.Load(path, (string code, string msg) =>
                {
                    LogUtils.Log("Load  succ =  succ" + path);
                }, (string code, string msg) =>
                {
                    LogUtils.Log("Load  fail =  fail" + path);
                }, true, "");
            }
            catch (Exception e)
            {
                Debug.Log("OnShow :try");
                LogUtils.LogException(e);
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(OnBack);
        }

        void OnOpenFriend()
        {
            if (!IsHasWechat())
                return;
            LogUtils.Log("OnOpenFriend 跳转朋友圈");
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.WeChatMoments));
        }
        void OnOpenWechat()
        {
            if (!IsHasWechat())
                return;
            LogUtils.Log(" OnOpenWechat  打开微信");
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.WeChat));
        }

        private bool IsHasWechat()
        {
            if (!ShareManeger.HasInstalled_WX())
            {
                Toast.Show("无法分享");
                return false;
            }
            return true;
        }

        #region 截图分享朋友圈
        /// <summary>
        /// Waits for the end of the frame before sharing. Only WeChat and Moments types share, and
        /// empty imgData skips without any message.
        /// </summary>
        private IEnumerator ShareImageToWeChatComent(PlatformType type)
        {
            yield return new WaitForEndOfFrame();
            LogUtils.Log(" ShareImageToWeChatComent 分享资源path：" + imgData);
            if (type == PlatformType.WeChat || type == PlatformType.WeChatMoments)
            {
                if (!string.IsNullOrEmpty(imgData))
                {
                    LogUtils.Log(" ShareImageToWeChatComent 自定义海报开始分享  type：" + type.ToString());
                    ShareManeger.ShareCutomByPlatform(type, imgData);
                }
            }
        }
        #endregion

        void OnBack()
        {
            ToBack();
           
        }
        public override void ToBack()
        {
            base.ToBack();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
