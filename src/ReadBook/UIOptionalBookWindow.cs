/*
 * Shows the books a learner may pick, with a cart button that carries a count badge. The caller
 * passes an OptionalBookParam as the window parameter. AfterShow empties the shared cart in
 * GameData.Singleton.GetOptionalBookInfoList.data, takes BookNum as the pick limit mBookCount, and
 * binds the shared BookInfo list to a SuperScrollView LoopListView2. Each row gets SetCarCount as
 * its change callback, so the badge follows every add or remove. The cart button opens the cart
 * window with the same parameter only when the cart holds a book, and going back empties the cart
 * again.
 */
using MessageData;
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

namespace ReadBook
{
    /// <summary>
    /// Window parameter; the whole object is passed on to the cart window, and BookNum becomes the
    /// pick limit mBookCount.
    /// </summary>
    public class OptionalBookParam
    {
        public string CourseId;
        public int BookNum;

    }

    public class UIOptionalBookWindow : WWindow
    {
        private UIButtonExtension button_btn_Back;
        private SuperScrollView.LoopListView2 mLoopListView;
        private UIButtonExtension uibuttonextension_BuyButtonEx;
        private UnityEngine.UI.Text text_Text;
        private UnityEngine.UI.Image image_maskbg;
        private UIButtonExtension button_gradBtn;
        private UnityEngine.UI.Text text_Text7;
        private UnityEngine.GameObject mRedPoint;
        private UnityEngine.UI.Image image_downImage;
        private UnityEngine.UI.Image image_upImage;
        private UnityEngine.GameObject togglegroup_Panel;
        private UnityEngine.UI.Toggle toggle_grad1;
        private UnityEngine.UI.Toggle toggle_grad2;
        private UnityEngine.UI.Text text_Text13;
        private UnityEngine.UI.Toggle toggle_grad3;
        private UnityEngine.UI.Text text_Text15;
        private UnityEngine.UI.Toggle toggle_grad4;
        private UnityEngine.UI.Text text_Text17;
        private UnityEngine.UI.Toggle toggle_grad5;
        private UnityEngine.UI.Text text_Text19;
        private UnityEngine.UI.Toggle toggle_grad6;
        private UnityEngine.UI.Text text_Text21;

        /// <summary>
        /// 可挑选本数
        /// </summary>
        public int mBookCount;

        /// <summary>
        /// 当前状态
        /// </summary>
        private bool IsGradShow;

        /// <summary>
        /// After AfterShow, this holds a reference to the shared BookInfo list, so rows read the
        /// same objects the cart works on.
        /// </summary>
        private List<OptionalBookInfo> mBookData = new List<MessageData.OptionalBookInfo>();

        private OptionalBookParam mOptionalBookParam;

        protected override void InitUI()
        {
            base.InitUI();

            this.button_btn_Back = this.transform.Find("parent/top/btn_Back").GetComponent<UIButtonExtension>();
            this.mLoopListView = this.transform.Find("parent/ScrollView").GetComponent<SuperScrollView.LoopListView2>();
            // Cleared so that the first UpdateMyLoopView calls InitListView; later calls only
            // refresh or resize the list.
            this.mLoopListView.mListViewInited = false;
            this.uibuttonextension_BuyButtonEx = this.transform.Find("parent/BuyButtonEx").GetComponent<UIButtonExtension>();
            this.text_Text = this.transform.Find("parent/BuyButtonEx/Text").GetComponent<UnityEngine.UI.Text>();
            this.mRedPoint = this.transform.Find("parent/BuyButtonEx/Image").gameObject;
            // The badge and its number stay hidden until SetCarCount finds books in the cart.
            this.mRedPoint .SetActive(false);
            this.text_Text.gameObject.SetActive(false);
            this.image_maskbg = this.transform.Find("parent/SortPanel/maskbg").GetComponent<UnityEngine.UI.Image>();
            this.image_maskbg.gameObject.SetActive(false);


            this.button_gradBtn = this.transform.Find("parent/SortPanel/gradBtn").GetComponent<UIButtonExtension>();
            this.text_Text7 = this.transform.Find("parent/SortPanel/gradBtn/Text").GetComponent<UnityEngine.UI.Text>();
            this.image_downImage = this.transform.Find("parent/SortPanel/gradBtn/downImage").GetComponent<UnityEngine.UI.Image>();
            this.image_upImage = this.transform.Find("parent/SortPanel/gradBtn/upImage").GetComponent<UnityEngine.UI.Image>();
            this.togglegroup_Panel = this.transform.Find("parent/SortPanel/Panel").gameObject;
            this.togglegroup_Panel.SetActive(false);
            this.toggle_grad1 = this.transform.Find("parent/SortPanel/Panel/grad1").GetComponent<UnityEngine.UI.Toggle>();
            this.toggle_grad2 = this.transform.Find("parent/SortPanel/Panel/grad2").GetComponent<UnityEngine.UI.Toggle>();
            this.text_Text13 = this.transform.Find("parent/SortPanel/Panel/grad2/Text").GetComponent<UnityEngine.UI.Text>();
            this.toggle_grad3 = this.transform.Find("parent/SortPanel/Panel/grad3").GetComponent<UnityEngine.UI.Toggle>();
            this.text_Text15 = this.transform.Find("parent/SortPanel/Panel/grad3/Text").GetComponent<UnityEngine.UI.Text>();
            this.toggle_grad4 = this.transform.Find("parent/SortPanel/Panel/grad4").GetComponent<UnityEngine.UI.Toggle>();
            this.text_Text17 = this.transform.Find("parent/SortPanel/Panel/grad4/Text").GetComponent<UnityEngine.UI.Text>();
            this.toggle_grad5 = this.transform.Find("parent/SortPanel/Panel/grad5").GetComponent<UnityEngine.UI.Toggle>();
            this.text_Text19 = this.transform.Find("parent/SortPanel/Panel/grad5/Text").GetComponent<UnityEngine.UI.Text>();
            this.toggle_grad6 = this.transform.Find("parent/SortPanel/Panel/grad6").GetComponent<UnityEngine.UI.Toggle>();
            this.text_Text21 = this.transform.Find("parent/SortPanel/Panel/grad6/Text").GetComponent<UnityEngine.UI.Text>();


        }

        protected override void AddEvent()
        {
            base.AddEvent();
            this.button_btn_Back.onClick.AddListener(this.Onbtn_BackClicked);
            this.uibuttonextension_BuyButtonEx.onClick.AddListener(this.OnBuyCarClick);
            this.button_gradBtn.onClick.AddListener(this.OngradBtnClicked);
            this.toggle_grad1.onValueChanged.AddListener(this.Ongrad1ValueChanged);
            this.toggle_grad2.onValueChanged.AddListener(this.Ongrad2ValueChanged);
            this.toggle_grad3.onValueChanged.AddListener(this.Ongrad3ValueChanged);
            this.toggle_grad4.onValueChanged.AddListener(this.Ongrad4ValueChanged);
            this.toggle_grad5.onValueChanged.AddListener(this.Ongrad5ValueChanged);
            this.toggle_grad6.onValueChanged.AddListener(this.Ongrad6ValueChanged);
        }


        void Onbtn_BackClicked()
        {
            ToBack();
        }


        /// <summary>
        /// IsGradShow is read before it flips, so the arrows and panel take the state the flag
        /// will hold after this click. The first click shows the panel and sets the flag to true.
        /// </summary>
        void OngradBtnClicked()
        {
            this.image_downImage.gameObject.SetActive(IsGradShow);
            this.image_upImage.gameObject.SetActive(!IsGradShow);
            togglegroup_Panel.SetActive(!IsGradShow);
            if (IsGradShow)
            {
                IsGradShow = false;
                this.text_Text7.color = Utils.GetColorForHtmlString("999999");
            }
            else
            {
                IsGradShow = true;
                this.text_Text7.color = Utils.GetColorForHtmlString("FF8345");
            }
        }
        void Ongrad1ValueChanged(bool arg)
        {
            
        }
        void Ongrad2ValueChanged(bool arg)
        {
            
        }
        void Ongrad3ValueChanged(bool arg)
        {
            
        }
        void Ongrad4ValueChanged(bool arg)
        {
            
        }
        void Ongrad5ValueChanged(bool arg)
        {
            
        }
        void Ongrad6ValueChanged(bool arg)
        {
            
        }

        /// <summary>
        /// Opens the cart window only for a non-empty cart and hands it the same OptionalBookParam;
        /// an empty cart shows a toast asking the user to pick books first, and missing shared data
        /// does nothing.
        /// </summary>
        void OnBuyCarClick()
        {
            if (GameData.Singleton.GetOptionalBookInfoList != null 
                && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                //购物车里图书的个数
                int carCount = GameData.Singleton.GetOptionalBookInfoList.data.GetCountCarBook();
                if (carCount != 0)
                {
                    UIManager.Singleton.ShowWindow<UIBuyCarWindow>(UIWindowType.UI_BUY_CAR_WINDOW,mOptionalBookParam);

                }
                else 
                {
                    Toast.Show("请选择图书后查看");
                }

            }

        }

        protected override void AfterShow()
        {
            base.AfterShow();

            // Without the shared book data, nothing is cleared or bound and the list stays empty.
            if (GameData.Singleton.GetOptionalBookInfoList == null ||
                GameData.Singleton.GetOptionalBookInfoList.data == null)
            {
                LogUtils.LogError("GameData.Singleton.GetBookinfolist.data is null");
                return;
            }
           mOptionalBookParam = mParam as OptionalBookParam;
            if (mOptionalBookParam == null)
            {
                LogUtils.LogError("mOptionalBookParam is null");
                return;
            }

            // The cart is emptied on every show, so picks from an earlier visit never carry over;
            // SetCarCount right after hides the badge.
            GameData.Singleton.GetOptionalBookInfoList.data.ClearCarBook();

            SetCarCount();

            // Each OptionalBookItem reads this limit through its window reference when the add
            // button is clicked.
            mBookCount = mOptionalBookParam.BookNum;

            mBookData = GameData.Singleton.GetOptionalBookInfoList.data.BookInfo;

            if(mBookData == null)
            {
                LogUtils.LogError("mBookData is null");
                return;
            }
            UpdateMyLoopView();

        }

     
        /// <summary>
        /// 刷新
        /// </summary>
        public void UpdateMyLoopView()
        {
            // The first call builds the list with the book count. Later calls refresh the visible
            // rows when the count is unchanged and set the new count otherwise: 12 books followed
            // by 12 refreshes, while 12 followed by 15 resizes.
            if (!mLoopListView.mListViewInited)
            {
                mLoopListView.InitListView(mBookData.Count, this.OnGetItemByIndex);
            }
            else
            {
                if (mLoopListView.ItemTotalCount == mBookData.Count)
                {
                    mLoopListView.RefreshAllShownItem();
                }
                else
                {
                    mLoopListView.SetListItemCount(mBookData.Count, false);
                }
            }

        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Out-of-range indices and null entries return null, so no row is made for them.
            if (index < 0 || index >= mBookData.Count)
            {
                return null;
            }

            OptionalBookInfo itemData = mBookData[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = loopList.NewListViewItem("item_template");
            // Each fetched row is bound anew, receiving SetCarCount and this window so it can
            // refresh the badge and read mBookCount.
            OptionalBookItem UIR_template = WObject.Create<OptionalBookItem>(item.gameObject);
            UIR_template.SetContent(itemData,SetCarCount, this);

            return item;

        }

        /// <summary>
        /// 设置个数
        /// </summary>
        public void SetCarCount()
        {
            // If the shared data is missing, the badge keeps its previous state.
            if (GameData.Singleton.GetOptionalBookInfoList == null ||
                GameData.Singleton.GetOptionalBookInfoList.data == null)
            {
                return;
            }
            //购物车里图书的个数
            int carCount = GameData.Singleton.GetOptionalBookInfoList.data.GetCountCarBook();
            // The badge and number show only for a count above zero; with 2 books in the cart, the
            // label reads "2".
            this.mRedPoint.SetActive(carCount>0);
            this.text_Text.gameObject.SetActive(carCount > 0);
            this.text_Text.text = carCount.ToString();
        }

        public override void ToBack()
        {
            base.ToBack();

            // Leaving the window empties the shared cart after the base back navigation runs.
            if (GameData.Singleton.GetOptionalBookInfoList != null && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                GameData.Singleton.GetOptionalBookInfoList.data.ClearCarBook();
            }
        }

    }
}
