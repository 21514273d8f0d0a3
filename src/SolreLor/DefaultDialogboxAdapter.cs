/*
 * Default dialog box adapter. GetPath gives the prefab location named after the DialogBox type,
 * and OnInitUI finds the title, body and three buttons by fixed hierarchy paths. OnAddEvent wires
 * confirm, cancel and close with the common click sound, and OnOpen fills the texts and shows or
 * hides buttons from a DialogBoxData. OnInitUI must run before the other two because they use the
 * fields it sets. Every method is virtual, so a different prefab layout can override it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// 写完Hierarchy面板的组件，要到ShareLogoAdapter的OnInitUI里面获取对应的组件赋值，
    /// 以下是默认适配器的代码。
    /// </summary>
    public class DefaultDialogboxAdapter : IDialogBoxAdapter
    {
        public Text mLabelTitle;
        public Text mLabelText;
        public UIButtonExtension mConfirm;
        public UIButtonExtension mCancel;
        public UIButtonExtension mClose;

        private Text mTextConfirm;
        private Text mTextCancel;

        public virtual string GetPath()
        {
            // The prefab name follows the DialogBox class name, so renaming that class changes the
            // path.
            string prefabName = typeof(DialogBox).Name; 
            return PathUtils.CombinePath(RPrefab.PrefabCommonPath, prefabName);
        }

        public virtual void OnInitUI(Transform transform)
        {
            // Transform.Find returns null for a missing path, and GetComponent on that null then
            // throws. These strings must match the prefab hierarchy exactly.
            mLabelTitle = transform.Find("Animation/background/titlebg/mLabelTitle").GetComponent<Text>();
            mLabelText = transform.Find("Animation/background/mLabelText").GetComponent<Text>();
            mTextConfirm = transform.Find("Animation/Layout/mConfirm/mTextConfirm").GetComponent<Text>();
            mTextCancel = transform.Find("Animation/Layout/mCancel/mTextCancel").GetComponent<Text>();
            mConfirm = transform.Find("Animation/Layout/mConfirm").GetComponent<UIButtonExtension>();
            mCancel = transform.Find("Animation/Layout/mCancel").GetComponent<UIButtonExtension>();
            mClose = transform.Find("Animation/mClose").GetComponent<UIButtonExtension>();

        }

        public virtual void OnAddEvent(UnityEngine.Events.UnityAction onConfirm, UnityEngine.Events.UnityAction onCancel, UnityEngine.Events.UnityAction onClose)
        {
            UIManager.AddListenerAndVoice(mClose, onClose, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mCancel, onCancel, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mConfirm, onConfirm, AUDIO_TYPE.COMMON_CLICK);

        }
        public virtual void OnOpen(DialogBoxData _message)
        {
            // Fallback for an override of OnInitUI that leaves the private text fields unset: take
            // the first Text under each button.
            if(mTextConfirm == null)
            {
                mTextConfirm = mConfirm.GetComponentInChildren<Text>();
            }
            if(mTextCancel == null)
            {
                mTextCancel = mCancel.GetComponentInChildren<Text>();
            }
            // Title and body are optional, unlike the buttons, which are used without null checks.
            if (mLabelTitle != null)
            {
                mLabelTitle.text = _message.m_sTitle;
            }
            if (mLabelText != null)
            {
                mLabelText.text = _message.m_sText;
            }

            // Each button's visibility comes from DialogBox.IsShowButton with the message type.
            // The button labels are set even when the buttons are hidden.
            mClose.gameObject.SetActive(DialogBox.IsShowButton(_message.m_iType, DIALOG_BOTTON_TYPE.CLOSE));

            mConfirm.gameObject.SetActive(DialogBox.IsShowButton(_message.m_iType, DIALOG_BOTTON_TYPE.CONFIRM));
            mTextConfirm.text = _message.m_sConfirm;
            mCancel.gameObject.SetActive(DialogBox.IsShowButton(_message.m_iType, DIALOG_BOTTON_TYPE.CANCEL));
            mTextCancel.text = _message.m_sCancel;
        }
    }

}
