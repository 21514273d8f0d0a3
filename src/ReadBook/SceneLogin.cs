/*
 * Login scene: on entering it sends a login-log request, hides all windows and requests the main
 * banner data, then shows the login window or goes straight to the main scene depending on the
 * saved last user id.
 */
using UnityEngine;
using SolreLor;

namespace ReadBook
{
    public class SceneLogin : SceneBase
    {
        public SceneLogin()
        {
            mSceneType = SceneType.Login;
        }

        public override void Enter()
        {
            base.Enter();
            new MessageData.ReqLoginLogMsg().SetOnComplete((msg) =>
            {
            }).SetOnFiled(() =>
            {
                LogUtils.Log("ReqLoginMsg SetOnFiled");
            }).Send();

            HideWindows();
            CommonReqUtil.GetMainBannerData();
            var callBack = new System.Action(() =>
            {
                SwitchSceneManager.Singleton.EnterScene(SceneType.Main);
            });
            // An empty or "0" last user id counts as no stored login; the window gets callBack,
            // which enters Main.
            if(string.IsNullOrEmpty(SystemPrefs.Current().lastUserId) || SystemPrefs.Current().lastUserId.Equals("0"))
            {
                UIManager.Singleton.ShowWindow<UILoginInterfaceWindow>(UIWindowType.UI_LOGININTERFACE_WINDOW, new LoginParam() { CallBack = callBack });
            }
            else
            {
                SwitchSceneManager.Singleton.EnterScene(SceneType.Main); 
            }
            
        }

        public override void Work(WSSwitchSceneRecv recv)
        {
            base.Work(recv);
        }

        /// <summary>
        /// Does not call base.Leave, so no leave log is written for this scene.
        /// </summary>
        public override void Leave()
        {
        }
    }
}
