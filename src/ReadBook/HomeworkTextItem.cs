/*
 * Shows the homework instructions as a text block whose height depends on its content. After
 * filling the text it waits a few frames, then asks its LoopListView2 to re-measure this item so
 * the rows below move to fit.
 */
using SolreLor;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine;
using MessageData;

namespace ReadBook
{
    public class HomeworkTextItem : WObject
    {
        private Text text_titelText;
        int mIndex = -1;
        private HomeworkData mHomeworkData;
        private UISubmitHomeworkWindow mUIHomeworkWindow;

        protected override void InitUI()
        {
            base.InitUI();
            text_titelText = transform.Find("titelText").GetComponent<Text>();
        }

        public void SetContent(int index, HomeworkData homework, UISubmitHomeworkWindow uIHomeworkWindow)
        {
            mIndex = index;
            mHomeworkData = homework;
            mUIHomeworkWindow = uIHomeworkWindow;
            if (mHomeworkData == null)
            {
                LogUtils.Log("mHomeworkData is null");
                return;
            }

            if (uIHomeworkWindow == null)
            {
                LogUtils.Log("uIHomeworkWindow is null");
                return;
            }

            text_titelText.text = mHomeworkData.Content;
             
            MethodManager.Singleton.DoCoroutine(ResText());
        }

        private IEnumerator  ResText()
        {
            // Three end-of-frame waits let the layout rebuild for the new text before the list
            // reads the item's size again; measuring earlier would use the old height.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            LoopListViewItem2 item = this.gameObject.GetComponent<LoopListViewItem2>();
            // Null when this object is not a list cell, and then nothing is re-measured.
            if (item != null)
            {
                item.ParentListView.OnItemSizeChanged(item.ItemIndex);
            }
        
         
        }
     
 
    }

}
