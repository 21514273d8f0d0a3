/*
 * Builds the main page as one vertical loop list from the banner data in GameData. The first Show
 * requests that data, and UpdateUI then sorts the entries by Position into per-section lists. It
 * flattens them into mAllItemList with marker rows: Id "-1" for the banner carousel, "-2" for the
 * button group and "-3" for each section header, followed by that section's entries.
 * OnGetItemByIndex turns each row into a prefab, passing the outer ScrollRect to the carousel and
 * keeping a reference to it so Show and Hide can reach it. Dragging recolors the logo and top
 * buttons from the vertical scrollbar position.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using MessageData;
using Newtonsoft.Json;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace ReadBook
{
    public class UIMainPanel : WObject
    {
        private LoopListView2 mLoopList;
        private List<ReqMainBannerJsonTypes.Guanggao> mCoures = new List<ReqMainBannerJsonTypes.Guanggao>();
        /// <summary>
        /// Position "1" entries; used only to decide whether the carousel row is added.
        /// </summary>
        private List<ReqMainBannerJsonTypes.Guanggao> mBanners = new List<ReqMainBannerJsonTypes.Guanggao>();
        /// <summary>
        /// Flat row list that OnGetItemByIndex reads by index.
        /// </summary>
        private List<ReqMainBannerJsonTypes.Guanggao> mAllItemList = new List<ReqMainBannerJsonTypes.Guanggao>();
        private ScrollRect mScrollRect;
        /// <summary>
        /// Opaque color (34,34,34) used for the top icons once the list is scrolled away from the
        /// top.
        /// </summary>
        private Color32 settingColor = new Color32((byte)34,(byte)34,(byte)34,(byte)255);

        private List<ReqMainBannerJsonTypes.Guanggao> mSystemCourse = new List<ReqMainBannerJsonTypes.Guanggao>();
        private List<ReqMainBannerJsonTypes.Guanggao> mExperienceLesson = new List<ReqMainBannerJsonTypes.Guanggao>();
        private List<ReqMainBannerJsonTypes.Guanggao> mSalesPromotion = new List<ReqMainBannerJsonTypes.Guanggao>();
        private List<ReqMainBannerJsonTypes.Guanggao> mOptionalBook = new List<ReqMainBannerJsonTypes.Guanggao>();
        /// <summary>
        /// The carousel built most recently by OnGetItemByIndex; it is null until the "-1" row is
        /// created.
        /// </summary>
        private BannerPanel mBannerPanel;
        /// <summary>
        /// Ensures the banner data is requested only on the first Show.
        /// </summary>
        private bool IsInit;
        private Transform mSaliencyMap;
        private Transform mLogo;
        private Button mSerarch;
        private Button mMessage;

        protected override void InitUI()
        {
            base.InitUI();
            mLoopList = transform.Find("ScrollView").GetComponent<LoopListView2>();
            mScrollRect = transform.Find("ScrollView").GetComponent<ScrollRect>();
            mLoopList.mListViewInited = false;
            mSaliencyMap = transform.Find("SaliencyMap");
            mLogo = transform.Find("BtnPanel/logo");
            mSerarch = transform.Find("BtnPanel/Serarch").GetComponent<Button>();
            // Both buttons start hidden; OnDrag still recolors their images.
            mSerarch.gameObject.SetActive(false);
            mMessage = transform.Find("BtnPanel/Message").GetComponent<Button>();
            mMessage.gameObject.SetActive(false);
            IsInit = false;
            // Recoloring runs while dragging and on release, so the icons match where the list
            // ends.
            mLoopList.mOnDragingAction = OnDrag;
            mLoopList.mOnEndDragAction = OnDrag;
        }
        private void OnDrag()
        {
            // Unity's vertical scrollbar value is 1 at the top, so above 0.8 (near the top) the
            // icons are white and further down they take settingColor.
            if(mScrollRect.verticalScrollbar.value>0.8f)
            {
                mSerarch.GetComponent<Image>().color = Color.white;
                mMessage.GetComponent<Image>().color = Color.white;
                mLogo.GetComponent<Image>().color = Color.white;
            }
            else
            {
                mSerarch.GetComponent<Image>().color = settingColor;
                mMessage.GetComponent<Image>().color = settingColor;
                mLogo.GetComponent<Image>().color = settingColor;
            }
        }

        public override void Show()
        {
            base.Show();
            if (!IsInit)
            {
                IsInit = true;
                // UpdateUI runs as the callback once the main banner data has been fetched.
                CommonReqUtil.GetMainBannerData(UpdateUI, false);

            }

            // The carousel's timer is resumed alongside this panel.
            if (mBannerPanel != null)
            {
                mBannerPanel.Show();
            }
        }

        /// <summary>
        /// Clears and refills the section lists, then rebuilds the row list in a fixed order before
        /// refreshing the list view.
        /// </summary>
        void UpdateUI()
        {
            if (mCoures==null)
            {
                mCoures=new List<ReqMainBannerJsonTypes.Guanggao>();
            }

            mCoures.Clear();
            if (mBanners==null)
            {
                mBanners=new List<ReqMainBannerJsonTypes.Guanggao>();
            }

            mBanners.Clear();

            if (mSystemCourse == null)
            {
                mSystemCourse = new List<ReqMainBannerJsonTypes.Guanggao>();
            }

            mSystemCourse.Clear();

            if (mExperienceLesson==null)
            {
                mExperienceLesson= new List<ReqMainBannerJsonTypes.Guanggao>();
            }
            mExperienceLesson.Clear();

            if (mSalesPromotion==null)
            {
                mSalesPromotion= new List<ReqMainBannerJsonTypes.Guanggao>();
            }
            mSalesPromotion.Clear();

            if (mAllItemList==null)
            {
                mAllItemList= new List<ReqMainBannerJsonTypes.Guanggao>();
            }
            mAllItemList.Clear();
            // With no data the method logs and returns before UpdateLoopView, so the list view is
            // not refreshed.
            if (TSingleton<GameData>.Singleton.MainBannerData==null || TSingleton<GameData>.Singleton.MainBannerData.data==null || TSingleton<GameData>.Singleton.MainBannerData.data.guanggao==null)
            {
                LogUtils.LogError("GameData.Singleton.MainBannerData.data.guanggao = null");
                return;
            }
            // Entries are split by their Position string: 1 carousel, 2 experience, 3 promotion, 4
            // system, 5 optional, 9 into mCoures.
            mCoures.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item=>item.Position.Equals(9.ToString())));

            mBanners.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(1.ToString())));
            mSystemCourse.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(4.ToString())));
            mExperienceLesson.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(2.ToString())));
            mSalesPromotion.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(3.ToString())));
            mOptionalBook.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(5.ToString())));
            if (mBanners.Count>0)
            {
                // The carousel marker row is added only when there are position "1" banners.
                mAllItemList.Add(new ReqMainBannerJsonTypes.Guanggao() { Id = "-1" });
            }
            // The button group row is always present, so the list has at least one row.
            mAllItemList.Add(new ReqMainBannerJsonTypes.Guanggao() { Id = "-2" });
            // Sections follow in the order experience, promotion, system, optional; each is a "-3"
            // header carrying its title, then its entries.
            if (mExperienceLesson.Count>0)
            {
                ReqMainBannerJsonTypes.Guanggao item = new ReqMainBannerJsonTypes.Guanggao() { Id = "-3",ItemTitle= "体验课" };

                mAllItemList.Add(item);
                mAllItemList.AddRange(mExperienceLesson);
            }

            if (mSalesPromotion.Count>0)
            {
                ReqMainBannerJsonTypes.Guanggao item = new ReqMainBannerJsonTypes.Guanggao() { Id = "-3", ItemTitle = "促销课" };

                mAllItemList.Add(item);
                mAllItemList.AddRange(mSalesPromotion);
            }
            if (mSystemCourse.Count > 0)
            {
                ReqMainBannerJsonTypes.Guanggao item = new ReqMainBannerJsonTypes.Guanggao() { Id = "-3", ItemTitle = "系统课" };

                mAllItemList.Add(item);
                mAllItemList.AddRange(mSystemCourse);
            }
            if (mOptionalBook.Count > 0)
            {
                ReqMainBannerJsonTypes.Guanggao item = new ReqMainBannerJsonTypes.Guanggao() { Id = "-3", ItemTitle = "自选课" };

                mAllItemList.Add(item);
                mAllItemList.AddRange(mOptionalBook);
            }

            UpdateLoopView();
        }

        public override void Hide()
        {
            base.Hide();
            if (mBannerPanel != null)
            {
                mBannerPanel.Hide();

            }
        }
        private void UpdateLoopView()
        {
            if (mAllItemList == null)
            {
                return;
            }
            // The list view is created on the first call; later calls reuse it.
            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mAllItemList.Count, OnGetItemByIndex);
            }
            else
            {
                // If the row count is unchanged, shown items are redrawn; otherwise the count is
                // updated without resetting the scroll position.
                if (mLoopList.ItemTotalCount == mAllItemList.Count)
                {
                    mLoopList.RefreshAllShownItem();
                }
                else
                {
                    mLoopList.SetListItemCount(mAllItemList.Count, false);
                }

            }

        }
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (mAllItemList == null)
            {
                return null;
            }
            // Indices outside the row list produce no item.
            if (index < 0 || index >= mAllItemList.Count)
            {
                return null;
            }
            ReqMainBannerJsonTypes.Guanggao rawImageDataSource = mAllItemList[index];
            if (rawImageDataSource == null)
            {
                return null;
            }

            LoopListViewItem2 item ;
            // Marker Ids pick the prefab; any other row is a course entry.
            if (rawImageDataSource.Id.Equals("-1"))
            {
                item = loopList.NewListViewItem("BannerPanel");

                // Each time the carousel row is built, this reference moves to the new panel,
                // which gets the outer ScrollRect for its nested scrolling.
                mBannerPanel = Create<BannerPanel>(item.gameObject);

                mBannerPanel.SetContent(mScrollRect,mSaliencyMap);
            }
            else if (rawImageDataSource.Id.Equals("-2"))
            {
                item = loopList.NewListViewItem("GroupBtnPanel");

                Create<GroupBtnPanel>(item.gameObject);

            }
            else if (rawImageDataSource.Id.Equals("-3"))
            {

                item = loopList.NewListViewItem("LessonSystem");

                // The header row shows the section title stored on the marker entry.
                Create<BookPanel>(item.gameObject).SetContent(rawImageDataSource.ItemTitle);

            }

            else if(rawImageDataSource.Position==2.ToString())
            {
                item = loopList.NewListViewItem("SellBookItem");
                Create<SellBookItem>(item.gameObject).SetContent(rawImageDataSource);
            }
            else
            {
                item = loopList.NewListViewItem("SellBookItem1");

                Create<SellBookItem>(item.gameObject).SetContent(rawImageDataSource);
            }


            return item;

        }
    }

}
