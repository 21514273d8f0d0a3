/*
 * A three-step onboarding window that collects profile data. Step one takes name, gender, avatar
 * and birthday; step two takes a region and a school; step three takes a grade and a class. The
 * field `scenece` records the current step, and each press of the next-step button calls
 * `OnNextStepEvent`. That method checks the current page's inputs, sends them through
 * `GetInterFace` as a small JSON object and advances the step. `GetScenePage` swaps the visible
 * panels and titles and sets the next button's colour. The region picker walks province, then
 * city, then district, and its result drives a school lookup shown in a `LoopListView2`. The final
 * step sends the grade and then leaves through the same path as the skip button.
 */
using SolreLor;
using MessageData;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{

    //============================ 新手引导=======================================
    // 个人信息
    public class UIRegisterGuideWindow : WWindow
    {

        /// <summary>
        /// Province, city and district names and ids picked in the address panel. `OnClickAddress`
        /// fills it one level at a time, and `OnClickChoiseAddressOK` reads it back.
        /// </summary>
        private MessageData.ReqShoppingAddressJsonTypes.MyShippingAddress mAddressData;

        private UIButtonExtension mNoGuide;
        private UIButtonExtension mNextStep;
        private UIButtonExtension mBtnMan;
        private UIButtonExtension mBtnGirl;
        private Color mColorMan;
        private Color mColorGirl;
        private Color mColorGirlText;

        private Color mNextBtnDefault;
        private Color mNextBtnSelect;
        private Transform mMiddle;
        private Transform mMiddleTwo;
        /// <summary>
        /// Avatar buttons from both `middle` and `middleTwo`. `TransformList` is filled in the same
        /// loops, so entry i of each list belongs to the same avatar.
        /// </summary>
        private List<UIButtonExtension> extensions;
        private List<Transform> TransformList;
        private Text mTitle;
        private Text mTItleText;
        private Image mBtnMankoop;
        private Image mBtnManGirlkoop;
        private Image mBtnManImage;
        private Text mBtnManText;
        private Image mBtnGirImage;
        private Text mBtnGirText;
        private Transform mChoiceTime;
        private Text mYearText;
        private Text mMonthText;
        private Text mDayText;
        private Text mTextBirthday;
        private Text mProgessTitle;
        private Text mNextStepText;
        private Image mNextStepImage;
        private UIButtonExtension mBtnBirthday;

        private LoopListView2 mMyLoopList;
        //年级班级
        private UIButtonExtension mBtnGrade;
        private Transform mChoiceGrage;
        private UIButtonExtension mGrageCompleteBtn;
        private UIButtonExtension mGrageCancelBtn;
        private Text mGraderText;
        private Text mTextgrade;
        private UIButtonExtension mBtnAllClass;
        private Transform mChoiceAllClass;
        private UIButtonExtension mAllClassCompleteBtn;
        private UIButtonExtension mAllClassCancelBtn;
        private Text mAllClassGraderText;
        private Text mAllClassText;
        private UIButtonExtension mCompleteBtn;
        private UIButtonExtension mCancelBtn;
        private List<string> AllClass;

        /// <summary>
        /// The grade picker's entries. `OnClickGrade` hands this array to the shared picker, and
        /// the chosen label is later converted with `Utils.GetGraderIndex`.
        /// </summary>
        public static string[] CountryNamesGrader = { "一年级", "二年级", "三年级", "四年级", "五年级", "六年级", "七年级", "八年级", "九年级" };

        private Transform mChooseSchool;
        private Transform mChooseGender;
        private Transform mHomePage;
        /// <summary>
        /// Stays `NONE` until a gender button is pressed. Step one refuses to advance while it is
        /// `NONE`.
        /// </summary>
        private GenderSelect SexIndex;
        public List<MessageData.ReqGetSchoolJsonTypes.SchoolList> mSchoolList;
        /// <summary>
        /// The current step of the guide. `OnNextStepEvent` only moves it forward, from `HOMEPAGE`
        /// to `ChOOSESCHOOL` to `ChOOSEGENDER`.
        /// </summary>
        private SceneceIndex scenece;
        private InputField mInputName;
        private InputField mSchoolInputName;
        private UIButtonExtension mBtnRegion;
        private Transform mPanelSelectAddress;
        private Text mText_Sheng;
        private Text mText_Shi;
        private Text mText_Qu;
        private Button mButton_Ok;
        private GameObject mObjAddName;
        private Transform mContent;
        private Text mRegionTextSelect;
        /// <summary>
        /// The chosen avatar's position in `extensions`, stored as a string. It is null until an
        /// avatar is clicked, and it is only sent or saved when set.
        /// </summary>
        private string HeadIndex;
        /// <summary>
        /// The address panel's level. 0 means the next click picks a province, 1 a city, and 2 a
        /// district.
        /// </summary>
        private int mAddressIndex;
        /// <summary>
        /// Filled by `OnBtnBirthday` with 31 entries, "1" to "31", which are handed to the picker
        /// as days.
        /// </summary>
        public List<string> CountryData;
        private Transform mColumnList;
        private Transform mMonthColumnList;
        private Transform mYearmnList;
        /// <summary>
        /// Despite its name, this holds the JSON region query built in `OnClickChoiseAddressOK` and
        /// passed to `ReqGetSchool`.
        /// </summary>
        private string SchoolName;
        /// <summary>
        /// The full school name from the last list pick. `mPickedSchoolDisplay` holds the possibly
        /// shortened text put in the input at the same moment, so `GetSchoolNameToSend` can tell
        /// whether the user has since edited the field.
        /// </summary>
        private string mPickedSchoolName;
        private string mPickedSchoolDisplay;
        private Transform TestContent;
        /// <summary>
        /// Filled by `OnBtnBirthday` with 12 entries, "1" to "12", which are handed to the picker
        /// as months.
        /// </summary>
        public List<string> CountryDataDay;


        /// <summary>
        /// Looks up every child widget by its path under this window's transform, so renaming a
        /// node in the prefab breaks the matching `Find` here. `AddEvent` relies on the lists built
        /// here, so this must run first.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            extensions = new List<UIButtonExtension>();
            TransformList = new List<Transform>();
            AllClass = new List<string>();
            CountryData = new List<string>();
            CountryDataDay = new List<string>();
            // Builds the 50 class labels before any picker can ask for them.
            GetAllClass();
            SexIndex = GenderSelect.NONE;
            scenece = SceneceIndex.HOMEPAGE;
            mBtnGrade = transform.Find("parent/ChooseGender/btnGrade").GetComponent<UIButtonExtension>();
            mChoiceGrage = transform.Find("parent/ChoiceGrage");
            mGrageCompleteBtn = mChoiceGrage.Find("BG/CompleteBtn").GetComponent<UIButtonExtension>();
            mGrageCancelBtn = mChoiceGrage.Find("BG/CancelBtn").GetComponent<UIButtonExtension>();
            mGraderText = mChoiceGrage.Find("Grader/Text").GetComponent<Text>();
            mTextgrade = mBtnGrade.transform.Find("textSelect").GetComponent<Text>();

            mBtnAllClass = transform.Find("parent/ChooseGender/btnClass").GetComponent<UIButtonExtension>();
            mChoiceAllClass = transform.Find("parent/ChoiceAllClass");
            mAllClassCompleteBtn = mChoiceAllClass.Find("BG/CompleteBtn").GetComponent<UIButtonExtension>();
            mAllClassCancelBtn = mChoiceAllClass.Find("BG/CancelBtn").GetComponent<UIButtonExtension>();
            mAllClassGraderText = mChoiceAllClass.Find("Class/Text").GetComponent<Text>();
            mAllClassText = mBtnAllClass.transform.Find("textSelect").GetComponent<Text>();
            /// <summary>
            ///  选择学校
            /// </summary>
            mBtnRegion = transform.Find("parent/ChooseSchool/btnRegion").GetComponent<UIButtonExtension>();
            mPanelSelectAddress = transform.Find("parent/panelSelectAddress");
            mRegionTextSelect = mBtnRegion.transform.Find("textSelect").GetComponent<Text>();
            mMyLoopList = transform.Find("parent/ChooseSchool/Scroll View").GetComponent<LoopListView2>();
            // The address panel and the school list start hidden. `OnClickRegion` and a non-empty
            // school lookup reveal them.
            mPanelSelectAddress.gameObject.SetActive(false);
            mMyLoopList.gameObject.SetActive(false);
            mText_Sheng = mPanelSelectAddress.transform.Find("bg/btnProvince/Text").GetComponent<Text>();
            mText_Shi = mPanelSelectAddress.transform.Find("bg/btnCity/Text").GetComponent<Text>();
            mText_Qu = mPanelSelectAddress.transform.Find("bg/btnDistrict/Text").GetComponent<Text>();
            mButton_Ok = mPanelSelectAddress.transform.Find("bg/btnConfirm").GetComponent<Button>();
            mContent = mPanelSelectAddress.transform.Find("bg/Scroll View/Viewport/Content");
            mObjAddName = mPanelSelectAddress.transform.Find("bg/Scroll View/template").gameObject;
            // The row template sits outside `mContent`, so `SetItem` clearing that content never
            // destroys it.
            mObjAddName.SetActive(false);


            mNoGuide = transform.Find("parent/top/NoGuide").GetComponent<UIButtonExtension>();
            mNextStep = transform.Find("parent/NextStep").GetComponent<UIButtonExtension>();
            mNextStepImage = mNextStep.GetComponent<Image>();
            mBtnMan = transform.Find("parent/HomePage/SeleceSex/middle/btnMan").GetComponent<UIButtonExtension>();
            mBtnGirl = transform.Find("parent/HomePage/SeleceSex/middle/btnGirl").GetComponent<UIButtonExtension>();
            mBtnMankoop = transform.Find("parent/HomePage/SeleceSex/middle/btnMan/Koop").GetComponent<Image>();
            mBtnManGirlkoop = transform.Find("parent/HomePage/SeleceSex/middle/btnGirl/Koop").GetComponent<Image>();
            mBtnManImage = transform.Find("parent/HomePage/SeleceSex/middle/btnMan/Koop/Image").GetComponent<Image>();
            mBtnManText = transform.Find("parent/HomePage/SeleceSex/middle/btnMan/Koop/Image/Text").GetComponent<Text>();
            mBtnGirImage = transform.Find("parent/HomePage/SeleceSex/middle/btnGirl/Koop/Image").GetComponent<Image>();
            mBtnGirText = transform.Find("parent/HomePage/SeleceSex/middle/btnGirl/Koop/Image/Text").GetComponent<Text>();
            mMiddle = transform.Find("parent/HomePage/HeadBtnPanel/middle");
            mMiddleTwo = transform.Find("parent/HomePage/HeadBtnPanel/middleTwo");
            mTitle = transform.Find("parent/top/Title").GetComponent<Text>();
            mTItleText = transform.Find("parent/top/Title/Text").GetComponent<Text>();
            //选择日期
            mChoiceTime = transform.Find("parent/ChoiceTime");
            mCompleteBtn = mChoiceTime.Find("BG/CompleteBtn").GetComponent<UIButtonExtension>();
            mCancelBtn = mChoiceTime.Find("BG/CancelBtn").GetComponent<UIButtonExtension>();
            mYearText = mChoiceTime.Find("TimeData/Time/Year_Picker/Text").GetComponent<Text>();
            mMonthText = mChoiceTime.Find("TimeData/Time/Month_Picker/Text").GetComponent<Text>();
            mDayText = mChoiceTime.Find("TimeData/Time/Day_Picker/Text").GetComponent<Text>();

            mMonthColumnList = mChoiceTime.Find("TimeData/Time/Month_Picker/ColumnList/Column");
            TestContent = mChoiceTime.Find("TimeData/Time/Day_Picker/ColumnList/Column/Content");


            mYearmnList = mChoiceTime.Find("TimeData/Time/Year_Picker/ColumnList/Column");
            mColumnList = mChoiceTime.Find("TimeData/Time/Day_Picker/ColumnList/Column");

            //生日
            mTextBirthday = transform.Find("parent/HomePage/btnBirthday/textBirthday").GetComponent<Text>();
            mBtnBirthday = transform.Find("parent/HomePage/btnBirthday").GetComponent<UIButtonExtension>();
            //名字
            mInputName = transform.Find("parent/HomePage/btnname/changename/inputName").GetComponent<InputField>();
            mSchoolInputName = transform.Find("parent/ChooseSchool/btnSchool/changename/inputName").GetComponent<InputField>();

            mHomePage = transform.Find("parent/HomePage");
            mChooseSchool = transform.Find("parent/ChooseSchool");
            mChooseGender = transform.Find("parent/ChooseGender");
            mProgessTitle = mNextStep.transform.Find("ProgessTitle").GetComponent<Text>();
            mNextStepText = mNextStep.transform.Find("Text").GetComponent<Text>();
            mNextStepText.text = "下一步";
            mProgessTitle.text = "1/3";

            // Avatars in `middle` come first and those in `middleTwo` follow. For example, with 4
            // children in `middle`, the second child of `middleTwo` gets index 5.
            for (int i = 0; i < mMiddle.childCount; i++)
            {
                extensions.Add(mMiddle.GetChild(i).GetComponent<UIButtonExtension>());
                TransformList.Add(mMiddle.GetChild(i).Find("Select"));
            }

            for (int i = 0; i < mMiddleTwo.childCount; i++)
            {
                extensions.Add(mMiddleTwo.GetChild(i).GetComponent<UIButtonExtension>());
                TransformList.Add(mMiddleTwo.GetChild(i).Find("Select"));
            }

            GameDataManager.Instance.LoadAddressData();
            // Seeds placeholder names and province id "1" so the address record exists before any
            // region is picked.
            if (mAddressData == null)
            {
                mAddressData = new ReqShoppingAddressJsonTypes.MyShippingAddress();
                mAddressData.ProvinceId = "1";
                mAddressData.Province = "省";
                mAddressData.City = "市";
                mAddressData.District = "区";
            }

        }
        /// <summary>
        /// Resets the title and shows only the first page each time the window opens. The
        /// `HOMEPAGE` case of `GetScenePage` toggles no panels, so this is where page one becomes
        /// visible.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();

            mTitle.text = "完善资料";
            mTItleText.text = "完善资料有惊喜哦!";
            mHomePage.gameObject.SetActive(true);
            mChoiceTime.gameObject.SetActive(false);
            mChooseGender.gameObject.SetActive(false);
            mChooseSchool.gameObject.SetActive(false);
            mChoiceGrage.gameObject.SetActive(false);
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            //头像按钮
            for (int i = 0; i < extensions.Count; i++)
            {
                int temp = i;
                extensions[i].onClick.AddListener
                    (
                    () =>
                    {
                        SeleceHeadEvent(temp);
                    }
                    );
            }

            //跳过
            mNoGuide.onClick.AddListener(OnNoGuideEvent);
            mNextStep.onClick.AddListener(OnNextStepEvent);
            mBtnMan.onClick.AddListener(OnManSelece);
            mBtnGirl.onClick.AddListener(OnGirlSelece);
            //选择日期
            mCompleteBtn.onClick.AddListener(OnCompleteBtn);
            mCancelBtn.onClick.AddListener(OnCancelBtn);
            //生日
            mBtnBirthday.onClick.AddListener(OnBtnBirthday);

            //选择年级
            mBtnGrade.onClick.AddListener(OnClickGrade);
            mGrageCompleteBtn.onClick.AddListener(OnCompleteBtnGrader);
            mGrageCancelBtn.onClick.AddListener(OnCancelBtnGrader);

            //选择班级
            mBtnAllClass.onClick.AddListener(OnClickAllClass);
            mAllClassCompleteBtn.onClick.AddListener(OnAllClassCompleteBtn);
            mAllClassCancelBtn.onClick.AddListener(OnAllClassCancelBtn);

            /// <summary>
            ///  选择学校
            /// </summary>
            mBtnRegion.onClick.AddListener(OnClickRegion);
            mButton_Ok.onClick.AddListener(OnClickChoiseAddressOK);
            //名字

            mInputName.onEndEdit.AddListener(EndInput);

            mSchoolInputName.onEndEdit.AddListener(EndInput);
        }

        /// <summary>
        /// 头像选择
        /// </summary>
        private void SeleceHeadEvent(int index)
        {
            // Marks only the clicked avatar's `Select` child and hides the rest, so exactly one
            // highlight shows after a click.
            for (int i = 0; i < TransformList.Count; i++)
            {
                if (index == i)
                {
                    HeadIndex = index.ToString();
                    TransformList[i].gameObject.SetActive(true);
                }
                else
                {
                    TransformList[i].gameObject.SetActive(false);
                }
            }
        }

        //跳过这一步
        private void OnNoGuideEvent()
        {
            // Opens the main menu window and, when it has a mine panel, switches to that tab and
            // reloads its data. This window then closes itself with `ToBack`, which is also how
            // step three finishes.
            UIMainMenuTabWindow wWindowStore = UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            if (wWindowStore != null && wWindowStore.mUIMinePanel != null)
            {
                wWindowStore.ShowTab(MENUTYPE.MenuState_XiuChang);
                wWindowStore.mUIMinePanel.InitData();
            }
            this.ToBack();
        }

        //点击下一步按网
        private void OnNextStepEvent()
        {
            // Each branch checks the current page's required inputs, sends only that page's fields
            // as a partial JSON object, and then advances. If a check fails, a toast is shown and
            // the step does not change.
            if (scenece == SceneceIndex.HOMEPAGE)
            {
                if (mInputName.text.Length > 0 && SexIndex != GenderSelect.NONE)
                {
                    JObject jsonData = new JObject();
                    if (!string.IsNullOrEmpty(HeadIndex))
                    {
                        jsonData["TouXiang"] = HeadIndex;
                    }
                    jsonData["Name"] = mInputName.text;
                    jsonData["Sex"] = (int)SexIndex;
                    // The birthday is sent only when its label has no Chinese characters, meaning
                    // it holds a picker result such as "2010.5.3" built by `OnCompleteBtn`.
                    if (!Utils.ContainChinese(mTextBirthday.text))
                    {
                        jsonData["BirthDay"] = mTextBirthday.text;
                    }
                    string path = jsonData.ToString();
                    GetInterFace(path);
                    // `GetScenePage` runs before the colour reset below, so the new page starts
                    // with the default button colour until a later input calls `GetScenePage`
                    // again.
                    scenece = SceneceIndex.ChOOSESCHOOL;
                    GetScenePage(scenece);
                    ColorUtility.TryParseHtmlString("#FFC2C9 ", out mNextBtnDefault);
                    mNextStepImage.color = mNextBtnDefault;

                }
                else
                {
                    Toast.Show("请选择性别和填写姓名！");

                }
            }
            else if (scenece == SceneceIndex.ChOOSESCHOOL)
            {
                // Requires both a school name and a region label that differs from its prompt
                // text. The school request itself is skipped when the name is only whitespace.
                if (mSchoolInputName.text.Length > 0 && !mRegionTextSelect.text.Equals("选择所在地区"))
                {
                    if (!string.IsNullOrWhiteSpace(mSchoolInputName.text))
                    {
                        JObject School = new JObject();
                        School["SchoolName"] = GetSchoolNameToSend();
                        string paths = School.ToString();
                        GetInterFace(paths);
                    }
                    scenece = SceneceIndex.ChOOSEGENDER;
                    GetScenePage(scenece);
                    ColorUtility.TryParseHtmlString("#FFC2C9 ", out mNextBtnDefault);
                    mNextStepImage.color = mNextBtnDefault;

                }
                else
                {
                    Toast.Show("请学校和所在地");
                }
            }
            else if (scenece == SceneceIndex.ChOOSEGENDER)
            {
                // The grade and class labels must both have left their `"请选择"` prompt. Only the
                // grade is sent here, as an index, because the class was already sent by
                // `OnAllClassCompleteBtn`.
                if (!mTextgrade.text.Equals("请选择") && !mAllClassText.text.Equals("请选择"))
                {
                    JObject Banji = new JObject();
                    Banji["Grade"] = Utils.GetGraderIndex(mTextgrade.text);
                    string paths = Banji.ToString();
                    GetInterFace(paths);
                    OnNoGuideEvent();
                }
                else
                {
                    Toast.Show("请选择班级");
                }
            }

        }

        /// <summary>
        /// Recolours the next button to the active colour once the given page's inputs are
        /// complete. For the later pages it also updates the progress text, the titles and which
        /// panel is visible. Input handlers call it after every change to keep the button colour
        /// current.
        /// </summary>
        private void GetScenePage(SceneceIndex sc)
        {
            switch (sc)
            {
                case SceneceIndex.HOMEPAGE:
                    if (mInputName.text.Length > 0 && SexIndex != GenderSelect.NONE)
                    {
                        ColorUtility.TryParseHtmlString("#FB614F", out mNextBtnSelect);
                        mNextStepImage.color = mNextBtnSelect;
                    }

                    break;
                case SceneceIndex.ChOOSESCHOOL:
                    if (!mRegionTextSelect.text.Equals("选择所在地区") && mSchoolInputName.text.Length > 0)
                    {
                        ColorUtility.TryParseHtmlString("#FB614F", out mNextBtnSelect);
                        mNextStepImage.color = mNextBtnSelect;
                    }
                    mProgessTitle.text = "2/3";
                    mTitle.text = "选择学校";
                    mTItleText.text = "为了你的老师和同学更好的找到你,快完善信息吧!!";
                    mChooseSchool.gameObject.SetActive(true);
                    mHomePage.gameObject.SetActive(false);
                    mChooseGender.gameObject.SetActive(false);
                    break;
                case SceneceIndex.ChOOSEGENDER:
                    if (!mTextgrade.text.Equals("请选择") && !mAllClassText.text.Equals("请选择"))
                    {
                        ColorUtility.TryParseHtmlString("#FB614F", out mNextBtnSelect);
                        mNextStepImage.color = mNextBtnSelect;
                    }
                    mNextStepText.text = "完成";
                    mTitle.text = "填写年级/班级";
                    mTItleText.text = "为了你的老师和同学更好的找到你,快完善信息吧!!";
                    mProgessTitle.text = "3/3";
                    mChooseSchool.gameObject.SetActive(false);
                    mHomePage.gameObject.SetActive(false);
                    mChooseGender.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 点击选择省市区
        /// </summary>
        private void OnClickRegion()
        {
            // Opening the panel restarts at the province level and discards any earlier partial
            // pick.
            mPanelSelectAddress.gameObject.SetActive(true);
            SetAddressData();
        }

        private void SetAddressData()
        {
            mText_Sheng.text = "省";
            mText_Shi.text = "市";
            mText_Qu.text = "区";
            mAddressIndex = 0;
            SetItem(GameDataManager.Instance.GetShengDataList());
        }

        /// <summary>
        /// Destroys the current rows and builds one row per address from the hidden template. Each
        /// row receives this window so its click can reach `OnClickAddress`. An empty list leaves
        /// the panel with no rows.
        /// </summary>
        private void SetItem(List<Address> addlist)
        {
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < mContent.childCount; i++)
            {
                list.Add(mContent.GetChild(i).gameObject);
            }

            for (int i = 0; i < list.Count; i++)
            {
                Destroy(list[i]);
            }
            for (int i = 0; i < addlist.Count; i++)
            {
                GameObject obj = RPrefab.Singleton.Instantiate(mObjAddName, mContent);
                obj.SetActive(true);
                ItemChoiseAddress Add = WObject.Create<ItemChoiseAddress>(obj);
                Add.InitItem(this, addlist[i]);
            }

        }

        /// <summary>
        /// Advances through the three address levels, stores each pick in `mAddressData`, and loads
        /// the next level's list. At level 2 it stays put, so further clicks only replace the
        /// district. Labels longer than 5 characters show their first 4 plus an ellipsis: a
        /// 6-character name shows 4 characters and "…", while a 5-character name shows in full.
        /// </summary>
        public void OnClickAddress(Address adr)
        {
            if (mAddressIndex == 0)
            {
                mAddressData.Province = adr.name;
                mAddressData.ProvinceId = adr.id;
                mAddressIndex = 1;
                string temp = adr.name;
                if (temp.Length > 5)
                {
                    string displayName = temp.Substring(0, 4);
                    displayName += "…";
                    mText_Sheng.text = displayName;
                }
                else
                {
                    mText_Sheng.text = adr.name;
                }
                // Cities are looked up by the picked province's id alone.
                SetItem(GameDataManager.Instance.GetShengData(adr.id));
            }
            else if (mAddressIndex == 1)
            {
                mAddressData.City = adr.name;
                mAddressData.CityId = adr.id;
                mAddressIndex = 2;

                string temp = adr.name;
                if (temp.Length > 5)
                {
                    string displayName = temp.Substring(0, 4);
                    displayName += "…";

                    mText_Shi.text = displayName;
                }
                else
                {
                    mText_Shi.text = adr.name;
                }
                // Districts need both the province and city ids, read back from `mAddressData`.
                SetItem(GameDataManager.Instance.GetShiData(mAddressData.ProvinceId, mAddressData.CityId));
            }
            else if (mAddressIndex == 2)
            {
                mAddressData.District = adr.name;
                mAddressData.DistrictId = adr.id;
                mText_Qu.text = adr.name;
                string temp = adr.name;
                if (temp.Length > 5)
                {
                    string displayName = temp.Substring(0, 4);
                    displayName += "…";
                    mText_Qu.text = displayName;
                }
                else
                {
                    mText_Qu.text = adr.name;
                }
            }
        }

        /// <summary>
        /// 选择学校地址
        /// </summary>

        private void OnClickChoiseAddressOK()
        {
            // Accepts only after `mAddressIndex` has reached level 2. It then writes the combined
            // region label, builds the region JSON and starts the school lookup, and
            // `GetScenePage` refreshes the button colour.
            if (mAddressIndex == 2 && !string.IsNullOrEmpty(mText_Qu.text))
            {
                mPanelSelectAddress.gameObject.SetActive(false);
                mRegionTextSelect.text = mAddressData.Province + mAddressData.City + mAddressData.District;
                JObject addressData = new JObject();
                addressData["Province"] = mAddressData.Province;
                addressData["City"] = mAddressData.City;
                addressData["District"] = mAddressData.District;
                SchoolName = addressData.ToString();
                OnSelectSchool();
                GetScenePage(scenece);
            }

        }

        private void OnSelectSchool()
        {
            // The callback reads the result from `GameData` rather than from a parameter, so it
            // relies on `ReqGetSchool` having stored the response there before calling back.
            CommonReqUtil.ReqGetSchool(SchoolName.ToString(),
                 () =>
                 {
                     // Clears any earlier school choice, because it may not belong to the new
                     // region.
                     mSchoolInputName.text = null;
                     mSchoolList = new System.Collections.Generic.List<MessageData.ReqGetSchoolJsonTypes.SchoolList>();
                     mSchoolList = TSingleton<GameData>.Singleton.GetMySchool.data.SchoolList;
                     // With no schools for the region, the list stays hidden and the user is told
                     // to type the name by hand.
                     if (mSchoolList == null || mSchoolList.Count == 0)
                     {
                         mMyLoopList.gameObject.SetActive(false);
                         Toast.Show("此地区暂无学校数据,请手动输入！");
                         return;
                     }
                     if (mMyLoopList != null)
                     {

                         mMyLoopList.gameObject.SetActive(true);
                         // The count is reset to 0 first, so an already-initialised list goes
                         // through `SetListItemCount` with the new count in `UpdatUI`.
                         mMyLoopList.SetListItemCount(0);
                         UpdatUI();


                     }

                 }
                 );

        }


        /// <summary>
        /// Initialises the list view on first use with `OnGetItemByIndex` as its row factory. Later
        /// it either refreshes the visible rows, when the count is unchanged, or resizes to the new
        /// count.
        /// </summary>
        private void UpdatUI()
        {
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mSchoolList.Count, OnGetItemByIndex);
            }
            else
            {
                if (mMyLoopList.ItemTotalCount == mSchoolList.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                }
                else
                {
                    mMyLoopList.SetListItemCount(mSchoolList.Count);
                }
            }
        }
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Returning null for an index out of range or a null entry tells the list view there
            // is no item at that index.
            if (index < 0 || index >= mSchoolList.Count)
            {
                return null;
            }
            MessageData.ReqGetSchoolJsonTypes.SchoolList prodata = mSchoolList[index];
            if (prodata == null)
            {
                return null;
            }
            // Rows come from the list view's `"SysTemSchool"` prefab, and each is bound to one
            // school entry.
            LoopListViewItem2 item = loopList.NewListViewItem("SysTemSchool");
            ItemGetSchool listItem = WObject.Create<ItemGetSchool>(item.gameObject);
            listItem.InitItem(prodata);

            return item;
        }
        /// <summary>
        /// Saves the picked school name to the current user's prefs and shows it in the input.
        /// Names longer than 14 characters show their first 13 plus an ellipsis: a 20-character
        /// name shows 13 and "…". Both the full and the shown forms are kept for
        /// `GetSchoolNameToSend`.
        /// </summary>
        public void GetSchooName(string schoolname)
        {
            UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = schoolname;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            mSchoolInputName.text = schoolname;
            if (mSchoolInputName.text.Length > 14)
            {
                string displayName = mSchoolInputName.text.Substring(0, 13);
                displayName += "…";
                mSchoolInputName.text = displayName;
            }
            else
            {
                mSchoolInputName.text = schoolname;
            }
            mPickedSchoolName = schoolname;
            mPickedSchoolDisplay = mSchoolInputName.text;
            GetScenePage(scenece);
        }

        /// <summary>
        /// Returns the full picked name while the input still shows exactly the text `GetSchooName`
        /// put there, so shortening never reaches the server. Once the user edits the field, the
        /// typed text is returned instead.
        /// </summary>
        private string GetSchoolNameToSend()
        {
            if (mPickedSchoolDisplay != null && mSchoolInputName.text == mPickedSchoolDisplay)
            {
                return mPickedSchoolName;
            }
            return mSchoolInputName.text;
        }
        /// <summary>
        /// Sends and saves the school name whenever editing ends with a non-blank school field,
        /// then refreshes the button state.
        /// </summary>
        private void EndInput(string value)
        {
            if (!string.IsNullOrWhiteSpace(mSchoolInputName.text))
            {
                JObject School = new JObject();
                School["SchoolName"] = GetSchoolNameToSend();
                string paths = School.ToString();
                GetInterFace(paths);
                UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = GetSchoolNameToSend();
                UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            }
            GetScenePage(scenece);

        }


        /// <summary>
        /// Rebuilds the day and month lists on each open. The picker reads them from static arrays
        /// on `ExampleCountryNameItemGrader`, and years are not set here.
        /// </summary>
        private void OnBtnBirthday()
        {
            mChoiceTime.gameObject.SetActive(true);
            CountryData.Clear();
            CountryDataDay.Clear();
            for (int i = 0; i < 31; i++)
            {
                CountryData.Add((i + 1).ToString());
                if (i < 12)
                {
                    CountryDataDay.Add((i + 1).ToString());
                }
            }
            ExampleCountryNameItemGrader.GetMonth = new string[CountryDataDay.Count];
            ExampleCountryNameItemGrader.GetMonth = CountryDataDay.ToArray();

            ExampleCountryNameItemGrader.GetDay = new string[CountryData.Count];
            ExampleCountryNameItemGrader.GetDay = CountryData.ToArray();

        }

        private void OnCancelBtn()
        {
            mChoiceTime.gameObject.SetActive(false);
        }

        /// <summary>
        /// Joins the three picker labels with dots, for example "2010", "5" and "3" become
        /// "2010.5.3". That form has no Chinese characters, so step one will send it.
        /// </summary>
        private void OnCompleteBtn()
        {
            mTextBirthday.text = mYearText.text + "." + mMonthText.text + "." + mDayText.text;
            mChoiceTime.gameObject.SetActive(false);
            GetScenePage(scenece);
        }
        /// <summary>
        /// Highlights the male button and greys the female one, records `MAN`, and refreshes the
        /// next button because gender is required on page one.
        /// </summary>
        private void OnManSelece()
        {
            ColorUtility.TryParseHtmlString("#7FC5FF", out mColorMan);
            mBtnMankoop.GetComponent<Image>().color = mColorMan;
            ColorUtility.TryParseHtmlString("#F5F5FA", out mColorGirl);
            mBtnManGirlkoop.GetComponent<Image>().color = mColorGirl;
            ColorUtility.TryParseHtmlString("#AAAAAA", out mColorGirlText);
            mBtnManImage.color = Color.white;
            mBtnManText.color = Color.white;
            mBtnGirImage.color = mColorGirlText;
            mBtnGirText.color = mColorGirlText;
            SexIndex = GenderSelect.MAN;
            GetScenePage(scenece);
        }

        /// <summary>
        /// Mirrors `OnManSelece`: it highlights the female button, greys the male one and records
        /// `GIRL`.
        /// </summary>
        private void OnGirlSelece()
        {
            ColorUtility.TryParseHtmlString("#FF96AB", out mColorGirl);
            mBtnManGirlkoop.GetComponent<Image>().color = mColorGirl;

            ColorUtility.TryParseHtmlString("#F5F5FA", out mColorMan);
            mBtnMankoop.GetComponent<Image>().color = mColorMan;
            ColorUtility.TryParseHtmlString("#AAAAAA", out mColorGirlText);
            mBtnManImage.color = mColorGirlText;
            mBtnManText.color = mColorGirlText;
            mBtnGirImage.color = Color.white;
            mBtnGirText.color = Color.white;
            SexIndex = GenderSelect.GIRL;
            GetScenePage(scenece);
        }
        /// <summary>
        /// 选择班级
        /// </summary>

        private void OnClickAllClass()
        {
            // The class and grade pickers share the static `CountryNames` array, so whichever
            // picker opens last decides the entries shown.
            mChoiceAllClass.gameObject.SetActive(true);
            ExampleCountryNameItemGrader.CountryNames = new string[AllClass.Count];
            ExampleCountryNameItemGrader.CountryNames = AllClass.ToArray();
        }

        private void OnAllClassCancelBtn()
        {
            mChoiceAllClass.gameObject.SetActive(false);
        }

        /// <summary>
        /// Copies the picker's label, saves it locally, and sends `BanName` to the server straight
        /// away, separately from the step-three request.
        /// </summary>
        private void OnAllClassCompleteBtn()
        {
            mAllClassText.text = mAllClassGraderText.text;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).MaClassSender = mAllClassText.text;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            mChoiceAllClass.gameObject.SetActive(false);
            GetScenePage(scenece);
            //去服务器保存
            JObject banJi = new JObject();
            banJi["BanName"] = mAllClassText.text;
            string paths = banJi.ToString();
            GetInterFace(paths);
        }

        private void GetAllClass()
        {

            // Produces 50 labels from "1班" to "50班".
            for (int i = 1; i <= 50; i++)
            {
                AllClass.Add((i).ToString() + "班");
            }
        }

        /// <summary>
        /// 选择年级
        /// </summary>
        private void OnClickGrade()
        {
            // Hands the nine grade names to the shared picker array before it is used.
            mChoiceGrage.gameObject.SetActive(true);
            ExampleCountryNameItemGrader.CountryNames = new string[CountryNamesGrader.Length];
            ExampleCountryNameItemGrader.CountryNames = CountryNamesGrader;
        }

        private void OnCancelBtnGrader()
        {
            mChoiceGrage.gameObject.SetActive(false);
        }

        private void OnCompleteBtnGrader()
        {
            // Sets only the label. The grade is sent later by step three through
            // `Utils.GetGraderIndex`.
            mTextgrade.text = mGraderText.text;
            mChoiceGrage.gameObject.SetActive(false);
            GetScenePage(scenece);

        }

        /// <summary>
        /// Sends one partial profile JSON through `ReqGetUsrInFo`. Several places call this, each
        /// with only its own fields.
        /// </summary>
        private void GetInterFace(string value)
        {
            CommonReqUtil.ReqGetUsrInFo(value.ToString(), OnInfoComplete);

            // Runs after each successful request. It copies whatever the name, grade and class
            // labels currently show into the current user's prefs, so a label still holding its
            // prompt text is saved as it is. The avatar, gender and birthday are written only when
            // they have been chosen, and the prefs are saved once at the end.
            void OnInfoComplete()
            {
                //保存服务器返回来的数据
                UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName = mInputName.text;
                UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe = mTextgrade.text;
                UserPrefs.Current(SystemPrefs.Current().lastUserId).BanName = mAllClassText.text;

                if (!string.IsNullOrEmpty(HeadIndex))
                {
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon = HeadIndex;
                }
                if (SexIndex != GenderSelect.NONE)
                {
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Sex = ((int)SexIndex).ToString();
                }
                if (!Utils.ContainChinese(mTextBirthday.text))
                {
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).BirthDay = mTextBirthday.text;
                }
                UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();

            }
        }

    }



}
