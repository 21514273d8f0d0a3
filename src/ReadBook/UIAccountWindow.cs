/*
 * Account window. InitUI finds four buttons and hides the two bind rows, and AddEvent wires every
 * button to a handler. Back calls ToBack. The destroy button opens UIAccuntConfirmWindow through
 * the UIManager singleton.
 */
using UnityEngine.UI;
using UnityEngine;
using SolreLor;
using UnityEngine.EventSystems;

namespace ReadBook
{
    public class UIAccountWindow : WWindow
    {
        private Button button_btn_Back;
        private Button mBtnBindWX;
        private Button mBtn_BindMP;
        private Button mBtn_Destroy;

        protected override void InitUI()
        {
            base.InitUI();
            button_btn_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            // These paths go through child names such as btn_GoClearCache and btn_AboutUs inside
            // the rows, so renaming those prefab children makes Find return null and GetComponent
            // throw.
            mBtnBindWX = transform.Find("Parent/Btn_BindWX/btn_GoClearCache").GetComponent<Button>();
            mBtn_BindMP = transform.Find("Parent/Btn_BindMP/btn_AboutUs").GetComponent<Button>();
            mBtn_Destroy = transform.Find("Parent/Btn_Destroy/btn_AboutUs").GetComponent<Button>();

            // The rows are hidden after their buttons are found, so the lookups above still
            // succeed, but users cannot reach those two handlers.
            transform.Find("Parent/Btn_BindWX").gameObject.SetActive(false);
            transform.Find("Parent/Btn_BindMP").gameObject.SetActive(false);
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            button_btn_Back.onClick.AddListener(Onbtn_BackClicked);
            mBtnBindWX.onClick.AddListener(OnBindWXClick);
            mBtn_BindMP.onClick.AddListener(OnBindMPClick);
            mBtn_Destroy.onClick.AddListener(OnDestroyClick);

        }
        void Onbtn_BackClicked()
        {
            ToBack();
        }


        void OnBindWXClick()
        {

        }

        void OnBindMPClick()
        {

        }

        void OnDestroyClick()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIAccuntConfirmWindow>(UIWindowType.UI_ACCOUNT_CONFIRM_WINDOW);
        }
    }
}
