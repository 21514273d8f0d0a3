/*
 * Main scene: entering hides all open windows and shows the main menu tab window, while Work and
 * Leave only defer to the base class.
 */
using UnityEngine;
using SolreLor;
using Client;

namespace ReadBook
{
    public class SceneMain : SceneBase
    {
        public SceneMain()
        {
            mSceneType = SceneType.Main;
        }
        public override void Enter()
        {
            base.Enter();
            HideWindows();
            UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
        }

        public override void Work(WSSwitchSceneRecv recv)
        {
            base.Work(recv);
        }

        public override void Leave()
        {
            base.Leave();
        }

        public void GetWalletMsg()
        {
        }
    }
}
