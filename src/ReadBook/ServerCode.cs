/*
 * Turns numeric server result codes into user feedback. Some codes show a toast. Others open a
 * confirm dialog whose button quits the app, asks for a new token or logs the user out. Codes
 * 10006 to 10008 and any code not listed do nothing.
 */
using SolreLor;

namespace ReadBook
{
public class ServerCode : TSingleton<ServerCode>
{
    public void ShowCode(int code)
    {

        switch (code)
        {

            case 10001:
                // The callback acts only when the pressed button type is CONFIRM, so dismissing
                // the dialog any other way does nothing.
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
                {
                    if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        Client.NativePlugins.device.QuitApp();
                    }
                }, "系统提示", "您的账号已经在其他设备上登录了", "确定");
                break;
            case 10002:
                Toast.Show("Token不对，验证不通过");
                break;
            case 10003:
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
                {
                    if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        // Confirming asks the server for a new token before the user retries.
                        CommonReqUtil.ReqGetTokenMsg(null);
                    }
                }, "系统提示", "Token不存在，验证不通过,请重新获取", "确定");
                break;

            case 10009:
                Toast.Show("服务器发生未知错误");
                break;
            case 40005:
                Toast.Show("您这个课程已经购买过了，请换一个");
                break;
            case 10004:
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
                {
                    if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    {

                        // A frozen account is sent back to login rather than quitting the app.
                        Utils.Logout();
                    }
                }, "系统提示", "账号已冻结，请切换账号重新登录，如有疑问，请联系客服", "确定");
                break;
            case 10005: //超出可绑定设备最大限制
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
                {
                    if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        Client.NativePlugins.device.QuitApp();
                    }
                }, "系统提示", "账号已绑定三个设备，超出可绑定设备最大限制,请使用原来的设备进行登录", "确定");
                break;
            case 10006:
            case 10007:
            case 10008:

                break;
       
        }
    }
}
}
