/*
 * Runs the login window. The phone path sends its own request and stores the user itself. WeChat,
 * QQ and Apple first get an id from their platform and pass it to CommonReqUtil.ReqThreeLoginData.
 * Every path checks the agreement toggle first and ends in OnLoginSuccess, except a new phone
 * user, who goes to the register guide with the same callback. mCallBack is the shared state: set
 * on each show, taken once on success and cleared by ToBack. On the login scene the back button is
 * hidden and Esc skips the base handling.
 */
using System;
using System.Collections;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

namespace ReadBook
{
    /// <summary>
    /// 登录界面
    /// Phone and password login, plus WeChat, QQ and Apple. Opened by SceneLogin and by
    /// Utils.IsHaveLogin with a LoginParam whose CallBack runs once a user is stored; Utils.Logout
    /// opens it with no param.
    /// </summary>
    public class UILoginInterfaceWindow : WWindow, IUpdateInterface
    {
        private InputField mInputPhone;
        private InputField mInputPassword;
        private UIButtonExtension mBtnLogin;
        private Toggle mToggleAgreement;
        private Button mBtnUserAgreement;
        private Button mBtnPrivacy;
        private UIButtonExtension mBtnWeChat;
        private UIButtonExtension mBtnQQ;
        private UIButtonExtension mBtnApple;
        private Button mBtnBack;

        private Action mCallBack;
        /// <summary>
        /// Found again on every QQ tap and kept, so the auth handler reads the auth info from the
        /// same component that authorized.
        /// </summary>
        private ShareSDK mShareSDK;
        /// <summary>
        /// Only ever set to true, on the first Apple tap; it lasts as long as this window object.
        /// </summary>
        private bool mAppleInited;

        /// <summary>
        /// Each path must exist in the window's prefab: transform.Find gives null for a missing
        /// one, and the GetComponent call on it then throws.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mBtnBack = transform.Find("top/btn_Back").GetComponent<Button>();
            mInputPhone = transform.Find("Parent/Phone").GetComponent<InputField>();
            mInputPassword = transform.Find("Parent/Password").GetComponent<InputField>();
            mBtnLogin = GetComponent<UIButtonExtension>("Parent/BtnLogin");
            mToggleAgreement = transform.Find("Parent/Agreement/Toggle").GetComponent<Toggle>();
            mBtnUserAgreement = transform.Find("Parent/Agreement/BtnUserAgreement").GetComponent<Button>();
            mBtnPrivacy = transform.Find("Parent/Agreement/BtnPrivacy").GetComponent<Button>();
            mBtnWeChat = GetComponent<UIButtonExtension>("Parent/Other/BtnWeChat");
            mBtnQQ = GetComponent<UIButtonExtension>("Parent/Other/BtnQQ");
            mBtnApple = GetComponent<UIButtonExtension>("Parent/Other/BtnApple");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnBack.onClick.AddListener(ToBack);
            UIManager.AddListenerAndVoice(mBtnLogin, OnClickLogin);
            UIManager.AddListenerAndVoice(mBtnWeChat, OnClickWeChat);
            UIManager.AddListenerAndVoice(mBtnQQ, OnClickQQ);
            UIManager.AddListenerAndVoice(mBtnApple, OnClickApple);
            mBtnUserAgreement.onClick.AddListener(OnClickUserAgreement);
            mBtnPrivacy.onClick.AddListener(OnClickPrivacy);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // A param of another type counts as no callback, the same as no param.
            LoginParam param = mParam as LoginParam;
            mCallBack = param != null ? param.CallBack : null;
            if (mCallBack == null && IsLoginScene())
            {
                // Nothing is behind this window at the start: a login goes on as SceneLogin's own callback does.
                mCallBack = () => SwitchSceneManager.Singleton.EnterScene(SceneType.Main);
            }
            // Only the password is cleared on each show; the phone field keeps what was typed
            // before.
            mInputPassword.text = string.Empty;
            // At the start there is nothing behind this window, so it cannot be closed there.
            mBtnBack.gameObject.SetActive(!IsLoginScene());
        }

        public void Update()
        {
            // The Apple sign-in answers arrive through the manager's Update.
            TSingleton<AppleLoginManager>.Singleton.Update();
        }

        private bool IsLoginScene()
        {
            // With no current scene this reports false, so the window acts as if it was opened
            // over another screen.
            SceneBase scene = SwitchSceneManager.Singleton.curScene;
            return scene != null && scene.IsEqual(SceneType.Login);
        }

        private bool IsAgree()
        {
            // Every login path calls this before any request or SDK call, so nothing is sent while
            // the toggle is off.
            if (!mToggleAgreement.isOn)
            {
                Toast.Show("请先阅读并同意用户协议和隐私条款");
                return false;
            }
            return true;
        }

        #region 手机号登录
        private void OnClickLogin()
        {
            // The phone is trimmed but the password is not, so spaces in the password are sent as
            // typed.
            string phone = mInputPhone.text.Trim();
            string password = mInputPassword.text;
            if (string.IsNullOrEmpty(phone))
            {
                Toast.Show("请输入手机号");
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                Toast.Show("请输入密码");
                return;
            }
            if (!IsAgree())
            {
                return;
            }
            // A phone the server does not know yet is registered by it and answered with isnew.
            new MessageData.ReqLoginMsg(phone, password, string.Empty).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqLogin msg = rsp as MessageData.ReqLogin;
                // A response of another type, or one without data, is treated as a failed login.
                if (msg == null || msg.data == null)
                {
                    Toast.Show("登陆失败，请重新登陆");
                    return;
                }
                // When the server refuses, its own message is shown and the window stays open with
                // its callback kept.
                if (!msg.data.result)
                {
                    Toast.Show(msg.msg);
                    return;
                }
                // An empty token leaves the token already held by Native unchanged.
                if (string.IsNullOrEmpty(msg.data.token) == false)
                {
                    Native.Current().SetToken(msg.data.token);
                }
                // The user is stored before the branch, so the register guide and the callback
                // both find it saved.
                SaveUser(msg.data, phone);

                // Same ending as CommonReqUtil.ReqThreeLoginData: new users complete their profile.
                if (msg.data.isnew)
                {
                    // The callback moves to the guide window, and this window is hidden without
                    // OnLoginSuccess, so it never runs the callback itself here.
                    UIManager.Singleton.HideWindow(UIWindowType.UI_LOGININTERFACE_WINDOW, true);
                    UIManager.Singleton.ShowWindow<UIRegisterGuideWindow>(UIWindowType.UI_REGISTERGUIDE, new LoginParam() { CallBack = mCallBack });
                }
                else
                {
                    OnLoginSuccess();
                }
                // Runs after either branch, whether or not the user is new.
                CommonReqUtil.UpdateAllSituation();
            });
        }

        /// <summary>
        /// Stores the user as CommonReqUtil.ReqThreeLoginData does, plus the phone as account.
        /// </summary>
        private void SaveUser(MessageData.ReqLoginJsonTypes.Data data, string phone)
        {
            // An empty or missing course list leaves the earlier course data as it was.
            if (data.MyKeCheng != null && data.MyKeCheng.Count > 0)
            {
                GameData.Current().MyCouresDataList.Update(new MessageData.MyCourseList() { Courses = data.MyKeCheng });
            }
            // Without a user id nothing more is stored, yet the caller still goes on to finish the
            // login.
            if (data.UserInfo == null || string.IsNullOrEmpty(data.UserInfo.Id))
            {
                return;
            }
            string id = data.UserInfo.Id;
            GameData.Current().UserInfoData.Update(data.UserInfo);
            GameDataManager.Instance.GetDefsData().StudentID = id;
            // The server time is taken from the local clock at login, converted to UTC.
            SystemTime.Current().ServerTime = SystemTime.Current().ConvertDateTimeToUTC(DateTime.Now);
            SystemPrefs.Current().lastUserId = id;
            SystemPrefs.Current().Sintegral = data.UserInfo.JiFen;
            SystemPrefs.Current().Save();
            // The id's prefs are loaded before UserPrefs.Current(id) is read, so the fields below
            // are written onto that user's prefs and then saved.
            PrefsManager.Singleton.LoadObject<UserPrefs>(id);
            UserPrefs prefs = UserPrefs.Current(id);
            prefs.account = phone;
            // With no course list the book count is 0.
            prefs.BookNumber = data.MyKeCheng != null ? data.MyKeCheng.Count : 0;
            prefs.StudentIcon = data.UserInfo.TouXiangImg;
            prefs.StuName = data.UserInfo.StuName;
            prefs.Sex = data.UserInfo.Sex;
            prefs.SexGradGe = data.UserInfo.NianJi;
            prefs.Phone = data.UserInfo.ShouJiHao;
            prefs.BirthDay = data.UserInfo.BirthDay;
            prefs.GetTime = data.UserInfo.ZhuCeShiJian;
            prefs.XueXiaoMing = data.UserInfo.XueXiaoMing;
            prefs.isnew = data.isnew;
            prefs.BanName = data.UserInfo.BanName;
            prefs.Save();
            GameDataManager.Instance.UpdateDefsData(data.UserInfo);
        }

        #endregion

        #region 第三方登录
        private void OnClickWeChat()
        {
            if (!IsAgree())
            {
                return;
            }
            // Init runs before every WeChat login. The success callback takes the openid from the
            // WeiXinUtl singleton, where the login left it.
            TSingleton<WeiXinUtl>.Singleton.Init();
            TSingleton<WeiXinUtl>.Singleton.WeiXinLogin(() =>
            {
                CommonReqUtil.ReqThreeLoginData(TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.openID, LOGINTYPE.WEIXIN, OnLoginSuccess);
            });
        }

        private void OnClickQQ()
        {
            if (!IsAgree())
            {
                return;
            }
            // The scene must hold an active object named ShareSDK; otherwise Find gives null and
            // GetComponent throws.
            mShareSDK = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
            if (!mShareSDK.IsClientValid(PlatformType.QQ))
            {
                Toast.Show("请先安装QQ");
                return;
            }
            // WeiXinUtl.Init sets its own handler again before each WeChat login.
            mShareSDK.authHandler = new ShareSDK.EventHandler(OnQQAuthResultHandler);
            // The answer arrives in OnQQAuthResultHandler.
            mShareSDK.Authorize(PlatformType.QQ);
        }

        private void OnQQAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            // States other than Success and Fail show nothing and leave the window as it was.
            if (state == ResponseState.Success)
            {
                Hashtable authInfo = mShareSDK.GetAuthInfo(PlatformType.QQ);
                // A missing openID entry becomes an empty string through Convert.ToString, so it
                // is caught by the check below.
                string openid = authInfo != null ? Convert.ToString(authInfo["openID"]) : null;
                if (string.IsNullOrEmpty(openid))
                {
                    Toast.Show("授权失败");
                    return;
                }
                CommonReqUtil.ReqThreeLoginData(openid, LOGINTYPE.QQ, OnLoginSuccess);
            }
            else if (state == ResponseState.Fail)
            {
                Toast.Show("授权失败");
            }
        }

        private void OnClickApple()
        {
            if (!IsAgree())
            {
                return;
            }
            AppleLoginManager apple = TSingleton<AppleLoginManager>.Singleton;
            // Each tap replaces the callback, so only this window's handler runs when the Apple id
            // arrives.
            apple.OnLoginCallBack = (appleUserId) =>
            {
                CommonReqUtil.ReqThreeLoginData(appleUserId, LOGINTYPE.APPLY, OnLoginSuccess);
            };
            // The first tap checks a stored Apple id or tries the quick login (Init tells when the
            // platform has no Apple sign-in); later taps ask for the full sign-in.
            if (mAppleInited && apple.IsCurrentPatformSupported())
            {
                apple.SignInWithAppleButtonPressed();
            }
            else
            {
                mAppleInited = true;
                apple.Init();
            }
        }
        #endregion

        /// <summary>
        /// A user is stored: the window closes and the caller's callback runs once.
        /// </summary>
        private void OnLoginSuccess()
        {
            // The callback is taken and cleared before it runs. A second success cannot run it
            // twice, and a callback that reopens this window keeps the new one AfterShow sets.
            Hide();
            Action callBack = mCallBack;
            mCallBack = null;
            callBack?.Invoke();
        }

        private void OnClickUserAgreement()
        {
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam() { CoureName = "用户协议", WebUrl = "https://service.example/xieyi/fuwu.html", ISmall = false });
        }

        private void OnClickPrivacy()
        {
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam() { CoureName = "隐私条款", WebUrl = "https://service.example/xieyi/yinsi.html", ISmall = false });
        }

        /// <summary>
        /// Closing without a login gives back the web views that the buy buttons hid for this window.
        /// </summary>
        public override void ToBack()
        {
            // Cleared first so that a request still in flight, which ends in OnLoginSuccess, only
            // hides the window and runs nothing for the caller.
            mCallBack = null;
            // GetWindow gives null when the panel is not open, and that panel is then skipped.
            WebUrlPanel webUrlPanel = UIManager.Singleton.GetWindow<WebUrlPanel>(UIWindowType.UI_WEB_URL_PANEL);
            if (webUrlPanel != null)
            {
                webUrlPanel.WebViewTrue();
            }
            WebDetailPanel webDetailPanel = UIManager.Singleton.GetWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL);
            if (webDetailPanel != null)
            {
                webDetailPanel.WebViewTrue();
            }
            base.ToBack();
        }

        public override bool OnEscPress()
        {
            // On the login scene Esc never reaches the base handling; elsewhere it behaves as for
            // any window.
            if (IsLoginScene())
            {
                return false;
            }
            return base.OnEscPress();
        }
    }
}
