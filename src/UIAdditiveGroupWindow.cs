/*
 * Handles the two bottom buttons of a window. One button returns to a tab of the main menu. The
 * other requests the user's course data, then opens the course tab and its discussion panel. Both
 * buttons leave this window through ToBack, then close the order and purchase windows through
 * HideOject.
 */
using SolreLor;
using ReadBook;
using UnityEngine;
using UnityEngine.UI;

class UIAdditiveGroupWindow : WWindow
{
    Button BackHomePage;
    Button MyLesson;
    protected override void InitUI()
    {
        base.InitUI();
        BackHomePage = transform.Find("bottom/BackHomePage").GetComponent<Button>();
        MyLesson = transform.Find("bottom/MyLesson").GetComponent<Button>();
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        BackHomePage.onClick.AddListener(OnBackHomePageEvent);
        MyLesson.onClick.AddListener(OnMyLessonEvent);
    }
    void OnBackHomePageEvent()
    {
        UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW).ShowTab(MENUTYPE.MenuState_XiuChang);
        ToBack();
        HideOject();
    }
    void OnMyLessonEvent()
    {
        CommonReqUtil.ReqMyCourseMsg(() =>
        {
            var panel = UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            if (panel != null)
            {
                // When the discussion panel does not exist yet, the tab is shown first and
                // OpenMyPanel is tried 0.1 seconds later through LeanTween. The null-conditional
                // call does nothing if the panel still does not exist then.
                if (panel.mUILessonDiscussPanel == null)
                {
                    panel.ShowTab(MENUTYPE.MenuState_KeCheng);
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        panel.mUILessonDiscussPanel?.OpenMyPanel();
                    });
                    return;
                }
                panel.ShowTab(MENUTYPE.MenuState_KeCheng);
                panel.mUILessonDiscussPanel.OpenMyPanel();
            }
        });
        // These run in this method itself, not inside the request callback above.
        ToBack();
        HideOject();
    }
    void HideOject()
    {
        // The order window is hidden without a check, but the two purchase windows are hidden only
        // when GetWindow finds them.
        UIManager.Singleton.HideWindows<UIMyBooksOrderWindow>(true);
        if (UIManager.Singleton.GetWindow<UILessonBuyWindow>(UIWindowType.UI_LESSON_BUY_WINDOW) != null)
        {
            UIManager.Singleton.HideWindows<UILessonBuyWindow>(true);
        }
        if (UIManager.Singleton.GetWindow<UILessonsubBuyWindow>(UIWindowType.UI_LESSONSU_BUY_WINDOW) != null)
        {
            UIManager.Singleton.HideWindows<UILessonsubBuyWindow>(true);
        }

    }
}
