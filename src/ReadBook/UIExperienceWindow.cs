/*
 * Controls a free-lesson prompt that sits over the main menu tab window. The PlayerPrefs key
 * "FirstLandingOnFreeLessons" set to 1 means the prompt has been handled, and each of the three
 * buttons sets it. AfterShow shows the prompt panel only to a new user whose key is unset.
 * Otherwise it hides the panel and has the menu window show or close its lesson selection,
 * depending on BookNumber. AddEvent, AfterShow and the handlers all use the controls InitUI looks
 * up.
 */
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    public class UIExperienceWindow : WWindow
    {

    private Transform mParent;
        private UIButtonExtension mGolesson;
        private UIButtonExtension mGolessonIsSelect;

        private UIButtonExtension mClose;



        private UIMainMenuTabWindow mMenuTabWindow;


        protected override void InitUI()
        {
            base.InitUI();
         
            mParent = transform.Find("parent/BG");
            mGolesson = transform.Find("parent/BG/Golesson").GetComponent<UIButtonExtension>();
            mGolessonIsSelect = transform.Find("parent/GolessonIsSelect").GetComponent<UIButtonExtension>();
            mClose = transform.Find("parent/BG/Close").GetComponent<UIButtonExtension>();
            // The "don't remind again" button starts hidden, and nothing shown here makes it
            // visible.
            mGolessonIsSelect.gameObject.SetActive(false);
            mMenuTabWindow = SolreLor.UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);

        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mGolesson.onClick.AddListener(OnLessonEvent);
            mGolessonIsSelect.onClick.AddListener(OnGolessonIsSelect);
            mClose.onClick.AddListener(OnCloseLesson);
        }


    

        protected override void AfterShow()
        {
            base.AfterShow();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run reads false.
        bool IsLandingOnFreeLesson = PlayerPrefs.GetInt("FirstLandingOnFreeLessons") == 1 ? true : false;
        if (IsLandingOnFreeLesson)
        {
            mClose.gameObject.SetActive(false);
            mParent.gameObject.SetActive(false);
            mMenuTabWindow?.ShowSelectObj();
        }

        // When the key is set, both blocks run. The first calls ShowSelectObj, then the else
        // branch calls CloseLessonSelect if BookNumber > 0, or ShowSelectObj again otherwise.
        if (!IsLandingOnFreeLesson && UserPrefs.Current(SystemPrefs.Current().lastUserId).isnew)
            {
                mClose.gameObject.SetActive(true);
                mParent.gameObject.SetActive(true);

            }
            else
            {
                mClose.gameObject.SetActive(false);
                mParent.gameObject.SetActive(false);
                if (UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber > 0)
                {
                    mMenuTabWindow?.CloseLessonSelect();
                }
                else
                {
                    mMenuTabWindow?.ShowSelectObj();
                }
            }
        


        }
    /// <summary>
    /// 课程体验
    /// </summary>
    private void OnLessonEvent()
    {
        PlayerPrefs.SetInt("FirstLandingOnFreeLessons", 1);
        mClose.gameObject.SetActive(false);
        mParent.gameObject.SetActive(false);
        mMenuTabWindow.ShowSelectObj();
    }

    private void FinishCallbacks()
        {
            mParent.gameObject.SetActive(false);
            mMenuTabWindow.ShowSelectObj();
        }

        /// <summary>
        /// 不在提示
        /// </summary>
        private void OnGolessonIsSelect()
        {
            // Only saves the key; the panel stays up until the next AfterShow reads it.
            PlayerPrefs.SetInt("FirstLandingOnFreeLessons", 1);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void OnCloseLesson()
        {
            PlayerPrefs.SetInt("FirstLandingOnFreeLessons", 1);
            mClose.gameObject.SetActive(false);
            // Over one second the lesson button moves to local (227,0,0) and shrinks to zero. Only
            // the move tween calls FinishCallbacks, which hides the panel and shows lesson
            // selection; both tweens last the same time.
            LeanTween.moveLocal(mGolesson.gameObject, new Vector3(227f, 0f, 0f), 1f).setOnComplete(FinishCallbacks);
            LeanTween.scale(mGolesson.gameObject, Vector3.zero, 1f);
        }
    }
}
