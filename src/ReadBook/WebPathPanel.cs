/*
 * Opens the user's address page in the shared native web view. The URL is URLS.PATHURL joined with
 * the last logged-in user ID. The page reports back through a "method/addressexit" call that
 * closes the panel and shows toasts. Every way of closing goes through ToBack, which reopens the
 * additive group window first.
 */
using System;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class WebPathPanel : WWindow
    {
        private GameObject WebView;
        private UnityEngine.UI.Button BtnCellSwitch;
        protected override void InitUI()
        {
            base.InitUI();
            mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            LogUtils.Log("WebIDEILRPanel InitUI");
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<UnityEngine.UI.Button>();
            BtnCellSwitch.onClick.AddListener(SwitchOnClick);
            // Adds "hybird" as a URL scheme on the shared native view, alongside the function
            // registered next.
            NativeWebView.Singleton.AddUrlScheme("hybird");
            // Closes the panel first, then shows one toast for each value in the message: "1"
            // gives the success text and anything else the failure text. An empty message closes
            // the panel with no toast.
            NativeWebView.Singleton.RegisterFunction("method/addressexit", rawMessage =>
            {
                ToBack();
                foreach(var item in rawMessage)
                {
                    if(item.Value.Equals("1"))
                    {
                        Toast.Show("地址保存成功 " );
                    }
                    else
                    {
                        Toast.Show("地址保存失败 ");
                    }
                }
            });
        }
        private void SwitchOnClick()
        {
            ToBack();
        }

        protected override void OnShow()
        {
            base.OnShow();

            // The user ID comes from the saved preferences, not from a window parameter, so OnShow
            // needs no parameter.
            string tempUrlText = StringUtils.LinkText(URLS.PATHURL, SystemPrefs.Current().lastUserId);
            try
            {
                NativeWebView.Singleton.Load(tempUrlText, (code, msg) =>
                {
                        LogUtils.Log("Load  succ =  succ" + tempUrlText);
                }, (code, msg) =>
                {
                        LogUtils.Log("Load  fail =  fail" + tempUrlText);
                }, true, "");
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
        }
        public override void ToBack()
        {
            // The group window is shown before the base ToBack, both for the back button and for
            // the page's exit call.
            TSingleton<UIManager>.Singleton.ShowWindow<UIAdditiveGroupWindow>(UIWindowType.UI_ADDITIVE_GROUP_WINDOW);
            base.ToBack();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public void LoadFun()
        {
        }
    }
}
