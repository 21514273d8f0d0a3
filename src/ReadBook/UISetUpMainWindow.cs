/*
 * Drives the personal-center settings screen. InitUI finds controls by hierarchy path, restores
 * three toggles and their green or grey status labels from PlayerPrefs before attaching listeners,
 * and shows the cache folder size. AddEvent then wires the buttons, and AfterShow hides the about
 * page and the two text panels and writes the version. The toggle handlers share one inverted
 * convention: isOn false means the feature is on, and each saves "False" or "True" under its own
 * key. The guardian toggle routes through a confirm dialog and password windows and can be driven
 * from outside through OpenGuardian and OnGuardianCloseClick, while logout resets session and user
 * prefs, then refreshes token and courses before returning to the main menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
namespace ReadBook
{
    //  个人中心 设置主界面
    internal class UISetUpMainWindow : SolreLor.WWindow
    {
        public const string PrefabName = "Canvas_SetUpMain";
        Button btn_back;
        Toggle toggle_EyeProtection;
        Toggle toggle_Guardian;
        Toggle toggle_MessageFree;
        UnityEngine.UI.Button btn_GoClearCache;
        /// <summary>
        /// Despite the prefix this is a Text on the settings list; AfterShow writes the
        /// "v"-prefixed version into it.
        /// </summary>
        Text mbtn_Version;
        /// <summary>
        /// Logout control, found under btn_Logout at a child named btn_AboutUs; AddEvent wires its
        /// onClick to OnClickLoginOut.
        /// </summary>
        UIButtonExtension mbtn_Logout;
        UnityEngine.UI.Button mbtn_Account;
        UnityEngine.UI.Button mBtnAboutUs;//关于我们//
        Transform mAboutUsObj;//关于我们//
        UnityEngine.UI.Button mUseragreement;
        UnityEngine.UI.Button mUserBtnPrivacy;//隐私
        UnityEngine.UI.Button mBtnPrivacyConfirm;
        UnityEngine.UI.Button mbtnAgreementConfirm;
        UnityEngine.UI.Button mBtnBack;
        UnityEngine.Transform mPanelAgreement;//用户协议
        UnityEngine.Transform mPanelPrivicy;//隐私条款
        /// <summary>
        /// Version text inside the about page, filled together with mbtn_Version each time the
        /// window is shown.
        /// </summary>
        UnityEngine.UI.Text mText_Version;
        /// <summary>
        /// Label beside the clear-cache button, holding the cache size in whole megabytes followed
        /// by "M".
        /// </summary>
        UnityEngine.UI.Text mtext_ClearCache;
        /// <summary>
        /// Main menu window looked up once in InitUI; the logout callback does its own lookups into
        /// local variables instead.
        /// </summary>
        UIMainMenuTabWindow mWindow;

        protected override void InitUI()
        {
            base.InitUI();
            btn_back = transform.Find("top/btn_Back").GetComponent<UnityEngine.UI.Button>();
            btn_back.onClick.AddListener(OnBackClick);

            toggle_EyeProtection = transform.Find("Parent/btn_EyeProtection/toggle_EyeProtection").GetComponent<Toggle>();
            // A stored "False" means the feature is on, so the toggle goes off and the label reads
            // enabled; "True" is the reverse. A missing key returns an empty string, so neither
            // branch runs and the prefab's own toggle state and label stay.
            if (PlayerPrefs.GetString("toggle_EyeProtection") == "False")
            {
                toggle_EyeProtection.isOn = false;
                toggle_EyeProtection.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                // RGB 95,195,58 over 255 is the green used for every enabled label in this class;
                // 166,166,166 is the grey used for disabled.
                toggle_EyeProtection.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
            }
            else if (PlayerPrefs.GetString("toggle_EyeProtection") == "True")
            {
                toggle_EyeProtection.isOn = true;
                toggle_EyeProtection.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle_EyeProtection.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
            }

            toggle_Guardian = transform.Find("Parent/btn_Guardian/toggle_Guardian").GetComponent<Toggle>();
            if (PlayerPrefs.GetString("toggle_Guardian") == "False")
            {
                toggle_Guardian.isOn = false;
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
            }
            else if (PlayerPrefs.GetString("toggle_Guardian") == "True")
            {
                toggle_Guardian.isOn = true;
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
            }
            #region 未登录的情况下
            // The key read here is the current StudentID value itself; when nothing is stored
            // under it, the guardian toggle is forced to its disabled state, overriding whatever
            // the saved preference above set.
            if (PlayerPrefs.GetString(GameDataManager.Instance.GetDefsData().StudentID) == "")
            {
                toggle_Guardian.isOn = true;
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
            }
            #endregion
            toggle_MessageFree = transform.Find("Parent/btn_MessageFree/toggle_MessageFree").GetComponent<Toggle>();
            if (PlayerPrefs.GetString("toggle_MessageFree") == "False")
            {
                toggle_MessageFree.isOn = false;
                toggle_MessageFree.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                toggle_MessageFree.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
            }
            else if (PlayerPrefs.GetString("toggle_MessageFree") == "True")
            {
                toggle_MessageFree.isOn = true;
                toggle_MessageFree.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle_MessageFree.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
            }
            btn_GoClearCache = transform.Find("Parent/btn_ClearCache/btn_GoClearCache").GetComponent<UnityEngine.UI.Button>();
            mtext_ClearCache = transform.Find("Parent/btn_ClearCache/text_Version").GetComponent<Text>();

            mbtn_Account = transform.Find("Parent/btn_Account/btn_Account").GetComponent<UnityEngine.UI.Button>();


            // Listeners are attached only after the saved states above were applied, so those isOn
            // assignments do not run the handlers, write prefs or open windows during setup.
            toggle_EyeProtection.onValueChanged.AddListener((bool isOn) => OnToggleEyeProtectionClick(this.toggle_EyeProtection, isOn));
            toggle_Guardian.onValueChanged.AddListener((bool isOn) => OnToggleGuardianClick(this.toggle_Guardian, isOn));
            toggle_MessageFree.onValueChanged.AddListener((bool isOn) => OnToggleMessageFreeClick(this.toggle_MessageFree, isOn));
            string cachePath = PathUtils.TempPath;//本地缓存文件
            // Recursive byte total of the cache folder, shown in whole megabytes by integer
            // division: 4,718,592 bytes / 1024 / 1024 = 4, so 4.5 MB reads "4M" and anything under
            // 1 MB reads "0M".
            long speech = GetDirectoryLength(cachePath);
            mtext_ClearCache.text = (speech / 1024 / 1024).ToString() + "M";
            mText_Version = transform.Find("AboutOurPage/btn_Version/text_Version/VersionTitle").GetComponent<UnityEngine.UI.Text>();
            mBtnAboutUs = transform.Find("Parent/btn_Version/btn_AboutUs").GetComponent<UnityEngine.UI.Button>();
            mbtn_Version = transform.Find("Parent/btn_Version/text_Version").GetComponent<UnityEngine.UI.Text>();
            // The about page is a child of this window; its back button and the user agreement
            // button are looked up inside it.
            mAboutUsObj = transform.Find("AboutOurPage").GetComponent<Transform>();
            mBtnBack = mAboutUsObj.Find("top/btn_Back").GetComponent<UnityEngine.UI.Button>();
            mUseragreement = mAboutUsObj.Find("useragreement/btnAccept/Text/btnUserAgreement").GetComponent<Button>();//点击用户协议
            // The privacy button is nested under the user agreement button's hierarchy, so this
            // lookup needs mUseragreement to be found first.
            mUserBtnPrivacy = mUseragreement.transform.Find("Text/TextHe/btnPrivacy").GetComponent<UnityEngine.UI.Button>();
            mPanelAgreement = transform.Find("panelAgreement").GetComponent<Transform>();//获取面板用户协议
            mPanelPrivicy = transform.Find("panelPrivicy").GetComponent<Transform>();//获取面板隐私
            mBtnPrivacyConfirm = mPanelPrivicy.Find("top/btnPrivacyConfirm").GetComponent<UnityEngine.UI.Button>();//点击面板关闭
            mbtnAgreementConfirm = mPanelAgreement.Find("top/btnAgreementConfirm").GetComponent<UnityEngine.UI.Button>();
            mbtn_Logout = transform.Find("Parent/btn_Logout/btn_AboutUs").GetComponent<UIButtonExtension>();
            mWindow = SolreLor.UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);

        }
        protected override void AddEvent()
        {
            base.AddEvent();
            // Opening and leaving the about page share one handler, differing only in the
            // visibility flag passed.
            mBtnAboutUs.onClick.AddListener(() => OnClickAboutUs(true));
            mBtnBack.onClick.AddListener(() => OnClickAboutUs(false));
            // The open and confirm buttons of each text both go to the same handler, which shows
            // the same web page whatever flag is passed.
            mUseragreement.onClick.AddListener(() => OnClickUserAgreement(true));
            mUserBtnPrivacy.onClick.AddListener(() => OnClickPrivicy(true));
            mBtnPrivacyConfirm.onClick.AddListener(() => OnClickPrivicy(false));
            mbtnAgreementConfirm.onClick.AddListener(() => OnClickUserAgreement(false));
            mbtn_Account.onClick.AddListener(OnAccountClick);
            btn_GoClearCache.onClick.AddListener(OnGoClearCacheClick);
            mbtn_Logout.onClick.AddListener(OnClickLoginOut);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Runs on every show, so the about page and both panels start hidden even if they were
            // left open when the window was last closed.
            mAboutUsObj.gameObject.SetActive(false);//初始化隐藏
            mPanelAgreement.gameObject.SetActive(false);
            mPanelPrivicy.gameObject.SetActive(false);
            mText_Version.text = StringUtils.AddText("v", GameConfig.Singleton.Version);
            mbtn_Version.text = StringUtils.AddText("v", GameConfig.Singleton.Version);
        }
        void OnAccountClick()
        {
            UIManager.Singleton.ShowWindow<UIAccountWindow>(UIWindowType.UI_ACCOUNT_WINDOW);
        }
        //关于我们//
        private void OnClickAboutUs(bool isbool)
        {
            mAboutUsObj.gameObject.SetActive(isbool);
        }
        //登录界面用户协议//
        private void OnClickUserAgreement(bool isbool)
        {
            // isbool is not read here, so every caller gets the agreement web page.
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam() { CoureName = "用户协议", WebUrl = "https://service.example/xieyi/fuwu.html", ISmall = false });
        }
        //隐私条款//
        private void OnClickPrivicy(bool isbool)
        {
            // As with the agreement, the flag is not read and every caller gets the privacy web
            // page.
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam() { CoureName = "隐私条款", WebUrl = "https://service.example/xieyi/yinsi.html", ISmall = false });
        }

        private void OnClickLoginOut()
        {
            // Audio and timers are stopped first so nothing from the logged-in session keeps
            // running while state is reset.
            Utils.StopMusic();
            AudioManager.Singleton.PauseAll(true);
            TimerManager.Clear();
            // The student id is reset in three places: the int PlayerPref, the defs data and
            // SystemPrefs.lastUserId.
            PlayerPrefs.SetInt("StudentID", 0);
            var defsData = GameDataManager.Instance.GetDefsData();
            defsData.StudentName = null;
            defsData.StudentID = "0";
            // lastUserId must become "0" before the UserPrefs calls below, because
            // UserPrefs.Current is keyed by it: the fields reset and saved are those of user "0",
            // the guest profile, not the departing user.
            SystemPrefs.Current().lastUserId = "0";
            PlayerPrefs.DeleteKey("FirstLandingOnFreeLessons");
            PlayerPrefs.DeleteKey("OnCloseLeesonFree");

            GameData.Singleton.Clear();
            //退出登录，清空banner缓存//
            CommonReqUtil.isGetBannerData = false;

            UserPrefs.Current(SystemPrefs.Current().lastUserId).isnew = false;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = 0;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe = null;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).MaClassSender = null;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = null;
            // Guest defaults: the name label becomes a tap-to-log-in prompt and the avatar points
            // at a default icon.
            UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName = "点击登录";
            UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon = "http://service.example/ImgIcon/morentouxiang.png";
            // Both prefs are saved before any network request starts, so the guest state persists
            // even if a request fails.
            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            SystemPrefs.Current().Save();

            // Banner data is requested at once; the token request and then the course request run
            // in sequence, and only inside the last callback does this window close and the main
            // menu refresh.
            CommonReqUtil.GetMainBannerData(null, false);
            CommonReqUtil.ReqGetTokenMsg(() =>
            {
                CommonReqUtil.ReqMyCourseMsg(() =>
                {
                    ToBack();
                    // This local shadows the mWindow field; ShowWindow brings the main menu
                    // forward, and its lesson discussion panel is redrawn when present.
                    var mWindow = UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                    if (mWindow!=null && mWindow.mUILessonDiscussPanel != null)
                    {
                        mWindow.mUILessonDiscussPanel.UpdateUI();
                    }
                    // A second lookup of the same window drives the mine panel: switch to the
                    // XiuChang tab, reload its data and reset object visibility.
                    var mWindowMine = UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                    if (mWindowMine != null && mWindowMine.mUIMinePanel!=null)
                    {
                        mWindowMine.ShowTab(MENUTYPE.MenuState_XiuChang);
                        mWindowMine.mUIMinePanel.InitData();
                        mWindowMine.InitObjActive();
                    }
                });
            });
        }



        /// <summary>
        /// isOn false means eye protection is being turned on: "False" is saved and the
        /// eye-protection window opens. isOn true saves "True" and hides that window. Either way
        /// EyeshieldMgr is switched too, which keeps the 30-minute reminder.
        /// </summary>
        private void OnToggleEyeProtectionClick(Toggle toggle, bool isOn)
        {
            if (isOn == false)
            {
                PlayerPrefs.SetString("toggle_EyeProtection", "False");
                UIManager.Singleton.ShowWindow<UIEyeprotectionWindow>(UIWindowType.UI_EYE_PROTECTION_WINDOW);
                TSingleton<EyeshieldMgr>.Singleton.Save(true);
                toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
            }
            else
            {
                toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
                PlayerPrefs.SetString("toggle_EyeProtection", "True");
                UIManager.Singleton.HideWindows<UIEyeprotectionWindow>(true);
                TSingleton<EyeshieldMgr>.Singleton.Save(false);
            }
        }

        /// <summary>
        /// Turning guardian mode on needs a non-blank lastUserId and an existing stored choice;
        /// otherwise only the confirm dialog from ShowEyePanel runs and nothing is saved. Turning
        /// it off with both present asks for the guardian password, and this handler leaves the
        /// stored value unchanged.
        /// </summary>
        private void OnToggleGuardianClick(Toggle toggle, bool isOn)
        {
            if (isOn == false)
            {
                //是否登录
                if (System.String.IsNullOrWhiteSpace(SystemPrefs.Current().lastUserId))
                {
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
                    ShowEyePanel();
                    return;
                }
                // Neither value stored means guardian mode was never set up, so the user goes
                // through the dialog to create a password first.
                if (PlayerPrefs.GetString("toggle_Guardian") != "False" && PlayerPrefs.GetString("toggle_Guardian") != "True")
                {
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
                    ShowEyePanel();
                    return;
                }
                // Reads the field rather than the parameter; both are the same Toggle because the
                // listener passes the field.
                toggle_Guardian.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
                PlayerPrefs.SetString("toggle_Guardian", "False");
                UIManager.Singleton.ShowWindow<UIGuardianTimeWindow>(UIWindowType.UI_GUARDIAN_TIME_WINDOW);
            }
            else
            {
                // Never set up: only the label changes. This is also the path taken when
                // OnGuardianCloseClick flips the toggle back after a cancelled dialog.
                if (PlayerPrefs.GetString("toggle_Guardian") != "False" && PlayerPrefs.GetString("toggle_Guardian") != "True")
                {
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
                    return;
                }
                else
                {
                    //是否登录
                    if (System.String.IsNullOrWhiteSpace(SystemPrefs.Current().lastUserId))
                    {
                        toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                        toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
                        return;
                    }
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                    toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
                    // The label already reads disabled, but the stored value keeps "False" here;
                    // only the password window is opened.
                    UIManager.Singleton.ShowWindow<UIInputGuardianPWDWindow>(UIWindowType.UI_INPUTGUARDIANPWD_WINDOW);
                }
            }
        }
        /// <summary>
        /// Confirm opens the set-password window; cancel calls OnGuardianCloseClick, which sets
        /// isOn true and re-enters OnToggleGuardianClick on its true branch to relabel the toggle.
        /// </summary>
        public void ShowEyePanel()
        {
            var title = "家长监护模式";
            var content = "该模式开启后将自动开启时间锁功能，单日使用时长不超过2小时，晚上10点至早上6点使用软件需要输入监护密码";
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_CANCEL, delegate (DIALOG_BOTTON_TYPE type, object[] param)
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    OnGuardianOkClick();
                }
                else
                {
                    OnGuardianCloseClick();
                }
            }, new string[] { title, content, "开启", "取消" });
        }
        private void OnGuardianOkClick()
        {
            UIManager.Singleton.ShowWindow<UISetGuardianPWDWindow>(UIWindowType.UI_SETGUARDIANPWD_WINDOW);
        }
        public void OnGuardianCloseClick()
        {
            // Setting isOn raises onValueChanged only when the value actually changes, which
            // re-runs the guardian handler with isOn true.
            toggle_Guardian.isOn = true;

        }
        public void OpenGuardian()
        {
            // Re-enters the guardian handler on its enabling branch; with a stored choice and a
            // user present it saves "False" and opens the guardian time window.
            toggle_Guardian.isOn = false;
        }



        /// <summary>
        /// Message-free changes only its label and its stored string; no other window or manager is
        /// called here.
        /// </summary>
        private void OnToggleMessageFreeClick(Toggle toggle, bool isOn)
        {
            if (isOn == false)
            {
                toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已开启";
                toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(95f / 255f, 195f / 255f, 58f / 255f);
                PlayerPrefs.SetString("toggle_MessageFree", "False");
            }
            else
            {
                toggle.transform.parent.Find("text_main").GetComponent<Text>().text = "已关闭";
                toggle.transform.parent.Find("text_main").GetComponent<Text>().color = new Color(166f / 255f, 166f / 255f, 166f / 255f);
                PlayerPrefs.SetString("toggle_MessageFree", "True");
            }
        }

        /// <summary>
        /// Files are deleted only on confirm; cancel closes the dialog with no change.
        /// </summary>
        private void OnGoClearCacheClick()
        {
            var title = "清除缓存";
            var content = "是否清除本地缓存";
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_CANCEL, delegate (DIALOG_BOTTON_TYPE type, object[] param)
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    OnCCOkClick();
                }
            }, new string[] { title, content, "确定", "取消" });
        }
        private void OnCCOkClick()
        {
            // Only top-level files of the cache folder (the one the label measures, where
            // downloads are kept) are deleted; subfolders and their files stay. The label is set
            // to "0M" without measuring the folder again, and the toast is shown even when the
            // folder does not exist.
            var speechPath = PathUtils.TempPath;
            if (System.IO.Directory.Exists(speechPath))
            {
                System.IO.DirectoryInfo destdir = new System.IO.DirectoryInfo(speechPath);
                foreach (var item in destdir.GetFiles())
                {
                    item.Delete();
                }
            }
            Toast.Show("清除成功");
            mtext_ClearCache.text = "0M";
        }
        //计算该文件夹的大小
        private long GetDirectoryLength(string dirPath)
        {
            // A missing folder counts as 0 bytes, which is how the InitUI label can read "0M"
            // before any download.
            if (!System.IO.Directory.Exists(dirPath))
                return 0;
            long len = 0;
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirPath);
            foreach (System.IO.FileInfo fileInfo in di.GetFiles())
            {
                len += fileInfo.Length;
            }
            // Each subfolder is summed by recursion, so nested files count toward the total even
            // though clearing removes only top-level files.
            System.IO.DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len;
        }
        private void OnGoFeedbackClick()
        {
            UIManager.Singleton.ShowWindow<UISuggestionsWindow>(UIWindowType.UI_SUGGERSTION_WINDOW);
        }

        private void OnGoContactUsClick()
        {
            var content = "400-000-0000\n工作时间: 周一到周五 9:00-18:00";
            // Information-only dialog with a single confirm button and an empty callback, so
            // closing it changes nothing.
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, delegate (DIALOG_BOTTON_TYPE type, object[] param)
            {
            }, new string[] { "温馨提示", content, "确定" });
        }

        /// <summary>
        /// Leaves through ToBack, the same call the logout callback makes before showing the main
        /// menu.
        /// </summary>
        private void OnBackClick()
        {
            ToBack();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

        }
    }
}
