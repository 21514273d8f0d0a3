/*
 * Shows one points-mall item and lets the student get it either by spending points or by paying
 * through the WeChatPayment component. AfterShow asks for the shipping address list, and once it
 * arrives InitCanvasData and InitData fill in the images, name, points and price. InitAddress then
 * builds one toggle per address and selects the first. The selected address ID, kept in
 * mToggleIDIndex, is sent with either purchase request. A paid order's trade number is stored in
 * mTradeNoStr and queried once after a three-second wait, and each outcome is shown in a confirm
 * dialog.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using MessageData;

namespace ReadBook
{
    public class UIShopDetailsWindow : WWindow
    {
        /// <summary>
        /// Item ID parsed from the mall data and sent as GoodsId.
        /// </summary>
        private int mShopId;
        private Button mButong_back;
        private RawImage mImgGood;
        private Text mText_Name;
        private Text mText_jifen;
        private Text mText_shuoming;
        private Text mText_price;
        private Button mBtn_Jifen;
        private Button mBtn_RMB;
        private Button mBtn_AddAddress;
        private Transform mAddressParent;
        private Transform mTemplate;

        /// <summary>
        /// Hidden address row template that InitAddress clones.
        /// </summary>
        private GameObject mObjItem;
        private Transform mContent;
        /// <summary>
        /// Trade number from the pay reply, read by CountdownPay when it queries the result.
        /// </summary>
        private string mTradeNoStr = null;

        /// <summary>
        /// ID of the selected address; 0 means none is selected, which OnClickJifen refuses.
        /// </summary>
        private int mToggleIDIndex = 0;

        private Transform mAd_scrollviewmove;
        /// <summary>
        /// Mall item now shown; its GoodsJiFen and SurplusNumber are parsed when a purchase is
        /// attempted.
        /// </summary>
        private ReqShoppingMallJsonTypes.IntegralMall mMyshopData;

        protected override void InitUI()
        {
            base.InitUI();
            Transform trans_ui_mine = transform.Find("ui_mine");

            mButong_back = trans_ui_mine.Find("top/btn_back").GetComponent<Button>();
            mButong_back.onClick.AddListener(OnClickBack);

            mImgGood = trans_ui_mine.Find("book/imggoods").GetComponent<RawImage>();
            mText_Name = trans_ui_mine.Find("details/textbookname").GetComponent<Text>();
            mText_jifen = trans_ui_mine.Find("details/text/textneedscore").GetComponent<Text>();
            mText_shuoming = trans_ui_mine.Find("details/imggoods/texttip").GetComponent<Text>();
            mText_price = trans_ui_mine.Find("details/Price/textneedscorePrice").GetComponent<Text>();

            mBtn_Jifen = trans_ui_mine.Find("integral").GetComponent<Button>();
            mBtn_Jifen.onClick.AddListener(OnClickJifen);
            mBtn_RMB = trans_ui_mine.Find("RMB").GetComponent<Button>();
            mBtn_RMB.onClick.AddListener(OnClickRMB);

            // In iOS review mode only the points purchase remains: the money button and the price
            // row are hidden, and the points button is moved into the freed place.
            if (HotFixGlobal.IsIOSReview)
            {
                mBtn_RMB.gameObject.SetActive(false);
                mBtn_Jifen.transform.localPosition = new Vector3(0, -520, 0);
                mText_price.transform.parent.gameObject.SetActive(false);
            }

            // This entry holds the add-address button and is kept as the last child of the address
            // list.
            mAddressParent = trans_ui_mine.Find("addresses/Scroll View/addaddressLike");
            mBtn_AddAddress = mAddressParent.Find("btnAddAddress").GetComponent<Button>();
            mBtn_AddAddress.onClick.AddListener(OnClickAddAddress);

            mObjItem = trans_ui_mine.Find("addresses/Scroll View/template").gameObject;
            mObjItem.SetActive(false);

            mContent = trans_ui_mine.Find("addresses/Scroll View/Viewport/Content");

            // The image carousel clones mTemplate under the template's own parent, so the template
            // must stay that parent's first child.
            mAd_scrollviewmove = CanvasManager.FindGameObj<Transform>(transform, "ad_scrollviewmove");
            mTemplate = CanvasManager.FindGameObj<Transform>(mAd_scrollviewmove, "template");
            mTemplate.gameObject.SetActive(false);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            ReqShoppingMallJsonTypes.IntegralMall shopData = mParam as ReqShoppingMallJsonTypes.IntegralMall;
            if (shopData == null)
            {
                LogUtils.Log("MyMerchandise is null");
                return;
            }
            // The item is drawn only after the address request finishes, because InitAddress reads
            // the stored address list from GameData.
            CommonReqUtil.ReqShoppingAdress(SystemPrefs.Current().lastUserId,
                () =>
            {
                InitCanvasData(shopData);
            });

        }

        public void InitCanvasData(ReqShoppingMallJsonTypes.IntegralMall data)
        {
            mMyshopData = data;
            mShopId = int.Parse(data.Id);
            // Moves the add-address entry into the list content so InitAddress can keep it after
            // the address rows.
            mAddressParent.SetParent(mContent);

            InitData(data);
        }

        public void InitAddress()
        {
            // Deletes every row except the last child, which is the add-address entry; Unity's
            // Destroy takes effect at the end of the frame, so the child count stays stable during
            // the loop.
            for (int i = 0; i < mContent.childCount - 1; i++)
            {
                Destroy(mContent.GetChild(i).gameObject);
            }
            List<ReqShoppingAddressJsonTypes.MyShippingAddress> _Address = TSingleton<GameData>.Singleton.GetShoppingAdress.data.MyShippingAddress;
            // With five or more addresses the add-address entry is hidden.
            if (_Address.Count >= 5)
            {
                mAddressParent.gameObject.SetActive(false);
            }
            for (int i = 0; i < _Address.Count; i++)
            {
                GameObject go = TSingleton<RPrefab>.Singleton.Instantiate(mObjItem, mContent.transform, "");
                go.SetActive(true);
                // IDAdress and selectedbook are declared inside the loop, so each listener
                // captures its own address.
                int IDAdress = int.Parse(_Address[i].Id);
                Toggle selectedbook = go.transform.Find("selectedbook").GetComponent<Toggle>();
                selectedbook.onValueChanged.AddListener((value) =>
                {
                    OnToggleClick(IDAdress, value, selectedbook.transform);
                });
                // The first address is selected by calling OnToggleClick directly, so
                // mToggleIDIndex holds its ID without any click; the other toggles are switched
                // off.
                if (i == 0)
                {
                    OnToggleClick(IDAdress, true, selectedbook.transform);
                }
                else
                {
                    selectedbook.isOn = false;
                }
                go.transform.localScale = Vector3.one;


                WObject.Create<ItemAddress>(go).InitItem(_Address[i]);
                // Moving the add-address entry back to the end after each new row keeps the rows
                // in front of it.
                mAddressParent.SetAsLastSibling();
                mAddressParent.SetParent(mContent);
            }
        }

        private void InitData(ReqShoppingMallJsonTypes.IntegralMall data)
        {

            // Starts at 1 to keep the hidden template at index 0 while removing images left from
            // the last show.
            for (int i = 1; i < mTemplate.parent.transform.childCount; i++)
            {
                Destroy(mTemplate.parent.GetChild(i).gameObject);
            }
            for (int i = 0; i < data.ImgList.Count; i++)
            {
                Transform Trans = TSingleton<RPrefab>.Singleton.Instantiate(mTemplate.gameObject, mTemplate.parent.transform, "").transform;
                Trans.gameObject.SetActive(true);
                RawImage bookcover = CanvasManager.FindGameObj<RawImage>(Trans, "ReadWholeBookBtn");

                // The picture loads asynchronously; the callback sets the texture on the clone
                // captured for this image.
                ResManager.Instance.LoadPicture(data.ImgList[i].ImgUrl, (str, SetSprite) =>
                 {
                     bookcover.texture = SetSprite;
                 }, null);
                // The scroll component is added to the carousel's parent only when it is not
                // already there.
                if (mAd_scrollviewmove.transform.parent.gameObject.GetComponent<GraphinitADScroll>() == null)
                {
                    mAd_scrollviewmove.transform.parent.gameObject.AddComponent<GraphinitADScroll>();
                }
            }

            mText_Name.text = data.Name;
            // Missing points or price values show as empty text.
            mText_jifen.text = data.GoodsJiFen ?? "";
            mText_shuoming.text = data.Description;
            mText_price.text = data.Price ?? "";
            InitAddress();
        }

        private void OnClickBack()
        {
            ToBack();
        }

        private void OnClickJifen()
        {
            // Checks run in order: enough points, stock above zero, then an address chosen;
            // int.Parse throws if either points value is not an integer.
            if (int.Parse(GameDataManager.Instance.GetDefsData().StudentScore) < int.Parse(mMyshopData.GoodsJiFen))
            {
                SetAlertStr("积分不足,无法兑换");
                return;
            }
            if (int.Parse(mMyshopData.SurplusNumber) <= 0)
            {
                SetAlertStr("库存不足,无法兑换");
                return;
            }
            if (mToggleIDIndex == 0)
            {
                SetAlertStr("请先选择您的邮寄地址");
                return;
            }
            LogUtils.Log("地址id:" + GameDataManager.Instance.GetMerchandiseAddress()[0].Id);
            // The address sent is the selected toggle id, mToggleIDIndex.
            ResManager.Instance.SendURLData(URLS.URL_IntegralForGoods,
                string.Format("GoodsId={0}&StuAddressId={1}&StuId={2}&UserName={3}",
                mShopId,
                mToggleIDIndex,
                GameDataManager.Instance.GetDefsData().StudentID,
                GameDataManager.Instance.GetDefsData().StudentPhone), (js) =>
                {
                    LogUtils.Log(js);
                    // An empty reply counts as a failed exchange.
                    if (js == null || js == "")
                    {
                        SetAlertStr("兑换失败");
                        return;
                    }

                    // Success means data[0].result equals True; any other value shows
                    // data[0].errorInfo instead.
                    if (JsonConvert.DeserializeObject<JObject>(js)["data"][0]["result"].ToString() == "True")
                    {
                        LogUtils.Log(js);
                        Transform trans_Shop = CanvasManager.Instance.FindChild(UIShopWindow.PrefabName);
                        if (trans_Shop != null)
                        {
                            var uiShopWindow = trans_Shop.GetComponent<UIShopWindow>();

                            // The new balance subtracts the points shown in mText_jifen, for
                            // example 500 minus 120 gives 380; the shop window's label is updated
                            // only when that window is found.
                            GameDataManager.Instance.GetDefsData().StudentScore = (int.Parse(GameDataManager.Instance.GetDefsData().StudentScore) - int.Parse(mText_jifen.text)).ToString();
                            uiShopWindow.text_Score.text = GameDataManager.Instance.GetDefsData().StudentScore;
                        }
                        SetAlertStr("兑换成功");
                    }
                    else
                    {
                        SetAlertStr(JsonConvert.DeserializeObject<JObject>(js)["data"][0]["errorInfo"].ToString());
                    }
                }, true);
        }
        private void SetAlertStr(string str)
        {
            // The dialog has only a confirm button, and confirming just logs the message.
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    LogUtils.Log(str);
            }, "系统提示", str, "确定");
        }
        private void OnClickRMB()
        {
            // The money purchase checks only stock before sending; the loader shown after the
            // request is hidden by ReadJson or QueryPay.
            if (int.Parse(mMyshopData.SurplusNumber) <= 0)
            {
                SetAlertStr("库存不足,无法兑换");
                return;
            }
            ResManager.Instance.SendURLData(URLS.URL_PersonalEffects, string.Format("GoodsId={0}&StuAddressId={1}&StuId={2}",
                mShopId, mToggleIDIndex, GameDataManager.Instance.GetDefsData().StudentID), ReadJson, true);
            NetLoader.ShowNow();
        }

        public void OnToggleClick(int ID, bool value, Transform tr)
        {

            // Only a toggle turning on changes the selection, so switching one off keeps the last
            // chosen ID; the ID is also copied into GameDataManager.dizhiID.
            if (value == true)
            {
                mToggleIDIndex = ID;
                GameDataManager.Instance.dizhiID = ID;//取用过的地址
            }
        }
        void ReadJson(string jsonBuy)
        {
            // An empty reply or one without a "data" array is shown as a failed payment.
            JObject mJsonRoot = string.IsNullOrEmpty(jsonBuy) ? null : JsonConvert.DeserializeObject<JObject>(jsonBuy);
            JArray mJsonObj = mJsonRoot == null ? null : mJsonRoot["data"] as JArray;
            if (mJsonObj == null)
            {
                SetAlertStr("支付失败");
                NetLoader.HideNow();
                return;
            }
            if ((mJsonObj as JContainer).Count > 0)
            {
                // string.Format turns a missing field into an empty string, so a reply without
                // WeChatPayInfo skips the payment step.
                string WeChatPayInfo = string.Format("{0}", mJsonObj[0]["WeChatPayInfo"]);

                // A False result shows errorInfo but does not return, so WeChatPayInfo is still
                // checked afterward.
                if (string.Format("{0}", mJsonObj[0]["result"]) == "False")
                {
                    SetAlertStr(string.Format("{0}", mJsonObj[0]["errorInfo"]));
                    NetLoader.HideNow();
                }

                if (!string.IsNullOrEmpty(WeChatPayInfo))
                {
                    // WeChatPayInfo holds its own JSON text; its prepayid, noncestr, timestamp and
                    // sign are joined with commas and passed to WechatPay.
                    JObject mJsonWeChat = JsonConvert.DeserializeObject(WeChatPayInfo) as JObject;
                    string TradeNo = string.Format("{0}", mJsonObj[0]["TradeNo"]);

                    mTradeNoStr = TradeNo;
                    GameObject.Find("WeChatComponent").GetComponent<WeChatPayment>()
                        .WechatPay(string.Format("{0},{1},{2},{3}", mJsonWeChat["prepayid"], mJsonWeChat["noncestr"], mJsonWeChat["timestamp"], mJsonWeChat["sign"]));
                    // The trade number is checked only after WechatPay has been called; when it is
                    // present, the waiting canvas is shown and CountdownPay is started.
                    if (string.IsNullOrEmpty(TradeNo))
                    {
                        SetAlertStr("支付失败");
                        NetLoader.HideNow();
                    }
                    else
                    {
                        Canvas_Waiting.Show(true, 15);
                        MethodManager.Singleton.DoCoroutine(CountdownPay());
                        NetLoader.ShowNow();
                    }
                }
            }
        }

        System.Collections.IEnumerator CountdownPay()
        {
            // Waits three seconds before asking the server about mTradeNoStr, once for each
            // ReadJson call that reaches this point.
            yield return new WaitForSeconds(3f);
            ResManager.Instance.SendURLData(URLS.URL_MallPayQuery,
                "TradeNo=" + mTradeNoStr, QueryPay, true);
        }

        void QueryPay(string json)
        {
            // Expects JSON with a data field; result 1 means success, 2 pending, and any other
            // value a failure that shows ErrorInfo.
            JArray mJSon = JsonConvert.DeserializeObject<JObject>(json)["data"] as JArray;
            if (mJSon != null && (mJSon as JContainer).Count > 0)
            {
                string result = string.Format("{0}", mJSon[0]["result"]);
                if (result == "1")
                {
                    SetAlertStr("支付成功。");
                    NetLoader.HideNow();
                }
                else if (result == "2")
                {
                    // Pending returns without scheduling another query.
                    return;
                }
                else
                {
                    SetAlertStr(string.Format("支付失败， {0}。", mJSon[0]["ErrorInfo"]));
                    NetLoader.HideNow();
                }
            }
            else
            {
                // An empty or missing data array is reported as a cancelled payment.
                SetAlertStr("支付取消。");
                NetLoader.HideNow();
            }

        }

        private void OnClickAddAddress()
        {
            // Sets the IsAddress flag before opening the address window, which receives a null
            // parameter.
            GameDataManager.Instance.IsAddress = true;
            var shopAddress = TSingleton<UIManager>.Singleton.ShowWindow<UIShopAddressWindow>(UIWindowType.UI_SHOP_ADDRESS_WINDOW);
            if (shopAddress != null)
                shopAddress.IniteCanvasData(null);
        }
    }
}
