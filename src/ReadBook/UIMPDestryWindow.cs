using SolreLor;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 注销账号
    /// Last step of deleting the account: the phone and password are checked by the server, then
    /// the local account is cleared as on logout.
    /// </summary>
    public class UIMPDestryWindow : WWindow
    {
        private Button button_btn_Back;
        private InputField mInputPhone;
        private InputField mInputPassword;
        private UIButtonExtension mBtnDestroy;

        protected override void InitUI()
        {
            base.InitUI();
            button_btn_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            mInputPhone = transform.Find("Parent/Phone").GetComponent<InputField>();
            mInputPassword = transform.Find("Parent/Password").GetComponent<InputField>();
            mBtnDestroy = GetComponent<UIButtonExtension>("Parent/BtnDestroy");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            button_btn_Back.onClick.AddListener(ToBack);
            UIManager.AddListenerAndVoice(mBtnDestroy, OnDestroyClick);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mInputPhone.text = string.Empty;
            mInputPassword.text = string.Empty;
        }

        private void OnDestroyClick()
        {
            string username = mInputPhone.text.Trim();
            string password = mInputPassword.text;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                Toast.Show("请输入手机号和密码");
                return;
            }
            // A refusal comes back with a non-success status, whose message the network layer shows.
            new MessageData.ReqZhuXiaoMsg(username, password).Send().SetOnComplete((rsp) =>
            {
                Toast.Show("注销成功");
                ToBack();
                UIManager.Singleton.HideWindow(UIWindowType.UI_ACCOUNT_WINDOW, true);
                UIManager.Singleton.HideWindow(UIWindowType.UI_SETUP_MAIN_WINDOW, true);
                Utils.AccountDestry();
            });
        }
    }
}
