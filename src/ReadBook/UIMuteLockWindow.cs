/*
 * A window whose only wiring is its Animation/Button, which plays the common click sound and
 * closes it.
 */
using SolreLor;
using UnityEngine.UI;
using UnityEngine;
using SuperScrollView;
namespace ReadBook
{
    public class UIMuteLockWindow : WWindow
    {
        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(GetComponent<UIButtonExtension>("Animation/Button"), ToBack, AUDIO_TYPE.COMMON_CLICK);
        }
    }
}
