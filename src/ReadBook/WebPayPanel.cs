/*
 * Loads a payment URL from a WebPayParam into the shared native web view, sending a Referer header
 * of the native host plus "/". The page ends the flow with a "method/exit" call. That call clears
 * the parameter, closes the panel, and logs and toasts each key/value pair it carries.
 */
using System;
using System.Security.AccessControl;
using Beebyte.Obfuscator;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    [SkipRename]
	public class WebPayParam
	{
		public string Url;
	}
	public class WebPayPanel : WWindow
	{
        public GameObject WebView;
        private WebPayParam _webUrlParam;
		protected override void InitUI ()
		{
			base.InitUI ();
			mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            LogUtils.Log("WebPayPanel InitUI");
            NativeWebView.Singleton.RegisterFunction("method/exit", rawMessage =>
            {
                Exit();
                foreach (var rawMessageKey in rawMessage)
                {
                    LogUtils.Log("rawMessage = " + rawMessageKey.Key + "    " + rawMessageKey.Value);
                    Toast.Show("支付状态 " + rawMessageKey.Key + "  " + rawMessageKey.Value);
                }
            });
            // A bottom offset of -1 and a top offset of 1 make the view fill the panel and extend
            // 1 unit past both edges.
            WebView.GetComponent<RectTransform>().offsetMin =
                new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, -1);
            WebView.GetComponent<RectTransform>().offsetMax =
                    new Vector2(this.gameObject.GetComponent<RectTransform>().offsetMin.x, 1);
        }
        protected override void OnShow()
        {
            base.OnShow();
            _webUrlParam = mParam as WebPayParam;
            if (_webUrlParam == null)
            {
                LogUtils.Log("WebPayParam  == null");
                return;
            }
            try
            {
                // The header is set before Load so that the request for the payment page carries
                // it.
                NativeWebView.Singleton.SetHeaderField("Referer", StringUtils.AddText(TSingleton<Native>.Singleton.Host,"/"));
                NativeWebView.Singleton.Load(_webUrlParam.Url, (code, msg) =>
                {
                    LogUtils.Log("Load  succ =  succ");
                }, (code, msg) =>
                {
                    LogUtils.Log("Load  fail =  fail");
                }, true, "");
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
            LogUtils.Log("WebIDEILRPanel OnShow end");
        }

        /// <summary>
        /// Clears the parameter before closing. The page's exit call also comes through here.
        /// </summary>
        public void Exit()
        {
            _webUrlParam = null;
            ToBack();
        }
        protected override void OnDestroy()
	    {
            _webUrlParam = null;
            base.OnDestroy();
	    }
	}
}
