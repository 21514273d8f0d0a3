/*
 * Builds the free-zone home page as one recycled scroll view with three sections: live replays,
 * quality lessons and audio. Each section has a title row and at most two content rows, and a gray
 * separator row sits between sections. SortScrollView takes the three lists from the open
 * UIFreeLessonWindow, caps each shown count at two, and sizes the list at those counts plus five
 * fixed rows (three titles and two separators). OnGetItemByIndex maps each row index back to a
 * section and a position in that section's list. The window calls SortScrollView again once its
 * request has filled the lists.
 */
using System.Collections.Generic;
using SolreLor;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIFreeLessonPanel : WWindow
    {
        private Dictionary<string, List<FreeZoneContentData>> dict_Test = new Dictionary<string, List<FreeZoneContentData>>();
        private LoopListView2 mloopListView2;
        //saveDataType
        private List<FreeZoneContentData> zhiboList;
        private List<FreeZoneContentData> jingPinList;
        private List<FreeZoneContentData> yinPinList;
        //最多显示几个数据  大于最大数量显示更多按钮
        private int maxShowNum = 2;
        //最多能显示的数据数量
        private int zhiboNum = 0;
        private int jingPinNum = 0;
        private int yinPinNum = 0;

        protected override void InitUI()
        {
            base.InitUI();
            mloopListView2 = transform.Find("ScrollView").GetComponent<LoopListView2>();
            // Cleared so the SortScrollView call below initializes the list instead of refreshing
            // it.
            mloopListView2.mListViewInited = false;
            SortScrollView();
        }

        public void SortScrollView()
        {
            // The lists are read from the free-lesson window, which must already be registered
            // with UIManager under this window type.
            var ss = TSingleton<UIManager>.Singleton.GetWindow<UIFreeLessonWindow>(UIWindowType.UI_FREE_LESSON_WINDOW);
            zhiboList = ss.mLiveList;
            jingPinList = ss.mQualityList;
            yinPinList = ss.mAudioList;
            //直播 默认显示2个 加Title(2+1) + Gray(1)
            if (zhiboList.Count > 2)
            {
                zhiboNum = 2;
            }
            else
            {
                zhiboNum = zhiboList.Count;
            }

            //精品 默认显示2个 加Title(2+1) + Gray(1)
            if (jingPinList.Count > 2)
            {
                jingPinNum = 2;
            }
            else
            {
                jingPinNum = jingPinList.Count;
            }

            //音视频 默认显示2个 加Title(2+1) + Gray(1)
            if (yinPinList.Count > 2)
            {
                yinPinNum = 2;
            }
            else
            {
                yinPinNum = yinPinList.Count;
            }


            if (!mloopListView2.mListViewInited)
            {
                // Worked example: 5 live, 1 quality and 0 audio entries give 2 + 1 + 0 + 5 = 8
                // rows.
                mloopListView2.InitListView((zhiboNum + jingPinNum + yinPinNum+5), OnGetItemByIndex);
                return;
            }

            // When the row count is unchanged, only the visible rows are redrawn. Otherwise the
            // count is reset with the second argument true.
            if (mloopListView2.ItemTotalCount == (zhiboNum + jingPinNum + yinPinNum+5))
            {
                mloopListView2.RefreshAllShownItem();
            }
            else
            {
                mloopListView2.SetListItemCount((zhiboNum + jingPinNum + yinPinNum+5), true);
            }
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index > (zhiboNum + jingPinNum + yinPinNum+5))
            {
                return default;
            }

            LoopListViewItem2 item = null;
            //Title  Content  Gray   Title  Content  Gray   Title Content

              if(index == 0)
            {
                item = loopList.NewListViewItem("TittleItem");
                FreeZoneTittleItem tittleItem = WObject.Create<FreeZoneTittleItem>(item.gameObject);
                bool isShowAll=false;
                if (zhiboList.Count > maxShowNum)
                {
                    isShowAll=true;
                }
                tittleItem.SetContent(FreeZoneShowType.FamousTeacherLive,isShowAll);
                
            }else if (index < (zhiboNum + 1))
            {
                item = loopList.NewListViewItem("ContentItem");
                int a;//溢出变量
                // With two live rows, a = index - 1, so rows 1 and 2 read entries 0 and 1. With at
                // most one row, the only possible row reads entry 0.
                if (zhiboNum == 2)
                {
                    //如果是2
                    a = (1 - (zhiboNum - index));
                }
                else
                {
                    a = 0;//如充溢出变量为0则是1
                }
                // An entry with a null description, icon, name or learner count gets no item for
                // its row.
                if (zhiboList[a].description == null
                    ||zhiboList[a].icon == null
                    ||zhiboList[a].name == null
                    ||zhiboList[a].peopleNum == null)
                {
                    return null;
                }
                FreeZoneContentItem contentItem = WObject.Create<FreeZoneContentItem>(item.gameObject);
                // Live and quality rows pass false as the second argument, and audio rows pass
                // true; all three pass their full list count.
                contentItem.SetContent(zhiboList[a],false,zhiboList.Count,1,true);
            }else if (index == (zhiboNum + 1))
            {
                item = loopList.NewListViewItem("GrayItem");
            }else if (index == (zhiboNum + 2))
            {
                item = loopList.NewListViewItem("TittleItem");
                FreeZoneTittleItem tittleItem = WObject.Create<FreeZoneTittleItem>(item.gameObject);
                bool isShowAll=false;
                if (jingPinList.Count > maxShowNum)
                {
                    isShowAll=true;
                }
                tittleItem.SetContent(FreeZoneShowType.FamousTeacherQuality,isShowAll);
            }else if (index < (zhiboNum +2 + jingPinNum+1))
            {
                item = loopList.NewListViewItem("ContentItem");
                int a;//溢出变量
                if (jingPinNum == 2)
                {
                    //如果是2
                    a = (1 - (zhiboNum +2 + jingPinNum - index));
                }
                else
                {
                    a = 0;//如充溢出变量为0则是1
                }
                if (jingPinList[a].description == null
                    ||jingPinList[a].icon == null
                    ||jingPinList[a].name == null
                    ||jingPinList[a].peopleNum == null)
                {
                    return null;
                }

                FreeZoneContentItem contentItem = WObject.Create<FreeZoneContentItem>(item.gameObject);
                contentItem.SetContent(jingPinList[a],false,jingPinList.Count,1,true);
            }else if (index == (zhiboNum+2 + jingPinNum+1))
            {
                item = loopList.NewListViewItem("GrayItem");
            }else if (index == (zhiboNum+2 + jingPinNum + 2))
            {
                item = loopList.NewListViewItem("TittleItem");
                FreeZoneTittleItem tittleItem = WObject.Create<FreeZoneTittleItem>(item.gameObject);
                bool isShowAll=false;
                if (yinPinList.Count > maxShowNum)
                {
                    isShowAll=true;
                }
                tittleItem.SetContent(FreeZoneShowType.EarAudio,isShowAll);
            }else if (index < (zhiboNum+2 + jingPinNum+2 + yinPinNum+1))
            {
                item = loopList.NewListViewItem("ContentItem");
                int a;//溢出变量
                if (yinPinNum == 2)
                {
                    //如果是2
                    a = (1 - (zhiboNum + 2 + jingPinNum + 2 + yinPinNum - index));
                }
                else
                {
                    a = 0;//如充溢出变量为0则是1
                }
                if (yinPinList[a].description == null
                    ||yinPinList[a].icon == null
                    ||yinPinList[a].name == null
                    ||yinPinList[a].peopleNum == null)
                {
                    return null;
                }
                
                FreeZoneContentItem contentItem = WObject.Create<FreeZoneContentItem>(item.gameObject);
                contentItem.SetContent(yinPinList[a],true,yinPinList.Count,1,true);
            }

            
            return item;
        }

        protected override void AddEvent()
        {
            base.AddEvent();
        }

        private void OnScrollViewValueChanged(Vector2 arg)
        {
        }
    }
}
