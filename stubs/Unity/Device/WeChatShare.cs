// Stands in for the WeChat share bridge on the "WeChatComponent" object (WeChatShare): no WeChat is attached, so each share is logged as the device was asked.
using UnityEngine;
using UnityEngine.StandIn;

public class WeChatShare : MonoBehaviour
{
    /// <summary>Shares the picture last taken by WechatSharePictures; "0" to a chat, "1" to the moments.</summary>
    public void ShareImageToWeChatComent(string scene)
    {
        DeviceLog.Write("share picture to WeChat " + (scene == "0" ? "chat" : "moments"));
    }

    public void ShareWebPageToWeChatComent(int scene, string name, string headImage, string inviteCode, bool isInvite, string signDays)
    {
        DeviceLog.Write("share page to WeChat " + (scene == 0 ? "chat" : "moments") + ": " + name + ", invite code " + inviteCode + ", " + signDays + " days");
    }
}
