/*
 * Cell for the typed answer: it shows the saved answer from its HomeworkData and copies every edit
 * into the window's Answer property, which OnSumiBtnClick later checks and uploads.
 */
using SolreLor;
using SuperScrollView;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using MessageData;

namespace ReadBook
{
    public class HomeworkInputItem : WObject
    {
        private InputField mInputField;
        int mIndex = -1;
        private HomeworkData mHomeworkData;
        private UISubmitHomeworkWindow mUIHomeworkWindow;

        protected override void InitUI()
        {
            base.InitUI();
            mInputField = transform.Find("InputField").GetComponent<InputField>();
            // Added once in InitUI; it reads mUIHomeworkWindow when it fires, so it follows
            // whichever window the latest SetContent stored.
            mInputField.onValueChanged.AddListener((string input) => {
                mUIHomeworkWindow.Answer = input;
            });
          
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
            // Assigning an empty string first makes the next assignment a real change, so
            // onValueChanged fires and copies Content into Answer even when the field already
            // showed that text.
            mInputField.text = "";
            mInputField.text = homework.Content; 
        }
    }
}
