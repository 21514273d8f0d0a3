// Stands in for the phone's WeChat pay SDK (Client.NativePlugins.wechatpay): no wallet money moves. A payment is answered as
// cancelled (-2) unless the setting WECHAT_PAY_ANSWER, which only a test sets, names the wallet's answer (0: the user confirmed
// in the wallet); the app then asks its server, which says unpaid until a test marks the order paid.
using System;
using UnityEngine.StandIn;

namespace Client.NativePlugins
{
    public static class wechatpay
    {
        public static void RegisterApp(string appId)
        {
        }

        /// <summary>The wallet app counts as installed, so that payments reach it.</summary>
        public static bool IsWechatInstalled()
        {
            return true;
        }

        /// <summary>The wallet's answer comes on the next frame.</summary>
        public static void Pay(string appId, string partnerId, string prepayId, string nonceStr, string timeStamp, string sign, Action<int> done)
        {
            DeviceLog.Write("wechat pay prepayid " + prepayId);
            int answer = int.TryParse(Settings.Get("WECHAT_PAY_ANSWER", "-2"), out int code) ? code : -2;
            MainThread.Post(() => done(answer));
        }
    }
}
