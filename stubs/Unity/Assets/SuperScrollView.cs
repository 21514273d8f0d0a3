// Stands in for SuperScrollView (LoopListView2 and friends): every item of the list is built at once from the named template under the content, without virtualisation.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    public enum ItemCornerEnum { LeftBottom, LeftTop, RightTop, RightBottom }

    public class LoopListViewInitParam
    {
        public float mSmoothDumpRate = 0.3f;
        public float mSnapVecThreshold = 145f;

        public static LoopListViewInitParam CopyDefaultInitParam() { return new LoopListViewInitParam(); }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        internal string mPrefabName;

        public int ItemIndex { get; internal set; } = -1;
        public LoopListView2 ParentListView { get; internal set; }
        public bool IsInitHandlerCalled { get; set; }
        public float Padding { get; set; }
        public RectTransform CachedRectTransform { get { return (RectTransform)transform; } }
    }

    public class ClickEventListener : MonoBehaviour, IPointerClickHandler
    {
        Action<GameObject> mClickedHandler;

        public static ClickEventListener Get(GameObject obj)
        {
            if (!obj.TryGetComponent(out ClickEventListener listener))
            {
                listener = obj.AddComponent<ClickEventListener>();
            }
            return listener;
        }

        public void SetClickEventHandler(Action<GameObject> handler) { mClickedHandler = handler; }

        public void OnPointerClick(PointerEventData eventData) { mClickedHandler?.Invoke(gameObject); }
    }

    public class LoopListView2 : MonoBehaviour
    {
        /// <summary>How many items an unbounded list (count below 0) shows from its first index.</summary>
        const int UnboundedShownCount = 2;

        public bool mListViewInited;
        public Action mOnBeginDragAction;
        public Action mOnDragingAction;
        public Action mOnEndDragAction;
        public Action<LoopListView2, LoopListViewItem2> mOnSnapNearestChanged;

        Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
        readonly List<LoopListViewItem2> mItemList = new List<LoopListViewItem2>();
        readonly Dictionary<string, GameObject> mTemplates = new Dictionary<string, GameObject>();
        readonly Dictionary<string, Stack<LoopListViewItem2>> mPools = new Dictionary<string, Stack<LoopListViewItem2>>();
        int mItemTotalCount;
        int mFirstIndex;
        int mCurSnapNearestItemIndex = -1;
        int? mSnapTarget;

        public int ItemTotalCount { get { return mItemTotalCount; } }
        public int ShownItemCount { get { return mItemList.Count; } }
        public int CurSnapNearestItemIndex { get { return mCurSnapNearestItemIndex; } }
        public ScrollRect ScrollRect { get { return GetComponent<ScrollRect>(); } }
        /// <summary>
        /// This is always the viewport height here, unlike SuperScrollView, whose horizontal lists
        /// report the viewport width.
        /// </summary>
        public float ViewPortSize { get { return Viewport.rect.height; } }

        RectTransform Viewport { get { return ScrollRect.viewport; } }
        RectTransform Content { get { return ScrollRect.content; } }

        /// <summary>
        /// initParam is ignored in this stub, whereas SuperScrollView takes its snap damping rate
        /// and snap speed threshold from it.
        /// </summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            if (mListViewInited)
            {
                Debug.LogError("LoopListView2.InitListView method can be called only once.");
                return;
            }
            mListViewInited = true;
            mOnGetItemByIndex = onGetItemByIndex;
            mItemTotalCount = itemTotalCount;
            mFirstIndex = 0;
            mCurSnapNearestItemIndex = itemTotalCount == 0 ? -1 : 0;
            Rebuild();
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            mItemTotalCount = itemCount;
            if (resetPos)
            {
                mFirstIndex = 0;
                mCurSnapNearestItemIndex = itemCount == 0 ? -1 : 0;
            }
            else if (itemCount >= 0)
            {
                mCurSnapNearestItemIndex = Math.Min(mCurSnapNearestItemIndex, itemCount - 1);
            }
            Rebuild();
        }

        public void RefreshAllShownItem() { Rebuild(); }

        /// <summary>
        /// The offset is ignored and nothing scrolls: a bounded list only records the nearest
        /// index, unlike SuperScrollView, which moves the content so the item sits at that offset.
        /// </summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            if (mItemTotalCount < 0)
            {
                mFirstIndex = itemIndex;
                Rebuild();
            }
            else if (mItemTotalCount > 0)
            {
                itemIndex = Mathf.Clamp(itemIndex, 0, mItemTotalCount - 1);
            }
            mCurSnapNearestItemIndex = itemIndex;
        }

        /// <summary>The list snaps to the item on the next frame, then reports the new nearest item.</summary>
        public void SetSnapTargetItemIndex(int itemIndex, float moveMaxAbsVec = -1f) { mSnapTarget = itemIndex; }

        /// <summary>
        /// Only drops a snap that Update has not run yet; no motion is under way to stop.
        /// </summary>
        public void ClearSnapData() { mSnapTarget = null; }

        /// <summary>
        /// Empty here, unlike SuperScrollView, which recomputes each shown item's distance from the
        /// snap point.
        /// </summary>
        public void UpdateAllShownItemSnapData() { }

        /// <summary>
        /// Empty here, unlike SuperScrollView, which lays the shown items out again after one of
        /// them changes size.
        /// </summary>
        public void OnItemSizeChanged(int itemIndex) { }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            return mItemList.Find(item => item != null && item.ItemIndex == itemIndex);
        }

        public Vector3 GetItemCornerPosInViewPort(LoopListViewItem2 item, ItemCornerEnum corner = ItemCornerEnum.LeftTop)
        {
            var corners = new Vector3[4];
            item.CachedRectTransform.GetWorldCorners(corners);
            return Viewport.InverseTransformPoint(corners[(int)corner]);
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            if (mPools.TryGetValue(itemPrefabName, out Stack<LoopListViewItem2> pool))
            {
                while (pool.Count > 0)
                {
                    LoopListViewItem2 pooled = pool.Pop();
                    if (pooled != null)
                    {
                        pooled.gameObject.SetActive(true);
                        return pooled;
                    }
                }
            }
            if (!mTemplates.TryGetValue(itemPrefabName, out GameObject template) || template == null)
            {
                template = Content.Find(itemPrefabName).gameObject;
                template.SetActive(false);
                mTemplates[itemPrefabName] = template;
            }
            GameObject go = Instantiate(template, Content);
            go.SetActive(true);
            LoopListViewItem2 item = go.GetComponent<LoopListViewItem2>();
            item.mPrefabName = itemPrefabName;
            return item;
        }

        void Update()
        {
            if (mSnapTarget == null)
            {
                return;
            }
            int target = mSnapTarget.Value;
            mSnapTarget = null;
            if (mItemTotalCount > 0)
            {
                target = Mathf.Clamp(target, 0, mItemTotalCount - 1);
            }
            else if (mItemTotalCount < 0 && target >= 0)
            {
                mFirstIndex = target;
                Rebuild();
            }
            else
            {
                return;
            }
            if (target != mCurSnapNearestItemIndex)
            {
                mCurSnapNearestItemIndex = target;
                mOnSnapNearestChanged?.Invoke(this, GetShownItemByItemIndex(target));
            }
        }

        /// <summary>Recycles the shown items, then asks the owner again for every item of the list.</summary>
        void Rebuild()
        {
            foreach (LoopListViewItem2 item in mItemList)
            {
                if (item == null)
                {
                    continue;
                }
                item.gameObject.SetActive(false);
                if (!mPools.TryGetValue(item.mPrefabName, out Stack<LoopListViewItem2> pool))
                {
                    mPools[item.mPrefabName] = pool = new Stack<LoopListViewItem2>();
                }
                pool.Push(item);
            }
            mItemList.Clear();
            if (mOnGetItemByIndex == null)
            {
                return;
            }
            // An unbounded list always shows two items from mFirstIndex, for example 5 and 6,
            // whereas SuperScrollView shows as many as fill the viewport.
            int end = mItemTotalCount < 0 ? mFirstIndex + UnboundedShownCount : mItemTotalCount;
            for (int index = mItemTotalCount < 0 ? mFirstIndex : 0; index < end; index++)
            {
                LoopListViewItem2 item = mOnGetItemByIndex(this, index);
                if (item == null)
                {
                    break;
                }
                item.ItemIndex = index;
                item.ParentListView = this;
                item.transform.SetAsLastSibling();
                mItemList.Add(item);
            }
        }
    }
}
