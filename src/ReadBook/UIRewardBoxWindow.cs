using SolreLor;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 宝箱界面
    /// Reward pop-up of the sign-in and share tasks: what was done and the reading coins it gave.
    /// </summary>
    public class UIRewardBoxWindow : WWindow
    {
        private Text mTitle;
        private Text mPoints;
        private UIButtonExtension mBtnClose;

        protected override void InitUI()
        {
            base.InitUI();
            mClickToBack = true;
            mTitle = transform.Find("Box/Title").GetComponent<Text>();
            mPoints = transform.Find("Box/Points").GetComponent<Text>();
            mBtnClose = GetComponent<UIButtonExtension>("Box/BtnClose");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnClose, ToBack);
        }

        /// <summary>
        /// Called right after ShowWindow by the window that gave the reward.
        /// </summary>
        public void ShowContent(string text, int amount)
        {
            mTitle.text = text;
            mPoints.text = "阅读币+" + amount;
        }
    }
}
