/*
 * Runs WeChat login through ShareSDK. Init must come first: it finds the scene's ShareSDK object
 * and registers the authorization and user-info handlers. WeiXinLogin checks that the WeChat
 * client is installed, stores the caller's action and starts authorization. On success
 * OnAuthResultHandler parses the auth info into wxAuthorizeData, runs the stored action once, then
 * requests user info. The user-info handler records failure or cancellation in wxResult.
 * WXLoginData holds the fields read from JSON with LitJson.
 */
using System;
using System.Collections;
using SolreLor;
using UnityEngine;

using cn.sharesdk.unity3d;
using LitJson;

public class WeiXinUtl : TSingleton<WeiXinUtl>
{
    public ShareSDK ssdk;
    /// <summary>
    /// Set to NOSTART by Init and to AUTH_FAIL when the user-info request fails or is cancelled.
    /// </summary>
    WXLOGINRESULT wxResult;
    /// <summary>
    /// One-shot continuation: it runs after the auth info is parsed and is then set to null.
    /// </summary>
    System.Action m_LoginAction;
    public WXLoginData.AuthorizeData wxAuthorizeData;
    public WXLoginData.UserInfoData wxUserInfoData;

    protected override void InitSingleton()
    {
        // Created together with the singleton, so both objects exist before any login result
        // arrives.
        wxAuthorizeData = new WXLoginData.AuthorizeData();
        wxUserInfoData = new WXLoginData.UserInfoData();
    }



    public void Init()
    {
        // GameObject.Find returns null when no active object is named "ShareSDK", and GetComponent
        // then throws. The handlers are attached only here, so results are not received without
        // Init.
        ssdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
        ssdk.authHandler = new ShareSDK.EventHandler(OnAuthResultHandler);
        ssdk.showUserHandler = new ShareSDK.EventHandler(OnGetUserInfoResultHandler);


        wxResult = WXLOGINRESULT.NOSTART;
    }

    void GetWeiXinAuthInfo(Hashtable result = null)
    {
        if (result == null)
        {
            // When no result is passed, the auth info is fetched from ShareSDK directly.
            result = ssdk.GetAuthInfo(PlatformType.WeChat);
        }

        print("GetWeiXinAuthInfo 1");
        print("GetWeiXinAuthInfo 2");
        // The Hashtable is re-encoded as JSON so that AuthorizeData.Parse can read it with
        // LitJson.
        wxAuthorizeData.Parse(MiniJSON.jsonEncode(result));
        // An auth result that arrives without a new WeiXinLogin call still updates wxAuthorizeData
        // but does not re-run any action.
        if (m_LoginAction != null)
        {
            m_LoginAction();
            ShowTip(TEXT_TYPE.WEIXIN_AUTH_SUCCESS);
            m_LoginAction = null;
        }
    }
    void GetWeiXinUserInfo(Hashtable result)
    {
        ShowTip(TEXT_TYPE.WEIXIN_USER_INFO);
    }


    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("authorize success, platform = " + type);
            // Auth info is parsed and the login action runs before user info is requested, so the
            // action does not wait for profile data.
            GetWeiXinAuthInfo(ssdk.GetAuthInfo(PlatformType.WeChat));
            ssdk.GetUserInfo(PlatformType.WeChat);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }


    /// <summary>
    /// This local print writes through Debug.LogError, so these messages appear as errors in the
    /// Unity console.
    /// </summary>
    void print(string v)
    {
        Debug.LogError(v);
    }

    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            LogUtils.Log("Get userInfo success !Platform :" + type);
            GetWeiXinUserInfo(result);
        }
        else if (state == ResponseState.Fail)
        {
            wxResult = WXLOGINRESULT.AUTH_FAIL;
            LogUtils.Log("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            LogUtils.Log("cancel !");
            wxResult = WXLOGINRESULT.AUTH_FAIL;
        }
    }

    public void WeiXinLogin( System.Action action)
    {
        try
        {
            // Returns early with a tip when WeChat is not installed, leaving m_LoginAction
            // unchanged.
            if (ssdk.IsClientValid(PlatformType.WeChat) == false)
            {
                ShowTip(TEXT_TYPE.WEIXIN_CLIENT_INVALID);
                return;
            }
            

            // Stored before Authorize because the result arrives later, through
            // OnAuthResultHandler.
            m_LoginAction = action;
            ShowTip(TEXT_TYPE.WEIXIN_AUTH_BEGIN);
            ssdk.Authorize(PlatformType.WeChat);
            LogUtils.Log("ssdk.Authorize");

        }

        catch
        {

            // Any exception from the ShareSDK calls is caught and logged as the client-invalid
            // text. This includes the one thrown when Init has not run and ssdk is still null.
            LogUtils.Log(TextConfig.GetString(TEXT_TYPE.WEIXIN_CLIENT_INVALID));
        }
    }

    public void WXCancelAuthorize()
    {
        // Looks up the ShareSDK object again on each call, so this works without Init.
        ssdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
        if (ssdk != null)
        {
            if (ssdk.IsAuthorized(PlatformType.WeChat))
            {
                ssdk.CancelAuthorize(PlatformType.WeChat);
            }
        }
    }

    public bool WXIsAuthorized()
    {
        // Same fresh lookup as in WXCancelAuthorize, but the result is used without a null check.
        ssdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
        return ssdk.IsAuthorized(PlatformType.WeChat);

    }

    public void ShowTip(TEXT_TYPE tYPE)
    {
    }
}

public class WXLoginData
{
    public class UserInfoData
    {
        public string unionid;
        public string country;          //国家编码
        public string nickname;
        public string city;             // 城市
        public string language;         //语言
        public string province;         //省份
        public string headimgurl;
        public int sex;
        public string openid;

        public void Parse(string text)
        {
            // Every listed key must be present, because the LitJson JsonData indexer throws on a
            // missing key, and "sex" must parse as an int.
            JsonData jd_temp = JsonMapper.ToObject(text);
            unionid = jd_temp["unionid"].ToString();
            country = jd_temp["country"].ToString();
            nickname = jd_temp["nickname"].ToString();
            city = jd_temp["city"].ToString();
            language = jd_temp["language"].ToString();
            province = jd_temp["province"].ToString();
            headimgurl = jd_temp["headimgurl"].ToString();
            sex = int.Parse(jd_temp["sex"].ToString());
            openid = jd_temp["openid"].ToString();
        }


    }

    public class AuthorizeData
    {
        public string refresh_token;
        public string openID;
        public int expiresIn;
        public string tokenSecret;
        public string userID;
        public string unionID;
        public long expiresTime;
        public string userName;
        public string token;
        public string userIcon;
        public string scope;

        public void Parse(string text)
        {
            // Only four fields are filled here; the others keep their default values.
            JsonData jd_temp = JsonMapper.ToObject(text);
            refresh_token = jd_temp["refresh_token"].ToString();
            openID = jd_temp["openID"].ToString();
            userName = jd_temp["userName"].ToString();
            userIcon = jd_temp["userIcon"].ToString();
        }
    }


    public WXLoginData()
    {

    }
}
