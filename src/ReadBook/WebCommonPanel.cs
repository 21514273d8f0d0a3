/*
 * Hosts a web page in a native web view and lets the page drive the surrounding header. InitUI
 * registers named callbacks with NativeWebView; each page action sets a new title, may resize the
 * view, and adds to the unSelectURL depth counter. OnShow reads WebUrlParam, requests the user's
 * points, picks the mall or plain layout, and loads the URL. Exit uses the counter to step back
 * through the page history first, and closes the window only at depth zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ICSharpCode.SharpZipLib.Zip;
using MessageData;


namespace ReadBook
{
    public class WebCommonPanel : WWindow
    {
        private Text mNameText;
        private GameObject WebView;
        private Button BtnCellSwitch;

        private WebUrlParam mWebUrlParam;

        private UIButtonExtension mBtnIntegral;
        private Text mNameTextTitle;
        /// <summary>
        /// Number of in-page steps taken since the start page. For example, mallDetail then
        /// mallCart gives 2, so two Exit calls go back through the pages and the third closes the
        /// window.
        /// </summary>
        private int unSelectURL = 0;

        private UniWebView mUniWebView;
        /// <summary>
        /// Copied from WebUrlParam.ISmall in OnShow; when Exit returns to depth 0, it decides
        /// whether the mall layout is restored.
        /// </summary>
        private bool mIsmall;
        /// <summary>
        /// Header text saved at the end of OnShow and put back when Exit brings the depth back to
        /// 0.
        /// </summary>
        string TitleName;
        private Text mIntegralText;

        private List<MessageData.ReqConsumptionJsonTypes.Gelunbilist> mGelunbilist;
        protected override void InitUI()
        {
            base.InitUI();
            mDestroyCondition = DestroyCondition.Immediate;
            WebView = transform.Find("WebView").gameObject;
            NativeWebView.Singleton.Init(WebView, Vector2.zero);
            BtnCellSwitch = gameObject.transform.Find("Button").GetComponent<Button>();
            BtnCellSwitch.onClick.AddListener(Exit);
            mUniWebView = WebView.GetComponent<UniWebView>();
            mNameText = transform.Find("Text").GetComponent<Text>();
            // Callbacks are registered by path, and each payload is a set of key/value pairs;
            // mallConfirm opens every value as an external URL, so a payload with two entries
            // opens two URLs.
            NativeWebView.Singleton.RegisterFunction("method/mallConfirm", (rawMessage) =>
            {
                foreach (var p in rawMessage) {
                   Application.OpenURL(p.Value);    
                }
            });

            NativeWebView.Singleton.RegisterFunction("method/exit", (rawMessage) =>
            {
                Exit();
            });
            
            NativeWebView.Singleton.RegisterFunction("method/goapp", (rawMessage) =>
            {
                GoIntoAPP();
            });
            //商品详情
            NativeWebView.Singleton.RegisterFunction("method/mallDetail", (rawMessage) =>
            {
                GoInToDown();
            });
            //下单成功
            NativeWebView.Singleton.RegisterFunction("method/mallPaySuc", (rawMessage)=>
            {
                BackToDown();
            });


            mBtnIntegral = transform.Find("bg/btnIntegral").GetComponent<UIButtonExtension>();
            mBtnIntegral.onClick.AddListener(OnOpenInteGral);
            mIntegralText = mBtnIntegral.transform.Find("Image/Text").GetComponent<Text>();
            // Hidden by default; OnShow shows it only for mall pages.
            mBtnIntegral.gameObject.SetActive(false);

            //我的订单返回
            NativeWebView.Singleton.RegisterFunction("method/ordergoback", (rawMessage) =>
            {
                OrderToBack();
            });
            //订单查看物流
            NativeWebView.Singleton.RegisterFunction("method/orderlist", (rawMessage) =>
            {
                OrderToList();
            });

            //提交订单
            NativeWebView.Singleton.RegisterFunction("method/mallConfirmOrder", (rawMessage) =>
            {
                mallConfirmOrder();
            });

            //地址管理
            NativeWebView.Singleton.RegisterFunction("method/mallAddress", (rawMessage) =>
            {
                mallAddress();
            });

            //编辑地址
            NativeWebView.Singleton.RegisterFunction("method/mallAddressEdit", (rawMessage) =>
            {
                mallAddressEdit();
            });

            //购物车
            NativeWebView.Singleton.RegisterFunction("method/mallCart", (rawMessage) =>
            {
                mallCart();
            });

        }

        protected override void OnShow()
        {
            base.OnShow();

            mWebUrlParam = mParam as WebUrlParam;
            if (mWebUrlParam == null)
            {
                LogUtils.Log("WebIDEILRPanel _webUrlParam == null");
                return;
            }

            mWebUrlParam.OnStartCallBack?.Invoke();

            // The callback runs when the response arrives. It updates the points label only when
            // jifen is non-empty; otherwise the label keeps its previous text.
            CommonReqUtil.ReqConsumption(Native.Singleton.Token, () => {

                if (GameData.Singleton.GetConsumption.data == null)
                {
                    LogUtils.LogError("GameData.Singleton.GetConsumption.data==null");
                    return;
                }

                mGelunbilist = GameData.Singleton.GetConsumption.data.gelunbilist;
                if (mGelunbilist == null)
                {
                    LogUtils.LogError("GameData.Singleton.GetConsumption.data.gelunbilist==null");
                    return;
                }

                if (!string.IsNullOrEmpty(GameData.Singleton.GetConsumption.data.jifen))
                {
                    mIntegralText.text = GameData.Singleton.GetConsumption.data.jifen;
                }
            });

            // Reset so a reused panel never starts with depth left over from a previous page.
            unSelectURL = 0;
            mNameText.text = mWebUrlParam.CoureName; 
            mIsmall = mWebUrlParam.ISmall;
            // The offsets set the view's edges inside this window: mall pages leave 225 units at
            // the top for the header and points button, other pages 129. Reassigning
            // ReferenceRectTransform makes UniWebView follow the new rect.
            if (mWebUrlParam.ISmall)
            {
                mBtnIntegral.gameObject.SetActive(true);
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -1f);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -225f);
                WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
            }
            else
            {
                mBtnIntegral.gameObject.SetActive(false);
                WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -1f);
                WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -129f);
                WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
            }
            WebView.gameObject.SetActive(true);
            // Failures reported through the fail callback are only logged; a thrown exception is
            // caught and logged, so the rest of OnShow still runs.
            try
            {
                NativeWebView.Singleton.Load(mWebUrlParam.WebUrl, (code, msg) =>
                {
                    LogUtils.Log("Load  succ =  succ" + mWebUrlParam.WebUrl);
                }, (code, msg) => {
                    LogUtils.Log("Load  fail =  fail" + mWebUrlParam.WebUrl);
                }, true, "");
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
            UpdtaUI();
            // Saved after the course name is set, so it holds that name and not a page title set
            // later.
            TitleName = mNameText.text;
        }

        public void OpenSelectView()
        {
            WebView.gameObject.SetActive(true);
        }

        private void OnOpenInteGral()
        {
            // Hidden while UIIntegralDetails is open; OpenSelectView is the public way to show it
            // again.
            WebView.gameObject.SetActive(false);
            TSingleton<UIManager>.Singleton.ShowWindow<UIIntegralDetails>(UIWindowType.UI_UIINTERAL_DETAILS); 
        }

        /// <summary>
        /// Product detail: one level deeper, with a new header title and a taller view (top inset
        /// 115); the points button keeps its state.
        /// </summary>
        private void GoInToDown()
        {
            mNameText.text = "商品详情";
           
            unSelectURL += 1;
            WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 1f);
            WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -115f);
            WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Payment success resets the depth to 0 and restores the mall layout, so the next Exit
        /// closes the window instead of going back through the order pages.
        /// </summary>
        private void BackToDown()
        {
            unSelectURL = 0;
            mNameText.text = "格伦商城"; 
            mBtnIntegral.gameObject.SetActive(true);
            WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -1f);
            WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -225f);
            WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Resets the depth so Exit closes this window instead of going back, then opens the main
        /// menu on the course tab and opens the lesson discuss panel.
        /// </summary>
        private void GoIntoAPP()
        {
            unSelectURL = 0;
            Exit();
            UIMainMenuTabWindow menu = TSingleton<UIManager>.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            menu.ShowTab(MENUTYPE.MenuState_KeCheng);
            menu.mUILessonDiscussPanel.UpdateUI();
            menu.mUILessonDiscussPanel.OpenMyPanel();    
        }


        /// <summary>
        /// Changes the layout and title but not the depth, so Exit does not count this page as a
        /// step.
        /// </summary>
        private void OrderToList()
        {
            mNameText.text = "订单物流";
            
            WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 1f);
            WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -129f);
            WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
        }
        
        /// <summary>
        /// This handler and the three that follow only set a new header title and add one depth
        /// step; the view keeps its current size.
        /// </summary>
        private void OrderToBack()
        {
            unSelectURL += 1;
            mNameText.text = "物流详情";
        }

        private void mallConfirmOrder()
        {
            unSelectURL += 1;
            mNameText.text = "提交订单";
        }

        private void mallAddress()
        {
            unSelectURL += 1;
            mNameText.text = "地址管理";
        }
        private void mallAddressEdit()
        {
            unSelectURL += 1;
            mNameText.text = "编辑地址";
        }

        private void mallCart()
        {
            unSelectURL += 1;
            mNameText.text = "购物车";
            WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, 1f);
            WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -115f);
            WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
        }



         private void UpdtaUI()
        {
           
        }

        /// <summary>
        /// Steps the page back once without changing unSelectURL, the header or the layout.
        /// </summary>
        public void ExitAll()
        {
            mUniWebView.GoBack();
        }

        public void Exit()
        {
            // With depth 1 from mallDetail on a mall page, Exit goes back, reaches 0, restores the
            // 225-unit layout and TitleName, and fires OnCloseCallBack; a second Exit closes the
            // window. OnCloseCallBack also fires on every step back that leaves the depth above 0.
            if (unSelectURL != 0)
            {
                mUniWebView.GoBack();
                unSelectURL -= 1;
                if (unSelectURL == 0)
                { 
                    if (mIsmall)
                    {
                        WebView.GetComponent<RectTransform>().offsetMin = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -1f);
                        WebView.GetComponent<RectTransform>().offsetMax = new Vector2(gameObject.GetComponent<RectTransform>().offsetMin.x, -225f);
                        WebView.GetComponent<UniWebView>().ReferenceRectTransform = WebView.GetComponent<RectTransform>();
                        mNameText.text = "格伦商城";     
                    }
                    mNameText.text = TitleName;
                    
                }
                mWebUrlParam?.OnCloseCallBack?.Invoke();
            }
            else
            {
                // At depth 0 the window closes. ToBack already invokes OnCloseCallBack, and the
                // parameter is then dropped so later page messages find it null.
                ToBack();
                mWebUrlParam = null;
            }
        }

        /// <summary>
        /// Esc closes the whole window at any depth, then still returns the base result.
        /// </summary>
        public override bool OnEscPress()
        {
            ToBack();
            return base.OnEscPress();
        }

        public override void ToBack()
        {
            // Invoked before base.ToBack, while the panel is still open.
            mWebUrlParam?.OnCloseCallBack?.Invoke();

            base.ToBack();

        }

        protected override void OnDestroy()
        {
            // Clears the parameter so this panel no longer holds its callbacks once destroyed.
            mWebUrlParam = null;
            base.OnDestroy();
        }
    }

}
