/*
 * Shows a titled list of free-zone content entries in a recycling scroll list that builds rows on
 * demand. InitUI finds the template row's widgets, the list view, the back button and the title,
 * and marks the list view as not yet initialized. UpdateScrollView keeps the data list that
 * GetItemByIndex reads later, then either sets the list view up, redraws the visible rows or
 * resizes the list.
 */
namespace ReadBook
{
    using SolreLor;
    using System.Collections.Generic;
    using SuperScrollView;
    using UnityEngine.UI;
    using UnityEngine;
    using System;

    public class UIFreeMorePanel : WWindow
    {
        [SerializeField] private UIButtonExtension uibuttonextension_bg;

        [SerializeField] private Image m_icon;

        [SerializeField] private Text m_name;

        [SerializeField] private Text m_description;

        [SerializeField] private Text m_peopleNum;

        [SerializeField] private Text m_sum;

        Text m_Title;
        Button m_Back;
        private LoopListView2 mLoopListView2;
        /// <summary>
        /// GetItemByIndex is called back by the list view after UpdateScrollView returns, so this
        /// must hold the list passed to the latest UpdateScrollView.
        /// </summary>
        private List<FreeZoneContentData> curFreeDataList;
        protected override void InitUI()
        {
            base.InitUI();
            uibuttonextension_bg = transform.Find("ScrollView/Viewport/Content/ContentItem/bg").GetComponent<UIButtonExtension>();
            m_icon = transform.Find("ScrollView/Viewport/Content/ContentItem/icon").GetComponent<Image>();
            m_name = transform.Find("ScrollView/Viewport/Content/ContentItem/name").GetComponent<Text>();
            m_description = transform.Find("ScrollView/Viewport/Content/ContentItem/description").GetComponent<Text>();
            m_peopleNum = transform.Find("ScrollView/Viewport/Content/ContentItem/peopleNum").GetComponent<Text>();
            m_sum = transform.Find("ScrollView/Viewport/Content/ContentItem/sum").GetComponent<Text>();
            mLoopListView2 = transform.Find("ScrollView").GetComponent<LoopListView2>();
            m_Back = transform.Find("parent/TopBar/btn_Back").GetComponent<Button>();
            m_Title = transform.Find("parent/TopBar/tittle").GetComponent<Text>();
            // Cleared so that the first UpdateScrollView with entries takes the InitListView
            // branch and registers GetItemByIndex.
            mLoopListView2.mListViewInited = false;
        }


        protected override void AddEvent()
        {
            base.AddEvent();
            m_Back.onClick.AddListener(ToBack);
        }
        public void UpdateScrollView(List<FreeZoneContentData> freeDataList, string title)
        {
            curFreeDataList = freeDataList;
            this.m_Title.text = title;
            // With no entries the title still changes, but the list view is left as it was; on
            // first use it is not initialized at all.
            if (freeDataList.Count == 0)
            {
                return;
            }
            if (!mLoopListView2.mListViewInited)
            {
                mLoopListView2.InitListView(freeDataList.Count, GetItemByIndex);
            }
            else if(mLoopListView2.ItemTotalCount == curFreeDataList.Count)
            {
                // The count matches what is shown, so the existing rows are only redrawn with the
                // new data; a different count, say 5 shown and 8 new, goes to SetListItemCount
                // instead.
                mLoopListView2.RefreshAllShownItem();
            }
            else
            {
                mLoopListView2.SetListItemCount(curFreeDataList.Count, true);
            }
        }
        private LoopListViewItem2 GetItemByIndex(LoopListView2 loopListView2, int index)
        {
            // Returning null for an index outside the stored list tells the list view there is no
            // row at that position.
            if (index < 0 || index >= curFreeDataList.Count)
            {
                return null;
            }    
            var item = loopListView2.NewListViewItem("ContentItem");
            FreeZoneContentItem contentCell = WObject.Create<FreeZoneContentItem>(item.gameObject);
            contentCell.SetContent(curFreeDataList[index], true, curFreeDataList.Count , index , false);
            return item;
        }
	}
}
