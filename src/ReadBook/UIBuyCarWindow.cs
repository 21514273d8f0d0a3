/*
 * Shows the books in the shared buy list held by GameData, with a select-all toggle, a count label
 * and a submit button. AfterShow takes an OptionalBookParam, loads the books to buy, builds the
 * loop list and sets the toggle. OnGetItemByIndex binds each row to a BookCarItem, which calls
 * AddPrice after its own toggle changes. Select-all and clear change the shared list and then
 * refresh the rows and the count. Submitting sends the selected IDs with the course ID; on success
 * this window closes, the optional-book window is hidden and the course tab opens.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;


namespace ReadBook
{
    public class UIBuyCarWindow : WWindow
    {
        Button btn_Back;
        SuperScrollView.LoopListView2 mLoopListView;
        Toggle toggle_toggle0;
        Text text_Text;
        Text text_textPrice;
        UIButtonExtension uibuttonextension_ButtonEx;
        /// <summary>
        /// Rows of the loop list; this starts empty and is replaced in AfterShow with the list that
        /// GameData returns.
        /// </summary>
        List<MessageData.OptionalBookInfo> mSeleteBookData = new List<MessageData.OptionalBookInfo>();
        /// <summary>
        /// Set from mParam in AfterShow and read on submit for the required book count and the
        /// course ID.
        /// </summary>
        public OptionalBookParam mOptionalBookParam;
        protected override void InitUI()
        {
            base.InitUI();
            btn_Back = transform.Find("parent/top/btn_Back").GetComponent<Button>();
            mLoopListView = transform.Find("parent/ScrollView").GetComponent<SuperScrollView.LoopListView2>();
            toggle_toggle0 = transform.Find("parent/bottom/toggle0").GetComponent<Toggle>();
            text_Text = transform.Find("parent/bottom/Text").GetComponent<Text>();
            text_textPrice = transform.Find("parent/bottom/textPrice").GetComponent<Text>();
            uibuttonextension_ButtonEx = transform.Find("parent/bottom/ButtonEx").GetComponent<UIButtonExtension>();
        }
        protected override void AddEvent()
        {
            btn_Back.onClick.AddListener(Onbtn_BackClicked);
            uibuttonextension_ButtonEx.onClick.AddListener(OnBuyClick);
            toggle_toggle0.onValueChanged.AddListener(Ontoggle0ValueChanged);
        }

        void Onbtn_BackClicked()
        {
            ToBack();
        }

        void OnBuyClick()
        {
            string str_isbn = "";
            var origin_count = 0;
            if (GameData.Singleton.GetOptionalBookInfoList != null
                && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                str_isbn = GameData.Singleton.GetOptionalBookInfoList.data.GetBuyBookInfosByID();
                origin_count = GameData.Singleton.GetOptionalBookInfoList.data.GetCountCarBook();
            }
            // Submission needs the cart to hold exactly BookNum books: with BookNum 3 and two
            // books in the cart, the toast is shown and nothing is sent. This check runs first, so
            // an empty cart gets this message unless BookNum is 0.
            if (origin_count != mOptionalBookParam.BookNum)
            {
                Toast.Show("购物车还不满，请继续选择图书");
                return;
            }

            if (string.IsNullOrEmpty(str_isbn))
            {
                Toast.Show("请选择图书后进行提交");
                return;
            }
            CommonReqUtil.ReqAddZxBookMsg(str_isbn, mOptionalBookParam.CourseId,
                () =>
                {
                    // ToBack refreshes the optional-book window before that window is hidden here.
                    ToBack();
                    TSingleton<UIManager>.Singleton.HideWindows<UIOptionalBookWindow>(true);

                    Action TempAction = () =>
                    {
                        //跳转到历史 
                        UIMainMenuTabWindow window = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);

                        if (window != null)
                        {
                            // When the discuss panel is not yet present, the tab is shown first.
                            // The panel is then read again after a 0.1-second LeanTween delay, and
                            // opening is skipped if it is still null.
                            if (window.mUILessonDiscussPanel == null)
                            {
                                window.ShowTab(MENUTYPE.MenuState_KeCheng);

                                LeanTween.delayedCall(0.1f, () => { window.mUILessonDiscussPanel?.OpenMyPanel(); });
                            }
                            else
                            {
                                window.ShowTab(MENUTYPE.MenuState_KeCheng);

                                window.mUILessonDiscussPanel.OpenMyPanel();
                            }

                        }
                    };

                    // The navigation is handed to ReqMyCourseMsg as its callback instead of
                    // running at once.
                    CommonReqUtil.ReqMyCourseMsg(TempAction);
                });
        }

        /// <summary>
        /// Checking calls AllSelectCarBook and unchecking calls ClearCarBook on the shared list;
        /// either way the rows and the count label are refreshed.
        /// </summary>
        void Ontoggle0ValueChanged(bool arg)
        {
            if (arg)
            {
                //全选
                if (GameData.Singleton.GetOptionalBookInfoList != null
                    && GameData.Singleton.GetOptionalBookInfoList.data != null)
                {
                    GameData.Singleton.GetOptionalBookInfoList.data.AllSelectCarBook();
                }
            }
            else
            {
                if (GameData.Singleton.GetOptionalBookInfoList != null
                    && GameData.Singleton.GetOptionalBookInfoList.data != null)
                {
                    GameData.Singleton.GetOptionalBookInfoList.data.ClearCarBook();
                }
            }
            UpdateMyLoopView();
            AddPrice();
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mOptionalBookParam = mParam as OptionalBookParam;
            if (mOptionalBookParam == null)
            {
                LogUtils.LogError("mOptionalBookParam is null");
                return;
            }

            if (GameData.Singleton.GetOptionalBookInfoList == null || GameData.Singleton.GetOptionalBookInfoList.data == null)
            {
                LogUtils.Log("GameData.Singleton.GetOptionalBookInfoList.data == null ");
                return;
            }

            mSeleteBookData = GameData.Singleton.GetOptionalBookInfoList.data.GetBuyBookInfos();
            if (mSeleteBookData == null)
            {
                return;
            }

            UpdateMyLoopView();

            // Assigning isOn raises onValueChanged only when the value changes. So opening with
            // books while the toggle was off runs select-all, and opening with none while it was
            // on runs ClearCarBook.
            toggle_toggle0.isOn = mSeleteBookData.Count > 0;

            AddPrice();
        }

        void UpdateMyLoopView()
        {
            // The first call builds the list with OnGetItemByIndex as its item source. Later calls
            // redraw rows in place when the count is unchanged, and otherwise reset the item count
            // to match.
            if (!mLoopListView.mListViewInited)
            {
                mLoopListView.InitListView(mSeleteBookData.Count, OnGetItemByIndex);
            }
            else
            {
                if (mLoopListView.ItemTotalCount == mSeleteBookData.Count)
                {
                    mLoopListView.RefreshAllShownItem();
                }
                else
                {
                    mLoopListView.SetListItemCount(mSeleteBookData.Count, false);
                }
            }
        }

        SuperScrollView.LoopListViewItem2 OnGetItemByIndex(SuperScrollView.LoopListView2 loopList, int index)
        {
            // Out-of-range indices and null entries return null instead of a row.
            if (index < 0 || index >= mSeleteBookData.Count)
            {
                return null;
            }

            var itemData = mSeleteBookData[index];
            if (itemData == null)
            {
                return null;
            }

            var item = loopList.NewListViewItem("item_template");
            var itemScript = WObject.Create<BookCarItem>(item.gameObject);

            // AddPrice is handed to the row so that its toggle changes update the count label.
            itemScript.SetContent(itemData, AddPrice, this);
            return item;
        }

        void AddPrice()
        {
            var carCount = 0;
            if (GameData.Singleton.GetOptionalBookInfoList != null
                && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                carCount = GameData.Singleton.GetOptionalBookInfoList.data.GetCountCarBook();
            }
            // The label shows the cart count from GameData, not the size of mSeleteBookData,
            // joined with the 本 suffix.
            text_textPrice.text = StringUtils.AddText(carCount.ToString(), "本");
        }

        /// <summary>
        /// Closing also refreshes the optional-book window's list and cart count when that window
        /// exists.
        /// </summary>
        public override void ToBack()
        {
            base.ToBack();
            //刷新自选图书界面

            var window = TSingleton<UIManager>.Singleton.GetWindow<UIOptionalBookWindow>(UIWindowType.UI_OPTIONAL_BOOK_WINDOW);
            if (window != null)
            {
                window.UpdateMyLoopView();
                window.SetCarCount();
            }
        }
    }
}
