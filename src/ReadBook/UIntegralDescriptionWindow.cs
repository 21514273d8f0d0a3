/*
 * Shows the points rules page, whose only control is a back button that returns to the previous
 * window.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 积分说明
    /// </summary>
    public class UIntegralDescriptionWindow : WWindow
    {
        private Button mBack;
        protected override void InitUI()
        {
            base.InitUI();
            // Find must match this prefab path, or GetComponent is called on null.
            mBack = transform.Find("parent/top/btn_Back").GetComponent<Button>();
        }
        protected override void AfterShow()
        {
            base.AfterShow();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(OnClickBack);
        }
        private void OnClickBack()
        {
            ToBack();
        }
    }
}
