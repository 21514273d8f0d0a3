// Stands in for the WeChat pay SDK bridge (WeChatPayManeger, WeChatPayment on "WeChatComponent"): no wallet is attached, so a payment is answered as cancelled
// unless the setting WECHAT_PAY_ANSWER (or a test, through WeChatPayStandIn.PayAnswer) names another answer. No money moves: with answer 0 the app asks
// its server, which says unpaid until a test marks the order paid.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    /// <summary>Test hook: the code the wallet answers a payment with (0 paid, -1 failed, -2 cancelled). Unpaid unless a test changes it.</summary>
    public static class WeChatPayStandIn
    {
        public static int PayAnswer = int.TryParse(Settings.Get("WECHAT_PAY_ANSWER", "-2"), out int answer) ? answer : -2;
    }
}

public class WeChatPayManeger : MonoBehaviour
{
    static WeChatPayManeger s_Singleton;

    public Action<int> OnWeChatPayCallback;
    public int VerifyRetryTime = 3;
    public int RetryTime = 3;

    public static WeChatPayManeger Singleton
    {
        get
        {
            if (s_Singleton == null)
            {
                s_Singleton = FindObjectOfType<WeChatPayManeger>();
            }
            if (s_Singleton == null)
            {
                GameObject go = new GameObject(nameof(WeChatPayManeger));
                DontDestroyOnLoad(go);
                s_Singleton = go.AddComponent<WeChatPayManeger>();
            }
            return s_Singleton;
        }
    }

    public void RegisterAppWechat(string appId, string appSecret) { }

    /// <summary>The wallet app counts as installed, so that payments reach it.</summary>
    public bool IsWechatInstalled() { return true; }

    /// <summary>Each payment starts a fresh round of order checks; the wallet's answer comes on the next frame.</summary>
    public void WeChatPay(string appId, string partnerId, string prepayId, string nonceStr, string timeStamp, string sign)
    {
        RetryTime = VerifyRetryTime;
        DeviceLog.Write("wechat pay prepayid " + prepayId);
        int answer = WeChatPayStandIn.PayAnswer;
        MainThread.Post(() => OnWeChatPayCallback?.Invoke(answer));
    }
}

public class WeChatPayment : MonoBehaviour
{
    /// <summary>Takes "prepayid,noncestr,timestamp,sign"; the callers ask the server for the order state afterwards.</summary>
    public void WechatPay(string payInfo)
    {
        DeviceLog.Write("wechat pay " + payInfo);
    }
}
