/*
 * Displays a book page in a native web view, with the book's plan name in the header. InitUI sets
 * up the NativeWebView singleton on the WebView object and registers a "method/exit" handler that
 * closes the window. AddEvent wires the back button and three bottom buttons. OnShow expects a
 * WebBookParam in mParam and loads its Url, logging the outcome of the load.
 */
using SolreLor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEventListener = SolreLor.UnityEventListener;

namespace ReadBook
{
    /// <summary>
    /// Passed as the window parameter when showing WebBookInfoPanel: Url is loaded into the web
    /// view and BookData supplies the header name.
    /// </summary>
    public class WebBookParam
    {
        public string Url;
        public MessageData.BookInfo BookData;

    }
    public class WebBookInfoPanel : WWindow
    {
        UIButtonExtension uibuttonextension_btn_Back;
        Text text_BookName;
        UIButtonExtension uibuttonextension_ListenBtn;
        UIButtonExtension uibuttonextension_AddCarButton;
        UIButtonExtension uibuttonextension_BuyButtonEx;
        UIButtonExtension uibuttonextension_BuyCarBtn;
        Image image_RedPoint;
        Text text_RedPoint;
        GameObject WebView;
        WebBookParam mWebBookParam;

        protected override void InitUI()
        {
            base.InitUI();
            uibuttonextension_btn_Back = transform.Find("parent/top/btn_Back").GetComponent<UIButtonExtension>();
            text_BookName = transform.Find("parent/top/BookName").GetComponent<Text>();
            WebView = transform.Find("parent/WebView").gameObject;
            uibuttonextension_ListenBtn = transform.Find("parent/bottom/ListenBtn").GetComponent<UIButtonExtension>();
            uibuttonextension_AddCarButton = transform.Find("parent/bottom/AddCarButton").GetComponent<UIButtonExtension>();
            uibuttonextension_BuyButtonEx = transform.Find("parent/bottom/BuyButtonEx").GetComponent<UIButtonExtension>();
            uibuttonextension_BuyCarBtn = transform.Find("parent/bottom/BuyCarBtn").GetComponent<UIButtonExtension>();
            image_RedPoint = transform.Find("parent/bottom/BuyCarBtn/RedPoint").GetComponent<Image>();
            text_RedPoint = transform.Find("parent/bottom/BuyCarBtn/RedPoint/RedPoint").GetComponent<Text>();

            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            // The page can close the window by calling method/exit; the message dictionary is
            // ignored.
            NativeWebView.Singleton.RegisterFunction("method/exit", (Dictionary<string, string> rawMessage) =>
            {
                ToBack();
            });
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            uibuttonextension_btn_Back.onClick.AddListener(ToBack);
            uibuttonextension_ListenBtn.onClick.AddListener(OnListenClick);
            uibuttonextension_AddCarButton.onClick.AddListener(OnAddCarClick);
            uibuttonextension_BuyCarBtn.onClick.AddListener(OnBuyCarClick);
        }
        void OnListenClick()
        {
        }

        void OnAddCarClick()
        {
        }

        void OnBuyCarClick()
        {
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Without a WebBookParam the method logs and returns, leaving the title and the page
            // untouched.
            mWebBookParam = mParam as WebBookParam;
            if (mWebBookParam == null)
            {
                LogUtils.Log(" mWebLiveParam == null");
                return;
            }

            // Only the parameter object is null-checked, so the caller must set BookData.
            text_BookName.text = mWebBookParam.BookData.BookPlanName;


            // Exceptions thrown by Load itself are logged and swallowed; the success and failure
            // callbacks only log the Url.
            try
            {
                NativeWebView.Singleton.Load(mWebBookParam.Url, (code, msg) =>
                {
                    LogUtils.Log("Load  succ =  succ" + mWebBookParam.Url);
                }, (code, msg) =>
                {
                    LogUtils.Log("Load  fail =  fail" + mWebBookParam.Url);
                }, true, "");
            }
            catch (System.Exception ex)
            {
                LogUtils.LogException(ex);
            }

        }
    }
}
