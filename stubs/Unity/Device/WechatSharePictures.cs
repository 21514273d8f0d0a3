// Stands in for the screen picture taker of WeChat shares on the "WeChatComponent" object (WechatSharePictures): there is no screen to take, so it is logged.
using UnityEngine;
using UnityEngine.StandIn;

public class WechatSharePictures : MonoBehaviour
{
    public void SharePicture()
    {
        DeviceLog.Write("take share picture of the screen");
    }
}
