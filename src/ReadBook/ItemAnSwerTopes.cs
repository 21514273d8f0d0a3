/*
 * Shows a question's title in a list row. InitUI caches the title Text and must run before
 * InitItem. After InitItem sets the text, a coroutine waits for the end of the frame. It then sets
 * the row height to the title's height plus 130 and calls OnItemSizeChanged on the parent
 * LoopListView2.
 */
using UnityEngine.UI;
using SuperScrollView;
using UnityEngine;
using System.Collections;

namespace ReadBook
{
    public class ItemAnSwerTopes : SolreLor.WObject
    {
        private Text mTextTitle;
        private LoopListView2 mParentScroview;
        private int IndexTipe = 0;
        protected override void InitUI()
        {
            base.InitUI();
            mTextTitle = transform.Find("top/text_Title").GetComponent<Text>();
        }
        public void InitItem(LoopListView2 mLoopList, int index, QuesTionClasee data)
        {
            mTextTitle.text = data.mQuestionCont;
            mParentScroview = mLoopList;
            IndexTipe = index;
            MethodManager.Singleton.DoCoroutine(ForceRebuildLayout());
        }
        IEnumerator ForceRebuildLayout()
        {
            yield return new WaitForEndOfFrame();
            RectTransform mContentRectTransform = transform.Find("top/text_Title").GetComponent<RectTransform>();
            // For example, a title 70 units tall gives a row height of 200.
            this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mContentRectTransform.sizeDelta.y + 130);
            var item = this.gameObject.GetComponent<LoopListViewItem2>();
            item.ParentListView.OnItemSizeChanged(item.ItemIndex);
        }
    }
}
