/*
 * Shows an order confirmation page for a course purchase, counts down the time left to pay and
 * hands the order number to a purchase window when the user submits. OnRefresh places an order, or
 * OnRefreshMine loads an existing one by its number; the JSON reply fills the labels, stores
 * TradeNo and starts OpenTimer, whose expiry swaps the submit handler for a timeout notice.
 * OnSubmline reads TradeNo and Payment, which the WeChat toggle keeps in step. The timerGeneration
 * counter is shared by all countdowns so only the latest one updates the label.
 */
using Client;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace ReadBook
{
    public class UIMyBooksOrderWindow : WWindow
    {

        public const string PrefabName = "Canvas_MyBooks";

        // 通知 UI 变量
        Button butong_back;

        Button Submline;
        Button AddDress;
        Toggle ToggleWeixin;
        Toggle TogglePay;
        Text SurplusTimeText;

        public PaymentMethod Payment { get; set; }

        /// <summary>
        /// None is what Payment becomes when the WeChat toggle is switched off; OnSubmline then
        /// only shows a reminder.
        /// </summary>
        public enum PaymentMethod
        {
            None,
            WeChatPay,
            AlipayPayment,
        }

        protected override void InitUI()
        {
            base.InitUI();
            butong_back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            butong_back.onClick.AddListener(OnClickBack);
            ToggleWeixin = CanvasManager.FindGameObj<Toggle>(transform, "ToggleWeixin");
            ToggleWeixin.onValueChanged.AddListener(OnToggleWeChatEvent);
            TogglePay = CanvasManager.FindGameObj<Toggle>(transform, "Togglezhifubao");
            // The Alipay toggle is hidden and forced off, so WeChat is the only selectable
            // payment.
            TogglePay.gameObject.SetActive(false);// 支付宝隐藏
            TogglePay.isOn = false;
            Submline = CanvasManager.FindGameObj<Button>(transform, "Submline");
            Submline.onClick.AddListener(OnSubmline);
            Payment = PaymentMethod.WeChatPay; // 默认微信支付
            SurplusTimeText = CanvasManager.FindGameObj<Text>(transform, "SurplusTimeText");
            AddDress = CanvasManager.FindGameObj<Button>(transform, "AddDress");
            AddDress.onClick.AddListener(OnClickAddDress);
            template = CanvasManager.FindGameObj<Transform>(transform, "template");
            // The template row stays hidden; rows are cloned from it and switched on one by one.
            template.gameObject.SetActive(false);
            ContentParent = CanvasManager.FindGameObj<Transform>(transform, "ContentParent");
        }

        /// <summary>
        /// 初始化购买确认订单页面
        /// </summary>
        public void Init()
        {
            // Starting at 1 keeps the first child. Destroy takes effect at the end of the frame,
            // so childCount stays the same while the loop runs and no child is skipped.
            for (int i = 1; i < ContentParent.childCount; i++)
            {
                UnityEngine.Object.Destroy(ContentParent.GetChild(i).gameObject);
            }
        }
        Transform template;
        Transform ContentParent;

        MerchandiseAddress addressdata;
        string TradeNo;
        /// <summary>
        /// Raised by every OpenTimer start; a running countdown compares its own copy with it after
        /// each second and stops when a newer one has begun.
        /// </summary>
        int timerGeneration;

        void GetMerchandiseAddress(List<MerchandiseAddress> list)
        {
            // The loop starts at the last index, so only the final address is shown: with three
            // entries only i = 2 runs, and an empty list runs nothing.
            for (int i = list.Count - 1; i < list.Count; i++)
            {
                Transform transitem = TSingleton<RPrefab>.Singleton.Instantiate(template.gameObject, template.parent, "").transform;
                transitem.gameObject.SetActive(true);
                // int.Parse throws if the address Id is not a whole number.
                int ID = int.Parse(list[i].Id);
                Toggle selectedbook = transitem.transform.Find("selectedbook").GetComponent<Toggle>();

                Text textname = CanvasManager.FindGameObj<Text>(transitem, "textname");
                textname.enabled = true;
                textname.text = list[i].Name;

                Text textphone = CanvasManager.FindGameObj<Text>(textname.transform, "textphone");
                textphone.text = list[i].ShuoJi;

                Text textaddress = CanvasManager.FindGameObj<Text>(transitem, "textaddress");
                textaddress.enabled = true;
                textaddress.text = list[i].Sheng + list[i].Shi + list[i].Qu + list[i].DiZhi;

                Button btnModify = CanvasManager.FindGameObj<Button>(transitem, "btnModify");
                btnModify.enabled = true;
                btnModify.GetComponent<Image>().enabled = true;
                btnModify.onClick.AddListener(OnClickChange);
                // The shown address becomes the current one and its ID is recorded as the chosen
                // address, as if its toggle had been ticked.
                addressdata = list[i];
                OnToggleClick(ID, true, selectedbook.transform);
            }
        }

        private void OnClickChange()
        {
        }

        /// <summary>
        /// 地址单选
        /// </summary>
        public void OnToggleClick(int ID, bool value, Transform tr)
        {
            // Only a tick records the ID; an untick leaves the previously chosen ID in place. The
            // Transform argument is not read.
            if (value)
            {
                GameDataManager.Instance.dizhiID = ID;
                LogUtils.Log("地址ID：" + GameDataManager.Instance.dizhiID.ToString());
            }
        }

        void OnClickAddDress()
        {
            // True together with a null record opens the address window for a new address, the
            // opposite of the edit path in ItemAddress.
            GameDataManager.Instance.IsAddress = true;
            UIShopAddressWindow addre = TSingleton<UIManager>.Singleton.ShowWindow<UIShopAddressWindow>(UIWindowType.UI_SHOP_ADDRESS_WINDOW);
            if (addre != null)
            {
                addre.IniteCanvasData(null);
            }
        }

        /// <summary>
        /// 刷新页面数据
        /// </summary>
        public void OnRefresh(bool Buymode, string lastSelectedCourseID, string AdreviewStringID = null, string courseID = null, string TGId = null)
        {
            // 微信下单
            if (Buymode)
            {
                // Direct course purchase: the course and student IDs go in the query string and
                // the reply arrives in OnBuyJsonData.
                ResManager.Instance.SendURLData(URLS.URL_WeChatPlaceOrder, "CourseId=" + lastSelectedCourseID + "&StudentId=" + GameDataManager.Instance.GetDefsData().StudentID, OnBuyJsonData, true);
            }
            else
            {
                // Advertising order, answered by the same handler. A null optional argument adds
                // nothing to the string, so a missing TGId ends the query with an empty TGId
                // value.
                ResManager.Instance.SendURLData(URLS.URL_AdvertisingWeChatPlaceOrder, "AdvertisingId=" + AdreviewStringID + "&CourseList=" + courseID + "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID + "&TGId=" + TGId, OnBuyJsonData, true);
            }
        }
        private void OnBuyJsonData(string data)
        {
            LogUtils.Log("返回数据：" + data);
            // An empty or null reply leaves the page as it is: no timer starts and TradeNo keeps
            // its earlier value.
            if (data == null || data.Equals(""))
            {
                return;
            }

            JObject Jsondata = JsonConvert.DeserializeObject(data) as JObject;
            // A non-empty errorInfo in the first data entry means the order failed: the message is
            // shown and the window goes back at once, without waiting for the dialog.
            if (Jsondata["data"][0]["errorInfo"] != null && Jsondata["data"][0]["errorInfo"].ToString() != "")
            {
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
                {
                    if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        LogUtils.Log(Jsondata["data"][0]["errorInfo"].ToString());
                    }
                }, "系统提示", Jsondata["data"][0]["errorInfo"].ToString(), "确定");
                ToBack();
                return;
            }
            Text PurchaseName = CanvasManager.FindGameObj<Text>(transform, "PurchaseName");
            Text ActualPaymentText = CanvasManager.FindGameObj<Text>(transform, "ActualPaymentText");
            Text OrderTimeText = CanvasManager.FindGameObj<Text>(transform, "OrderTimeText");
            Text price = CanvasManager.FindGameObj<Text>(transform, "price");

            PurchaseName.text = Jsondata["data"][0]["OrderDetails"]["CourseName"].ToString();//订单名称
            float Actual;
            // A Total that does not parse leaves Actual at 0, so the page shows a zero price
            // rather than failing; the invariant culture makes a decimal point parse on any
            // device.
            float.TryParse(Jsondata["data"][0]["OrderDetails"]["Total"].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out Actual);
            ActualPaymentText.text = Utils.ReservedDecimal(Actual.ToString());//实际支付;
            OrderTimeText.text = Jsondata["data"][0]["OrderDetails"]["AddTime"].ToString();//订单时间
            price.text = ActualPaymentText.text;

            // LostTime counts seconds, since OpenTimer shows it as minutes and seconds; int.Parse
            // throws on anything but a whole number.
            int regulatTime = int.Parse(Jsondata["data"][0]["OrderDetails"]["LostTime"].ToString());//剩余支付时间
            MethodManager.Singleton.DoCoroutine(OpenTimer(regulatTime, SurplusTimeText));
            // TradeNo is stored only after the labels and timer are set up; OnSubmline sends this
            // value.
            TradeNo = Jsondata["data"][0]["TradeNo"].ToString();
            LogUtils.Log("下单记录ID:" + TradeNo);
        }
        /// <summary>
        /// 补充刷新支付时间
        /// </summary>
        /// <param name="TradeNo"></param>
        public void OnRefreshMine(string TradeNo)
        {
            // Stored before the request, so submitting uses this number even before the reply
            // arrives.
            this.TradeNo = TradeNo;
            ResManager.Instance.SendURLData(URLS.URL_OrderDetails, "TradeNo=" + TradeNo, ReadJsonTradeNoData, true);
        }
        private void ReadJsonTradeNoData(string data)
        {
            LogUtils.Log("分享数据情况：" + data);
            if (data == null || data.Equals(""))
            {
                return;
            }
            // This reply carries the order fields directly in the first data entry, not under
            // OrderDetails, and is not checked for errorInfo.
            JObject Jsondata = JsonConvert.DeserializeObject(data) as JObject;
            Text PurchaseName = CanvasManager.FindGameObj<Text>(transform, "PurchaseName");
            Text ActualPaymentText = CanvasManager.FindGameObj<Text>(transform, "ActualPaymentText");
            Text OrderTimeText = CanvasManager.FindGameObj<Text>(transform, "OrderTimeText");
            Text price = CanvasManager.FindGameObj<Text>(transform, "price");

            PurchaseName.text = Jsondata["data"][0]["CourseName"].ToString();//订单名称

            float Actual;
            float.TryParse(Jsondata["data"][0]["Total"].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out Actual);

            ActualPaymentText.text = Utils.ReservedDecimal(Actual.ToString());//实际支付;
            OrderTimeText.text = Jsondata["data"][0]["AddTime"].ToString();//订单时间
            price.text = ActualPaymentText.text;

            int regulatTime = int.Parse(Jsondata["data"][0]["LostTime"].ToString());//剩余支付时间
            // Each call starts a new countdown coroutine. Earlier countdowns end at their next
            // tick and no longer write to the label.
            MethodManager.Singleton.DoCoroutine(OpenTimer(regulatTime, SurplusTimeText));

        }

        void OnSubmline()
        {
            // Both purchase windows are looked up without being opened; each one that exists
            // receives the order number, so both can be called.
            if (Payment == PaymentMethod.WeChatPay)
            {
                UILessonsubBuyWindow lessonsubBuyWindow = TSingleton<UIManager>.Singleton.GetWindow<UILessonsubBuyWindow>(UIWindowType.UI_LESSONSU_BUY_WINDOW);
                if (lessonsubBuyWindow != null)
                {
                    lessonsubBuyWindow.PaymentMethodEvent(TradeNo);
                }

                UILessonBuyWindow buyWindow = TSingleton<UIManager>.Singleton.GetWindow<UILessonBuyWindow>(UIWindowType.UI_LESSON_BUY_WINDOW);
                if (buyWindow != null)
                {
                    buyWindow.OnClickRequest(TradeNo);
                }

                LogUtils.Log("微信支付");

            }
            else if (Payment == PaymentMethod.AlipayPayment)
            {
                Toast.Show("暂未接入，请使用微信支付谢谢！");
                LogUtils.Log("支付宝支付");
            }
            else if (Payment == PaymentMethod.None)
            {
                Toast.Show("请选择付款方式！");
                LogUtils.Log("支付宝支付");
            }
        }

        /// <summary>
        /// 开启计时器
        /// </summary>
        private IEnumerator OpenTimer(int timer, Text TimerText)
        {
            int generation = ++timerGeneration;
            // Shown as minutes:seconds, so 125 gives 02:05.
            TimerText.text = string.Format("{0:D2}:{1:D2}", timer / 60, timer % 60);
            // A countdown that starts at 0 skips the loop and expires at once; a negative start
            // skips both the loop and the expiry branch.
            while (timer > 0)
            {
                yield return new WaitForSeconds(1);
                // A replaced countdown lives until its current one-second wait ends, then exits
                // without writing.
                if (generation != timerGeneration)
                {
                    yield break;
                }
                timer--;
                TimerText.text = string.Format("{0:D2}:{1:D2}", timer / 60, timer % 60);
            }

            if (timer == 0)
            {
                // The label's parent must carry a Text component; both turn red to mark the order
                // as expired.
                TimerText.gameObject.transform.parent.GetComponent<Text>().color = Color.red;
                TimerText.color = Color.red;
                TimerText.text = "(" + "超时未付款" + ")";
                // Clearing the listeners added in code removes OnSubmline, so after expiry the
                // submit button only shows the timeout notice.
                Submline.onClick.RemoveAllListeners();
                Submline.onClick.AddListener(OnClickInformation);

            }
        }
        private void OnClickInformation()
        {
            Toast.Show("订单已超时！");
        }

        /// <summary>
        /// 微信点击事件
        /// </summary>
        void OnToggleWeChatEvent(bool state)
        {
            LogUtils.Log("State:::" + state.ToString());
            // Switching WeChat on also switches the hidden Alipay toggle off, keeping the two
            // choices exclusive.
            if (state)
            {
                Payment = PaymentMethod.WeChatPay;
                TogglePay.isOn = false;
            }
            else
            {
                Payment = PaymentMethod.None;
            }

            //防止微信支付不能关闭的
            if (ToggleWeixin.isOn == true)
            {
                Payment = PaymentMethod.WeChatPay;
            }
        }
        void OnClickBack()
        {
            ToBack();
        }

    }
}
