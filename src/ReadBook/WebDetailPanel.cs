/*
 * Shows a course or banner page in the shared native web view, with a title, a buy bar and an
 * optional audition-video button, and turns a buy click into a WeChat payment. InitUI finds the
 * child objects, binds the native view and sizes it. OnShow reads the WebUrlParam passed as the
 * window parameter, loads its WebUrl and calls UpdtaUI to set the buttons for its WEBTYPE. A buy
 * click passes a login check and reaches PayAndroid, which fills mOrderCourseInfos and calls
 * GOWeXinPay. GOWeXinPay hooks OnPayResult and OnWXPayResult onto the WeXinPay singleton, starts
 * the payment and opens the pay-detail window. mWebUrlParam and mOrderCourseInfos carry the state
 * between these steps, so OnShow has to run before any buy or audition click.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using SolreLor;
using MessageData;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class WebDetailPanel : WWindow
    {
        private Text mNameText;

        /// <summary>
        /// Parent of the buy and audition buttons. InitUI hides it, and OnShow shows it again
        /// unless the build is in iOS review.
        /// </summary>
        private GameObject mbuyGo;

        /// <summary>
        /// Holds the native web view. It is hidden while login, video or payment screens are up,
        /// because the native view would draw over them. Pay cancel or fail, WebViewTrue,
        /// SetWebView and SeleActive show it again.
        /// </summary>
        private GameObject WebView;
        private UnityEngine.UI.Button BtnCellSwitch;
        
        private UIButtonExtension mBuyAudition;
        private UIButtonExtension mBtnBuy;
        private Text mBuyText;
        /// <summary>
        /// Set again on every OnShow. The buy, pay and audition handlers all read it.
        /// </summary>
        private WebUrlParam mWebUrlParam;
        private UniWebView mUniWebView;
        /// <summary>
        /// The courses in the current order. GOWeXinPay adds up their Price fields to get the total
        /// it displays.
        /// </summary>
        private List<OrderCourseInfo> mOrderCourseInfos;
        protected override void InitUI()
        {
            base.InitUI();
            // Asks the window system to destroy this panel at once when it closes, rather than
            // keeping it for reuse.
            mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            // Binds the shared native web view singleton to this panel's WebView object. OnShow
            // depends on this, because its Load call goes through the same singleton.
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            LogUtils.Log("WebIDEILRPanel InitUI");
            mUniWebView = WebView.GetComponent<UniWebView>();
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<UnityEngine.UI.Button>();
            BtnCellSwitch.onClick.AddListener(SwitchOnClick);
            mNameText = transform.Find("Text").GetComponent<Text>();
            mBtnBuy = transform.Find("buy/btn_buy").GetComponent<UIButtonExtension>();
            mBuyAudition = transform.Find("buy/buyAudition").GetComponent<UIButtonExtension>();
            mBuyText = transform.Find("buy/btn_buy/textDiscountPrice").GetComponent<UnityEngine.UI.Text>();
            mBtnBuy.onClick.AddListener(OnBuyClicked);
            mBuyAudition.onClick.AddListener(OnbuyAuditionClicked);
            // Registers the page's "method/exit" call with an empty handler, so the page cannot
            // close this panel that way. Only the back button or Exit closes it.
            NativeWebView.Singleton.RegisterFunction("method/exit", rawMessage =>
            {
            });
            mbuyGo = transform.Find("buy").gameObject;
            // Stays hidden until OnShow checks the review flag.
            mbuyGo.SetActive(false);
            // Outside review, the bottom edge sits 100 units up to leave room for the buy bar. In
            // review it extends 1 unit past the bottom. In both cases the top stops 129 units
            // short to leave room for the title row, and both x offsets copy the panel's
            // offsetMin.x.
            if(!HotFixGlobal.IsIOSReview)
            {
                WebView.GetComponent<RectTransform>().offsetMin =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, 100);
                WebView.GetComponent<RectTransform>().offsetMax =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
            }
            else
            {
                WebView.GetComponent<RectTransform>().offsetMin =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
                WebView.GetComponent<RectTransform>().offsetMax =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
            }
        }
        private void SwitchOnClick()
        {
            ToBack();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // The list is created on first use and then reused. It is cleared on every show so an
            // earlier order cannot leak into this one.
            if (mOrderCourseInfos == null)
            {
                mOrderCourseInfos = new List<OrderCourseInfo>();
            }
            mOrderCourseInfos.Clear();
            mWebUrlParam = null;
            // The "as" cast gives null for a missing or wrong parameter type. The early return
            // then skips loading the page and UpdtaUI, and leaves the title and buy bar as they
            // were.
            mWebUrlParam = mParam as WebUrlParam;
            if (mWebUrlParam == null)
            {
                LogUtils.Log("WebIDEILRPanel _webUrlParam == null");
                return;
            }
            mNameText.text = mWebUrlParam.CoureName;
            try
            {
                // Both load callbacks only log. The try block catches anything Load throws
                // synchronously, so the buy bar and UpdtaUI still run.
                NativeWebView.Singleton.Load(mWebUrlParam.WebUrl, (code, msg) =>
                {
                        LogUtils.Log("Load  succ =  succ" + mWebUrlParam.WebUrl);
                }, (code, msg) =>
                {
                        LogUtils.Log("Load  fail =  fail" + mWebUrlParam.WebUrl);
                }, true, "");
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
            if(HotFixGlobal.IsIOSReview)
            {
                mbuyGo.SetActive(false);
            }
            else
            {
                mbuyGo.SetActive(true);
            }            
            UpdtaUI();
        }

        /// <summary>
        /// Picks the buttons and layout for the page type. BANNER hides the buy button and
        /// stretches the view down to -1, overriding InitUI's 100. ALLCOURES and MAINCOURES show
        /// the buy button. Any other type leaves the buttons as they are.
        /// </summary>
        private void UpdtaUI()
        {
            switch(mWebUrlParam.WEBTYPE)
            {
                case WEBTYPE.BANNER:
                    mBtnBuy.gameObject.SetActive(false);
                    WebView.GetComponent<RectTransform>().offsetMin =
                        new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
                    WebView.GetComponent<RectTransform>().offsetMax =
                        new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
                    break;
                case WEBTYPE.ALLCOURES:
                    mBtnBuy.gameObject.SetActive(true);
                    break;
                case WEBTYPE.MAINCOURES:
                    mBtnBuy.gameObject.SetActive(true);
                    break;
            }
            // Hides the audition button when there is no video. Nothing in this class turns it
            // back on.
            if(String.IsNullOrEmpty(mWebUrlParam.VideoUrl) && mBuyAudition!=null)
            {
                mBuyAudition.gameObject.SetActive(false);
            }
        }
        public void Exit()
        {
            ToBack();
        }

        public void WebViewTrue()
        {
            if(WebView!=null)
            {
                WebView.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Checks login silently first, with no callback and false. If the user is not logged in,
        /// it hides the web view so the native view cannot cover the login UI.
        /// </summary>
        private void OnBuyClicked()
        {
            if(!Utils.IsHaveLogin(null, false))
            {
                WebView.gameObject.SetActive(false);
            }
            // Passes PayAndroid as the callback for the second, interactive login check.
            Utils.IsHaveLogin(() =>
            {
                PayAndroid();
            }, true);            
        }
        public void SetWebView()
        {
            WebView.gameObject.SetActive(true);
        }
        /// <summary>
        /// Builds the PayParam and the order list from the page type. Both IDs start empty, so any
        /// branch that does not set one sends an empty string.
        /// </summary>
        void PayAndroid()
        {
            PayParam payParam = new PayParam();
            payParam.CoureID = string.Empty;
            payParam.GGId=string.Empty;
            
            switch(mWebUrlParam.WEBTYPE)
            {
                case WEBTYPE.BANNER:
                case WEBTYPE.MAINCOURES:
                    payParam.GGId=mWebUrlParam.GGId;
                    // With no banner data loaded, break leaves the switch. No payment starts and
                    // the panel stays open.
                    if(TSingleton<GameData>.Singleton.MainBannerData==null)
                    {
                        break;
                    }
                    if(TSingleton<GameData>.Singleton.MainBannerData.data==null)
                    {
                        break;
                    }
                    int ggid;
                    // A GGId that fails to parse gives ggid 0, and that is the value passed to the
                    // ad-detail lookup.
                    int.TryParse(payParam.GGId,out ggid);
                    ReqMainBannerJsonTypes.CourseAdvertisingDetails cad=TSingleton<GameData>.Singleton.MainBannerData.data.GetCourseAdvertisingDetails(ggid);
                    if(cad!=null)
                    {
                        // First fills the order with every course in the ad. This is the whole
                        // list that a later branch may rebuild.
                        mOrderCourseInfos.Clear();
                        List<ReqMainBannerJsonTypes.CourseList> courseList=cad.CourseList;
                        if(courseList!=null)
                        {
                            for(int i=0;i<courseList.Count;i++)
                            {
                                mOrderCourseInfos.Add(new OrderCourseInfo()
                                {
                                    CourseName=courseList[i].CourseName,
                                    Id=courseList[i].Id,
                                    Price=courseList[i].Price
                                });
                            }  
                        }
                    }

                    // SalesWay "1" means the whole package is paid for directly. CoureID stays
                    // empty and the order list holds every course.
                    if(!String.IsNullOrEmpty(mWebUrlParam.SalesWay) && mWebUrlParam.SalesWay.Equals("1"))
                    {
                        if(cad!=null)
                        {
                            mOrderCourseInfos.Clear();
                            List<ReqMainBannerJsonTypes.CourseList> courseList=cad.CourseList;
                            if(courseList!=null)
                            {
                                for(int i=0;i<courseList.Count;i++)
                                {
                                    mOrderCourseInfos.Add(new OrderCourseInfo()
                                    {
                                        CourseName=courseList[i].CourseName,
                                        Id=courseList[i].Id,
                                        Price=courseList[i].Price
                                    });
                                }  
                            }
                        }
                        GOWeXinPay(payParam,mWebUrlParam);
                    }
                    else
                    {
                        
                        // Otherwise it opens the lesson picker for this ggid. The payment only
                        // starts in its callback, which uses the payParam, cad and ggid captured
                        // here.
                        TSingleton<UIManager>.Singleton.ShowWindow<UILessonSelectWindow>(UIWindowType.UI_LESSON_SELECT_WINDOW, new LessonSelectParam()
                        {
                            CallBack = courseid =>
                            {
                                // The picker returns comma-separated IDs. For example, "12,15"
                                // adds the courses with Id 12 and 15 in that order. Unparsable
                                // parts become 0 and are skipped like any ID not in the list.
                                string[] ids=courseid.Split(',');
                                if(cad!=null)
                                {
                                    mOrderCourseInfos.Clear();
                                    List<ReqMainBannerJsonTypes.CourseList> courseList=cad.CourseList;
                                    if(courseList!=null && ids!=null)
                                    {
                                        for(int i=0;i<ids.Length;i++)
                                        {
                                            int iid;
                                            int.TryParse(ids[i],out iid);
                                            if(courseList.Exists(item=>item.Id==iid))
                                            {
                                                var course=courseList.Find(item=>item.Id==iid);
                                                mOrderCourseInfos.Add(new OrderCourseInfo()
                                                {
                                                    CourseName=course.CourseName,
                                                    Id=course.Id,
                                                    Price=course.Price
                                                });
                                            }
                                        }  
                                    }
                                }
                                // The raw ID string is kept as given, both in payParam and in
                                // mWebUrlParam, before paying.
                                payParam.CoureID = courseid;
                                mWebUrlParam.CoureId=courseid;
                                GOWeXinPay(payParam,mWebUrlParam);
                                LogUtils.Log("开始支付 2 "+payParam.CoureID);
                            },
                            GGID = ggid
                        });
                    }                    
                    // Both BANNER and MAINCOURES branches close this panel right after starting
                    // the payment or opening the picker.
                    ToBack();
                    break;
                case WEBTYPE.ALLCOURES:
                    // A single-course page: the order holds just this course, using the
                    // parameter's Id (0 if it does not parse), its name and its TruePrice. This
                    // branch pays without closing the panel.
                    payParam.CoureID = mWebUrlParam.CoureId;
                    mOrderCourseInfos.Clear();
                    int id;
                    int.TryParse(mWebUrlParam.Id,out id);
                    mOrderCourseInfos.Add(new OrderCourseInfo()
                    {
                        Id=id,
                        CourseName=mWebUrlParam.CoureName,
                        Price=mWebUrlParam.TruePrice
                    });
                    GOWeXinPay(payParam,mWebUrlParam);
                    break;
                default:
                    // Other page types only set CoureID and never start a payment.
                    payParam.CoureID = mWebUrlParam.Id;
                    break;
            }
        }

        /// <summary>
        /// Stops with a toast if WeChat is not installed, so no callbacks are hooked and no pay
        /// window opens.
        /// </summary>
        private void GOWeXinPay(PayParam payParam,WebUrlParam webUrlParam)
        {
            if (!SingletonMono<WeChatPayManeger>.Singleton.IsWechatInstalled())
            {
                Toast.Show("请安装微信后重新支付");
                return;
            }
            // Sets the singleton's callbacks before StarPay, so the results of this payment come
            // back to this panel. Any handlers set earlier are replaced.
            TSingleton<WeXinPay>.Singleton.OnPayResultAction = OnPayResult;
            TSingleton<WeXinPay>.Singleton.OnWeChatPayCallback = OnWXPayResult;
            TSingleton<WeXinPay>.Singleton.StarPay(payParam);
            
            string courseName="";
            string price="";
            // For a package sale, the displayed price is the parameter's TruePrice string as it
            // is.
            if(!String.IsNullOrEmpty(mWebUrlParam.SalesWay) && mWebUrlParam.SalesWay.Equals("1"))
            {
                if(webUrlParam!=null)
                {
                    courseName=webUrlParam.CoureName;
                    price=webUrlParam.TruePrice;
                }
            }
            else
            {
                if(webUrlParam!=null)
                {
                    courseName=webUrlParam.CoureName;
                } 
                // For other sales, the price is the sum of the order prices, each parsed with the
                // invariant culture, and any that fail to parse count as 0. For example, "10" and
                // "20.5" give 30.5. The total is then formatted with the current culture.
                float totalPrice=0;
                if(mOrderCourseInfos!=null)
                {
                    for(int i=0;i<mOrderCourseInfos.Count;i++)
                    {
                        float single;
                        float.TryParse(mOrderCourseInfos[i].Price, NumberStyles.Float, CultureInfo.InvariantCulture, out single);
                        totalPrice=totalPrice+single;
                    }                    
                }
                price=totalPrice.ToString();
            }
            LogUtils.Log("webUrlParam =  "+webUrlParam.CoureId);
            // Opens the pay-detail window with the PayParam, the name and price worked out above,
            // and the parameter's Id and GGId.
            TSingleton<UIManager>.Singleton.ShowWindow<WebPayDetailPanel>(UIWindowType.UI_WEB_PAY_DETAIL_PANEL, new OrderInfoParams()
            {
                PayParamData = payParam,
                Name = courseName,
                Price = price,
                ID = webUrlParam.Id,
                GGID = webUrlParam.GGId
            });
        }
        private void PayIOS()
        {
        }
        /// <summary>
        /// Cancel and Fail show the web view again and hide the loading indicator, leaving the
        /// panel open.
        /// </summary>
        private void OnPayResult(PayStatus resultCode)
        {
            switch (resultCode)
            {
                case PayStatus.Cancel:
                  
                   
                    if (WebView != null)
                    {
                        WebView.gameObject.SetActive(true);
                    }
                    LogUtils.Log("resultCode : H5PayCallBackType.Cancel");
                    
                        NetLoader.HideNow();
                    break;
                case PayStatus.Fail:
                    
                    
                    LogUtils.Log("resultCode : H5PayCallBackType.Fail");
                    if (WebView != null)
                    {
                        WebView.gameObject.SetActive(true);
                    }
                    NetLoader.HideNow();
                    break;
                // On success it opens the result page, built by adding "TradeNo=" plus the global
                // trade number to the success URL. It then asks for the course list to refresh and
                // closes this panel.
                case PayStatus.Success:
                    LogUtils.Log("resultCode : H5PayCallBackType.Success");
                    string tempUrl = URLS.BOOKPAYSUCESS;
                    string tempStr = "TradeNo={0}";
                    string tempUrlText = StringUtils.LinkText(tempUrl, string.Format(tempStr, HotFixGlobal.GetTradeNo));
                    Debug.LogWarning("网络返回" + tempUrlText);
                    TSingleton<UIManager>.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam()
                    {
                        WebUrl = tempUrlText,
                        ISmall = false
                    });

                    // 请求刷新课程列表
                    CommonReqUtil.ReqMyCourseMsg(() =>
                    {
                        UIMainMenuTabWindow _uiMainMenuTabWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                        if (_uiMainMenuTabWindow != null)
                        {
                            // If the discussion panel does not exist yet, showing the course tab
                            // creates it. A 0.1 second delay gives it time to appear before
                            // OpenMyPanel is called, and the null-conditional call skips it if it
                            // still does not exist.
                            if (_uiMainMenuTabWindow.mUILessonDiscussPanel == null)
                            {
                                _uiMainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
                                LeanTween.delayedCall(0.1f, () =>
                                {
                                    _uiMainMenuTabWindow.mUILessonDiscussPanel?.OpenMyPanel();
                                });
                            }
                            else
                            {
                                _uiMainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
                                _uiMainMenuTabWindow.mUILessonDiscussPanel.OpenMyPanel();
                            }
                        }                        
                    });
                    Exit();
                    NetLoader.HideNow();
                    break;
                default:
                    LogUtils.Log("resultCode : H5PayCallBackType.Error");
                    break;
            }
        }

        /// <summary>
        /// Maps the WeChat SDK result codes: -2 is a user cancel and -1 is an error, both sent to
        /// OnPayResult. A 0 does not mean success here yet; it goes to PayVerify instead. Other
        /// values are ignored.
        /// </summary>
        public void OnWXPayResult(int state)
        {
            switch (state)
            {
                case -2:
                    LogUtils.Log("支付取消");
                    OnPayResult(PayStatus.Cancel);
                    NetLoader.HideNow();
                    break;
                case -1:
                    LogUtils.Log("支付失败");

                    OnPayResult(PayStatus.Fail);
                    NetLoader.HideNow();
                    break;
                case 0:
                    LogUtils.Log("支付成功");

                    TSingleton<WeXinPay>.Singleton.PayVerify();
                    NetLoader.HideNow();
                    break;
            }
        }
        /// <summary>
        /// Shows the purchase tip dialog. Confirm refreshes the course list and opens the course
        /// tab in the same way as a successful payment. The other button shows a contact dialog
        /// whose confirm only logs.
        /// </summary>
        public void OpenTips()
        {
            DialogBox.ShowWith(DIALOG_TYPE.BUYTIPSIOS, (buttonType, param) =>
            {
                if(buttonType==DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    CommonReqUtil.ReqMyCourseMsg(() =>
                    {
                        UIMainMenuTabWindow _uiMainMenuTabWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                        _uiMainMenuTabWindow?.ShowTab(MENUTYPE.MenuState_KeCheng);
                        if (_uiMainMenuTabWindow != null)
                        {
                            if (_uiMainMenuTabWindow.mUILessonDiscussPanel == null)
                            {
                                _uiMainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
                                LeanTween.delayedCall(0.1f, () =>
                                {
                                    _uiMainMenuTabWindow.mUILessonDiscussPanel?.OpenMyPanel();
                                });
                            }
                            else
                            {
                                _uiMainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
                                _uiMainMenuTabWindow.mUILessonDiscussPanel.OpenMyPanel();
                            }
                        }
                    });
                }
                else
                {
                    // 联系我们点击
                    DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_ORANGE, (type, param1) =>
                    {
                        if(type==DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            LogUtils.Log("联系我们");
                        }
                    },"温馨提示", "400-000-0000\n\n工作时间: 周一到周五 9:00-18:00","确定");
                }                
            });
        }
        /// <summary>
        /// Switches the screen to landscape for the video player and hides the web view, which
        /// would otherwise draw over the player. The back handler restores portrait and hides the
        /// player, but does not show the web view again.
        /// </summary>
        private void OnbuyAuditionClicked()
        {
            Utils.SwitchOrientation(ScreenOrientation.Landscape);
            VideoPlayerWindow.ShowParam param = new VideoPlayerWindow.ShowParam();
            param.url = mWebUrlParam.VideoUrl;
            param.showSkin = true;
            param.startedShow = false;
            param.VideoName = mWebUrlParam.CoureName;
            param.onBackClick = (player) =>
            {
                Utils.SwitchOrientation(ScreenOrientation.Portrait);
                TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            };
            TSingleton<UIManager>.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, param);
            WebView.gameObject.SetActive(false);
        }
        public void SeleActive()
        {
            WebView.gameObject.SetActive(true);
        }
        public override void ToBack()
        {
            base.ToBack();
        }
        
        /// <summary>
        /// Returns a constant false in place of the base Esc handling.
        /// </summary>
        public override bool OnEscPress()
        {
            return false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
