/*
 * Shows a live-class preview page in the shared native web view, titled with the course name.
 * InitUI binds the view, sizes it, and sends both the back button and the page's "method/exit"
 * call to ToBack. OnShow loads the VideoUrl of the WebLiveParam given as the window parameter. The
 * parameter is cleared on ToBack and on destroy.
 */
using System;
using SolreLor;
using Beebyte.Obfuscator;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    [SkipRename]
    public class WebLiveParam
    {
        public string VideoUrl;
        public string CoureName;
    }
    /// <summary>
    /// 直播预习使用
    /// </summary>
    public class WebLivePanel : WWindow
    {
        private GameObject WebView;
        private UnityEngine.UI.Button BtnCellSwitch;
        private Text mNameText;
        private WebLiveParam mWebLiveParam;
        protected override void InitUI()
        {
            base.InitUI();
            mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<UnityEngine.UI.Button>();
            BtnCellSwitch.onClick.AddListener(SwitchOnClick);
            mNameText = transform.Find("Text").GetComponent<Text>();
            NativeWebView.Singleton.RegisterFunction("method/exit", rawMessage =>
            {
                ToBack();
            });
            // The bottom edge extends 1 unit past the panel, and the top stops 129 units short to
            // leave room for the title row.
            WebView.GetComponent<RectTransform>().offsetMin =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
            WebView.GetComponent<RectTransform>().offsetMax =
                new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -129);
        }
        private void SwitchOnClick()
        {
            ToBack();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // A missing or wrong parameter type gives null, and the method returns without loading
            // anything.
            mWebLiveParam = mParam as WebLiveParam;
            if (mWebLiveParam == null)
            {
                LogUtils.Log(" mWebLiveParam == null");
                return;
            }
            mNameText.text = mWebLiveParam.CoureName;
            try
            {
                // Exceptions from Load are caught and logged. Both load callbacks only log.
                NativeWebView.Singleton.Load(mWebLiveParam.VideoUrl, (code, msg) =>
                {
                        LogUtils.Log("Load  succ =  succ" + mWebLiveParam.VideoUrl);
                }, (code, msg) =>
                {
                        LogUtils.Log("Load  fail =  fail" + mWebLiveParam.VideoUrl);
                }, true, "");
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
        }
        public override void ToBack()
        {
            mWebLiveParam = null;
            base.ToBack();
        }
        protected override void OnDestroy()
        {
            mWebLiveParam = null;
            base.OnDestroy();
        }
    }
}
