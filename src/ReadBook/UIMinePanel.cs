/*
 * Builds and runs a profile page: it looks up its child widgets by hierarchy path, fills a header
 * with the stored student's name, grade and class, school and avatar, and wires a set of buttons
 * to other windows. InitUI must run before AddEvent, since every listener is attached to a field
 * that InitUI assigns; InitUI ends by calling InitData to fill the header. Profile values are read
 * each time from UserPrefs.Current for SystemPrefs.Current().lastUserId, and nothing is cached.
 * Most button handlers open their window through Utils.IsHaveLogin, so the window only opens once
 * that login check runs the callback. SetName and SetHeadImg let other code refresh the header
 * after it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
namespace ReadBook
{
    public class UIMinePanel : WObject
    {
        /// <summary>
        /// Name label in the header; it shows a login prompt when no user is stored.
        /// </summary>
        private Text textName;
        /// <summary>
        /// Shows the grade label followed by the class name, or null when no grade is set.
        /// </summary>
        private Text mClassName;
        private Text mSchoolName;
        private CircleImage headimg;
        /// <summary>
        /// Content root of the scroll view; most of the lower buttons are found under it by
        /// relative path.
        /// </summary>
        private Transform mObjectSetBtn;
        /// <summary>
        /// Header area holding the profile button and the coin button.
        /// </summary>
        private Transform mTopbg;
        private Button mButton_MyInFo;
        private Button mButton_QianDao;
        private Button mButton_Rank;
        private Button mButton_MyHomeWork;
        private Button mButton_Shop;
        private Button mButton_MyBooks;
        private Button mButton_Feedback;
        private Button mButton_ContactUs;
        private Button mButton_SetUp;
        private Button mBtnIntegral;
        private Button mIntegralTask;
        private Button mBtnMyMessage;
        private Button mBtnHelpCenter;
        private Button mGoLesson;
        private Button mBtnReadCard;
        private Button mBtnInvitation;
        /// <summary>
        /// Holds the result of the last GetGender call and keeps it between calls, so an unmatched
        /// code returns the previous value, or null if nothing has matched yet.
        /// </summary>
        private string ipoClassName;
        /// <summary>
        /// Scratch value: the raw SexGradGe pref, replaced by a grade label when it is a single
        /// character.
        /// </summary>
        private string mSetGenderName;


        protected override void InitUI()
        {
            base.InitUI();
            // Every Find path here must exist in the prefab; Transform.Find returns null for a
            // missing path, and calling GetComponent on that null throws before the later lookups
            // run.
            mObjectSetBtn = transform.Find("ObjectSetBtnBg/Scroll View/Viewport/ObjectSetBtn");
            mTopbg = transform.Find("Topbg");
            mButton_MyInFo = mTopbg.Find("btnLogin").GetComponent<Button>();
            headimg = mButton_MyInFo.transform.Find("headimg").GetComponent<CircleImage>();
            textName = mButton_MyInFo.transform.Find("text_name").GetComponent<Text>();
            mClassName = mButton_MyInFo.transform.Find("Class").GetComponent<Text>();
            mSchoolName = mButton_MyInFo.transform.Find("SchoolName").GetComponent<Text>();

            mButton_Shop = mObjectSetBtn.Find("DistrictDetails/btnExchange").GetComponent<Button>();
            mButton_MyBooks = mObjectSetBtn.Find("DistrictDetails/btnOrders").GetComponent<Button>();
            mButton_Feedback = mObjectSetBtn.Find("ContactInformation/btnFeedback").GetComponent<Button>();
            mButton_SetUp = mObjectSetBtn.Find("ContactInformation/btnSetUp").GetComponent<Button>();
            mButton_QianDao = transform.Find("middle/btnCheck").GetComponent<Button>();
            mButton_Rank = transform.Find("middle/btnMyRank").GetComponent<Button>();
            mButton_MyHomeWork = transform.Find("middle/btnMyHomeworks").GetComponent<Button>();
            mButton_ContactUs = mObjectSetBtn.Find("ContactInformation/btnContactUs").GetComponent<Button>();
            mBtnIntegral = mTopbg.Find("btnIntegral").GetComponent<Button>();
            mIntegralTask = mObjectSetBtn.Find("upper/IntegralTask").GetComponent<Button>();
            mBtnMyMessage = mObjectSetBtn.Find("ContactInformation/btnMyMessage").GetComponent<Button>();
            // The message button is hidden at start, yet AddEvent still attaches its listener, so
            // showing it elsewhere makes it work at once.
            mBtnMyMessage.gameObject.SetActive(false);
            mBtnHelpCenter = mObjectSetBtn.Find("ContactInformation/btnHelpCenter").GetComponent<Button>();
            mGoLesson = transform.Find("middle/GoLesson").GetComponent<Button>();
            mBtnReadCard = mObjectSetBtn.Find("DistrictDetails/btnReadCard").GetComponent<Button>();
            mBtnInvitation = mObjectSetBtn.Find("upper/btnInvitation").GetComponent<Button>();
            // When HotFixGlobal.IsIOSReview is true, eight entries are hidden: orders, lesson
            // help, card reading, invitation, coins, check-in, points task and shop; the null
            // checks skip any entry that did not resolve.
            if (HotFixGlobal.IsIOSReview)
            {
                if (mButton_MyBooks != null)
                {
                    mButton_MyBooks.gameObject.SetActive(false);
                }
                if (mGoLesson != null)
                {
                    mGoLesson.gameObject.SetActive(false);
                }
                if (mBtnReadCard != null)
                {
                    mBtnReadCard.gameObject.SetActive(false);
                }
                if (mBtnInvitation != null)
                {
                    mBtnInvitation.gameObject.SetActive(false);
                }
                if (mBtnIntegral != null)
                {
                    mBtnIntegral.gameObject.SetActive(false);
                }
                if (mButton_QianDao != null)
                {
                    mButton_QianDao.gameObject.SetActive(false);
                }
                if (mIntegralTask != null)
                {
                    mIntegralTask.gameObject.SetActive(false);
                }
                if (mButton_Shop != null)
                {
                    mButton_Shop.gameObject.SetActive(false);
                }
            }
            // Runs last, so textName, mClassName, mSchoolName and headimg are already assigned
            // when InitData writes to them.
            InitData();
        }

        protected override void AddEvent()
        {
            // Each AddListener adds to the button's existing list, so calling AddEvent twice would
            // run every handler twice per click.
            base.AddEvent();
            mButton_Shop.onClick.AddListener(OnClickShop);
            mButton_MyInFo.onClick.AddListener(OnClickLogin);
            mButton_MyBooks.onClick.AddListener(OnClickMyBooks);
            mButton_Feedback.onClick.AddListener(OnClickFeedback);
            mButton_SetUp.onClick.AddListener(OnClickSetUp);
            mButton_QianDao.onClick.AddListener(OnClickQianDao);
            mButton_Rank.onClick.AddListener(OnClickRank);
            mButton_MyHomeWork.onClick.AddListener(OnClickMyHomeWork);
            mButton_ContactUs.onClick.AddListener(OnClickContactUs);
            mBtnIntegral.onClick.AddListener(OnClickIntegral);
            mIntegralTask.onClick.AddListener(OnClickIntegralTask);
            mBtnMyMessage.onClick.AddListener(OnClickMyMessage);
            mBtnHelpCenter.onClick.AddListener(OnClickHelpCenter);
            mGoLesson.onClick.AddListener(OnClickLesson);
            mBtnReadCard.onClick.AddListener(OnClickReadCard);
            mBtnInvitation.onClick.AddListener(OnClickInvitation);

           
        }

        public void InitData()
        {
            // SexGradGe holds either a one-character grade code or a full label; the placeholder
            // value "请选择" is treated the same as empty.
            mSetGenderName = UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe;
            if (!string.IsNullOrEmpty(mSetGenderName)&&(mSetGenderName != "请选择"))
            {                
                // Only one-character codes are mapped; for example "3" becomes the label from
                // GetGender's case "3", and BanName is then appended, while longer values are used
                // as they are.
                if (mSetGenderName.Length == 1)
                {
                    mSetGenderName = GetGender(mSetGenderName);
                }
                mClassName.text = mSetGenderName + UserPrefs.Current(SystemPrefs.Current().lastUserId).BanName;
            }
            else
            {
                // Clears the label so a grade left from an earlier user is not shown.
                mClassName.text = null;
            }
            if (!string.IsNullOrEmpty(UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing))
            {
                mSchoolName.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
            }
            else
            {
                mSchoolName.text = null;
            }
            // An empty lastUserId or "0" means no user: the name shows a login prompt, a default
            // avatar is loaded, and the method returns before reading StuName or StudentIcon.
            if (string.IsNullOrEmpty(SystemPrefs.Current().lastUserId) || (SystemPrefs.Current().lastUserId.Equals("0")))
            {             
                textName.text = "点击登录";
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal("http://reading.example/ImgIcon/morentouxiang.png", (str, tex) =>
                {
                    // The sprite uses the whole texture with pivot Vector2.zero, which is the
                    // bottom-left corner.
                    headimg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                }, null,
                    (reult) =>
                    {
                        LogUtils.Log("reult =  " + reult);
                    });

                return;
            }
            textName.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName;
            // A one-character StudentIcon is an index into the built-in avatars, mapped by
            // DefaultHead; any other value is passed to LoadImgDownLoadOrLocal as an image
            // location.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon.Length == 1)
            {
                headimg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(DefaultHead(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon));
                return;
            }

            // The sprite is set in a callback, so the avatar shown before keeps showing until the
            // image arrives; the last callback only logs its argument.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon,
                (str, tex) =>
                {
                    headimg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                },
                null,
                (reult) =>
                {
                    LogUtils.Log("reult =  " + reult);
                });
        }

        /// <summary>
        /// 设置年级
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetGender(string index)
        {
            // Codes "0" and "1" both map to the first grade; "2" to "9" map to the matching grade,
            // and any other input leaves ipoClassName unchanged.
            switch (index)
            {
                case "0":
                    ipoClassName = "一年级";
                    break;
                case "1":
                    ipoClassName = "一年级";
                    break;
                case "2":
                    ipoClassName = "二年级";
                    break;
                case "3":
                    ipoClassName = "三年级";
                    break;
                case "4":
                    ipoClassName = "四年级";
                    break;
                case "5":
                    ipoClassName = "五年级";
                    break;
                case "6":
                    ipoClassName = "六年级";
                    break;
                case "7":
                    ipoClassName = "七年级";
                    break;
                case "8":
                    ipoClassName = "八年级";
                    break;
                case "9":
                    ipoClassName = "九年级";
                    break;
            }
            return ipoClassName;
        }

        /// <summary>
        /// 默认头像
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private string DefaultHead(string index)
        {
            // The default covers any index outside "0" to "5", so an unknown code still gets a
            // built-in avatar; for example "7" returns "DataGuide_man".
            string IPOResourceName = "DataGuide_man";
            switch (index)
            {
                case "0":
                    IPOResourceName = "DataGuide_man";
                    break;
                case "1":
                    IPOResourceName = "DataGuide_girl";
                    break;
                case "2":
                    IPOResourceName = "DataGuide_girl2";
                    break;
                case "3":
                    IPOResourceName = "DataGuide_man2";
                    break;
                case "4":
                    IPOResourceName = "DataGuide_girl3";
                    break;
                case "5":
                    IPOResourceName = "DataGuide_man3";
                    break;

            }
            return IPOResourceName;
        }

        public void SetName(string str)
        {

            // Sets the name from the argument instead of StuName, then re-reads grade, class and
            // school from prefs.
            textName.text = str;
            mSetGenderName = UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe;
            // Unlike InitData, an empty grade or school here leaves the current label text
            // unchanged instead of clearing it.
            if (!string.IsNullOrEmpty(mSetGenderName) && (mSetGenderName != "请选择"))
            {
                if (mSetGenderName.Length == 1)
                {
                    mSetGenderName = GetGender(mSetGenderName);
                }
                mClassName.text = mSetGenderName + UserPrefs.Current(SystemPrefs.Current().lastUserId).BanName;
            }
          
            if (! string.IsNullOrEmpty( UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing))
            {
                mSchoolName.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
            }
        }
        /// <summary>
        /// 设置头像
        /// </summary>
        /// <param name="s"></param>
        public void SetHeadImg(Texture2D s)
        {
            // Uses the full texture as the sprite with a bottom-left pivot, replacing any avatar
            // set by InitData.
            headimg.sprite = Sprite.Create(s,
                       new Rect(0, 0, s.width,
                           s.height), Vector2.zero);
        }

        /// <summary>
        /// 我的资料（默认头像）
        /// </summary>
        void OnClickLogin()
        {
            // The window opens only if IsHaveLogin invokes this callback.
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIMyInFoWindow>(
                 UIWindowType.UI_MYINFO_WINDOW);
            });
           
        }

        /// <summary>
        /// 签到
        /// </summary>
        void OnClickQianDao()
        {
            Utils.IsHaveLogin(()=>
            {
                // Check-in opens the same daily tasks window as OnClickIntegralTask.
                UIManager.Singleton.ShowWindow<UIDailyTasksWindowNew>(
                       UIWindowType.UI_DAILY_TASKS_WINDOW_NEW);
            });
           
           

        }
        /// <summary>
        /// 排行
        /// </summary>
        void OnClickRank()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIRankWindow>(
                       UIWindowType.UI_RANK_WINDOW);
            });
            
         
        }

        void OnBuyAccount()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIShareWindow>(
                  UIWindowType.UI_Share_WINDOW);
            });
        }

        /// <summary>
        /// 我的作业
        /// </summary>
        void OnClickMyHomeWork()
        {
            Utils.IsHaveLogin(()=>
            {
                // Ismy = 1 is passed to the homework window through HomeWorkShowWindowParam.
                UIManager.Singleton.ShowWindow<UIMyHomeWorkWindow>(
                   UIWindowType.UI_MY_HOME_WORK_WINDOW,
                   new HomeWorkShowWindowParam() {
                       Ismy=1
                   });
            });          

        }

        /// <summary>
        /// 商城
        /// </summary>
        void OnClickShop()
        {
            Utils.IsHaveLogin(()=>
            {
                // The query is the user id in "stuid={0}"; for lastUserId "123" it becomes
                // "stuid=123", which StringUtils.LinkText joins to URLS.GLENNMAL.
                var host = URLS.GLENNMAL;
                var path = "stuid={0}";
                string paths = string.Format(path, SystemPrefs.Current().lastUserId);
                var url = StringUtils.LinkText(host, paths);
                // ISmall is true here, while the orders and lesson pages pass false.
                WebUrlParam info = new WebUrlParam()
                {
                    CoureName = "星河商城",
                    WebUrl = url,
                    ISmall = true
                };
                UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, info);
            });
        }
        
        /// <summary>
        /// 我的想法
        /// </summary>
        void OnClickMyThink()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIMyThinkWindow>(
                   UIWindowType.UI_MY_THINK_WINDOW);
            });
           
        }

        void OnClickMyBooks()
        {
            Utils.IsHaveLogin(() => {
                // Unlike the shop, the user id is joined to URLS.ORDERPATH directly, with no key
                // name.
                UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam() {CoureName= "订单与物流", WebUrl =StringUtils.LinkText(URLS.ORDERPATH, SystemPrefs.Current().lastUserId)  , ISmall= false });
            });

        }

        /// <summary>
        /// 问题反馈
        /// </summary>
        void OnClickFeedback()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UISuggestionsWindow>(
                UIWindowType.UI_SUGGERSTION_WINDOW);
            });
          
        }

        /// <summary>
        /// 联系我们
        /// </summary>
        void OnClickContactUs()
        {
            // Not behind the login check, so it works when logged out; only the confirm button
            // dials, through the native plugin, and cancel just closes the dialog.
            DialogBox.Show(
                 DIALOG_BOTTON_TYPE.CONFIRM_CANCEL,
                 delegate (DIALOG_BOTTON_TYPE type, object[] param)
                 {
                  
                     if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                     {
                         LogUtils.Log("联系我们");
                         Client.NativePlugins.device.TelPhone("4001234567");
                     }

                 },
                 "温馨提示",
                 "400-123-4567\n工作时间: 周一到周五 9:00-18:00",
                 "确定"
             );
        }

        /// <summary>
        /// 设置
        /// </summary>
        void OnClickSetUp()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UISetUpMainWindow>(UIWindowType.UI_SETUP_MAIN_WINDOW);
            });
           
        }

        /// <summary>
        /// 我的金币
        /// </summary>
        void OnClickIntegral()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIIntegralDetails>(UIWindowType.UI_UIINTERAL_DETAILS);
            });
          
        }

        /// <summary>
        /// 积分任务
        /// </summary>
        void OnClickIntegralTask()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIDailyTasksWindowNew>(UIWindowType.UI_DAILY_TASKS_WINDOW_NEW);
            });
            
        }
        /// <summary>
        /// 我的消息
        /// </summary>
        void OnClickMyMessage()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIMessageCenter>(UIWindowType.UI_UIMESSAGE_CENTER);
            });
          
        }
        /// <summary>
        /// 帮助
        /// </summary>
        void OnClickHelpCenter()
        {

         
            Utils.IsHaveLogin(()=>
            {
                // Help opens only the notice dialog from OnClickAssessment, after the login check.
                OnClickAssessment();
            });
        }

        /// <summary>
        /// 如何上课
        /// </summary>
        void OnClickLesson()
        {
           
            // Not behind the login check; the page address is the native host with the help path
            // appended, so a Host of H gives H/help/ruhexue.shtml.
            WebUrlParam info = new WebUrlParam()
            {
                CoureName = "如何上课",
                WebUrl = string.Format("{0}/help/ruhexue.shtml", Native.Singleton.Host),
                ISmall = false
            };
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, info);
        }
        /// <summary>
        /// 邀请活动
        /// </summary>
        void OnClickInvitation()
        {
            Utils.IsHaveLogin(()=>
            {
                UIManager.Singleton.ShowWindow<UIShareWindowTipe>(UIWindowType.UI_SHARE_WINDOW_TYPE);
            });
          
        }

        /// <summary>
        /// 读卡
        /// </summary>
        void OnClickReadCard()
        {
            // 判断是否有权限
            PermissionManager.Singleton.ReqPermiss("android.permission.CAMERA",
                                () =>
                                {
                                    // Permissions are requested in a chain: read storage is asked
                                    // only after camera is granted, and write storage only after
                                    // read is granted; each refusal shows its own toast.
                                    PermissionManager.Singleton.ReqPermiss("android.permission.READ_EXTERNAL_STORAGE", () =>
                                    {
                                        PermissionManager.Singleton.ReqPermiss("android.permission.WRITE_EXTERNAL_STORAGE", () =>
                                        {
                                           
                                        }, () =>
                                            {
                                                Toast.Show("当前没有相册写入权限,请设置");
                                            });
                                    },
                                       () =>
                                       {
                                           Toast.Show("当前没有相册读取权限,请设置");
                                       });
                                },
                                () =>
                                {
                                    Toast.Show("当前没有相机权限,请设置");
                                }
                                );
            // This call is outside every permission callback, so the QR window opens through the
            // login check whatever the permission results are.
            Utils.IsHaveLogin(()=> {
                UIManager.Singleton.ShowWindow<UIQRCodeWindow>(UIWindowType.UI_QRCODE_WINDOW);
            });

        }

        void OnClickAssessment()
        {
            // A single confirm button; pressing it only logs the notice text.
            DialogBox.Show(
                   DIALOG_BOTTON_TYPE.CONFIRM,
                   delegate (DIALOG_BOTTON_TYPE type, object[] param)
                   {

                       if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                       {
                           LogUtils.Log("暂未开放，敬请期待！");
                       }

                   },
                   "系统提示",
                   "暂未开放，敬请期待！",
                   "确定");
        }

    }
}
