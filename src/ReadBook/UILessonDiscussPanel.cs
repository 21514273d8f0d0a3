/*
 * Drives a course list panel with two views, the user's own courses split into in-progress and
 * finished tabs, and the full catalogue filtered by kind through four toggles. Course data comes
 * from shared GameData lists, which CommonReqUtil requests refill before their callbacks run. Show
 * loads the user's courses once, then opens one view; UpdateUI and AppPause request again and
 * reopen a view. Before the own-courses split, SetOneLiveData drops each 1-1 trial course whose 69
 * counterpart the user also holds. Both views feed a SuperScrollView LoopListView2 through index
 * callbacks that read the list last handed to UpdateMyLoopView or UpdateAllLoopView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using SuperScrollView;

namespace ReadBook
{
    public class UILessonDiscussPanel : WObject, IAppEvent
    {
        /// <summary>
        /// Shown by the Go-all button handler only to be hidden; InitUI and OpenMyPanel also keep
        /// it hidden.
        /// </summary>
        private GameObject mDefaultPanel;
        private UIButtonExtension mGoAllButton;
        private Text mDefaultPanelText;

        private Image image_ToggleBg;
        private Image image_bg1;
        private Image image_bg2;
        private Text text_MyCourse;
        private Text text_AllCourse;
        /// <summary>
        /// Click targets on the two header labels that switch between the own-courses view and the
        /// catalogue view.
        /// </summary>
        private ClickEventListener clickMyCourse;
        private ClickEventListener clickAllCourse;
        private ToggleGroup togglegroup_MyPanel;
        /// <summary>
        /// In-progress tab of the own-courses view; selecting it shows mMyIngCourseData.
        /// </summary>
        private Toggle toggle_ToggleIng;
        private Text mToggleIngLabel;
        /// <summary>
        /// Finished tab of the own-courses view; selecting it shows mMyEndCourseData.
        /// </summary>
        private Toggle toggle_ToggleEnd;
        private Text mToggleEndLabel;
        private ToggleGroup togglegroup_AllPanel;
        /// <summary>
        /// Toggle1 to Toggle4 select catalogue kinds 0 to 3 in that order, where kind 0 shows every
        /// course.
        /// </summary>
        private Toggle toggle_Toggle1;
        private Text text_Label16;
        private Toggle toggle_Toggle2;
        private Text text_Label18;
        private Toggle toggle_Toggle3;
        private Text text_Label20;
        private Toggle toggle_Toggle4;
        private Text text_Label22;
        private const int TXTCOUNT = 4;
        private Text[] mTexts;
        /// <summary>
        /// Ordered so that the toggle at index k selects kind k; OpenAllPanel and
        /// OpenAllPanelByKind index into it with a clamped kind.
        /// </summary>
        private List<Toggle> mToggles = new List<Toggle>();
        /// <summary>
        /// Catalogue kind now shown; -1 means none, which lets the next ClassificationModule call
        /// pass its same-kind guard.
        /// </summary>
        private int mCurrentBookkind = -1;

        //我的课程
        private LoopListView2 mMyLoopList;
        private LoopListView2 mAllLoopList;
        /// <summary>
        /// Own-courses tab now shown: 1 for in progress, 0 for finished, -1 for none, so that
        /// CourseQueryMy runs again.
        /// </summary>
        private int mCurrentSeletMyCourse = -1;
        /// <summary>
        /// Assigned from GameData's Courses list, so it is the same list object, and
        /// SetOneLiveData's removals change GameData's copy too.
        /// </summary>
        private List<MessageData.CourseData> mMyCourseData;
        private List<MessageData.CourseData> mMyIngCourseData;
        private List<MessageData.CourseData> mMyEndCourseData;
        /// <summary>
        /// List that OnGetItemByIndex reads; it must match the count given to mMyLoopList.
        /// </summary>
        private List<MessageData.CourseData> mMyCurrentCourseData;
        /// <summary>
        /// Filtered catalogue list that OnALLGetItemByIndex reads; it is rebuilt on each kind
        /// change.
        /// </summary>
        private List<MessageData.CourseData> mAllCoursesDatas;
        /// <summary>
        /// Makes Show request and open a view only on its first call.
        /// </summary>
        bool IsInit = false;
        /// <summary>
        /// True after a catalogue view opens and false after OpenMyPanel; UpdateUI uses it to
        /// reopen the same view.
        /// </summary>
        private bool IsAll = true;
        private Transform mExperience;
        private UIButtonExtension mGoExperienceBtn;
        /// <summary>
        /// Set by the Experience button so that the next resume from pause requests the user's
        /// courses again.
        /// </summary>
        public bool IsFreshBookCount { get; private set; }
        //阅读体验课1-1,阅读体验课1-69
        public string[] mCourse1 =
            { HotFixGlobal.CourseId_1_1, HotFixGlobal.CourseId_1_69 };
        //阅读体验课2-1,阅读体验课2-69
        public string[] mCourse2 =
            { HotFixGlobal.CourseId_2_1, HotFixGlobal.CourseId_2_69 };
        //69节与1节互斥：hide == !show

        //存储1-1与1-69的字典
        public Dictionary<int, string[]> mdic = new Dictionary<int, string[]>();

        /// <summary>
        /// Looks up every widget by fixed hierarchy paths, so renaming or moving a child in the
        /// prefab breaks the lookup here.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mDefaultPanel = transform.Find("Parent/DefaultPanel").gameObject;
            mGoAllButton = transform.Find("Parent/DefaultPanel/Button").GetComponent<UIButtonExtension>();
            mDefaultPanelText = transform.Find("Parent/DefaultPanel/Text").GetComponent<Text>();

            image_ToggleBg = transform.Find("Parent/ToggleBg").GetComponent<Image>();
            image_bg1 = transform.Find("Parent/ToggleBg/bg1").GetComponent<Image>();
            image_bg2 = transform.Find("Parent/ToggleBg/bg2").GetComponent<Image>();
            text_MyCourse = transform.Find("Parent/ToggleBg/MyCourse").GetComponent<Text>();
            text_AllCourse = transform.Find("Parent/ToggleBg/AllCourse").GetComponent<Text>();
            clickMyCourse = transform.Find("Parent/ToggleBg/MyCourse").GetComponent<ClickEventListener>();
            clickAllCourse = transform.Find("Parent/ToggleBg/AllCourse").GetComponent<ClickEventListener>();
            togglegroup_MyPanel = transform.Find("Parent/MyPanel").GetComponent<ToggleGroup>();
            toggle_ToggleIng = transform.Find("Parent/MyPanel/ToggleIng").GetComponent<Toggle>();
            mToggleIngLabel = transform.Find("Parent/MyPanel/ToggleIng/Label").GetComponent<Text>();
            toggle_ToggleEnd = transform.Find("Parent/MyPanel/ToggleEnd").GetComponent<Toggle>();
            mToggleEndLabel = transform.Find("Parent/MyPanel/ToggleEnd/Label").GetComponent<Text>();
            mMyLoopList = transform.Find("Parent/MyPanel/MyScrollView").GetComponent<LoopListView2>();
            // Cleared so that the first UpdateMyLoopView calls InitListView rather than refreshing
            // a list that was never set up.
            mMyLoopList.mListViewInited = false;

            togglegroup_AllPanel = transform.Find("Parent/AllPanel").GetComponent<ToggleGroup>();
            toggle_Toggle1 = transform.Find("Parent/AllPanel/Panel/Toggle1").GetComponent<Toggle>();
            text_Label16 = transform.Find("Parent/AllPanel/Panel/Toggle1/Label").GetComponent<Text>();
            toggle_Toggle2 = transform.Find("Parent/AllPanel/Panel/Toggle2").GetComponent<Toggle>();
            text_Label18 = transform.Find("Parent/AllPanel/Panel/Toggle2/Label").GetComponent<Text>();
            toggle_Toggle3 = transform.Find("Parent/AllPanel/Panel/Toggle3").GetComponent<Toggle>();
            text_Label20 = transform.Find("Parent/AllPanel/Panel/Toggle3/Label").GetComponent<Text>();
            toggle_Toggle4 = transform.Find("Parent/AllPanel/Panel/Toggle4").GetComponent<Toggle>();
            // Toggle4 is hidden but still goes into mToggles, so a clamped index of 3 stays valid.
            toggle_Toggle4.gameObject.SetActive(false);
            text_Label22 = transform.Find("Parent/AllPanel/Panel/Toggle4/Label").GetComponent<Text>();
            // Cleared before filling so that a second InitUI call does not add the four toggles
            // twice.
            if (mToggles == null)
            {
                mToggles = new List<Toggle>();
            }
            mToggles.Clear();
            mToggles.Add(toggle_Toggle1);
            mToggles.Add(toggle_Toggle2);
            mToggles.Add(toggle_Toggle3);
            mToggles.Add(toggle_Toggle4);
            mAllLoopList = transform.Find("Parent/AllPanel/AllScrollView").GetComponent<LoopListView2>();
            mAllLoopList.mListViewInited = false;

            mDefaultPanel.SetActive(false);
            //体验课
            mExperience = transform.Find("Parent/MyPanel/Experience");
            // Stays hidden until OpenMyPanel finds no own courses.
            mExperience.gameObject.SetActive(false);
            mGoExperienceBtn = mExperience.Find("Golesson").GetComponent<UIButtonExtension>();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            clickMyCourse.SetClickEventHandler(OnMyCourseClick);
            clickAllCourse.SetClickEventHandler(OnAllCourseClick);
            toggle_ToggleIng.onValueChanged.AddListener(OnToggleIngValueChanged);
            toggle_ToggleEnd.onValueChanged.AddListener(OnToggleEndValueChanged);
            toggle_Toggle1.onValueChanged.AddListener(OnToggle1ValueChanged);
            toggle_Toggle2.onValueChanged.AddListener(OnToggle2ValueChanged);
            toggle_Toggle3.onValueChanged.AddListener(OnToggle3ValueChanged);
            toggle_Toggle4.onValueChanged.AddListener(OnToggle4ValueChanged);
            // The button sits on the default panel, so it hides that panel before the catalogue
            // request.
            mGoAllButton.onClick.AddListener(
            () =>
            {
                mDefaultPanel?.gameObject.SetActive(false);
                this.OpenAllPanel();
            });
            mGoExperienceBtn.onClick.AddListener(OnEcperienceEvent);
        }

        /// <summary>
        /// Sets the flag before leaving for the free lesson, so AppPause refreshes the book count
        /// once the app resumes.
        /// </summary>
        private void OnEcperienceEvent()
        {
            IsFreshBookCount = true;
            Utils.GetFreeLesson();
        }

        /// <summary>
        /// Acts only on resume (bpause false) and only when the Experience button set the flag. The
        /// callback opens the own-courses view and stores the course count in the last user's prefs
        /// if any courses came back. The flag is cleared only inside the callback, so a resume
        /// before the reply does not send a second request.
        /// </summary>
        public void AppPause(bool bpause)
        {
            if (!bpause && IsFreshBookCount)
            {
                CommonReqUtil.ReqMyCourseMsg(() =>
                {
                    if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                    {
                        mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                    }

                    if (mMyCourseData != null && mMyCourseData.Count != 0)
                    {
                        this.OpenMyPanel();
                        UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = mMyCourseData.Count;
                        UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
                    }
                    IsFreshBookCount = false;
                });
            }
        }

        // AllPanel => MyPanel
        public void OnMyCourseClick(GameObject go)
        {
            this.OpenMyPanel();
        }
        // MyPanel => AllPanel
        public void OnAllCourseClick(GameObject go)
        {
            mDefaultPanel?.gameObject.SetActive(false);
            this.OpenAllPanel();
        }
        //MyPanel
        private void OnToggleIngValueChanged(bool arg)
        {
            LogUtils.Log("OnToggleIngValueChanged " + arg);
            if (arg)
            {
                this.CourseQueryMy(mMyIngCourseData, 1);
                mToggleIngLabel.text = string.Format("<color=#323232><size=30>{0}</size></color>", "学习中");
            }
            else
            {
                mToggleIngLabel.text = string.Format("<color=#999999><size=28>{0}</size></color>", "学习中");
            }
        }
        /// <summary>
        /// Same pattern as the in-progress tab, with tab code 0 and the finished list.
        /// </summary>
        private void OnToggleEndValueChanged(bool arg)
        {
            if (arg)
            {
                this.CourseQueryMy(mMyEndCourseData, 0);
                mToggleEndLabel.text = string.Format("<color=#323232><size=30>{0}</size></color>", "已学完");
            }
            else
            {
                mToggleEndLabel.text = string.Format("<color=#999999><size=28>{0}</size></color>", "已学完");
            }
        }
        private void OnMyScrollViewValueChanged(Vector2 arg)
        {

        }
        //AllPanel
        private void OnToggle1ValueChanged(bool arg)
        {
            if (arg)
            {
                this.ClassificationModule(0);
                text_Label16.text = string.Format("<color=#323232><size=30>{0}</size></color>", "全部");
            }
            else
            {
                text_Label16.text = string.Format("<color=#999999><size=28>{0}</size></color>", "全部");
            }
        }
        private void OnToggle2ValueChanged(bool arg)
        {
            if (arg)
            {
                this.ClassificationModule(1);
                text_Label18.text = string.Format("<color=#323232><size=30>{0}</size></color>", "名著精读");
            }
            else
            {
                text_Label18.text = string.Format("<color=#999999><size=28>{0}</size></color>", "名著精读");
            }
        }
        private void OnToggle3ValueChanged(bool arg)
        {
            if (arg)
            {
                this.ClassificationModule(2);
                text_Label20.text = string.Format("<color=#323232><size=30>{0}</size></color>", "一字一词");
            }
            else
            {
                text_Label20.text = string.Format("<color=#999999><size=28>{0}</size></color>", "一字一词");
            }
        }
        private void OnToggle4ValueChanged(bool arg)
        {
            if (arg)
            {
                this.ClassificationModule(3);
                text_Label22.text = string.Format("<color=#323232><size=30>{0}</size></color>", "名师名家");
            }
            else
            {
                text_Label22.text = string.Format("<color=#999999><size=28>{0}</size></color>", "名师名家");
            }
        }
        private void OnAllScrollViewValueChanged(Vector2 arg)
        {

        }

        /// <summary>
        /// Later calls only run base.Show; refreshes go through UpdateUI or AppPause. In the first
        /// callback, a null course list opens no view; a non-empty list opens the own-courses view
        /// and an empty one opens the catalogue.
        /// </summary>
        public override void Show()
        {
            base.Show();
            if (IsInit)
            {
                return;
            }
            IsInit = true;
            IsFreshBookCount = false;
            CommonReqUtil.ReqMyCourseMsg(() =>
            {
                if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                {
                    mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                }
                if (mMyCourseData == null)
                {
                    return;
                }
                if (mMyCourseData.Count > 0)
                {
                    mExperience.gameObject.SetActive(false);
                }

                if (mMyCourseData != null && mMyCourseData.Count != 0)
                {
                    this.OpenMyPanel();
                }
                else
                {
                    this.OpenAllPanel();
                }
            });
        }
        /// <summary>
        /// Requests the user's courses again, then reopens whichever view IsAll records; the
        /// catalogue view makes its own request as well.
        /// </summary>
        public void UpdateUI()
        {
            CommonReqUtil.ReqMyCourseMsg(() =>
            {
                if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                {
                    mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                }
                if (this.IsAll)
                {
                    this.OpenAllPanel();
                }
                else
                {
                    this.OpenMyPanel();
                }
            });
        }
        ///  ******  Open MyPanel  ******  Start
        //打开MyPanel
        public void OpenMyPanel()
        {
            // Reads GameData again so that a refresh done by any caller is picked up; if GameData
            // is empty, the previous mMyCourseData stays.
            if (TSingleton<GameData>.Singleton.MyCouresDataList != null && TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
            {
                mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
            }

            // With no own courses, the Experience entry takes the list's place; the tab lists
            // below are then empty.
            if (mMyCourseData != null && mMyCourseData.Count > 0)
            {
                mExperience.gameObject.SetActive(false);
            }
            else
            {
                mDefaultPanel.SetActive(false);
                mExperience.gameObject.SetActive(true);
            }
            // Set before the null check, so UpdateUI treats the own-courses view as current even
            // when there is no data.
            IsAll = false;
            if (mMyCourseData == null)
            {
                return;
            }
            // Must run before the split: SetOneLiveData removes paired 1-1 courses from
            // mMyCourseData, and removed courses then show in neither tab.
            this.InitOneLive();
            this.SetOneLiveData();
            // A course counts as in progress when its studied count differs from its plan count,
            // or when its plan count is "0". Elective courses (IsZiXuanCourse "1") compare with
            // ZiXuanCoursePlanNum and others with CoursePlanNum. These are string comparisons:
            // studied "12" and plan "12" is finished, while "0" and "0" is in progress.
            if (mMyIngCourseData == null)
            {
                mMyIngCourseData = new List<MessageData.CourseData>();
            }
            mMyIngCourseData.Clear();
            for (int i = 0; i < mMyCourseData.Count; ++i)
            {
                var item = mMyCourseData[i];
                if (item.IsZiXuanCourse.Equals("1"))
                {
                    if (item.StudyedCoursePlanNum != item.ZiXuanCoursePlanNum
                        || item.ZiXuanCoursePlanNum.Equals("0"))
                    {
                        mMyIngCourseData.Add(item);
                    }
                }
                else
                {
                    if (item.StudyedCoursePlanNum != item.CoursePlanNum
                        || item.CoursePlanNum.Equals("0"))
                    {
                        mMyIngCourseData.Add(item);
                    }
                }
            }
            LogUtils.Log("mMyIngCourseData " + mMyIngCourseData.Count);
            // The finished condition is the exact negation of the in-progress one, so each
            // remaining course lands in exactly one of the two lists.
            if (mMyEndCourseData == null)
            {
                mMyEndCourseData = new List<MessageData.CourseData>();
            }
            mMyEndCourseData.Clear();
            for (int i = 0; i < mMyCourseData.Count; ++i)
            {
                var item = mMyCourseData[i];
                if (item.IsZiXuanCourse.Equals("1"))
                {
                    if (item.StudyedCoursePlanNum == item.ZiXuanCoursePlanNum
                            && !item.ZiXuanCoursePlanNum.Equals("0"))
                    {
                        mMyEndCourseData.Add(item);
                    }
                }
                else
                {
                    if (item.StudyedCoursePlanNum == item.CoursePlanNum
                            && !item.CoursePlanNum.Equals("0"))
                    {
                        mMyEndCourseData.Add(item);
                    }
                }
            }
            LogUtils.Log("mMyEndCourseData " + mMyEndCourseData.Count);
            LogUtils.Log("mCurrentSeletMyCourse " + mCurrentSeletMyCourse);
            togglegroup_MyPanel.RegisterToggle(toggle_ToggleIng);
            togglegroup_MyPanel.RegisterToggle(toggle_ToggleEnd);
            // Reset so that CourseQueryMy's same-tab guard passes and the tab list is rebuilt from
            // the new split.
            mCurrentSeletMyCourse = -1;
            if (mCurrentSeletMyCourse == -1 || mCurrentSeletMyCourse == 1)
            {
                // If the toggle was already on, setting isOn fires no event, so the direct call
                // below does the loading. If it was off, the event loads the list first and the
                // direct call then stops at the guard.
                toggle_ToggleIng.isOn = true;
                this.OnToggleIngValueChanged(true);
            }
            else
            {
                toggle_ToggleEnd.isOn = true;
            }
            // Header labels use rich text, with the active view dark and larger and the inactive
            // one grey.
            text_MyCourse.text = string.Format("<color=#222222><size=36>{0}</size></color>", "我的课程");
            text_AllCourse.text = string.Format("<color=#999999><size=30>{0}</size></color>", "全部课程");
            togglegroup_MyPanel.gameObject.SetActive(true);
            togglegroup_AllPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns when the requested tab is already shown. The tab code is stored before the null
        /// check, so a null list still marks the tab as current. An empty list hides the scroll
        /// view but still resets its item count to zero.
        /// </summary>
        private void CourseQueryMy(List<MessageData.CourseData> myCourseData, int currentSeletMyCourse)
        {
            if (mCurrentSeletMyCourse == currentSeletMyCourse)
            {
                return;
            }
            mCurrentSeletMyCourse = currentSeletMyCourse;
            if (myCourseData == null)
            {
                return;
            }

            LogUtils.Log("CourseQueryMy = " + myCourseData.Count);
            mMyLoopList.gameObject.SetActive(myCourseData.Count > 0);
            this.UpdateMyLoopView(myCourseData);
        }

        /// <summary>
        /// Three cases: on first use the list view is set up with OnGetItemByIndex. When the count
        /// is unchanged only visible items are redrawn. Otherwise the item count is changed.
        /// mMyCurrentCourseData is set first because the callback may read it during InitListView.
        /// </summary>
        private void UpdateMyLoopView(List<MessageData.CourseData> myData)
        {
            mMyCurrentCourseData = myData;
            if (mMyCurrentCourseData == null)
            {
                return;
            }
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mMyCurrentCourseData.Count, OnGetItemByIndex);
            }
            else
            {
                if (mMyLoopList.ItemTotalCount == mMyCurrentCourseData.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                }
                else
                {
                    mMyLoopList.SetListItemCount(mMyCurrentCourseData.Count, true);
                }
            }
        }
        ///  ******  Open MyPanel  ******  End

        ///  ******  Open AllPanel  ******  Start
        //AllPanel
        public void OpenAllPanel()
        {
            // Waits for the catalogue reply before switching, so the previous view stays visible
            // until the request completes.
            CommonReqUtil.ReqAllCourseMsg(() =>
            {
                IsAll = true;

                if (mMyLoopList != null)
                {
                    // Empties the own-courses scroll view, since its callback would otherwise
                    // still read the old tab list.
                    mMyLoopList.SetListItemCount(0, true);
                }
                text_MyCourse.text = string.Format("<color=#999999><size=30>{0}</size></color>", "我的课程");
                text_AllCourse.text = string.Format("<color=#222222><size=36>{0}</size></color>", "全部课程");
                togglegroup_MyPanel.gameObject.SetActive(false);
                togglegroup_AllPanel.gameObject.SetActive(true);

                // ClassificationModule skips work when the kind is unchanged. The reset to -1 lets
                // its guard pass, so the list is re-filtered from the data ReqAllCourseMsg has
                // just refreshed.
                mCurrentBookkind = -1;
                this.ClassificationModule(0);
                // The clamp keeps the index inside 0..3. For example, -1 becomes 0 and 5 becomes 3.
                // Turning the toggle on fires its handler, which calls ClassificationModule again;
                // the same-kind guard there makes that call a no-op.
                mToggles[Mathf.Clamp(mCurrentBookkind, 0, mToggles.Count - 1)].isOn = true;
            });
        }
        /// <summary>
        /// Like OpenAllPanel, but opens on the requested kind; the reset to -1 forces filtering
        /// even when that kind is already shown.
        /// </summary>
        public void OpenAllPanelByKind(int kind)
        {
            CommonReqUtil.ReqAllCourseMsg(() =>
            {
                IsAll = true;
                if (mMyLoopList != null)
                {
                    mMyLoopList.SetListItemCount(0, true);
                }
                text_MyCourse.text = string.Format("<color=#999999><size=30>{0}</size></color>", "我的课程");
                text_AllCourse.text = string.Format("<color=#222222><size=36>{0}</size></color>", "全部课程");
                togglegroup_MyPanel.gameObject.SetActive(false);
                togglegroup_AllPanel.gameObject.SetActive(true);

                mCurrentBookkind = -1;
                this.ClassificationModule(kind);
                // For kind 0 to 3 the toggle turned on matches the kind, and its handler then
                // finds the kind unchanged and does nothing.
                mToggles[Mathf.Clamp(kind, 0, mToggles.Count - 1)].isOn = true;
            });
        }
        /// <summary>
        /// The guard keeps a toggle event from filtering again right after a direct call. If
        /// GameData has no catalogue, the kind is still recorded while the list stays as it was.
        /// </summary>
        private void ClassificationModule(int kind)
        {
            if (mCurrentBookkind == kind)
            {
                return;
            }
            mCurrentBookkind = kind;
            if (TSingleton<GameData>.Singleton.AllCouresData != null && TSingleton<GameData>.Singleton.AllCouresData.data != null)
            {
                this.CourseQueryAll(TSingleton<GameData>.Singleton.AllCouresData.data.KeCheng);
            }
        }

        /// <summary>
        /// Builds a new list on each call, so mAllCoursesDatas never shares storage with GameData's
        /// catalogue. Each course's Kind must parse as an integer. Kind 0 keeps every course; kind
        /// 2 keeps only courses whose Kind is "2". An empty result hides the scroll view.
        /// </summary>
        private void CourseQueryAll(List<MessageData.CourseData> allCoursesDatas)
        {
            List<MessageData.CourseData> courseData = new List<MessageData.CourseData>();
            courseData.Clear();
            for (int i = 0; i < allCoursesDatas.Count; ++i)
            {
                if (mCurrentBookkind == int.Parse(allCoursesDatas[i].Kind)
                                || mCurrentBookkind == 0)
                {
                    courseData.Add(allCoursesDatas[i]);
                }
            }
            mAllLoopList.gameObject.SetActive(courseData.Count > 0);
            this.UpdateAllLoopView(courseData);
        }
        /// <summary>
        /// Same three-case update as UpdateMyLoopView, bound to OnALLGetItemByIndex.
        /// </summary>
        private void UpdateAllLoopView(List<MessageData.CourseData> allData)
        {
            mAllCoursesDatas = allData;
            if (mAllCoursesDatas == null)
            {
                return;
            }
            if (!mAllLoopList.mListViewInited)
            {
                mAllLoopList.InitListView(mAllCoursesDatas.Count, OnALLGetItemByIndex);
            }
            else
            {
                if (mAllLoopList.ItemTotalCount == mAllCoursesDatas.Count)
                {
                    mAllLoopList.RefreshAllShownItem();
                }
                else
                {
                    mAllLoopList.SetListItemCount(mAllCoursesDatas.Count, true);
                }
            }
        }
        ///  ******  Open AllPanel  ******  End

        //My
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mMyCurrentCourseData.Count)
            {
                return null;
            }
            MessageData.CourseData cd = mMyCurrentCourseData[index];
            if (cd == null)
            {
                return null;
            }
            var item = loopList.NewListViewItem("CourseItem");
            var lessonItem = Create<LessonDiscussMyItem>(item.gameObject);
            lessonItem.SetContent(cd);

            return item;
        }
        //AllPanel
        private LoopListViewItem2 OnALLGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mAllCoursesDatas.Count)
            {
                return null;
            }
            MessageData.CourseData cd = mAllCoursesDatas[index];
            if (cd == null)
            {
                return null;
            }
            var item = loopList.NewListViewItem("CourseItem");
            var lessonItem = Create<LessonDiscussAllItem>(item.gameObject);
            lessonItem.SetContent(cd);

            return item;
        }

        //One69之一键隐藏显示
        #region //One69之一键隐藏Hide/Show
        public void InitOneLive()
        {
            if (mdic == null)
            {
                mdic = new Dictionary<int, string[]>();
            }
            mdic.Clear();
            mdic.Add(1, mCourse1);
            mdic.Add(2, mCourse2);
        }

        /// <summary>
        /// Returns true when the id is the 1-1 entry of either pair. InitOneLive must have filled
        /// keys 1 and 2 first, because the indexer throws on a missing key.
        /// </summary>
        public bool IsHaveBuyOneCourse1(string courseid)//Buy1-1
        {
            if (mdic == null)
            {
                return false;
            }
            if (mdic[1][0].Equals(courseid))
            {
                return true;
            }
            if (mdic[2][0].Equals(courseid))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a 1-1 course id to the 69 id of the same pair; any other id, or null or empty,
        /// gives "".
        /// </summary>
        public string Get69CourseId(string courseid)
        {
            if (string.IsNullOrEmpty(courseid))
            {
                return "";
            }
            if (courseid.Equals(mCourse1[0]))
            {
                return mCourse1[1];
            }
            if (courseid.Equals(mCourse2[0]))
            {
                return mCourse2[1];
            }
            return "";
        }
        /// <summary>
        /// Searches the user's current course list by ID. Find gives null when no course matches,
        /// and a null or empty id or a missing list also gives null.
        /// </summary>
        public MessageData.CourseData GetCourse69(string courseid)
        {
            if (string.IsNullOrEmpty(courseid))
            {
                return null;
            }
            if (mMyCourseData == null)
            {
                return null;
            }
            return mMyCourseData.Find((item) =>
            {
                return item.ID.Equals(courseid);
            });
        }

        //set
        public void SetOneLiveData()
        {
            if (mMyCourseData == null)
            {
                return;
            }

            for (int i = 0; i < mMyCourseData.Count; ++i)//one-one
            {
                var item = mMyCourseData[i];
                var part69Id = Get69CourseId(item.ID);
                if (string.IsNullOrEmpty(part69Id))
                {
                    continue;
                }
                MessageData.CourseData courseV69 = GetCourse69(part69Id);
                if (courseV69 == null)
                {
                    continue;
                }

                courseV69.IsHide = false;
                item.IsHide = true;
                mMyCourseData.Remove(item);
                // Removal shifts later items left by one; stepping back keeps the item that moved
                // into slot i from being skipped.
                --i;
            }
        }
        #endregion
    }
}
