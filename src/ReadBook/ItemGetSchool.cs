/*
 * List item that shows one school name. InitUI caches the label and hooks the button, InitItem
 * fills the label, and a click passes the shown name to the register-guide and my-info windows
 * when UIManager returns them.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class ItemGetSchool : WObject
    {
        private Text mSchoolName;

        protected override void InitUI()
        {
            base.InitUI();
            // InitUI must run before InitItem, because mSchoolName is only set here.
            mSchoolName = transform.Find("SchoolName").GetComponent<Text>();
            transform.GetComponent<UIButtonExtension>().onClick.AddListener(OnSelectSchool);
        }

        public void InitItem(MessageData.ReqGetSchoolJsonTypes.SchoolList data)
        {
            mSchoolName.text = data.SchoolName;
        }

        private void OnSelectSchool()
        {
            // The two windows are checked separately, so if both exist both get the name; a null
            // window is skipped.
            var uIRegisterGuideWindow = TSingleton<UIManager>.Singleton.GetWindow<UIRegisterGuideWindow>(UIWindowType.UI_REGISTERGUIDE);
            if (uIRegisterGuideWindow != null)
            {
                uIRegisterGuideWindow.GetSchooName(mSchoolName.text);
            }
            var uIMyInFoWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
            if (uIMyInFoWindow != null)
            {
                uIMyInFoWindow.GetSchooName(mSchoolName.text);
            }
        }
    }
}
