/*
 * Shows an order-confirmation web page for a purchase and hands the outcome to the WeChat payment
 * check. A caller opens the window with an OrderInfoParams; AfterShow requests an order, records
 * whether it returned data, and loads the pay page for the course, user and GGId. The page calls
 * back through functions registered in InitUI to open or leave address pages or report a missing
 * address; these resize the web view, count nested pages in unSelectURL and set IsAdress. Exit and
 * Escape step back through those pages before closing, and Pay goes ahead only once IsAdress is
 * true.
 */
namespace ReadBook
{
    using SolreLor;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Globalization;
    using LitJson;
    using MessageData;
    using Newtonsoft.Json;
    using UnityEngine.Networking;

    /// <summary>
    /// Read from mParam in AfterShow, where only Price and PayParamData are used by the panel.
    /// </summary>
    public class OrderInfoParams
    {
        public Action<string> CallBack;
        public string Price;
        public string ID;
        public string Name;
        public string ImgUrl;
        public string OrderId;
        public PayParam PayParamData;
        public string WebUrl;
        public string GGID;
    }

    public class WebPayDetailPanel : WWindow
    {

        private UIButtonExtension uibuttonextension_btn_buy;
        private Text text_textDiscountPrice;
        private Button BtnCellSwitch;
        private Text mNameText;

        private GameObject WebView;
        private OrderInfoParams mOrderInfoParam;
        private ReqAppWeChatPay mOrderInfo;
        /// <summary>
        /// True only when the order request returned a response with data; reset on every AfterShow
        /// and on failure.
        /// </summary>
        private bool IsSucc;
        /// <summary>
        /// Number of address pages opened over the order page, which Exit uses to step back in the
        /// web view before closing.
        /// </summary>
        private int unSelectURL;
        private UniWebView mUniWebView;
        /// <summary>
        /// Starts false and becomes true only when the page reports leaving address management; Pay
        /// checks it before paying.
        /// </summary>
        private bool IsAdress;
        protected override void InitUI()
        {
            base.InitUI();
            this.mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            mUniWebView = WebView.GetComponent<UniWebView>();

            uibuttonextension_btn_buy = transform.Find("buy/btn_buy").GetComponent<UIButtonExtension>();
            text_textDiscountPrice = transform.Find("buy/textDiscountPrice").GetComponent<Text>();
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<Button>();
            BtnCellSwitch.onClick.AddListener(Exit);
            uibuttonextension_btn_buy.onClick.AddListener(Pay);
            mNameText = transform.Find("Text").GetComponent<Text>();

            // The handlers registered below are keyed by paths that the page calls under this
            // scheme.
            NativeWebView.Singleton.AddUrlScheme("hybird");

            NativeWebView.Singleton.RegisterFunction("method/addressadd", (rawMessage) =>
            {
                AddAdress();
            });

            NativeWebView.Singleton.RegisterFunction("method/addressexit", (rawMessage) =>
            {
                ExitAdress();
            });

            NativeWebView.Singleton.RegisterFunction("method/exit", (rawMessage) =>
            {
                Exit();
            });

            NativeWebView.Singleton.RegisterFunction("method/nohaveaddress", (rawMessage) =>
            {
                GetIsNoAdress();
            });

            NativeWebView.Singleton.RegisterFunction("method/addresstab", (rawMessage) =>
            {
                // Leaves a gap of one unit at the bottom and top of the panel.
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 1);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
                WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
            });
        }

        void GetIsNoAdress()
        {
            // Makes the next Pay ask the page to handle the missing address instead of paying.
            IsAdress = false;
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            mOrderInfoParam = mParam as OrderInfoParams;
            IsSucc = false;
            if (mOrderInfoParam == null)
            {
                return;
            }

            if (mOrderInfoParam.PayParamData == null)
            {
                return;
            }
            unSelectURL = 0;

            string ss;
            float num;
            // The invariant culture means a price such as "12.50" reads as 12.5 on any device
            // locale, and "G" then prints 12.5; an unparsable price leaves num at 0, so 0 is
            // shown.
            float.TryParse(mOrderInfoParam.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out num);

            ss = num.ToString("G");
            text_textDiscountPrice.text = $"<size=26>￥</size>{ss}";
            new ReqAppWeChatPayMsg(mOrderInfoParam.PayParamData.CoureID, mOrderInfoParam.PayParamData.GGId)
            .Send()
            .SetOnComplete((rsp) =>
            {
                mOrderInfo = rsp as ReqAppWeChatPay;
                LogUtils.Log("ReqAppWeChatPayMsg id = " + mOrderInfo?.data?.dingdanid);
                LogUtils.Log(JsonMapper.ToJson(mOrderInfo));
                if (mOrderInfo != null)
                {
                    if(mOrderInfo.data != null)
                    {
                        IsSucc = true;
                    }
                    else
                    {
                        IsSucc = false;
                    }
                    // Stored globally even when data is null, in which case the trade number
                    // becomes null.
                    HotFixGlobal.GetTradeNo = mOrderInfo.data?.tradeno;
                    string url1 = URLS.BOOKPAYHTML;
                    string Param = "courseid={0}&stuid={1}&ggid={2}";
                    // Fills the query as courseid=...&stuid=...&ggid=... from the course, the last
                    // signed-in user id and the GGId, then joins it to the pay page address.
                    string url = StringUtils.LinkText(url1, $"{string.Format(Param, mOrderInfoParam.PayParamData.CoureID, SystemPrefs.Current().lastUserId, mOrderInfoParam.PayParamData.GGId)}");
                    WebView.gameObject.SetActive(true);
                    mNameText.text = "订单确认";
                    try
                    {
                        NativeWebView.Singleton.Load(url, (code, msg) =>
                        {
                            LogUtils.Log("Load  succ =  succ" + url);
                        }, (code, msg) =>
                        {
                            LogUtils.Log("Load  fail =  fail" + url);
                        }, true);
                    }
                    catch (System.Exception ex)
                    {
                        LogUtils.LogException(ex);
                    }
                }
                else
                {
                    IsSucc = false;
                }
            })
            .SetOnFiled(() =>
            {
                // When the order request fails, the web detail window is hidden along with this
                // one.
                WebDetailPanel webDetailPanel0 = UIManager.Singleton.GetWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL);
                if (webDetailPanel0 != null)
                {
                    webDetailPanel0.Hide();
                }
                this.Hide();
                IsSucc = false;
            });
        }

        void AddAdress()
        {
            if (WebView != null)
            {
                // Each opened address page adds one level that Exit later undoes with a single web
                // back step.
                unSelectURL++;
                mNameText.text = "地址管理";
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 1);
                // The view now reaches to one unit from the bottom while keeping the 129-unit gap
                // at the top; ExitAdress and Exit restore the order page's 100-unit bottom gap.
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
                WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
            }
        }

        void ExitAdress()
        {
            if (WebView != null)
            {
                // Leaving address management drops all nested levels at once, so the next Exit
                // closes the window.
                unSelectURL = 0;
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 100);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
                WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
            }
            IsAdress = true;
        }

        public void Exit()
        {
            if (unSelectURL != 0)
            {
                // With two address pages open, two Exits each go back one page, and the second
                // also restores the order layout and title.
                mUniWebView.GoBack();
                unSelectURL--;
                if (unSelectURL == 0)
                {
                    WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 100);
                    WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
                    WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
                    mNameText.text = "订单确认";
                }
            }
            else
            {
                // On the order page, Exit closes this window and asks the web detail window, if it
                // exists, to set its web view up again.
                ToBack();
                WebDetailPanel webDetailPanel0 = UIManager.Singleton.GetWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL);
                if(webDetailPanel0 != null)
                {
                    webDetailPanel0.SetWebView();
                }
            }
        }

        public override bool OnEscPress()
        {
            // Escape follows the same step-back-or-close path as the exit button.
            Exit();
            return false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void Pay()
        {
            if (IsAdress)
            {
                // The payment check receives IsSucc even when the order failed, and the window
                // closes either way; only a successful order shows the loader and hides the lesson
                // selection window.
                if (IsSucc)
                {
                    NetLoader.ShowNow();
                    UIManager.Singleton.HideWindows<UILessonSelectWindow>(true);
                }
                WeXinPay.Singleton.PayLiveCheckCallBack(IsSucc, mOrderInfo);
                ToBack();
            }
            else
            {
                // Without a confirmed address, the call goes to the page's function of that name
                // and the window stays open.
                NativeWebView.Singleton.CallFunction("nohaveaddress", "");
            }
        }
    }
}
