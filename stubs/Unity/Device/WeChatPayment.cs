// Stands in for the WeChat pay bridge on the "WeChatComponent" object (WeChatPayment): no wallet is attached; each payment is logged.
using UnityEngine;
using UnityEngine.StandIn;

public class WeChatPayment : MonoBehaviour
{
    /// <summary>Takes "prepayid,noncestr,timestamp,sign"; the callers ask the server for the order state afterwards.</summary>
    public void WechatPay(string payInfo)
    {
        DeviceLog.Write("wechat pay " + payInfo);
    }
}
