/*
 * Wires four shortcut buttons found under "GroupBtn". Two of them open standalone windows. The
 * other two switch the main menu window to its course tab and then ask its lesson panel to open
 * one kind of list. The review flag is read only once, in InitUI, to set the free-zone caption and
 * to show or hide the daily-tasks button, so a later change of the flag does not update either.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class GroupBtnPanel : WObject
    {
        Button introduce;
        Button Assessment;
        Button DailyTasks;
        Button FreeZone;
        Text mFreeZoneText;

        protected override void InitUI()
        {
            base.InitUI();
            Assessment = transform.Find("GroupBtn/Assessment").GetComponent<Button>();
            Assessment.onClick.AddListener(OnClickAssessment);

            DailyTasks = transform.Find("GroupBtn/DailyTasks").GetComponent<Button>();
            DailyTasks.onClick.AddListener(OnClickinDailyTasks);
            introduce = transform.Find("GroupBtn/introduce").GetComponent<Button>();
            introduce.onClick.AddListener(OnClickintroduce);

            FreeZone = transform.Find("GroupBtn/FreeZone").GetComponent<Button>();
            FreeZone.onClick.AddListener(OnClickFreeZone);
            mFreeZoneText = FreeZone.transform.Find("Text").GetComponent<Text>();

            // In review mode the daily-tasks button is hidden and the free-zone label gets the
            // alternate caption. Otherwise the button is shown and the label gets the standard
            // caption.
            if (HotFixGlobal.IsIOSReview)
            {
                if (mFreeZoneText != null)
                {
                    mFreeZoneText.text = "体验专区";
                }
                DailyTasks?.gameObject.SetActive(false);
            }
            else
            {
                if (mFreeZoneText != null)
                {
                    mFreeZoneText.text = "免费专区";
                }
                DailyTasks?.gameObject.SetActive(true);
            }
        }
        //如何上课
        void OnClickinDailyTasks()
        {

            // The page address is the native Host followed by a fixed help path. ISmall is set to
            // false for the common web panel.
            TSingleton<UIManager>.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL,
            new WebUrlParam()
            {
                CoureName = "如何上课",
                WebUrl = $"{TSingleton<Native>.Singleton.Host}/help/ruhexue.shtml",
                ISmall = false
            });
        }
        //课程介绍
        void OnClickintroduce()
        {
            UIMainMenuTabWindow window = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            // If the main menu window is not open, the click does nothing.
            if (window != null)
            {
                window.ShowTab(MENUTYPE.MenuState_KeCheng);

                if (window.mUILessonDiscussPanel != null)
                {
                    // The 0.1 s LeanTween delay runs OpenAllPanelByKind after ShowTab returns
                    // rather than in the same call. Kind 1 belongs to this button and kind 2 to
                    // the assessment button.
                    LeanTween.delayedCall(0.1f, () => { window.mUILessonDiscussPanel.OpenAllPanelByKind(1); });
                }
            }

        }
        //课程评估 
        void OnClickAssessment()
        {
            UIMainMenuTabWindow window = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            if (window != null)
            {
                // This follows the same steps as the course-introduction handler, differing only
                // in passing kind 2.
                window.ShowTab(MENUTYPE.MenuState_KeCheng);

                if (window.mUILessonDiscussPanel != null)
                {
                    LeanTween.delayedCall(0.1f, () => { window.mUILessonDiscussPanel.OpenAllPanelByKind(2); });
                }
            }
        }
        //免费专区
        void OnClickFreeZone()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIFreeLessonWindow>(UIWindowType.UI_FREE_LESSON_WINDOW);
        }
    }
}
