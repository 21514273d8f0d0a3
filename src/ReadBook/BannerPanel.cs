/*
 * Runs a horizontal banner carousel with page dots inside the main list. SetContent takes the
 * position "1" entries from GameData's main banner data and builds a color pair for each one. It
 * also creates the dots once, starts the infinite loop list on first use and restarts an autoplay
 * timer. OnGetItemByIndex wraps each non-negative list index onto a banner and records it in
 * CurrentIndex, and each timer tick snaps back to that index. Drag release, dot clicks and snap
 * changes move the snap target or the highlighted dot. Show, Hide and AppPause resume or pause the
 * timer.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using MessageData;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ReadBook
{
    /// <summary>
    /// Parts of one page dot built by InitDots; the root and mDotSmall are the same instantiated
    /// object, and mDotBig is its child named Dots, which UpdateAllDots turns on only for the
    /// current page.
    /// </summary>
    public class DotElem
    {
        //点的跟节点
        public GameObject mDotElemRoot;
        //数字点的按钮
        public GameObject mDotSmall;
        //当前选中点的按钮
        public GameObject mDotBig;
    }
    public class BannerPanel : WObject, ILateUpdateInterface, IAppEvent
    {
        private LoopListView2 mLoopList;

        // 浏览页数
        private int mPageCount = -1;

        Transform mDotsRootObj;

        private List<DotElem> mDotElemList = new List<DotElem>();

        
        private VHScrollRect mVHScroll;

        /// <summary>
        /// Position "1" entries copied from GameData on every SetContent call; ITEMCOUNT is set to
        /// this list's count.
        /// </summary>
        private List<ReqMainBannerJsonTypes.Guanggao> mBanners=new List<ReqMainBannerJsonTypes.Guanggao>();

        // Item的数量
        int ITEMCOUNT = 1;

        /// <summary>
        /// Set by the first SetContent call so the dots and mPageCount are built only once.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// Autoplay timer, replaced on each SetContent call and paused or resumed by Hide, Show and
        /// AppPause.
        /// </summary>
        private TimeLine mTimeLine;

        /// <summary>
        /// Raw list index of the item most recently built by OnGetItemByIndex; the timer snaps to
        /// it, and it is 0 before any item is built.
        /// </summary>
        private int CurrentIndex;
        private Color[] mColors;
        /// <summary>
        /// Maps banner position in mBanners to its {up, down} background color pair, rebuilt on
        /// each SetContent call.
        /// </summary>
        private Dictionary<int,Color[]> dic;
        private Color mUpBGcolor;
        private Color mDownBGColor;
        protected override void InitUI()
        {
            base.InitUI();
            mColors = new Color[2];
            dic=new Dictionary<int, Color[]>();
            // The scroll rect and the loop list are taken from the same ScrollView child.
            mVHScroll=transform.Find("ScrollView").GetComponent<VHScrollRect>();
            mLoopList = transform.Find("ScrollView").GetComponent<LoopListView2>();
            // Cleared so UpdateLoopView runs InitListView on the first SetContent call.
            mLoopList.mListViewInited = false;
            mDotsRootObj = transform.Find("DotsRoot");

        }

        public override void Show()
        {
            base.Show();
            if (mTimeLine!=null)
            {
                mTimeLine.Resume();

            }
        }

        /// <summary>
        /// Call order matters here: the banner list and ITEMCOUNT are refreshed before the list
        /// view is built, because OnGetItemByIndex reads both.
        /// </summary>
        public void SetContent(ScrollRect scrollRect,Transform tr)
        {
            if (mVHScroll != null)
            {
                // The nested scroll is given the outer ScrollRect and this loop list.
                mVHScroll.parentScroll = scrollRect;
                mVHScroll.loopView = mLoopList;
            }
            if (mBanners==null)
            {
                mBanners= new List<ReqMainBannerJsonTypes.Guanggao>();
            }
            mBanners.Clear();

            // Without banner data mBanners stays empty, so ITEMCOUNT becomes 0 and
            // OnGetItemByIndex returns null for every index.
            if (TSingleton<GameData>.Singleton.MainBannerData!=null && TSingleton<GameData>.Singleton.MainBannerData.data != null && TSingleton<GameData>.Singleton.MainBannerData.data.guanggao != null)
            {
                mBanners.AddRange(TSingleton<GameData>.Singleton.MainBannerData.data.guanggao.FindAll(item => item.Position.Equals(1.ToString())));
            }

            dic.Clear();
            for (int i = 0; i < mBanners.Count; i++)
            {
                // If either color field is empty, both colors fall back to the fixed pair, so a
                // banner never mixes its own color with a fallback one.
                if (string.IsNullOrEmpty(mBanners[i].UpBGcolor) || string.IsNullOrEmpty(mBanners[i].DownBGColor))
                {

                    ColorUtility.TryParseHtmlString("FFAF7D",out mUpBGcolor);
                    ColorUtility.TryParseHtmlString("FFA162", out mDownBGColor);
                }
                else
                {
                    ColorUtility.TryParseHtmlString(mBanners[i].UpBGcolor,out mUpBGcolor);
                    ColorUtility.TryParseHtmlString(mBanners[i].DownBGColor, out mDownBGColor);
                }

                // A new array is made for each banner so each dic entry keeps its own pair instead
                // of sharing one array.
                mColors =new Color[]{mUpBGcolor,mDownBGColor};
                dic.Add(i,mColors);

            }


            ITEMCOUNT = mBanners.Count;

            // mPageCount and the dots are fixed by the first call; later calls with a different
            // banner count keep the old dots.
            if (!isInit)
            {
                mPageCount = ITEMCOUNT;
                InitDots();
                isInit = true;
            }

            UpdateLoopView();


            if (mTimeLine!=null)
            {
                // The old timer is unregistered first so repeated SetContent calls do not leave
                // several timers snapping the list.
                TimerManager.UnRegister(mTimeLine);
            }

            // Each tick snaps to CurrentIndex, with ticks CallbackInterval (8) apart.
            mTimeLine = TimerManager.Register(int.MaxValue, tl =>
            {
                mLoopList.SetSnapTargetItemIndex(CurrentIndex, -1);

            }, false);
            mTimeLine.CallbackInterval = 8;
        }

        public override void Hide()
        {
            base.Hide();
            if (mTimeLine!=null)
            {
                mTimeLine.Pause();

            }

        }

        /// <summary>
        /// Pauses the autoplay timer while the app is paused and resumes it when the app returns.
        /// </summary>
        public void AppPause(bool bpause)
        {
            if (bpause)
            {
                if (mTimeLine!=null)
                {
                    mTimeLine.Pause();
                }
            }
            else
            {

                if (mTimeLine!=null)
                {
                    mTimeLine.Resume();
                   
                }
            }
        }
        private void UpdateLoopView()
        {
            if (mBanners==null)
            {
                return;
            }

            // Runs only once; the -1 item count starts SuperScrollView's unbounded mode, with a
            // very high snap velocity threshold and a 0.2 smoothing rate.
            if (!mLoopList.mListViewInited)
            {
                LoopListViewInitParam param = LoopListViewInitParam.CopyDefaultInitParam();
                param.mSnapVecThreshold = 99999;
                param.mSmoothDumpRate = 0.2f;
                mLoopList.mOnEndDragAction = OnEndDrag;
                mLoopList.mOnBeginDragAction = OnBeginDrag;
                mLoopList.mOnSnapNearestChanged = OnSnapNearestChanged;
                mLoopList.InitListView(-1, OnGetItemByIndex,param);

                // On the first call CurrentIndex is normally still 0, so the list starts on the
                // first banner.
                mLoopList.MovePanelToItemIndex(CurrentIndex,0) ;


            }

        }

        /// <summary>
        /// 获取唯一索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        int GetIndex(int index)
        {
            // Wraps any index into 0..ITEMCOUNT-1, e.g. with 3 banners 7 gives 1 and -1 gives -1 %
            // 3 + 3 = 2.
            int mod = 0;
            if (index >= 0)
            {
                mod = index % ITEMCOUNT;
            }
            else
            {
                mod = index % ITEMCOUNT;
                mod = mod == 0 ? mod : mod + ITEMCOUNT;
            }
            return mod;
        }
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Negative indices and an empty banner list produce no item.
            if (index < 0 || ITEMCOUNT <= 0)
            {
                return null;
            }

            int j = 1;
            int i = ITEMCOUNT;
            int mod = 0;
            if (index >= 0)
            {
                // For index ≥ 0 this is index % ITEMCOUNT (the -1 and +j cancel), capped at
                // ITEMCOUNT-1; e.g. 3 banners, index 7 → 1.
                mod = index % i - 1;
                mod += j;
                mod = Math.Min(mod, ITEMCOUNT - 1);
            }
            else
            {
                // For negative indices one more is taken off once the index reaches a full cycle,
                // e.g. 3 banners: -1 → 2, -4 → 1.
                if (Mathf.Abs((int)(index / i)) >= 1)
                {
                    mod = i + (index % i) - 1;
                }
                else
                {
                    mod = i + (index % i);
                }
           
            }
            ReqMainBannerJsonTypes.Guanggao rawImageDataSource = mBanners[mod];
            if (rawImageDataSource == null)
            {
                return null;
            }
            // Recorded so the autoplay timer snaps to the item built most recently.
            CurrentIndex = index;

            LoopListViewItem2 item = loopList.NewListViewItem("RawImage");
            item.name = "Item" + index.ToString();

            // A BannerItem is attached to the pooled item's object and filled with the wrapped
            // banner.
            BannerItem cellViewScript =Create<BannerItem>(item.gameObject);
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;

            }
            cellViewScript.SetContent(rawImageDataSource);
            
            
            return item;
        }

        public void LateUpdate()
        {

            // Snap data is refreshed every frame so the nearest item and OnSnapNearestChanged stay
            // current.
            mLoopList.UpdateAllShownItemSnapData();
        }

        private void OnBeginDrag()
        {
        }


        private void OnEndDrag()
        {
            // Horizontal release velocity; positive means a drag toward the right, which brings
            // the previous item in.
            float mDragSpeed = mLoopList.ScrollRect.velocity.x;
            int nearestItemIndex = mLoopList.CurSnapNearestItemIndex;
            LoopListViewItem2 item = mLoopList.GetShownItemByItemIndex(nearestItemIndex);
            if (item == null)
            {
                // If the nearest item is not shown there is nothing to align to, so pending
                // snapping is cleared.
                mLoopList.ClearSnapData();
                return;
            }
            // A slow release (under 50) just settles on the nearest item.
            if (Mathf.Abs(mDragSpeed) < 50)
            {
                mLoopList.SetSnapTargetItemIndex(nearestItemIndex);
                return;
            }

            // The nearest item's left edge decides the target: if it is right of the viewport
            // edge, a rightward fling goes to the previous item; if it is left of the edge, a
            // leftward fling goes to the next one; otherwise the list stays on the nearest item.
            Vector3 toV3 = mLoopList.GetItemCornerPosInViewPort(item, ItemCornerEnum.LeftTop);
            if (toV3.x > 0)
            {
                if (mDragSpeed > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex - 1);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex);
                }

            }
            else if (toV3.x < 0)
            {
                if (mDragSpeed > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex + 1);
                }
            }
            else
            {
                // With the edge exactly aligned, the fling direction alone picks the previous or
                // next item.
                if (mDragSpeed > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex - 1);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(nearestItemIndex + 1);
                }
            }
        }

     
        void InitDots()
        {
            if (mBanners==null)
            {
                return;
            }
            // One dot is created per banner under DotsRoot.
            int dotCount = mBanners.Count;
            for (int i = 0; i < dotCount; ++i)
            {
                Transform obj = RPrefab.Singleton.Instantiate(UIItemType.BANNERDOTS_ITEM, mDotsRootObj).transform;
                DotElem dotElem = new DotElem();
                dotElem.mDotElemRoot = obj.gameObject;
                dotElem.mDotSmall = obj.gameObject;
                dotElem.mDotBig = obj.Find("Dots").gameObject;
                ClickEventListener clickListener = ClickEventListener.Get(dotElem.mDotElemRoot);
                // Copying i gives each click handler its own dot index instead of the loop's final
                // value.
                int index = i;
                clickListener.SetClickEventHandler((clickedObj) =>
                {
                    OnDotClicked(index);
                });
                mDotElemList.Add(dotElem);
            }
        }

        private void OnDotClicked(int index)
        {
            // The raw nearest index must lie in 0..mPageCount-1 or the click is ignored.
            int nearestItemIndex = mLoopList.CurSnapNearestItemIndex;
            if (nearestItemIndex < 0 || nearestItemIndex >= mPageCount)
            {
                return;
            }
            if (index == nearestItemIndex)
            {
                return;
            }
            // The list moves only one item toward the clicked dot, e.g. nearest 0 and dot 2 → snap
            // to 1.
            if (index > nearestItemIndex)
            {
                mLoopList.SetSnapTargetItemIndex(nearestItemIndex + 1);
            }
            else
            {
                mLoopList.SetSnapTargetItemIndex(nearestItemIndex - 1);
            }
        }

        private void UpdateAllDots()
        {
            // The nearest list index is wrapped with the same mapping as OnGetItemByIndex, e.g. 3
            // banners, index 5 → dot 2.
            int nearestItemIndex = mLoopList.CurSnapNearestItemIndex;
            if (ITEMCOUNT <= 0)
            {
                return;
            }


            int i = ITEMCOUNT;
            int mod = 0;
            int j = 1;
            int index = nearestItemIndex;
            if (index >= 0)
            {
                mod = index % i - 1;
                mod += j;
                mod = Math.Min(mod, ITEMCOUNT - 1);
            }
            else
            {
                if (Mathf.Abs((int)(index / i)) >= 1)
                {
                    mod = i + (index % i) - 1;
                }
                else
                {
                    mod = i + (index % i);
                }
            }
            nearestItemIndex = mod;
            // Indices outside the first call's page count or the built dots leave the dots
            // unchanged.
            if (nearestItemIndex < 0 || nearestItemIndex >= mPageCount)
            {
                return;
            }
            int dotCount = mDotElemList.Count;
            if (nearestItemIndex >= dotCount)
            {
                return;
            }
            // Exactly one dot, the wrapped current page, shows its big marker.
            for (int k = 0; k < dotCount; ++k)
            {
                DotElem de = mDotElemList[k];


                if (k != nearestItemIndex)
                {
                    de.mDotBig.SetActive(false);
                }
                else
                {
                    de.mDotBig.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Called by the loop list whenever the nearest snapped item changes.
        /// </summary>
        private void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
        {
            UpdateAllDots();
        }


    }

}
