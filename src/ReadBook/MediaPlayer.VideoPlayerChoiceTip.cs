/*
 * Panel whose close button hides it through the shared VideoPlayerComp fade-out.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerChoiceTip : VideoPlayerComp
    {
        UIButtonExtension mBtnClose;

        protected override void InitUI()
        {
            base.InitUI();
            mBtnClose = GetComponent<UIButtonExtension>("close");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnClose, Hide);
        }
    }
}
