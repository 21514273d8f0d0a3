using System;
using SolreLor;
using Client.NativePlugins;

namespace ReadBook
{
    /// <summary>
    /// Hands a WeChat payment to the phone's WeChat SDK and passes the wallet's answer (0 paid,
    /// -1 failed, -2 cancelled) to OnWeChatPayCallback. RetryTime counts the order checks left
    /// for the payment now running.
    /// </summary>
    public class WeChatPayManeger : SingletonMono<WeChatPayManeger>
    {
        public Action<int> OnWeChatPayCallback;
        public int VerifyRetryTime = 3;
        public int RetryTime = 3;

        public void RegisterAppWechat(string appId, string appSecret)
        {
            wechatpay.RegisterApp(appId);
        }

        public bool IsWechatInstalled()
        {
            return wechatpay.IsWechatInstalled();
        }

        public void WeChatPay(string appId, string partnerId, string prepayId, string nonceStr, string timeStamp, string sign)
        {
            RetryTime = VerifyRetryTime;
            wechatpay.Pay(appId, partnerId, prepayId, nonceStr, timeStamp, sign, (code) => OnWeChatPayCallback?.Invoke(code));
        }
    }
}
