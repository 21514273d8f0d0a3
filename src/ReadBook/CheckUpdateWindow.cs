/*
 * Shows an app-update prompt. InitUI looks up the update and quit buttons and the title, content
 * and quit-label texts by their paths under "Animation". AddEvent wires the update button to open
 * the installer link and the quit button to ToBack. AfterShow queries VersionUpgradeManager for
 * update data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace ReadBook
{
    public class CheckUpdateWindow : SolreLor.WWindow
    {
        private UIButtonExtension mUpdateBtn;
        private UIButtonExtension mExitBtn;
        private Text mExitText;


        private Text mTittle;
        private Text mContent;
        /// <summary>
        /// 初始化页面
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();

            mUpdateBtn = GetComponent<UIButtonExtension>("Animation/Update");
            mExitBtn = GetComponent<UIButtonExtension>("Animation/Quit");
            mExitText = GetComponent <Text >("Animation/Quit/Text");

            mTittle = GetComponent <Text >("Animation/Scroll View/Viewport/Content/Tittle");
            mContent = GetComponent<Text>("Animation/Scroll View/Viewport/Content/Content");

        }

        /// <summary>
        /// 挂载事件
        /// </summary>
        protected override void AddEvent()
        {
            base.AddEvent();
            // Listeners are cleared before adding, so running AddEvent again still leaves one
            // handler per button instead of stacking duplicates.
            mUpdateBtn.onClick.RemoveAllListeners();
            mUpdateBtn.onClick.AddListener(OnUpdateClick);

            mExitBtn.onClick.RemoveAllListeners();
            mExitBtn.onClick.AddListener(ToBack);
        }

        /// <summary>
        /// 展示之后操作
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            VersionUpgradeManager.Singleton.GetUpdate(false);
            
        }

        /// <summary>
        /// 更新按钮点击
        /// </summary>
        private void OnUpdateClick()
        {
            UpdateData data = VersionUpgradeManager.Singleton.GetUpdate(false);
            // When the manager returns no update data, the click does nothing.
            if (data == null)
                return;
             
            // The setup URL is escaped first so that characters such as spaces become
            // percent-encoded before Application.OpenURL hands it to the system.
            string url = Uri.EscapeUriString(data.setupUrl);
            Application.OpenURL(url);
        }
    }
}
