/*
 * Central table of user-facing UI strings keyed by TEXT_TYPE, filled once in the constructor. It
 * covers generic errors and button labels, download and update messages, WeChat authorization
 * progress, and login screen prompts. Each TEXT_TYPE can be added only once, because
 * Dictionary.Add throws on a duplicate key. Reading an absent key through the dictionary indexer
 * throws as well.
 */
using System.Collections.Generic;

namespace SolreLor
{
    public class TextContent
    {
        public Dictionary<TEXT_TYPE, string> TextContentDic { get; private set; }

        public TextContent()
        {
            TextContentDic = new Dictionary<TEXT_TYPE, string>();

            TextContentDic.Add(TEXT_TYPE.UNKONW_ERROR, "未知错误");
            TextContentDic.Add(TEXT_TYPE.CONFIRM, "确定");
            TextContentDic.Add(TEXT_TYPE.CANCEL, "取消");
            
            TextContentDic.Add(TEXT_TYPE.NETWORK_ERROR, "网络错误，请检查网络或者稍后再试");
            TextContentDic.Add(TEXT_TYPE.COMING_SOON, "敬请期待");
            TextContentDic.Add(TEXT_TYPE.WAIT_SERVER_RSP, "操作过于频繁，请稍后再试");
            TextContentDic.Add(TEXT_TYPE.DOWNLOADING, "正在下载");
            TextContentDic.Add(TEXT_TYPE.NEED_UPDATE, "发现新版本，立即更新！");
            TextContentDic.Add(TEXT_TYPE.UPDATE_FAILED, "更新失败，请重新尝试！");
            TextContentDic.Add(TEXT_TYPE.UPDATE_RETRY, "重试");
            // The WEIXIN_* entries include the keys WeiXinUtl passes to ShowTip and
            // TextConfig.GetString during its authorization flow, such as WEIXIN_CLIENT_INVALID
            // when WeChat is not installed.
            TextContentDic.Add(TEXT_TYPE.WEIXIN_AUTH_BEGIN, "开始微信授权");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_AUTH_ALREADY, "已经获取微信授权");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_AUTH_SUCCESS, "微信授权成功");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_AUTH_FAIL, "微信授权失败");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_AUTH_INFO, "获取微信授权信息");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_USER_SUCCESS, "获取用户信息成功");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_USER_FAIL, "获取用户信息失败");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_USER_INFO, "获取用户信息中");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_PROCESS_END, "微信流程完毕");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_CLIENT_INVALID, "未安装微信");
            TextContentDic.Add(TEXT_TYPE.WEIXIN_WAITING, "请稍后...");


            #region 登录界面提示
            // Texts for the login and phone-binding screen, including the guest-mode notice and
            // the wrong verification code message.
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_TITLE, "绑定手机账号");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_LOGIN_TITLE, "账号登录");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_LOGIN_SUCC, "登录成功");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_BTN, "绑定");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_LOGIN_BTN, "登录");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_CANCEL_BTN, "取消");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_TOURIST, "当前为游客模式，登录账号后开启");
            TextContentDic.Add(TEXT_TYPE.TEXT_INFO_NO_CODE_ERROR, "验证码错误");
            #endregion
        }
    }
}
