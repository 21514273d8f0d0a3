/*
 * Runs a WeChat app payment and then polls the server until the payment is confirmed, rejected or
 * out of retries. Init registers the app with WeChatPayManeger, and StarPay stores the PayParam
 * and hands the manager the WeChat callback. PayLiveCheckCallBack stores the order reply and opens
 * WeChat payment through SendPay. PayVerify queries the server with the stored course, GG id,
 * trade number and order id and starts a fallback timer, and PayVerifyCallBack ends in success,
 * failure or a one-second retry, reporting through OnPayResultAction. StarPay and
 * PayLiveCheckCallBack must run before PayVerify, which reads their stored state and the manager's
 * RetryTime counter.
 */
using System;
using SolreLor;
using UnityEngine;


namespace ReadBook
{
    public class WeXinPay : SolreLor.TSingleton<WeXinPay>
    {
        public string WXAppID= "YOUR_WECHAT_APP_ID";
        public string WXAppSecret = "YOUR_WECHAT_APP_SECRET";
        /// <summary>
        /// Order reply from the creation step; PayVerify needs its data, trade number and order id.
        /// </summary>
        private MessageData.ReqAppWeChatPay mOrderInfo;
        private PayParam mPayParam;

        public Action<PayStatus> OnPayResultAction;
        /// <summary>
        /// The current value is copied into the manager in StarPay, so it must be set before
        /// StarPay; later assignments here do not reach the manager.
        /// </summary>
        public Action<int> OnWeChatPayCallback;

        public string appid = "YOUR_WECHAT_APP_ID";

        public string prepayids = "YOUR_WECHAT_PARTNER_ID";

        public void Init()
        {
            WeChatPayManeger.Singleton.RegisterAppWechat(WXAppID, WXAppSecret);
        }

        public void StarPay(PayParam payParam)
        {
            LogUtils.Log("payParam =  " + payParam.CoureID);
            WeChatPayManeger.Singleton.OnWeChatPayCallback = OnWeChatPayCallback;
            mPayParam = null;
            mPayParam = payParam;
        }

        public void PayLiveCheckCallBack(bool isSuccess, MessageData.ReqAppWeChatPay info)         //微信认证回调（认证成功，订单创建成功，调起支付）
        {
            mOrderInfo = info;
            if (mOrderInfo != null && mOrderInfo.data != null)
            {
                LogUtils.Log("ReqAppWeChatPayMsg isSuccess = " + mOrderInfo.data.tradeno);
            }

            // A missing reply only hides the loader; OnPayResultAction is not invoked on any
            // creation failure path.
            if (mOrderInfo == null)
            {
                NetLoader.HideNow();
                return;
            }
                
            if (isSuccess)
            {
                if (info != null && info.data != null)
                {
                    if (!string.IsNullOrEmpty(mOrderInfo.data.tradeno))
                    {
                        LogUtils.Log("info.data.tradeno = " + mOrderInfo.data.tradeno);
                        LogUtils.Log("info.data.dingdanid = " + mOrderInfo.data.dingdanid);
                        // Throws if StarPay was not called first, because mPayParam would be null.
                        LogUtils.Log("mPayParam.CoureID = " + mPayParam.CoureID);
                        if (info.data.WeChatPayInfo != null)
                        {
                            MessageData.ReqAppWeChatPayJsonTypes.WeChatPayInfo WeChatPayInfo = mOrderInfo.data.WeChatPayInfo;
                            //调起支付
                            SendPay(WeChatPayInfo.prepayid, WeChatPayInfo.noncestr, WeChatPayInfo.timestamp, WeChatPayInfo.sign);
                        }
                        else
                        {
                            SolreLor.Toast.Show("微信认证失败，请重试");
                            NetLoader.HideNow();
                        }
                       
                    }
                    else
                    {
                        SolreLor.Toast.Show("创建订单失败");
                        NetLoader.HideNow();
                    }

                }
                else
                {
                    NetLoader.HideNow();
                }
            }
            else
            {
                LogUtils.Log("PayLive Failed,code is ");
                NetLoader.HideNow();
            }
        }

        public void SendPay(string prepayid, string noncestr, string timestamp, string sign)
        {
            WeChatPayManeger.Singleton.WeChatPay
                (appid, prepayids, prepayid, noncestr, timestamp, sign);
        }

        public void PayVerify()
        {
            // The retry count is spent before the data check, so a rejected attempt also uses up
            // one retry.
            WeChatPayManeger.Singleton.RetryTime -= 1;
            if (mPayParam == null || mOrderInfo == null || mOrderInfo.data == null)
            {
                SolreLor.Toast.Show("订单数据有误,请重试");
                PayVerifyCallBack(false, null);
                return;
            }
            LogUtils.LogError(
                StringUtils.LinkText(mPayParam.CoureID, "   ", mOrderInfo.data.dingdanid.ToString(), "   ", mOrderInfo.data.tradeno, "   ")
                );
            new MessageData.ReqAppWeChatPayQueryMsg(mPayParam.CoureID, mPayParam.GGId, mOrderInfo.data.tradeno,
                mOrderInfo.data.dingdanid.ToString()).Send().SetOnComplete(obj =>
            {
                MessageData.ReqAppWeChatPayQuery rsp = obj as MessageData.ReqAppWeChatPayQuery;
                NetLoader.ShowNow();
                PayVerifyCallBack(true, rsp);
                LogUtils.LogError(StringUtils.LinkText(rsp.status, "   ", rsp.msg));
            }).SetOnFiled(() => { PayVerifyCallBack(false, null); });

            // The fallback timer starts right after sending, without waiting for the query reply.
            Timer();
        }

        void Timer()
        {
            // The delay grows as retries are used, for example with VerifyRetryTime 3 and
            // RetryTime 2 it is 3 seconds, and with RetryTime 1 it is 6.
            LeanTween.delayedCall(WeChatPayManeger.Singleton.gameObject, (WeChatPayManeger.Singleton.VerifyRetryTime -
                                      WeChatPayManeger.Singleton.RetryTime) * 3, () =>
            {
                // Cancels every LeanTween call on the manager object, including a pending
                // one-second retry, before the unpaid path below can schedule a new one.
                LeanTween.cancel(WeChatPayManeger.Singleton.gameObject);
                PayVerifyCallBack(true, null);
            });
        }

        /// <summary>
        /// isSuccess means the query request completed, not that the payment succeeded. A true flag
        /// with a null resp, as the timeout sends, counts as not paid and schedules a retry.
        /// </summary>
        public void PayVerifyCallBack(bool isSuccess, MessageData.ReqAppWeChatPayQuery resp)
        {
            // Every outcome hides the loader, including the one shown in PayVerify's completion
            // handler.
            NetLoader.HideNow();
            if (isSuccess)
            {
                // Only the exact text "1" in isPaySucc counts as paid.
                bool isVerifySuccess = resp != null && resp.data != null && resp.data.isPaySucc.Equals("1");
                LogUtils.Log(" isVerifySuccess : " + isVerifySuccess);
                if (isVerifySuccess)
                {
                    LogUtils.Log(" pay succ!");
                    // Cancelling stops the fallback timer, so it cannot report the order again.
                    LeanTween.cancel(WeChatPayManeger.Singleton.gameObject);
                    TSingleton<WeXinPay>.Singleton.OnPayResultAction?.Invoke(PayStatus.Success);
                    
                }
                else
                {
                    // A server error message ends polling at once as Failed and is shown to the
                    // user.
                    if (resp != null && resp.data != null && !string.IsNullOrEmpty(resp.data.errorinfo))
                    {
                        LeanTween.cancel(WeChatPayManeger.Singleton.gameObject);
                        Toast.Show(resp.data.errorinfo);
                        TSingleton<WeXinPay>.Singleton.OnPayResultAction?.Invoke(PayStatus.Failed);
                        return;
                    }

                    // A timeout can start a check beside a pending one, so the count may drop below
                    // zero; ending stops the timer that is still waiting.
                    if (WeChatPayManeger.Singleton.RetryTime <= 0)
                    {
                        LeanTween.cancel(WeChatPayManeger.Singleton.gameObject);
                        LogUtils.Log("Test three times to complete, check failed, \n                    please contact customer service.");
                        TSingleton<WeXinPay>.Singleton.OnPayResultAction?.Invoke(PayStatus.Failed);
                        return;
                    }
                    // Scheduled on the manager object, so LeanTween.cancel on that object drops it
                    // too.
                    LeanTween.delayedCall(WeChatPayManeger.Singleton.gameObject, 1f, () =>
                    {
                        PayVerify();
                    });
                }
            }
            else
            {
                LogUtils.Log(" Pay Verify Failed,code is " + resp);
                // Covers both a failed query request and PayVerify's missing order data; either
                // way the result is OrderError.
                TSingleton<WeXinPay>.Singleton.OnPayResultAction?.Invoke(PayStatus.OrderError);
            }
        }
    }
}
