/*
 * Shows an order summary before a WeChat payment and asks the server for the order while the
 * window is open. AfterShow reads an OrderInfoParam, adds a marker entry with Id -1 to the end of
 * its course list, and draws one row per course plus a final order-number row from that marker. It
 * then sends ReqAppWeChatPayMsg, and the reply sets IsSucc and fills the order-number text if that
 * row already exists. Pay passes IsSucc and the reply to WeXinPay, and on success it also hides
 * the lesson select window. The window then goes back.
 */
using UnityEngine;
using SolreLor;
using System;
using System.Globalization;
using UnityEngine.UI;
using MessageData;
using SuperScrollView;
using System.Collections.Generic;

namespace ReadBook
{
    /// <summary>
    /// Price fills the total at the bottom, PayParamData supplies the course and GGId for the
    /// payment request, and OrderCourseInfos becomes the row list.
    /// </summary>
    public class OrderInfoParam
    {
        public Action<string> CallBack;
        public string Price;
        public string Name;
        public string ImgUrl;
        public string OrderId;
        public PayParam PayParamData;
        public List<OrderCourseInfo> OrderCourseInfos;
    }
    public class OrderCourseInfo
    {
        /// <summary>
        /// Id -1 is reserved by UIPayOrderWindow to mark the order-number row.
        /// </summary>
        public int Id;
        public string CourseName;
        public string Price;
    }
    public class UIPayOrderWindow : WWindow
    {
        private Button ExitBtn;
        private Text mCouresName;
        /// <summary>
        /// Set only when the list builds the order-number row, so it stays null until then.
        /// </summary>
        private Text text_CoureName;
        private Text text_OrderText;
        private UIButtonExtension uibuttonextension_btn_buy;
        private Text text_textDiscountPrice;
        private LoopListView2 mLoopList;

        private OrderInfoParam mOrderInfoParam;
        private ReqAppWeChatPay mOrderInfo;
        public List<OrderCourseInfo> mOrderCourseInfos;
        /// <summary>
        /// True only after a reply with non-null data has arrived for the current show.
        /// </summary>
        private bool IsSucc;
        protected override void InitUI()
        {
            base.InitUI();
            mLoopList = transform.Find("parent/Panel/ScrollView").GetComponent<LoopListView2>();
            mLoopList.mListViewInited = false;
            uibuttonextension_btn_buy = transform.Find("parent/Panel/buy/btn_buy").GetComponent<UIButtonExtension>();
            text_textDiscountPrice= transform.Find("parent/Panel/buy/textDiscountPrice").GetComponent<Text>();
            mCouresName = transform.Find("parent/top/CoureName").GetComponent<Text>();

            ExitBtn = transform.Find("parent/top/btn_Back").GetComponent<Button>();
            ExitBtn.onClick.AddListener(OnClickBack);

            uibuttonextension_btn_buy.onClick.AddListener(Pay);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mOrderInfoParam = mParam as OrderInfoParam;
            // Reset first so that a result from an earlier show cannot be used by Pay before the
            // new reply arrives.
            IsSucc = false;
            if (mOrderInfoParam == null)
            {
                return;
            }
            if (mOrderInfoParam.PayParamData == null)
            {
                return;
            }
            if (mOrderInfoParam.OrderCourseInfos == null)
            {
                return;
            }
            // This is the caller's list object, so the marker appended next is added to it as
            // well, and showing again with the same list adds another marker.
            mOrderCourseInfos = mOrderInfoParam.OrderCourseInfos;

            mOrderCourseInfos.Add(new OrderCourseInfo() { Id=-1});

            UpdateLoopView();
            float price;
            // A price that fails to parse shows as 0; "99.00" shows as "99" after a smaller
            // currency sign.
            float.TryParse(mOrderInfoParam.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out price);
            string convertPrice = price.ToString("G");
            text_textDiscountPrice.text = string.Format("<size=26>￥</size>{0}", convertPrice);

            // Clears an order number left from an earlier show, if that row was already built.
            if (text_OrderText != null)
            {
                text_OrderText.text = "";
            }
            // The request is sent for the course and GGId from PayParamData, and Pay may run
            // before it completes, with IsSucc still false.
            new ReqAppWeChatPayMsg(mOrderInfoParam.PayParamData.CoureID,mOrderInfoParam.PayParamData.GGId).Send().SetOnComplete((object rsp) =>
            {
                mOrderInfo = rsp as ReqAppWeChatPay;
                
                LogUtils.Log("ReqAppWeChatPayMsg id = " + mOrderInfo?.data?.dingdanid);
                LogUtils.Log(LitJson.JsonMapper.ToJson(mOrderInfo));
                if (mOrderInfo != null)
                {
                    // A reply counts as success only when its data object is present.
                    if (mOrderInfo.data != null)
                    {
                        IsSucc = true;
                    }
                    else
                    {
                        IsSucc = false;
                    }

                    // If the order-number row is built after this reply arrives, this code does
                    // not write the number into it.
                    if (text_OrderText != null && mOrderInfo.data != null)
                    {
                        text_OrderText.text = mOrderInfo.data.tradeno;
                    }
                } else
                {
                    IsSucc = false;
                }
                
            }).SetOnFiled(() =>
            {
                // A failed request leaves IsSucc false, so Pay reports failure.
                IsSucc = false;
            });
        }

        public void Pay()
        {
            if (IsSucc)
            {
                // Shows the loader right away and hides the lesson select window before control
                // passes to the payment.
                NetLoader.ShowNow();
                //隐藏界面
                TSingleton<UIManager>.Singleton.HideWindows<UILessonSelectWindow>(true);
            }              
            // Called whether or not the order request succeeded; the window then goes back either
            // way.
            TSingleton<WeXinPay>.Singleton.PayLiveCheckCallBack(IsSucc, mOrderInfo);
            ToBack();
        }

        void UpdateLoopView()
        {
            // Same three cases as the course list: first build, redraw when the count is
            // unchanged, resize when it differs.
            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mOrderCourseInfos.Count, OnGetItemByIndex);
            }
            else
            {
                if (mLoopList.ItemTotalCount == mOrderCourseInfos.Count)
                {
                    mLoopList.RefreshAllShownItem();
                }
                else
                {
                    mLoopList.SetListItemCount(mOrderCourseInfos.Count, true);
                }
            }
        }

        /// <summary>
        /// 创建Item
        /// </summary>
        /// <param name="loopList"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mOrderCourseInfos.Count)
            {
                return null;
            }
            OrderCourseInfo data = mOrderCourseInfos[index];
            if (data == null)
            {
                return null;
            }
            LoopListViewItem2 item = null;
            // Course entries use the "courseItem" row and the Id -1 marker uses "orderItem".
            if (data.Id != -1)
            {
                item = loopList.NewListViewItem("courseItem");
                if (item != null)
                {
                    Text NameText = item.transform.Find("NameText").GetComponent<Text>();
                    Text Nums= item.transform.Find("Num").GetComponent<Text>();
                    if (NameText != null)
                    {
                        // The course name is followed by a smaller grey " x1" quantity.
                        NameText.text = string.Format("{0}<color=#666666><size=26>{1}</size></color>",data.CourseName,"  x1");
                    }
                    if (Nums != null)
                    {
                        float price;
                        float.TryParse(data.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out price);
                        string convertPrice = price.ToString("G");
                        Nums.text = string.Format("<size=26>￥</size>{0}", convertPrice);
                    }
                }
            }
            else
            {
                item = loopList.NewListViewItem("orderItem");
                // Keeps a reference to this row's text so the order reply and a later AfterShow
                // can write to it.
                text_OrderText = item.transform.Find("OrderText").GetComponent<Text>();
            }
            return item;
        }

        private void OnClickBack()
        {
            ToBack();
        }

        public override void ToBack()
        {
            base.ToBack();

        }


    }
}
