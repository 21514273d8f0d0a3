/*
 * Holds fixed dialog presets keyed by DIALOG_TYPE. Each preset pairs a title, body text and
 * confirm/cancel labels with two numeric settings. A duplicate key throws while the object is
 * being constructed.
 */
using System.Collections.Generic;
namespace SolreLor
{
    public class DialogContent
    {
        public Dictionary<DIALOG_TYPE, DialogConfigData> DialogContentDic { get; private set; }

        public DialogContent()
        {
            DialogContentDic = new Dictionary<DIALOG_TYPE, DialogConfigData>();
           
            DialogContentDic.Add(DIALOG_TYPE.QUIT_GAME, new DialogConfigData(3, "退出应用？", "是否确定退出整本书阅读？", "确定", "取消", 2));
            DialogContentDic.Add(DIALOG_TYPE.RECONNECT_FAILED_MAXTIME, new DialogConfigData(3, "确认退出？", "网络好像出现了问题，是否尝试重连？", "确定", "取消", 2));
            DialogContentDic.Add(DIALOG_TYPE.BUYTIPS, new DialogConfigData(3, "支付确定", "购买前要告诉爸爸妈妈哦，否则发生的服务问题整本书阅读不予处理哦~", "确定", "取消", 2));
            // This preset renames the two buttons to "payment completed" and "payment problem" for
            // waiting on a browser payment.
            DialogContentDic.Add(DIALOG_TYPE.BUYTIPSIOS, new DialogConfigData(3, "支付中", "请您在浏览器中完成支付，支付完成前不要关闭此弹窗", "支付已完成", "支付有问题", 2));

        }
    }
}
