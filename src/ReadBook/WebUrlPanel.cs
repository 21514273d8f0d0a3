/*
 * Shows a course or banner web page in a native web view inside a UI window, with a bottom bar for
 * buying the course or watching a preview video. OnShow reads the WebUrlParam passed to the
 * window, loads its URL, and lets UpdtaUI choose the visible buttons and price texts from its
 * WEBTYPE and price strings. Purchase clicks go through PayAndroid or Onbtn_buyClicked, which
 * build a PayParam, may ask the user to pick a lesson, and end in GOWeXinPay. WeChat results come
 * back through OnWXPayResult and OnPayResult, which show the web view again on cancel or failure,
 * or open the user's course tab on success. The web view is hidden whenever a dialog or another
 * window must be seen, and shown again when the user backs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SolreLor;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.Events;

namespace ReadBook
{
    public class WebUrlPanel : WWindow
    {
        private Text mNameText;
        private GameObject mbuyGo;
        /// <summary>
        /// Root object of the native web view. Buy flows toggle its active state so other windows
        /// are not covered by it.
        /// </summary>
        private GameObject WebView;
        private Button BtnCellSwitch;

        private UIButtonExtension mBuyAudition;
        private UIButtonExtension mBtnBuy;
        private Text mTextRawPrice;
        private Text mBuyText;
        private GameObject mBuyNoGo;
        private UIButtonExtension mBtn_buyNo;
        /// <summary>
        /// Parameters of the page being shown, set in OnShow. Exit and OnDestroy set it to null, so
        /// callbacks that run after the panel closes restore it from a captured local copy.
        /// </summary>
        private WebUrlParam mWebUrlParam;
        /// <summary>
        /// Finds the child widgets by hierarchy path and wires their clicks. It also binds the
        /// native web view to the "WebView" child and sizes that view to leave room for the title
        /// and buy bar.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            // The panel is destroyed as soon as it closes, which is why state needed after ToBack
            // is captured in locals.
            this.mDestroyCondition = DestroyCondition.Immediate;
            WebView = this.transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, new Vector2(0, 0));
            LogUtils.Log("WebIDEILRPanel InitUI");
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<Button>();
            BtnCellSwitch.onClick.AddListener(SwitchOnClick);
            mNameText = this.transform.Find("Text").GetComponent<Text>();
            mBtnBuy = this.transform.Find("buy/btn_buy").GetComponent<UIButtonExtension>();
            mTextRawPrice = this.transform.Find("buy/original/textRawPrice").GetComponent<Text>();
            mBuyAudition = this.transform.Find("buy/buyAudition").GetComponent<UIButtonExtension>();
            mBuyText = this.transform.Find("buy/btn_buy/textDiscountPrice").GetComponent<Text>();
            mBtnBuy.onClick.AddListener(OnBuyClicked);
            mBuyAudition.onClick.AddListener(OnbuyAuditionClicked);
            mBuyNoGo = this.transform.Find("buy/btn_buyNo").gameObject;
            mBtn_buyNo = this.transform.Find("buy/btn_buyNo").GetComponent<UIButtonExtension>();
            mBtn_buyNo.onClick.AddListener(Onbtn_buyClicked);

            // Handler for the page's "method/exit" call. It only logs each key and value of the
            // message and does not close the panel.
            NativeWebView.Singleton.RegisterFunction("method/exit", (Dictionary<string, string> rawMessage) => {
                foreach (var h in rawMessage)
                {
                    LogUtils.Log("rawMessage = "+ h.Key+ "    " + h.Value);
                }
                LogUtils.Log("rawMessage = ");
                LogUtils.Log("WebIDEILRPanel  exit");
            });



           

            mbuyGo = this.transform.Find("buy").gameObject;
           
            // The buy bar starts hidden. OnShow decides whether to show it once the parameters are
            // known.
            mbuyGo.SetActive(false);

            // Normally the view leaves 100 units at the bottom for the buy bar and 129 at the top.
            // When HotFixGlobal.IsIOSReview is set, the bottom inset is -1 because the bar stays
            // hidden.
            if(!HotFixGlobal.IsIOSReview)
            {
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, 100);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
               
            }
            else
            {
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
            }
        }
        private void SwitchOnClick()
        {
            ToBack();
        }

        /// <summary>
        /// Runs each time the window opens. Without a WebUrlParam it returns before loading
        /// anything, so UpdtaUI and the buy handlers only run with a non-null parameter.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            mWebUrlParam = mParam as WebUrlParam;
            if (mWebUrlParam == null)
            {
                LogUtils.Log("WebIDEILRPanel _webUrlParam == null");
                return;
            }
            mNameText.text = mWebUrlParam.CoureName;
            // Exceptions from the load are caught and logged so the title and buy bar are still
            // set up. Both callbacks only log the URL.
            try
            {
                NativeWebView.Singleton.Load(
                    mWebUrlParam.WebUrl,
                    (code, msg) =>
                    {
                        LogUtils.Log("Load  succ =  succ"+ mWebUrlParam.WebUrl);
                    },
                    (code, msg) =>
                    {
                        LogUtils.Log("Load  fail =  fail" + mWebUrlParam.WebUrl);
                    },
                    true,
                    ""
                );
            }
            catch (Exception  e)
            {
                LogUtils.LogException(e);
            }


            // This must come before UpdtaUI, because UpdtaUI may hide the bar again when the price
            // is zero or cannot be parsed.
            if (HotFixGlobal.IsIOSReview)
            {

                mbuyGo.SetActive(false);
            }
            else  mbuyGo.SetActive(true);

            UpdtaUI();
        }

        /// <summary>
        /// Sets button visibility and price texts from mWebUrlParam. The buy-no button is hidden
        /// for every listed type, and any other WEBTYPE leaves the button states as they were.
        /// </summary>
        void UpdtaUI()
        {
            switch (mWebUrlParam.WEBTYPE)
            {
                // Banner pages have no buy buttons, so the view is stretched to a -1 bottom inset
                // and a -100 top inset.
                case WEBTYPE.BANNER:
                    mBtnBuy.gameObject.SetActive(false);
                    mBuyNoGo.SetActive(false);
                    WebView.GetComponent<RectTransform>().offsetMin = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
                    WebView.GetComponent<RectTransform>().offsetMax = new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -100);
                    break;
                case WEBTYPE.ALLCOURES:
                    mBtnBuy.gameObject.SetActive(true);
                    mBuyNoGo.SetActive(false);
                    break;
                case WEBTYPE.MAINCOURES:
                    mBtnBuy.gameObject.SetActive(true);
                    mBuyNoGo.SetActive(false);
                    break;

            }


            mBuyAudition.gameObject.SetActive(!string.IsNullOrEmpty(mWebUrlParam.VideoUrl));
            mTextRawPrice.gameObject.SetActive(!string.IsNullOrEmpty(mWebUrlParam.ShowPrice));

            mTextRawPrice.text = mWebUrlParam.ShowPrice;

            // A TruePrice that fails to parse leaves truePrice at 0. For example "19.9" gives
            // 19.9, and "G" formats it back as "19.9" inside the rich-text template at {0}.
            float.TryParse(mWebUrlParam.TruePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out float truePrice);
            var price = "";
            price = truePrice.ToString("G");
            string Buyformat = "<color=#FFFFFF><size=30>折扣价</size></color><color=#FFFFFF><size=26>￥</size></color><color=#FFFFFF><size=30>{0}</size></color>"; ;
            mBuyText.text = string.Format(Buyformat, price);

            float.TryParse(mWebUrlParam.ShowPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out float showPrice);

            // ShowPrice is parsed the same way, so "29.9" gives 29.9. An empty or bad value gives
            // 0.
            mTextRawPrice.text = StringUtils.LinkText("原价:", showPrice.ToString("G"), "元");
            LogUtils.Log("showPrice = " + showPrice.ToString());


            // The original price is shown only when it is above the discount price. With 29.9 and
            // 19.9 it is shown, while an empty ShowPrice (0) or an equal price hides it.
            mTextRawPrice.gameObject.SetActive(showPrice > truePrice);
            // A free or unparseable price hides the whole buy bar.
            if (truePrice <= 0)
            {
                mbuyGo.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Clears the parameters before closing, so anything that runs afterwards must hold its own
        /// copy.
        /// </summary>
        public void Exit()
        {
            mWebUrlParam = null;
            ToBack();
        }
        public void  WebViewTrue()
        {
            if (WebView != null)
                WebView.gameObject.SetActive(true);
        }
        /// <summary>
        /// The buy button first checks for a login. PayAndroid runs as the callback of
        /// Utils.IsHaveLogin, so this flow requires a logged-in user.
        /// </summary>
        void OnBuyClicked()
        {
            if (WebView != null)
                WebView.gameObject.SetActive(false);



            Utils.IsHaveLogin(PayAndroid, true);//检查登陆
        }
        /// <summary>
        /// Builds the payment request. Banner and main-course pages pay by advert id and may need a
        /// lesson choice, while all-course pages pay directly by course id.
        /// </summary>
        void  PayAndroid()
        {

            if (WebView != null)
                WebView.gameObject.SetActive(false);
            PayParam mpay = new PayParam();
            mpay.CoureID = string.Empty;
            mpay.GGId = string.Empty;
            switch (mWebUrlParam.WEBTYPE)
            {
                case WEBTYPE.BANNER:
                case WEBTYPE.MAINCOURES:
                    mpay.GGId = mWebUrlParam.Id;
                    // Without main banner data this case stops here, without paying or closing the
                    // panel.
                    if (GameData.Singleton.MainBannerData == null)
                    {
                        //原来主页网页购买  主页数据为空
                        break;
                    }
                    if (GameData.Singleton.MainBannerData.data == null)
                    {
                        break;
                    }
                    // A non-numeric Id gives 0, which is then used for the advert lookup and the
                    // lesson selector.
                    int.TryParse(mpay.GGId, out int value);
                    // Captured because ToBack below closes the panel and clears mWebUrlParam,
                    // while the lesson callback still needs it in GOWeXinPay.
                    var webUrlParam = mWebUrlParam;
                    var mBannerCoures = GameData.Singleton.MainBannerData.data.GetCourseAdvertisingDetails(value);

                    // Missing details, a missing list, or exactly one course all mean there is no
                    // choice to make, so payment starts with an empty CoureID. A list of zero or
                    // two or more courses opens the selector.
                    if (mBannerCoures == null || mBannerCoures.CourseList == null || mBannerCoures.CourseList.Count == 1)
                    {
                        if (WebView != null)
                            WebView.gameObject.SetActive(false);
                        GOWeXinPay(mpay);
                    }
                    else
                    {
                    
                        UIManager.Singleton.ShowWindow<UILessonSelectWindow>(UIWindowType.UI_LESSON_SELECT_WINDOW, new LessonSelectParam()
                        {
                            CallBack = (courseid) =>
                            {
                                mpay.CoureID = courseid;
                                // Restores the parameters that GOWeXinPay reads for the order
                                // window's name and price.
                                mWebUrlParam = webUrlParam;
                                GOWeXinPay(mpay);
                            },
                            GGID = value
                        });
                    }

                   


                    // Closes the panel right after payment or the selector is started. Later
                    // callbacks rely on captured values only.
                    ToBack();
                    break;
                case WEBTYPE.ALLCOURES:
                    mpay.CoureID = mWebUrlParam.Id;
                    GOWeXinPay(mpay);
                    ToBack();
                    break;
                default:
                    mpay.CoureID = mWebUrlParam.Id;
                    break;

            }
        }

        /// <summary>
        /// Stops with a toast if WeChat is not installed. Otherwise it routes the shared WeXinPay
        /// singleton's result callbacks to this panel, replacing any earlier handlers, starts the
        /// payment, and opens the order window. mWebUrlParam must be non-null at this point.
        /// </summary>
        void GOWeXinPay(PayParam payParam)
        {
            if (!SingletonMono<WeChatPayManeger>.Singleton.IsWechatInstalled())
            {
                Toast.Show("请安装微信后重新支付");
                return;
            }

            WeXinPay.Singleton.OnPayResultAction = this.OnPayResult;
            WeXinPay.Singleton.OnWeChatPayCallback = OnWXPayResult;
            WeXinPay.Singleton.StarPay(payParam);
            //支付订单界面
            UIManager.Singleton.ShowWindow<UIPayOrderWindow>(UIWindowType.UI_PAY_ORDER_WINDOW,new OrderInfoParam { PayParamData = payParam    , Name = mWebUrlParam.CoureName ,Price= mWebUrlParam.TruePrice });
        }


        void PayIOS() {


        }


        //ios  网页购买处理
        void Onbtn_buyClicked()
        {
            if (WebView != null)
                WebView.gameObject.SetActive(false);

            PayParam mpay = new PayParam();
            mpay.CoureID = string.Empty;
            mpay.GGId = string.Empty;
            switch (mWebUrlParam.WEBTYPE)
            {
                case WEBTYPE.BANNER:
                case WEBTYPE.MAINCOURES:
                    mpay.GGId = mWebUrlParam.Id;
                    // Same local copy as in PayAndroid, so the lesson callback can restore
                    // mWebUrlParam after ToBack.
                    var webUrlParam = mWebUrlParam;

                    DialogBox.ShowWith(DIALOG_TYPE.BUYTIPS, (buttonType, param) =>
                    {
                        if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            // Lesson details are fetched first. If GameData has no advertising
                            // details afterwards, payment starts without a course id. Otherwise
                            // the selector supplies one.
                            CommonReqUtil.ReqLessonDetails(mpay.GGId, () =>
                            {
                                ToBack();
                                if (GameData.Singleton.CourseAdvertisingDetails == null)
                                {
                                    if (WebView != null)
                                        WebView.gameObject.SetActive(false);
                                    GOWeXinPay(mpay);
                                }
                                else
                                {
                                    UIManager.Singleton.ShowWindow<UILessonSelectWindow>(UIWindowType.UI_LESSON_SELECT_WINDOW, new LessonSelectParam()
                                    {
                                        CallBack = (courseid) =>
                                        {
                                            mpay.CoureID = courseid;
                                            mWebUrlParam = webUrlParam;
                                            GOWeXinPay(mpay);
                                        }

                                    });
                                }



                            });

                        }
                        else
                        {
                            // Cancelling the dialog brings back the web view that was hidden at
                            // the start of this method.
                            if (WebView != null)
                                WebView.gameObject.SetActive(true);
                        }

                    });
                    break;
                case WEBTYPE.ALLCOURES:
             
                    mpay.CoureID = mWebUrlParam.Id;
                    DialogBox.ShowWith(DIALOG_TYPE.BUYTIPS, (buttonType, param) =>
                    {
                        if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            GOWeXinPay(mpay);
                        }
                        else
                        {
                            if (WebView != null)
                                WebView.gameObject.SetActive(true);
                        }

                    });
                    break;
                default:
                    mpay.CoureID = mWebUrlParam.Id;
                   
                    break;

            }
        }

        /// <summary>
        /// Handles the final payment status. Cancel and failure show the web view again and hide
        /// the loader, success opens the user's courses and closes this panel, and other statuses
        /// are only logged.
        /// </summary>
        void OnPayResult(PayStatus resultCode)
        {
            switch (resultCode)
            {
                case PayStatus.NoCancel:
                    if (WebView != null)
                        WebView.gameObject.SetActive(true);
                    LogUtils.Log("resultCode : H5PayCallBackType.Cancel");
                    NetLoader.HideNow();
                    break;
                case PayStatus.Fail:
                    LogUtils.Log("resultCode : H5PayCallBackType.Fail");
                    if (WebView != null)
                        WebView.gameObject.SetActive(true);
                    NetLoader.HideNow();
                    break;
                case PayStatus.SucceededRequest:

                    LogUtils.Log("resultCode : H5PayCallBackType.Success");

                    // WebPathPanel is opened before the course list request, so it is shown while
                    // the request is in progress.
                    UIManager.Singleton.ShowWindow<WebPathPanel>(UIWindowType.UI_WEB_PATH_PANEL);

                    //请求产品
                    CommonReqUtil.ReqMyCourseMsg(() =>
                    {
                        var mianwind = UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                        if (mianwind != null)
                        {


                            // If the discussion panel does not exist yet, ShowTab is called and
                            // OpenMyPanel runs 0.1 s later. The delay gives the tab time to create
                            // it, and the null-conditional call skips it if it still does not
                            // exist.
                            if (mianwind.mUILessonDiscussPanel == null)
                            {
                                mianwind.ShowTab(MENUTYPE.MenuState_KeCheng);
                                LeanTween.delayedCall(.1f, () =>
                                {
                                    mianwind.mUILessonDiscussPanel?.OpenMyPanel();
                                });
                            }
                            else
                            {
                                mianwind.ShowTab(MENUTYPE.MenuState_KeCheng);
                                mianwind.mUILessonDiscussPanel.OpenMyPanel();
                            }
                        }

                    });
                    // Exit clears the parameters and closes the panel immediately. The course
                    // request callback above uses only the main menu window.
                    Exit();
                    NetLoader.HideNow();
                    break;
                default:
                    LogUtils.Log("resultCode : H5PayCallBackType.Error");
                    break;
            }
        }

        /// <summary>
        /// Maps WeChat's integer result: -2 is cancel, -1 is failure, and 0 is success, which still
        /// needs server verification through PayVerify. Any other value is ignored and leaves the
        /// loader as it is.
        /// </summary>
        public void OnWXPayResult(int state)
        {
            switch (state)
            {
                case -2:
                    LogUtils.Log("支付取消");
                    OnPayResult(PayStatus.NoCancel);
                    NetLoader.HideNow();
                    break;
                case -1:
                    LogUtils.Log("支付失败");
                    OnPayResult(PayStatus.Fail);
                    NetLoader.HideNow();
                    break;
                case 0:
                    //需要验签
                    LogUtils.Log("支付成功");
                    // Success is not reported directly here. OnPayResult is expected to run later
                    // through OnPayResultAction once verification finishes.
                    WeXinPay.Singleton.PayVerify();
                    NetLoader.HideNow();


                    break;
            }
        }

        /// <summary>
        /// Shows the BUYTIPSIOS dialog. Confirming refreshes the user's courses and opens the
        /// course tab in the same way as a successful payment, and any other button shows a contact
        /// information dialog.
        /// </summary>
        public void OpenTips()
        {
            DialogBox.ShowWith(DIALOG_TYPE.BUYTIPSIOS, (buttonType, param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {

                    CommonReqUtil.ReqMyCourseMsg(() => {

                        var mianwind = UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                        // The null-conditional ShowTab and the later ShowTab calls both run when
                        // the window exists. The tab is switched twice, which has no effect beyond
                        // the first switch.
                        mianwind?.ShowTab(MENUTYPE.MenuState_KeCheng);
                        if (mianwind != null)
                        {


                            if (mianwind.mUILessonDiscussPanel == null)
                            {
                                mianwind.ShowTab(MENUTYPE.MenuState_KeCheng);
                                LeanTween.delayedCall(.1f, () =>
                                {
                                    mianwind.mUILessonDiscussPanel?.OpenMyPanel();
                                });
                            }
                            else
                            {
                                mianwind.ShowTab(MENUTYPE.MenuState_KeCheng);
                                mianwind.mUILessonDiscussPanel.OpenMyPanel();
                            }
                        }
                    });
                }
                else
                {
                    DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param1) =>
                    {
                        if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            //点击确认按钮
                            LogUtils.Log("联系我们");
                        }

                    }, "温馨提示", "400-000-0000\n\n工作时间: 周一到周五 9:00-18:00", "确定");
                }
            });
        }

        /// <summary>
        /// Plays the preview video in landscape. The back handler restores portrait and hides the
        /// player, and this panel closes right after the player opens.
        /// </summary>
        private void OnbuyAuditionClicked()
        {
            Utils.SwitchOrientation(ScreenOrientation.Landscape);
            VideoPlayerWindow.ShowParam videoParam = new VideoPlayerWindow.ShowParam();
            videoParam.url = mWebUrlParam.VideoUrl;
            videoParam.showSkin = true;
            videoParam.startedShow = false;
            videoParam.onBackClick = (player) => {
                
                Utils.SwitchOrientation(ScreenOrientation.Portrait);
                UIManager.Singleton.HideWindows<VideoPlayerWindow>(true);
            };
            UIManager.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, videoParam);
            ToBack();
        }
        public override void ToBack()
        {
            base.ToBack();
        }
        /// <summary>
        /// Clears the parameters on destruction, matching Exit. This is why closures keep their own
        /// copy.
        /// </summary>
        protected override void OnDestroy()
        {
            mWebUrlParam = null;
            base.OnDestroy();
        }

        public void LoadFun()
        {
        
        }


    }
}
