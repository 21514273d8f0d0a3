/*
 * Shows the purchase screen for one course: on show it stores the course ID and audition link from
 * a LessonBuyParam, requests the price and cover image for the current student, and fills the
 * price labels. The buy button only opens the order window for the course. Payment starts when
 * OnClickRequest receives a trade number: it asks the server for WeChat payment data and hands
 * that data to the WeChatPayment component. Three seconds later CountdownPay queries the trade's
 * state with the same TradeNoStr, and QueryPay refreshes course data and shows a result dialog
 * whose action depends on ISBuySucess.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine.Networking;
using SolreLor;
using System.Globalization;

namespace ReadBook
{
    /// <summary>
    /// Carries the show argument for the purchase window: OnShow reads it from mParam, BookID
    /// becomes the course ID sent in the price request, and AuditionIndex becomes the video URL for
    /// the audition button.
    /// </summary>
    public class LessonBuyParam
    {
        public string BookID;
        public string AuditionIndex;
    }

    // 购买课程界面
    public class UILessonBuyWindow : WWindow
    {
        public const string PrefabName = "Canvas_Lesson_Buy";

        //购买课程
        Button btn_buy;

        //课程ID
        private string lastSelectedCourseID;

        private Text textRawPrice;
        private Text textDiscountPrice;

        private Text btn_buyText;

        private Transform confirm;

        /// <summary>
        /// Set by OnClickRequest and read again by CountdownPay, so the status query asks about the
        /// same order that was sent to the wallet.
        /// </summary>
        private string TradeNoStr;

        private string AuditionIndex;
        private Button buyAudition;
        /// <summary>
        /// Set only when the status query reports success; the result dialog reads it when the user
        /// confirms, and both the dialog and OnReturn reset it.
        /// </summary>
        private bool ISBuySucess;

        private RawImage bgBuyKippe;

        private Transform lesson_img;

        /// <summary>
        /// Looks up the prefab's children once and wires each button; the confirm panel and the
        /// downloaded cover image start hidden until a price response supplies an image.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            TradeNoStr = null;
            confirm = CanvasManager.FindGameObj<Transform>(transform, "confirm");
            confirm.gameObject.SetActive(false);

            //原价
            textRawPrice = CanvasManager.FindGameObj<Text>(transform, "textRawPrice");
            //现价
            textDiscountPrice = CanvasManager.FindGameObj<Text>(transform, "textDiscountPrice");
            //购买课程
            btn_buy = CanvasManager.FindGameObj<Button>(transform, "btn_buy");
            btn_buy.onClick.AddListener(OnBuyLesson);

            btn_buyText = CanvasManager.FindGameObj<Text>(btn_buy.transform, "btn_buyText");


            //关闭购物界面
            GameObject btn_back = CanvasManager.FindGameObj<Button>(transform, "btn_back").gameObject;
            btn_back.GetComponent<Button>().onClick.AddListener(OnReturn);

            ISBuySucess = false;

            //关闭弹窗
            GameObject btn_close = CanvasManager.FindGameObj<Button>(transform, "btn_close").gameObject;
            btn_close.GetComponent<Button>().onClick.AddListener(OnCloseFirm);

            buyAudition = CanvasManager.FindGameObj<Button>(transform, "buyAudition");
            buyAudition.onClick.AddListener(OnAudition);
            bgBuyKippe = CanvasManager.FindGameObj<RawImage>(transform, "bgBuyKippe");
            lesson_img = CanvasManager.FindGameObj<Transform>(transform, "lesson_img");
            bgBuyKippe.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plays the audition video in landscape; the back handler rotates to portrait and hides
        /// the player, so the two orientation switches stay paired.
        /// </summary>
        void OnAudition()
        {
            LogUtils.Log("试听");
            Client.Utils.AutionUrlUtil = 1;
            Utils.SwitchOrientation(UnityEngine.ScreenOrientation.LandscapeLeft);
            VideoPlayerWindow.ShowParam param = new VideoPlayerWindow.ShowParam();
            // AuditionIndex is passed straight through as the video URL; OnShow hides this button
            // when it is empty.
            param.url = AuditionIndex;
            param.showSkin = true;
            param.startedShow = false;
            param.onBackClick = (player) =>
            {
                Utils.SwitchOrientation(UnityEngine.ScreenOrientation.Portrait);
                SolreLor.TSingleton<UIManager>.Singleton.HideWindows<VideoPlayerWindow>();
            };
            SolreLor.TSingleton<UIManager>.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, param);
        }

        /// <summary>
        /// /购买课程
        /// </summary>
        private void OnBuyLesson()
        {
            OnConfirmPay();
        }


        /// <summary>
        /// 点击购买同步到服务器
        /// </summary>
        void OnConfirmPay()
        {
            initConfirmBuyLesson();
        }

        //完成购买
        private void initConfirmBuyLesson()
        {

            var success = CanvasManager.FindGameObj<Transform>(transform, "success");
            var btn_goto = CanvasManager.FindGameObj<Button>(success, "btn_goto");
            // Listeners are cleared before adding so repeated purchases do not stack handlers on
            // the same success button.
            btn_goto.onClick.RemoveAllListeners();
            btn_goto.onClick.AddListener(() =>
            {
                ToBack();
                success.gameObject.SetActive(false);
            });
            // Opens the order window and refreshes it with the stored course ID; the payment
            // itself begins later through OnClickRequest.
            SolreLor.TSingleton<UIManager>.Singleton.ShowWindow<UIMyBooksOrderWindow>(UIWindowType.UI_MYBOOKS_ORDER_WINDOW).OnRefresh(true, lastSelectedCourseID);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // A missing or wrong-typed parameter stops here, leaving the IDs from any earlier show
            // in place and sending no price request.
            var param = (mParam as LessonBuyParam);
            if (param == null)
            {
                LogUtils.Log("LessonBuyParam is null");
                return;
            }
            bgBuyKippe.gameObject.SetActive(false);

            // IDs must be stored before refreshBuyLesson, which builds its request from
            // lastSelectedCourseID.
            BookRecords(param.BookID, param.AuditionIndex);
            refreshBuyLesson();

            if (string.IsNullOrEmpty(AuditionIndex))
            {
                buyAudition.gameObject.SetActive(false);
            }
        }


        //大课ID，课ID
        public void BookRecords(string lastSelectedCourseIDbook, string Audition)
        {
            lastSelectedCourseID = lastSelectedCourseIDbook;
            AuditionIndex = Audition;

        }



        public void OnClickRequest(string TradeNo)
        {
            TradeNoStr = TradeNo;

            // The server answers with the WeChat order data, which OnBuyJsonData passes on to the
            // wallet.
            ResManager.Instance.SendURLData(URLS.URL_WeChatPay2, "TradeNo=" + TradeNoStr, OnBuyJsonData);
        }



        private void SetAlertStr(string str)
        {

            // Single-button dialog: on confirm after a successful payment it opens the group
            // window, and in every other case it hides the order window. Both paths clear
            // ISBuySucess.
            SolreLor.DialogBox.Show(
                SolreLor.DIALOG_BOTTON_TYPE.CONFIRM,
                (type, param) =>
                {
                    if (type == SolreLor.DIALOG_BOTTON_TYPE.CONFIRM && ISBuySucess)
                    {
                        SolreLor.TSingleton<UIManager>.Singleton.ShowWindow<UIAdditiveGroupWindow>(UIWindowType.UI_ADDITIVE_GROUP_WINDOW);
                        ISBuySucess = false;
                        return;
                    }
                    ISBuySucess = false;
                    SolreLor.TSingleton<UIManager>.Singleton.HideWindows<UIMyBooksOrderWindow>();
                },
                "系统提示", str, "确定");
        }

        // 请求购买课程
        private void OnBuyJsonData(string json)
        {
            LogUtils.Log("返回数据：" + json);
            JObject resObj = JsonConvert.DeserializeObject(json) as JObject;
            // A response without a non-empty data array does nothing: no wallet call, no waiting
            // overlay and no status query.
            JArray array = resObj["data"] as JArray;

            if (array != null && array.Count > 0)
            {
                // WeChatPayInfo holds a JSON string of its own, so it is parsed a second time;
                // string.Format turns a missing field into an empty string, which skips the
                // payment.
                string Result = string.Format("{0}", array[0]["WeChatPayInfo"]);
                if (!string.IsNullOrEmpty(Result))
                {

                    JObject resObj2 = JsonConvert.DeserializeObject(Result) as JObject;
                    // The wallet receives prepayid, noncestr, timestamp and sign as one
                    // comma-joined string, in that order.
                    GameObject.Find("WeChatComponent").GetComponent<WeChatPayment>()
                        .WechatPay(string.Format("{0},{1},{2},{3}", resObj2["prepayid"], resObj2["noncestr"], resObj2["timestamp"], resObj2["sign"]));

                    Canvas_Waiting.Show(true);

                    // The status check is scheduled once here; nothing repeats it after a pending
                    // answer.
                    MethodManager.Singleton.DoCoroutine(CountdownPay());
                }
            }

        }

        private void QueryPay(string json)
        {
            LogUtils.Log("微信支付返回数据：" + json);
            JObject resObj = JsonConvert.DeserializeObject(json) as JObject;
            JArray array = resObj["data"] as JArray;

            if (array != null && array.Count > 0)
            {
                // result "1" means paid, "2" ends silently with no dialog, and any other value
                // shows ErrorInfo; an empty data array is treated as a cancel.
                string State = string.Format("{0}", array[0]["result"]);
                if (State == "1")
                {
                    // Course lists from the same response update local data before the dialog
                    // appears.
                    GetUpdateJson(array[0]["WoDeKeCheng"] as JArray, array[0]["CourseQuery"] as JArray);
                    SetAlertStr("支付成功。");
                    // Set after the dialog opens, but it is only read when the user presses
                    // confirm, so the success branch still runs.
                    ISBuySucess = true;
                    confirm.gameObject.SetActive(false);
                }
                else if (State == "2")
                {
                    return;
                }
                else
                {
                    SetAlertStr(string.Format("支付失败{0}。", array[0]["ErrorInfo"]));
                }
            }
            else
            {
                SetAlertStr("支付取消。");
            }

        }

        IEnumerator CountdownPay()
        {
            // Waits three seconds, then sends one status query for TradeNoStr.
            yield return new WaitForSeconds(3f);
            LogUtils.Log("下单记录IDbuy:" + TradeNoStr);
            ResManager.Instance.SendURLData(URLS.URL_Pay_WeChatPayQuery, "TradeNo=" + TradeNoStr, QueryPay);
        }

        void GetUpdateJson(JArray MyLesson, JArray AllLesson)
        {
            // Replaces both the student's courses and the full course list, then refreshes the
            // discuss panel only if the main menu window and that panel exist.
            GameDataManager.Instance.ReadMyCourseData(MyLesson);
            GameDataManager.Instance.ReadAllCoursesData(AllLesson);
            var UIMainMenuTabWin = SolreLor.TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            if (UIMainMenuTabWin != null && UIMainMenuTabWin.mUILessonDiscussPanel != null)
            {
                UIMainMenuTabWin.mUILessonDiscussPanel.UpdateUI();
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void OnReturn()
        {
            ToBack();
            ISBuySucess = false;
        }

        //关闭确认收货／
        void OnCloseFirm()
        {
            confirm.gameObject.SetActive(false);
        }

        // 刷新购买课程
        private void refreshBuyLesson()
        {
            // Labels are blanked first so an earlier course's prices do not show while the new
            // request is pending; with no StudentID no request is sent and they stay blank.
            textRawPrice.text = "";
            textDiscountPrice.text = "";

            //课程ID，学员ID
            if (GameDataManager.Instance.GetDefsData().StudentID != null)
            {
                ResManager.Instance.SendURLData(URLS.URL_2H5Info_CourseBook1, "CourseId=" + lastSelectedCourseID + "&StudentId=" + GameDataManager.Instance.GetDefsData().StudentID, ReadPriceData);
            }
        }

        private void ReadPriceData(string jres)
        {
            JObject resObj = JsonConvert.DeserializeObject(jres) as JObject;
            LogUtils.Log("返回接口数据图片：" + jres);
            // An empty JSON object ends here, with both prices still blank.
            if (resObj.Count == 0)
            {
                return;
            }

            string textRawPriceStr = resObj["data"][0]["orignalprice"].ToString();
            // Prices are read with the invariant culture, so "99.5" reads the same in every locale.
            textRawPrice.text = "原价" + Utils.ReservedDecimal(float.Parse(textRawPriceStr, CultureInfo.InvariantCulture).ToString());
            // VipDengJi "1" puts vipprice in the main label and keeps the original price visible
            // above it. Otherwise the original-price row is hidden and the original price moves
            // into the main label. For example, orignalprice "120" without VIP gives the formatted
            // 120 in the main label and the original-price wording on the button.
            if (resObj["data"][0]["VipDengJi"].ToString() == "1")
            {
                string textDiscountPriceStr = resObj["data"][0]["vipprice"].ToString();
                btn_buyText.text = "折扣价";
                textDiscountPrice.text = Utils.ReservedDecimal(float.Parse(textDiscountPriceStr.ToString(), CultureInfo.InvariantCulture).ToString());
            }
            else
            {
                textRawPrice.gameObject.transform.parent.gameObject.SetActive(false);
                btn_buyText.text = "原价";
                textDiscountPrice.text = Utils.ReservedDecimal(float.Parse(textRawPriceStr, CultureInfo.InvariantCulture).ToString());
            }

            var picUrl = resObj["data"][0]["Pictures"].ToString();
            if (picUrl == null)
            {
                return;
            }
            // The waiting overlay and loader are shown for the cover download; the loader is
            // hidden on both success and failure.
            Canvas_Waiting.Show(true);
            SolreLor.NetLoader.ShowNow();
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(picUrl), (result, texture) =>
            {
                bgBuyKippe.texture = texture;
                bgBuyKippe.SetNativeSize();
                // Native size and a zero local position put the cover at its parent's origin, and
                // the placeholder lesson_img is hidden in its place.
                bgBuyKippe.gameObject.transform.localPosition = Vector3.zero;
                bgBuyKippe.gameObject.SetActive(true);
                lesson_img.gameObject.SetActive(false);

                SolreLor.NetLoader.HideNow();

            }, null, (code) =>
            {
                SolreLor.NetLoader.HideNow();
                LogUtils.Log("图片下载失败 " + code);
            });
        }

    }
}
