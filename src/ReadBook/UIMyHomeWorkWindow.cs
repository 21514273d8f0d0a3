/*
 * Shows a paged homework list in a LoopListView2: either the viewer's own work (Ismy 1) or a
 * shared wall, filtered by the HomeWorkShowWindowParam passed when the window opens. AfterShow
 * resets paging and requests page 1. Each non-empty page is appended to mHomeList, and the list is
 * sized to mHomeList.Count + 1, the extra last row being a loading tip. Dragging past the last
 * entry arms the tip, releasing requests the next page, and OnDataSourceLoadMoreFinished settles
 * the tip and grows the list. Rows are ItemMyHomeWork cells cached by index, so one row starting
 * audio can reset the others.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SolreLor;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine.Video;
using MessageData;
using UnityEngine.EventSystems;
using GFramework;

namespace ReadBook
{
	/// <summary>
	/// Filter values sent with every list request. Ismy 1 selects the viewer's own homework and
	/// also picks the window title.
	/// </summary>
	public class HomeWorkShowWindowParam
    {
        public int BookId;
        public int Ismy;        
        public int Courseid;
        public int Bookplanid;
    }

    public class UIMyHomeWorkWindow : WWindow
    {
        Button mButong_back;              //返回按鈕
        GameObject mObjNothing;
        Text mDesText;
        Text mText;
        LoopListView2 mLoopListView;
        /// <summary>
        /// All loaded entries in page order. Row i of the list view shows mHomeList[i], and row
        /// Count is the loading tip.
        /// </summary>
        public List<MessageData.ReqZuoYeListJsonTypes.HomeWorkList> mHomeList = new List<MessageData.ReqZuoYeListJsonTypes.HomeWorkList>();
        /// <summary>
        /// The last cell created for each row index, replaced whenever that index is rebuilt. It is
        /// read only to reset audio icons.
        /// </summary>
        Dictionary<int, ItemMyHomeWork> mItemMyHomeWorkDic = new Dictionary<int, ItemMyHomeWork>();
        /// <summary>
        /// The pull distance past the last row that arms loading, and also the height the tip row
        /// gets while it is shown.
        /// </summary>
        private float mLoadingTipItemHeight = 40f;
        private HomeWorkShowWindowParam mHomeWorkShowWindowParam;
        private LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
        /// <summary>
        /// Clears the data and the cell cache, and marks the list view uninitialised so the first
        /// UpdateItem calls InitListView. The drag hooks drive the load-more tip.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mButong_back = transform.Find("top/btn_back").GetComponent<Button>();
            mText = transform.Find("top/Text").GetComponent<Text>();
            mObjNothing = transform.Find("nothing").gameObject;
            mObjNothing.SetActive(false);            
            mLoopListView = transform.Find("Scroll View").GetComponent<LoopListView2>();
            mLoopListView.mListViewInited = false;
            if (mHomeList == null)
            {
                mHomeList = new List<MessageData.ReqZuoYeListJsonTypes.HomeWorkList>();
            }
            mHomeList.Clear();
            if (mItemMyHomeWorkDic == null)
            {
                mItemMyHomeWorkDic = new Dictionary<int, ItemMyHomeWork>();
            }
            mItemMyHomeWorkDic.Clear();
            mLoopListView.mOnBeginDragAction = OnBeginDrag;
            mLoopListView.mOnDragingAction = OnDraging;
            mLoopListView.mOnEndDragAction = OnEndDrag;
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mButong_back.onClick.AddListener(OnClickBack);
        }
        /// <summary>
        /// Page size sent with every list request.
        /// </summary>
        private int mLoadMoreCount = 10;
        /// <summary>
        /// Returns without requesting anything if the window was opened without a
        /// HomeWorkShowWindowParam. Both page counters start at 1, so the first pull-up asks for
        /// page 2.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            mHomeWorkShowWindowParam = mParam as HomeWorkShowWindowParam;
            if (mHomeWorkShowWindowParam == null)
            {
                LogUtils.LogError("mHomeWorkShowWindowParam is null ");
                return;
            }
            if (mHomeList == null)
            {
                mHomeList = new List<MessageData.ReqZuoYeListJsonTypes.HomeWorkList>();
            }
            mHomeList.Clear();
            pageCount = 1;
            mCurrentPageCount = pageCount;
            if(mText!=null)
            {
                mText.text = mHomeWorkShowWindowParam.Ismy == 1 ? "我的作业" : "作业墙";
            }
            InitData();
        }

        /// <summary>
        /// Requests page pageCount and rebuilds the row count whatever the result code, so an empty
        /// or failed first page shows the "nothing" panel.
        /// </summary>
        public void InitData()
        {            
            ReqZuoyeListMsg(mHomeWorkShowWindowParam.Ismy, mHomeWorkShowWindowParam.Courseid, mHomeWorkShowWindowParam.BookId,
                mHomeWorkShowWindowParam.Bookplanid,mLoadMoreCount, pageCount,code=> {
                UpdateItem();
            });
        }

        private void OnClickBack()
        {            
            ToBack();
        }

        /// <summary>
        /// Sizes the list one row larger than the data to make room for the tip; 10 entries give 11
        /// rows, with index 10 as the tip.
        /// </summary>
        private void UpdateItem()
        {
            if (mHomeList.Count == 0)
            {
                mObjNothing.SetActive(true);
            }
            else
            {
                mObjNothing.SetActive(false);
            }
            if (!mLoopListView.mListViewInited)
            {
                mLoopListView.InitListView(mHomeList.Count + 1, OnGetItemByIndex);
            }
            else
            {
                mLoopListView.SetListItemCount(mHomeList.Count + 1);
            }
        }

        /// <summary>
        /// The index equal to the data count gets the ItemHomeWorkWall1 tip prefab, and each other
        /// valid index gets an ItemHomeWorkWall0 cell bound to its entry. The last data row has its
        /// Padding set to 0.
        /// </summary>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0)
            {
                return null;
            }
            LogUtils.Log(" index 2 = "+ index + "     "+ GetTotalItemCount());
            if (index == GetTotalItemCount())
            {
                LoopListViewItem2 go = listView.NewListViewItem("ItemHomeWorkWall1");
                UpdateLoadingTip(go);
                return go;
            }
            MessageData.ReqZuoYeListJsonTypes.HomeWorkList itemData = GetItemDataByIndex(index);
            if (itemData == null)
            {
                return null;                
            }
            LoopListViewItem2 itemCellObj = listView.NewListViewItem("ItemHomeWorkWall0");
            // A new ItemMyHomeWork wrapper is created for the cell on every fetch, and the
            // dictionary keeps the latest one per index.
            var curVideoItem = Create<ItemMyHomeWork>(itemCellObj.gameObject);
            curVideoItem.SetContent(this,itemData, mLoopListView, index, mHomeWorkShowWindowParam.Ismy);
            if (mItemMyHomeWorkDic.ContainsKey(index))
            {
                mItemMyHomeWorkDic[index] = curVideoItem;
            }
            else
            {
                mItemMyHomeWorkDic.Add(index, curVideoItem);
            }
            if (index == GetTotalItemCount() - 1)
            {
                itemCellObj.Padding = 0;
            }
            return itemCellObj;
        }

        /// <summary>
        /// Called by a row that is about to play audio. Every other cached row is told to go back
        /// to its play icon.
        /// </summary>
        public void RestOtherAudioState(int index)
        {
            if (mItemMyHomeWorkDic == null)
            {
                return;
            }
            foreach (var item in mItemMyHomeWorkDic)
            {
                if (!item.Key.Equals(index))
                {
                    item.Value.RestAudioState(index);
                }
            }
        }

        /// <summary>
        /// Appends the page to mHomeList and reports 1, or reports 0 when the page is empty. A failed
        /// request or a null or missing response reports -1.
        /// </summary>
        public void ReqZuoyeListMsg(int ismy,int courseid,int bookid,int bookplanid,int pagesize,int p, Action<int> action)
        {
            // Each call appends rather than replaces, so callers clear mHomeList before requesting
            // page 1. mCurrentPageCount moves to p only when a non-empty page arrives.
            new MessageData.ReqZuoYeListMsg(ismy,courseid, bookid, bookplanid,pagesize,p).Send().SetOnComplete(rsp =>
            {
                var tmpRsp = rsp as MessageData.ReqZuoYeList;
                if (null != tmpRsp && tmpRsp.data!=null)
                {
                    if (tmpRsp.data.ZuoYeList != null && tmpRsp.data.ZuoYeList.Count > 0)
                    {
                        mHomeList.AddRange(tmpRsp.data.ZuoYeList);
                        mCurrentPageCount = p;
                        action?.Invoke(1);
                    }
                    else
                    {
                        action?.Invoke(0);
                    }
                }
                else
                {
                    action?.Invoke(-1);
                }
            }).SetOnFiled(() => action?.Invoke(-1));
        }

        /// <summary>
        /// Out-of-range indices, including the tip row's index, return null.
        /// </summary>
        public MessageData.ReqZuoYeListJsonTypes.HomeWorkList GetItemDataByIndex(int index)
        {
            if (index < 0 || index >= mHomeList.Count)
            {
                return null;
            }            
            return mHomeList[index];
        }

        public int GetTotalItemCount()
        {
            if (mHomeList == null)
            {
                return 0;
            }
            return mHomeList.Count;
        }
        #region 上拉加载更多
        /// <summary>
        /// pageCount,当前页码， mCurrentPageCount 刷新页码
        /// </summary>
        int pageCount;
        int mCurrentPageCount;
        private void OnBeginDrag()
        {

        }

        /// <summary>
        /// Tracks the pull gesture. Both the tip row and the last data row must be on screen, and
        /// nothing changes while a load is pending.
        /// </summary>
        private void OnDraging()
        {
            if (mLoopListView.ShownItemCount == 0)
            {
                return;
            }
            if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            LoopListViewItem2 tipItem = mLoopListView.GetShownItemByItemIndex(GetTotalItemCount());
            if (null == tipItem)
            {
                return;
            }
            LoopListViewItem2 lastItemShow2 = mLoopListView.GetShownItemByItemIndex(GetTotalItemCount() - 1);
            if (null == lastItemShow2)
            {
                return;
            }
            // The last row's bottom edge plus the viewport size is compared with the tip height.
            // With an 800-unit viewport, a bottom edge at -760 gives 40 and moves the tip from
            // None to WaitRelease; falling back below 40 returns it to None.
            if ((mLoopListView.GetItemCornerPosInViewPort(lastItemShow2, ItemCornerEnum.LeftBottom).y + mLoopListView.ViewPortSize) >= mLoadingTipItemHeight)
            {
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(tipItem);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;              
                UpdateLoadingTip(tipItem);
            }
        }

        /// <summary>
        /// On release, re-measures the tip row. Only if the tip was armed (WaitRelease) does it
        /// switch to WaitLoad and request the next page.
        /// </summary>
        private void OnEndDrag()
        {

            if (mLoopListView.ShownItemCount == 0)
            {
                return;
            }
            if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            LoopListViewItem2 tipItem = mLoopListView.GetShownItemByItemIndex(GetTotalItemCount());
            if (null == tipItem)
            {
                return;
            }
            mLoopListView.OnItemSizeChanged(tipItem.ItemIndex);            
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitLoad;
            UpdateLoadingTip(tipItem);
            // mCurrentPageCount keeps the last confirmed page while pageCount advances; the first
            // load-more sets them to 1 and 2.
            mCurrentPageCount = pageCount;
            pageCount++;
            ReqZuoyeListMsg(mHomeWorkShowWindowParam.Ismy, mHomeWorkShowWindowParam.Courseid, mHomeWorkShowWindowParam.BookId,
                mHomeWorkShowWindowParam.Bookplanid, mLoadMoreCount, pageCount,OnDataSourceLoadMoreFinished);
        }

        /// <summary>
        /// 加载更多完成,将加载的数据插入到最后一个Item前面。
        /// </summary>
        void OnDataSourceLoadMoreFinished(int code)
        {
            // A failed request returns the tip to None and steps pageCount back so the next pull
            // asks for the same page again.
            if (code < 0)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                pageCount--;
            }
            else if (code == 0)
            {
                // An empty page leaves pageCount advanced and writes an end-of-list message into
                // the cached tip text.
                mLoadingTipStatus = LoadingTipStatus.None;
                if (mDesText != null)
                {
                    mDesText.text = "我到底了！";
                }
            }
            else
            {
                // A non-empty page grows the row count to cover the new entries without resetting
                // the scroll position. Shown rows are then refreshed so the tip moves below the
                // new entries.
                if (mLoopListView.ShownItemCount == 0)
                {
                    return;
                }
                if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
                {
                    mLoadingTipStatus = LoadingTipStatus.None;
                    mLoopListView.SetListItemCount(mHomeList.Count + 1, false);
                    mLoopListView.RefreshAllShownItem();
                }
            }
        }
        /// <summary>
        /// 刷新提示界面
        /// </summary>
        void UpdateLoadingTip(LoopListViewItem2 item)
        {
            // Also caches the tip's text in mDesText for OnDataSourceLoadMoreFinished. Status None
            // hides the tip and collapses it to 0 height, while WaitRelease and WaitLoad show it
            // at mLoadingTipItemHeight with different text.
            if (item == null)
            {
                return;
            }
            mDesText = item.transform.Find("parent/DesText").GetComponent<Text>();
            if (mDesText == null)
            {
                return;
            }
            Image loadingImage = item.transform.Find("parent/DesText/loading").GetComponent<Image>();
            if (loadingImage == null)
            {
                return;
            }
            // Starts a rotation tween on the spinner icon each time the tip is refreshed.
            LeanTween.rotateZ(loadingImage.gameObject, 180, 0.3f).setLoopType(LeanTweenType.easeInOutBack).setLoopCount(99999);
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                item.gameObject.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                item.gameObject.SetActive(true);
                mDesText.text = "上滑加载更多数据";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                item.gameObject.SetActive(true);
                mDesText.text = "加载更多数据中";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
        }
        #endregion
        /// <summary>
        /// Clears the homework list held in GameData, empties the list view and stops music before
        /// the base close runs.
        /// </summary>
        public override void ToBack()
        {
            if(TSingleton<GameData>.Singleton.GetHomeWorkList!=null)
            {
                if(TSingleton<GameData>.Singleton.GetHomeWorkList.data!=null)
                {
                    TSingleton<GameData>.Singleton.GetHomeWorkList.data.Clear();
                }
            }
            if (mLoopListView != null)
            {
                mLoopListView.SetListItemCount(0);
            }
            Utils.StopMusic();
            base.ToBack();
        }        
    }
}
