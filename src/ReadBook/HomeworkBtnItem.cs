/*
 * Binds the submit row of the homework list. InitUI caches the button once, and SetContent rebinds
 * the button each time the list gives this cell new data. A click is forwarded to the owning
 * UISubmitHomeworkWindow, which does all validation and the upload.
 */
using SolreLor;
using SuperScrollView;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using MessageData;

namespace ReadBook
{
    public class HomeworkBtnItem : WObject
    {
        private UIButtonExtension mBtn;
        int mIndex = -1;
        private HomeworkData mHomeworkData;
        private UISubmitHomeworkWindow mUIHomeworkWindow;
        protected override void InitUI()
        {
            base.InitUI();
            mBtn = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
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
            if (mBtn != null)
            {
                // Listeners are cleared first because a recycled cell gets SetContent again;
                // without this, each reuse would add another handler and one click would submit
                // several times.
                mBtn.onClick.RemoveAllListeners();
                mBtn.onClick.AddListener(OnSumiBtnClick);

            }
        }

        public void OnSumiBtnClick()
        {
            mUIHomeworkWindow?.OnSumiBtnClick();
        }
    }
}
