/*
 * Shows the points shop. After the window appears it sends a mall request, and the callback fills
 * the score label and builds one row per item from GameData's shopping mall data. The window
 * switches between the shop panel and a help panel. It shows UIntegralDescriptionWindow together
 * with the help panel and hides it with the shop panel. The help button is hidden when
 * HotFixGlobal.IsIOSReview is set.
 */
using SolreLor;
using MessageData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 商城 界面
    /// </summary>
    public class UIShopWindow : WWindow
    {
        public const string PrefabName = "Canvas_Shop";

        //返回按钮
        private Button butong_back;
        public Text text_Score;
        private GameObject objItem;
        private Transform content;
        public static int ShopID;

        /// <summary>
        /// Holds the "ui_mine" root itself, so hiding it hides the list and the top bar together;
        /// objHelp is a separate child of this window.
        /// </summary>
        private GameObject objshop;
        private GameObject objHelp;
        private Button buttonHelp;
        private Button buttonHelpBack;
        protected override void InitUI()
        {
            base.InitUI();
            Transform tr = this.transform.Find("ui_mine");
            this.butong_back = tr.Find("top/btn_back").GetComponent<Button>();
            this.butong_back.onClick.AddListener(OnClickBack);
            this.text_Score = tr.Find("top/imgoldbg/jifen").GetComponent<Text>();
            // The template sits inside content, and the row-count check in InitData relies on
            // that.
            this.objItem = tr.Find("shopBg/Scroll View/Viewport/Content/template").gameObject;
            this.objItem.SetActive(false);
            this.content = tr.Find("shopBg/Scroll View/Viewport/Content");
            this.objshop = tr.gameObject;
            this.objHelp = transform.Find("ui_help").gameObject;
            this.buttonHelp = transform.Find("ui_mine/top/imgoldbg/btnhelp").GetComponent<Button>();
            this.buttonHelp.onClick.AddListener(OnClickHelp);
            this.buttonHelpBack = this.objHelp.transform.Find("top2/btn_back").GetComponent<Button>();
            this.buttonHelpBack.onClick.AddListener(OnClickHelpBack);
            // Starts on the shop panel, which also obtains the description window through
            // ShowWindow and hides it.
            this.ShowObj(0);
            if (HotFixGlobal.IsIOSReview)
            {
                this.buttonHelp.gameObject.SetActive(false);
            }
            else
            {
                this.buttonHelp.gameObject.SetActive(true);
            }
            
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Passes "1", "30" and the last user id; InitData runs only in the completion
            // callback, so rows are built after the request finishes.
            CommonReqUtil.ReqShoppingMallMsg("1", "30", SystemPrefs.Current().lastUserId, () =>
            {
                this.InitData();
            });
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitData()
        {
            this.text_Score.text = TSingleton<GameData>.Singleton.GetShoppingMall.data.StudentJiFen;
            List<ReqShoppingMallJsonTypes.IntegralMall> list = TSingleton<GameData>.Singleton.GetShoppingMall.data.IntegralMall;
            // The content holds the inactive template plus one child per item, so childCount - 1
            // equal to the item count means the list is already built. If the count changed, the
            // old rows are removed and the list is built again.
            if ((this.content.childCount - 1) == list.Count)
            {
                return;
            }
            // Walks down from the last child and skips objItem so the template survives for
            // cloning; Unity's Destroy takes effect at the end of the frame, so childCount does
            // not shrink during the loop.
            for (int i = this.content.childCount - 1; i >= 0; i--)
            {
                GameObject child = this.content.GetChild(i).gameObject;
                if (child != this.objItem)
                {
                    GameObject.Destroy(child);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                // Each clone is activated, because the template is kept inactive, and then bound
                // to its mall item through ItemShop.
                GameObject Ga = TSingleton<RPrefab>.Singleton.Instantiate(this.objItem, this.content, "");
                Ga.SetActive(true);
                ItemShop gID = SolreLor.WObject.Create<ItemShop>(Ga);
                gID.InitItem(list[i]);
            }
        }
        /// <summary>
        /// 返回按钮点击
        /// </summary>
        private void OnClickBack()
        {
            this.ToBack();
        }
        private void OnClickHelp()
        {
            this.ShowObj(1);
        }
        private void OnClickHelpBack()
        {
            this.ShowObj(0);
        }
        private void ShowObj(int id)
        {
            if (id == 0)
            {
                this.objshop.SetActive(true);
                this.objHelp.SetActive(false);
                // ShowWindow returns the window instance, which is hidden straight away, so the
                // description window exists but is not visible while the shop panel is up.
                UIntegralDescriptionWindow message = TSingleton<UIManager>.Singleton.ShowWindow<UIntegralDescriptionWindow>(UIWindowType.UI_DESCRIPTIONWINDOW);
                message.Hide();
            }
            else
            {
                this.objshop.SetActive(false);
                this.objHelp.SetActive(true);
                // The help panel shows the description window alongside it; OnClickHelpBack hides
                // it again through ShowObj(0).
                TSingleton<UIManager>.Singleton.ShowWindow<UIntegralDescriptionWindow>(UIWindowType.UI_DESCRIPTIONWINDOW);
            }
        }
    }
}
