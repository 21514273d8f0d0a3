using SolreLor;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 绑定手机号
    /// Opened by CommonReqUtil when a third-party login needs a phone. The window closes when the
    /// bind request goes out; the reply opens it again if the server still asks for a phone.
    /// </summary>
    public class UIBindWindow : WWindow
    {
        private InputField mInputPhone;
        private UIButtonExtension mBtnBind;
        private Button mBtnBack;
        private BindLoginParam mBindParam;

        protected override void InitUI()
        {
            base.InitUI();
            mBtnBack = transform.Find("top/btn_Back").GetComponent<Button>();
            mInputPhone = transform.Find("Parent/Phone").GetComponent<InputField>();
            mBtnBind = GetComponent<UIButtonExtension>("Parent/BtnBind");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnBack.onClick.AddListener(ToBack);
            UIManager.AddListenerAndVoice(mBtnBind, OnClickBind);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mBindParam = mParam as BindLoginParam;
            mInputPhone.text = string.Empty;
        }

        private void OnClickBind()
        {
            if (mBindParam == null)
            {
                return;
            }
            string phone = mInputPhone.text.Trim();
            // 11位手机号 首位为1
            if (phone.Length != 11 || !phone.StartsWith("1"))
            {
                Toast.Show("请输入11位手机号");
                return;
            }
            // WeChat gives its nickname and avatar with the authorization; the others give none.
            string icon = string.Empty;
            string nickname = string.Empty;
            if (mBindParam.LOGINTYPE == LOGINTYPE.WEIXIN)
            {
                icon = TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.userIcon;
                nickname = TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.userName;
            }
            BindLoginParam param = mBindParam;
            Hide();
            CommonReqUtil.ReqBindLoginData(param.OpenId, phone, param.LOGINTYPE, param.CallBack, icon ?? string.Empty, nickname ?? string.Empty);
        }
    }
}
