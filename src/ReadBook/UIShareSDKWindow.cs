/*
 * Runs a share panel that sends reading, invite, course or screenshot content to WeChat, WeChat
 * Moments, QQ or QZone, and reports a finished share to the server. AfterShow slides the platform
 * panel in and builds the title, content and link from the ShareUrlContentParam passed in. A
 * platform button first checks that the app is installed, then sets ShareType and the pending flag
 * and starts a coroutine that hides the window and calls ShareManeger. When the app resumes,
 * AppPause compares the resume time with the stored pause time and reports the share only if a
 * share was pending and the app was away long enough.
 */
using cn.sharesdk.unity3d;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

namespace ReadBook
{
    /// <summary>
    /// Implementing IAppEvent is what routes the app's pause and resume into AppPause, where share
    /// reporting happens.
    /// </summary>
    public class UIShareSDKWindow : WWindow, IAppEvent
    {
        private Button button_WechatFriends;
        private Button button_WechatCicleFriends;
        private Button button_openmin;
        private Button button_loginbtn;
        private Button button_QQ;
        private Button button_QZone;
        private Button button_DingDing;
        private Button button_Parent;

        private string shareURL;
        private string ShareTitle;
        private string ShareContent;

        /// <summary>
        /// Set in AfterShow to 3 when contentType.ShareType is true and to 2 otherwise; it is sent
        /// as the first argument of ReqGetShare.
        /// </summary>
        private int mSharingSources = 0;
        /// <summary>
        /// Set by the button handlers: 1 for the WeChat and QQ buttons, 2 for the WechatFriends
        /// (Moments) and QZone buttons. It is sent as the second argument of ReqGetShare.
        /// </summary>
        private int ShareType;

        private ShareUrlContentParam contentType;
        private Transform mBgPanel;
        /// <summary>
        /// Copied from IndexBtn; only the value 1 makes the report callback update the daily tasks
        /// window.
        /// </summary>
        private int mBtnState;

        //记录时间
        private long timeStamp;
        /// <summary>
        /// True from a successful platform click until the next resume handled by AppPause.
        /// </summary>
        private bool IsActiveShare;

        //Url头
        private string shareUrlHead;
        private bool IsShareAdress;
        //截图
        private bool IsShareImageIndex;
        private string ShareImagePath;

        protected override void InitUI()
        {
            base.InitUI();
            button_WechatFriends = transform.Find("parent/BgPanel/WechatFriends").GetComponent<Button>();
            button_WechatCicleFriends = transform.Find("parent/BgPanel/WechatCicleFriends").GetComponent<Button>();
            button_openmin = transform.Find("parent/openmin").GetComponent<Button>();
            button_loginbtn = transform.Find("parent/loginbtn").GetComponent<Button>();
            button_QQ = transform.Find("parent/BgPanel/QQ").GetComponent<Button>();
            button_QZone = transform.Find("parent/BgPanel/QZone").GetComponent<Button>();
            button_DingDing = transform.Find("parent/DingDing").GetComponent<Button>();
            mBgPanel = transform.Find("parent/BgPanel");
            button_Parent = transform.Find("parent").GetComponent<Button>();

            // These three buttons start hidden, but AddEvent still attaches their listeners.
            button_openmin.gameObject.SetActive(false);
            button_loginbtn.gameObject.SetActive(false);
            button_DingDing.gameObject.SetActive(false);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Slides the panel from y = -166 up to y = 145 in 0.15 s; OnCloseSharePanel plays the
            // reverse.
            LeanTween.move(mBgPanel.gameObject.GetComponent<RectTransform>(), new Vector3(0,145,0), 0.15f).setFrom(new Vector3(0, -166, 0));

            ShareUrlContentParam contentType = mParam as ShareUrlContentParam;
            this.contentType = contentType;

            mBtnState = contentType.IndexBtn;
            IsShareImageIndex = contentType.IsShareImage;

            if (this.contentType.ShareType)
            {
                mSharingSources = 3;
            }
            else
            {
                mSharingSources = 2;
            }

            button_Parent.gameObject.SetActive(true);

            // Screenshot shares take the title, content and image path from the parameter and
            // leave shareURL and shareUrlHead as they were.
            if (IsShareImageIndex)
            {
                ShareTitle = contentType.name;
                ShareContent = contentType.ShareContent;
                
                ShareImagePath = contentType.IsShareImagePath;
            }
            else
            {
                if (contentType != null)
                {
                    // A one-character headingUrl is replaced by URLS.HEADURL. The unescaped result
                    // is kept in shareUrlHead, which is passed as the extra argument of WeChat
                    // text shares.
                    if(contentType.headingUrl.Length == 1)
                    {
                        contentType.headingUrl = URLS.HEADURL;
                    }
                    shareUrlHead = contentType.headingUrl;
                    IsShareAdress = contentType.ShareAdress;

                    string headingUrl = UnityWebRequest.EscapeURL(contentType.headingUrl);
                    // An invite link is built when ShareType is true and ShareAdress is false. A
                    // reading check-in link is built when both are false. ShareUrl is followed
                    // directly by "name=", so it must already end with the separator that its
                    // query string needs.
                    if (contentType.ShareType && !contentType.ShareAdress)
                    {
                        string name = UnityWebRequest.EscapeURL(contentType.name);
                        ShareTitle = contentType.name + "邀请您加入整本书阅读";
                        // The "ma" value is the Encoding of the prefs for the last logged-in user,
                        // appended without escaping.
                        shareURL = contentType.ShareUrl +"name="+name+ "&pic=" + headingUrl+"&ma="+ UserPrefs.Current(SystemPrefs.Current().lastUserId).Encoding;
                    }
                    else if(!contentType.ShareAdress)
                    {
                        string burl = UnityWebRequest.EscapeURL(contentType.bookurl);
                        string bookname = UnityWebRequest.EscapeURL(contentType.name);
                        string grade = UnityWebRequest.EscapeURL(contentType.Grade);

                        ShareTitle = "阅读打卡" + contentType.name + "累计在整本书阅读" + contentType.Readday + "天";
                        shareURL = contentType.ShareUrl + "name=" + bookname + "&pic=" + headingUrl +"&grade="+grade+"&burl="+burl+"&sday="+contentType.Readday +"&znum="+contentType.Numbook+ "&jindu=" + contentType.Progess;
                    }

                    // A course share is checked after the branches above and overwrites both title
                    // and URL; its values are appended without escaping.
                    if (contentType.ShareAdress)
                    {
                        ShareTitle = contentType.name;
                        shareURL = contentType.ShareUrl + "courseid=" + contentType.BOOKID + "&bookplanid=" + contentType.ShareAudioVideoUrl + "&mianfeitype=" + contentType.Mianfeitype + "&studynum=" + contentType.StudyNum;
                    }

                    ShareContent = contentType.ShareContent;
                }
            }
           
        }
        #region 按钮事件添加 
        protected override void AddEvent()
        {
            base.AddEvent();
            button_WechatFriends.onClick.AddListener(()=> {OnWechatFriendsClicked(); });
            button_WechatCicleFriends.onClick.AddListener(()=> { OnWechatCicleFriendsClicked();  });
            button_openmin.onClick.AddListener(()=> { OnopenminClicked();  });
            button_loginbtn.onClick.AddListener(()=> { OnloginbtnClicked();});
            button_QQ.onClick.AddListener(() => { OnQQClicked(); });
            button_QZone.onClick.AddListener(() => { OnQZoneClicked(); });
            button_DingDing.onClick.AddListener(()=> { OnDingDingClicked(); }) ;
            button_Parent.onClick.AddListener(()=> { OnCloseSharePanel(); });
        }

        #region 微信分享
        private void OnWechatFriendsClicked()
        {
            ShareType = 2;
            // ShareType is assigned before the install check, so it changes even when the share is
            // refused; IsActiveShare is set only when the check passes.
            if (!IsHasWechat())return;
            IsActiveShare = true;
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.WeChatMoments));
        }

        private void OnWechatCicleFriendsClicked()
        {
            ShareType = 1;
            if (!IsHasWechat())
                return;
            IsActiveShare = true;
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.WeChat));
        }
        #endregion

        /// <summary>
        /// The window is sent back and the mind-map share hook runs before the share call. Waiting
        /// for the end of the frame lets those UI changes render first. Image shares pass only the
        /// path. WeChat text shares also pass shareUrlHead, and QQ text shares do not.
        /// </summary>
        private IEnumerator ShareImageToWeChatComent(PlatformType type)
        {
            ToBack();
            GetIntoShareImage();

            yield return new WaitForEndOfFrame();

            if (IsShareImageIndex)
            {
                if (type == PlatformType.WeChatMoments || type == PlatformType.WeChat)
                {
                    ShareManeger.ShareByPlatform(type, ShareImagePath);
                }

                if (type == PlatformType.QQ || type == PlatformType.QZone)
                {
                    ShareManeger.ShareByPlatform(type, ShareImagePath);
                }
            }
            else
            {
                if (type == PlatformType.WeChatMoments || type == PlatformType.WeChat)
                {
                    ShareManeger.ShareTxetByPlatform(type, ShareTitle, ShareContent, shareURL, shareUrlHead);
                }

                if (type == PlatformType.QQ || type == PlatformType.QZone)
                {
                    ShareManeger.ShareTxetByPlatform(type, ShareTitle, ShareContent, shareURL);
                }
            }
        }

        private void OnopenminClicked()
        {
            ShareManeger.OpenMiniProgram(ShareManeger.MiniProgram.OLD);
        }

        /// <summary>
        /// WeiXinUtl is initialised before login; the callback only shows a toast.
        /// </summary>
        private void OnloginbtnClicked()
        {
            TSingleton<WeiXinUtl>.Singleton.Init();

            TSingleton<WeiXinUtl>.Singleton.WeiXinLogin(() => {
                Toast.Show("授权成功");
            });
        }

        /// <summary>
        /// A pause stores the current time in whole seconds; a resume subtracts that stored value.
        /// For example, a pause at 1000 and a resume at 1005 give 5, which exceeds 3 and reports a
        /// pending share.
        /// </summary>
        public void AppPause(bool bpause)
        {
            if (bpause)
            {
                timeStamp= ConvertDateTimeToLong(DateTime.Now);
            }
            else
            {
                // On resume, the value is the whole number of seconds the app was away.
                var num = ConvertDateTimeToLong(DateTime.Now) - timeStamp;

                // A share is only reported when the app was away for more than three seconds and a
                // share button was pressed; otherwise the pending flag is cleared so a later
                // ordinary pause does not report.
                if (num > 3&& IsActiveShare)
                {
                    // IsActiveShare is cleared only inside the request callback, so it stays set
                    // until the server responds.
                    CommonReqUtil.ReqGetShare(mSharingSources.ToString(), ShareType.ToString(), () => {
                        IsActiveShare = false;

                        if(mBtnState == 1)
                        {
                            var shareUI= TSingleton<UIManager>.Singleton.GetWindow<UIDailyTasksWindowNew>(UIWindowType.UI_DAILY_TASKS_WINDOW_NEW);
                            if (shareUI != null)
                                shareUI.SetBtnState(mBtnState);
                        }
                    });
                }
                else
                {
                    IsActiveShare = false;
                }
            }
        }

        /// <summary>
        ///  时间转为时间戳(秒)
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private long ConvertDateTimeToLong(DateTime time)
        {
            // Only differences between two calls are used, so the epoch's offset cancels out. The
            // cast drops fractions, so 3.9 seconds away counts as 3 and does not report.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long t = (long)(time - startTime).TotalSeconds;  //秒

            return t;

        }

        /// <summary>
        /// QQ uses ShareType 1 and QZone uses ShareType 2; both need QQ installed.
        /// </summary>
        private void OnQQClicked()
        {
            ShareType = 1;
            if (!IsHasQQ())
                return;
            IsActiveShare = true;
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.QQ));
        }

        private void OnQZoneClicked()
        {
            ShareType = 2;
            if (!IsHasQQ())
                return;
            IsActiveShare = true;
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(PlatformType.QZone));
        }

        //关闭平台面板
        private void OnCloseSharePanel()
        {
            LeanTween.move(mBgPanel.gameObject.GetComponent<RectTransform>(), new Vector3(0,-166,0), 0.15f).setFrom(new Vector3(0, 145, 0));
            // The coroutine waits the same 0.15 s as the tween before it hides the backdrop, so
            // the slide-out finishes while it is still visible.
            MethodManager.Singleton.DoCoroutine(IsActive());
        }

        private IEnumerator IsActive()
        {
            yield return new WaitForSeconds(0.15f);
            button_Parent.gameObject.SetActive(false);
            GetIntoShareImage();
        }
        #region 截图
        /// <summary>
        /// Called both before a share and after the panel closes. It resets the share button of the
        /// mind-map adjust window when that window exists.
        /// </summary>
        private void GetIntoShareImage()
        {
            var adjustUI = TSingleton<UIManager>.Singleton.GetWindow<AdjustMindMapWindow>(UIWindowType.UI_ADJUST_MindMap_WINDOW);
            if (adjustUI != null)
                adjustUI.SetShareBtnEvent();
        }
        #endregion
        private void OnDingDingClicked()
        {
            // Uses fixed text and a fixed link and sets no pending flag, so AppPause never reports
            // a DingDing share.
            ShareManeger.ShareTxetByPlatform(PlatformType.Dingding, "Dingding", "Dingding", "http://share.example/wenjianxiazai/fenxiang/index.shtml");
        }

        /// <summary>
        /// Shows a toast and returns false when WeChat is missing; callers return at once, so no
        /// share starts.
        /// </summary>
        private bool IsHasWechat()
        {
            if (!ShareManeger.HasInstalled_WX())
            {
                Toast.Show("无法分享");
                return false;
            }
            return true;
  
        }

        /// <summary>
        /// Same check for QQ, used by both the QQ and QZone buttons.
        /// </summary>
        private bool IsHasQQ()
        {
            if (!ShareManeger.HasInstalled_QQ())
            {
                Toast.Show("无法分享");
                return false;
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 登陆传参
    /// </summary>
    public class LoginParam
    {
        public Action CallBack;
        public bool IsSelect;
    }
}
