/*
 * A Unity window for viewing and editing the current student's profile: name, sex, birthday,
 * grade, school and avatar. InitUI finds every child object by path, AddEvent wires the buttons
 * and inputs to handlers, and AfterShow fills the labels from UserPrefs.Current(lastUserId). Each
 * edit builds a one-key JSON object and passes it to GetInterFace, whose success callback copies
 * the displayed values back into UserPrefs and saves them. The school chooser drills from province
 * to city to district (tracked by mAddressIndex), requests the schools for that region and lists
 * them in a LoopListView2. The avatar flow checks permissions, picks a photo, re-encodes it as
 * JPG, uploads it, downloads the returned image and sends its URL.
 */
using System.Collections;
using System.Collections.Generic;
using GFramework;
using SolreLor;
using LitJson;
using MessageData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIMyInFoWindow : WWindow
    {
        /// <summary>
        /// Values are sent to the server as the integer Sex field by AssignmenParameter: MAN as 0
        /// and GIRL as 1.
        /// </summary>
        public enum GenderSelect
        {
            MAN = 0,
            GIRL = 1
        }


        private SimpleRoundedImage mHeadimg;
        private Text mTextname;
        private Text mTextphone;
        private Text mTextgrade;
        private Text mTextschool;
        private Text mGraderText;
        private Text mTextBirthday;
        private Text mTextGender;
        private Text mYearText;
        private Text mMonthText;
        private Text mDayText;
        private Transform mGender;
        private Transform mManSelcet;
        private Transform mGirlSelect;
        private Transform mChoiceTime;
        private Transform mChoiceTimeGrader;
        private InputField minputName;
        private Transform mBtnParent;
        private Button mBtnrAdress;
        private Button mBtnWechat;
        private Button mBtnregion;
        private Button mCancelBtnGrader;
        private Button mCompleteBtnGrader;
        private Button mCancelBtn;
        private Button mCompleteBtn;
        private Button mSelectBtnGirl;
        private Button mSelectBtnMan;
        private Button mBtnGender;
        private Button mBtnBirthday;
        private Button mButton_back;
        private Button mButton_head;
        private Button mButton_name;
        private Button mButton_Grade;
        private RawImage mImage;
        private LoopListView2 mMyLoopList;
        private Text mText_Sheng;
        private Text mText_Shi;
        private Text mText_Qu;
        private Button mButton_Ok;
        private GameObject mObjAddName;
        private Transform mContent;
        private UIButtonExtension mBtnschool;
        private UIButtonExtension mPanelSelectAddress;
        private Vector2 mStandardSize = new Vector2(256f, 256f);
        /// <summary>
        /// Nine grade labels, first to ninth grade, in order.
        /// </summary>
        public string[] CountryNamesTips = new string[9]
        {
            "一年级",
            "二年级",
            "三年级",
            "四年级",
            "五年级",
            "六年级",
            "七年级",
            "八年级",
            "九年级"
        };
        /// <summary>
        /// Stage of the three-level address drill in the address panel: 0 picks a province, 1 a
        /// city and 2 a district. SetAddressData resets it to 0, and OnClickChoiseAddressOK accepts
        /// the panel only at stage 2.
        /// </summary>
        private int mAddressIndex = 0;
        private InputField mSchoolInputName;
        private Transform mChooseSchoolBG;
        private UIButtonExtension mBtnRegion;
        private Text mRegionTextSelect;
        private Button mBack;
        private UIButtonExtension mNextStep;
        /// <summary>
        /// Filled by OnBtnBirthday with "1" to "31" and handed to the day picker, despite its name.
        /// </summary>
        public List<string> CountryData;
        /// <summary>
        /// Filled by OnBtnBirthday with "1" to "12" and handed to the month picker.
        /// </summary>
        public List<string> CountryDataDay;
        /// <summary>
        /// Schools returned for the confirmed region. It is read by UpdatUI and OnGetItemByIndex
        /// for the list count and rows.
        /// </summary>
        public List<ReqGetSchoolJsonTypes.SchoolList> mSchoolList;
        /// <summary>
        /// Province, city and district names and ids chosen in the address panel. OnClickAddress
        /// overwrites one level per click.
        /// </summary>
        private ReqShoppingAddressJsonTypes.MyShippingAddress mAddressData;
        /// <summary>
        /// Despite its name, this holds the JSON region query (Province, City, District) that
        /// OnClickChoiseAddressOK builds and OnSelectSchool sends.
        /// </summary>
        private string SchoolName;
        /// <summary>
        /// Full name of the last school given to GetSchooName, before any shortening.
        /// </summary>
        private string mPickedSchoolName;
        /// <summary>
        /// Text that GetSchooName put in the school box, possibly shortened. GetSchoolNameToSend
        /// compares the box against it.
        /// </summary>
        private string mPickedSchoolDisplay;
        protected override void InitUI()
        {
            // Each lookup below assumes the prefab path exists. A missing path makes Find return
            // null, and the chained GetComponent call then throws.
            base.InitUI();
            CountryData = new List<string>();
            CountryDataDay = new List<string>();
            mBtnParent = transform.Find("ObjectSetBtnBg/Scroll View/Viewport");
            mTextname = mBtnParent.Find("ObjectSetBtn/upper/btnname/textname").GetComponent<Text>();
            mTextphone =
                mBtnParent.Find("ObjectSetBtn/ContactInformation/btnchangephone/textphone").GetComponent<Text>();
            mTextgrade = mBtnParent.Find("ObjectSetBtn/DistrictDetails/btngrade/textgrade").GetComponent<Text>();
            mTextschool = mBtnParent.Find("ObjectSetBtn/DistrictDetails/btnschool/textschool").GetComponent<Text>();
            mBtnschool = mBtnParent.Find("ObjectSetBtn/DistrictDetails/btnschool").GetComponent<UIButtonExtension>();
            mHeadimg = transform.Find("headPicture/headimg").GetComponent<SimpleRoundedImage>();
            mButton_head = mHeadimg.transform.Find("btnhead").GetComponent<Button>();
            mButton_back = transform.Find("topTitle/btn_back").GetComponent<Button>();
            mButton_name = mBtnParent.Find("ObjectSetBtn/upper/btnname").GetComponent<Button>();
            minputName = mButton_name.transform.Find("changename/inputName").GetComponent<InputField>();
            mBtnGender = mBtnParent.Find("ObjectSetBtn/upper/btnGender_new").GetComponent<Button>();
            mTextGender = mBtnGender.transform.Find("textGender").GetComponent<Text>();

            mGender = transform.Find("Gender");
            mManSelcet = mGender.Find("SelectBtnMan/Image/Image/ManSelcet");
            mGirlSelect = mGender.Find("SelectBtnGirl/Image/Image/GirlSelect");
            mSelectBtnGirl = mGender.Find("SelectBtnGirl").GetComponent<Button>();
            mSelectBtnMan = mGender.Find("SelectBtnMan").GetComponent<Button>();

            mBtnBirthday = mBtnParent.Find("ObjectSetBtn/upper/btnBirthday_new").GetComponent<Button>();

            mChoiceTime = transform.Find("ChoiceTime");

            mCompleteBtn = mChoiceTime.Find("BG/CompleteBtn").GetComponent<Button>();
            mCancelBtn = mChoiceTime.Find("BG/CancelBtn").GetComponent<Button>();
            mTextBirthday = mBtnBirthday.transform.Find("textBirthday").GetComponent<Text>();

            //选择年级

            mChoiceTimeGrader = transform.Find("ChoiceGrage");
            // The grade picker, address buttons, school chooser, address panel and template row
            // start hidden. AfterShow hides only the gender and birthday popups, so these stay as
            // left from the previous show.
            mChoiceTimeGrader.gameObject.SetActive(false);
            mCompleteBtnGrader = mChoiceTimeGrader.Find("BG/CompleteBtn").GetComponent<Button>();
            mCancelBtnGrader = mChoiceTimeGrader.Find("BG/CancelBtn").GetComponent<Button>();
            mGraderText = mChoiceTimeGrader.Find("Grader/Text").GetComponent<Text>();
            mButton_Grade = mBtnParent.Find("ObjectSetBtn/DistrictDetails/btngrade").GetComponent<Button>();
            mBtnWechat = mBtnParent.Find("ObjectSetBtn/ContactInformation/btnWechat").GetComponent<Button>();
            mBtnrAdress = mBtnParent.Find("ObjectSetBtn/ContactInformation/btnrAdress").GetComponent<Button>();
            mBtnrAdress.gameObject.SetActive(false);
            mBtnregion = mBtnParent.Find("ObjectSetBtn/DistrictDetails/btnregion").GetComponent<Button>();
            mBtnregion.gameObject.SetActive(false);

            mYearText = mChoiceTime.Find("TimeData/Time/Year_Picker/Text").GetComponent<Text>();
            mMonthText = mChoiceTime.Find("TimeData/Time/Month_Picker/Text").GetComponent<Text>();
            mDayText = mChoiceTime.Find("TimeData/Time/Day_Picker/Text").GetComponent<Text>();

            mChooseSchoolBG = transform.Find("ChooseSchoolBG");
            mBtnRegion = transform.Find("ChooseSchoolBG/ChooseSchool/btnRegion").GetComponent<UIButtonExtension>();
            mRegionTextSelect = mBtnRegion.transform.Find("textSelect").GetComponent<Text>();
            mChooseSchoolBG.gameObject.SetActive(false);
            mMyLoopList = transform.Find("ChooseSchoolBG/ChooseSchool/Scroll View").GetComponent<LoopListView2>();


            mImage = mHeadimg.transform.Find("RawImage").GetComponent<RawImage>();


            mPanelSelectAddress = transform.Find("panelSelectAddress").GetComponent<UIButtonExtension>();
            mPanelSelectAddress.gameObject.SetActive(false);
            mMyLoopList.gameObject.SetActive(false);
            mText_Sheng = mPanelSelectAddress.transform.Find("bg/btnProvince/Text").GetComponent<Text>();
            mText_Shi = mPanelSelectAddress.transform.Find("bg/btnCity/Text").GetComponent<Text>();
            mText_Qu = mPanelSelectAddress.transform.Find("bg/btnDistrict/Text").GetComponent<Text>();
            mButton_Ok = mPanelSelectAddress.transform.Find("bg/btnConfirm").GetComponent<Button>();
            mContent = mPanelSelectAddress.transform.Find("bg/Scroll View/Viewport/Content");
            // The row template sits under Scroll View, not under Content. SetItem, which destroys
            // every Content child, therefore never removes it.
            mObjAddName = mPanelSelectAddress.transform.Find("bg/Scroll View/template").gameObject;
            mObjAddName.SetActive(false);
            mNextStep = mChooseSchoolBG.Find("NextStep").GetComponent<UIButtonExtension>();
            mSchoolInputName = transform.Find("ChooseSchoolBG/ChooseSchool/btnSchool/changename/inputName")
                .GetComponent<InputField>();
            mBack = mChooseSchoolBG.transform.Find("btn_back").GetComponent<Button>();
            // Address data is loaded here, before OnClickRegion can call GetShengDataList.
            GameDataManager.Instance.LoadAddressData();
            // The field starts null, so the first InitUI fills placeholder province, city and
            // district labels and a default province id. Later drill steps overwrite them.
            if (mAddressData == null)
            {
                mAddressData = new ReqShoppingAddressJsonTypes.MyShippingAddress();
                mAddressData.ProvinceId = "1";
                mAddressData.Province = "省";
                mAddressData.City = "市";
                mAddressData.District = "区";
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            //点击年级
            mButton_Grade.onClick.AddListener(OnClickGrade);
            mButton_head.onClick.AddListener(OnClickHead);
            mButton_back.onClick.AddListener(OnClickBack);
            mBtnGender.onClick.AddListener(OnClickGender);
            mSelectBtnMan.onClick.AddListener(OnClickMan);
            mSelectBtnGirl.onClick.AddListener(OnClickGirl);
            mBtnBirthday.onClick.AddListener(OnBtnBirthday);
            mCancelBtn.onClick.AddListener(OnCancelBtn);
            mCompleteBtn.onClick.AddListener(OnCompleteBtn);
            mCancelBtnGrader.onClick.AddListener(OnCancelBtnGrader);
            mCompleteBtnGrader.onClick.AddListener(OnCompleteBtnGrader);
            mBtnWechat.onClick.AddListener(OnBindingWeChat);
            mBtnrAdress.onClick.AddListener(OnAddAddress);
            mBtnregion.onClick.AddListener(OnRegion);
            // Fires when the name field loses focus or is submitted, even if the text did not
            // change.
            minputName.onEndEdit.AddListener(EndInput);
            //选择学校地址
            mBtnschool.onClick.AddListener(OnClickOpenAdress);
            mBtnRegion.onClick.AddListener(OnClickRegion);
            //选择地址
            mButton_Ok.onClick.AddListener(OnClickChoiseAddressOK);
            mBack.onClick.AddListener(OnClickCloseAdress);
            //确定提交按钮
            mNextStep.onClick.AddListener(OnclickGO);
            //保存学校名字
            mSchoolInputName.onEndEdit.AddListener(EndInputSchool);
            // The address panel root is itself a button, so a click on it (outside the inner
            // controls) closes the panel through OnCloseAdress.
            mPanelSelectAddress.onClick.AddListener(OnCloseAdress);
        }


        protected override void AfterShow()
        {
            base.AfterShow();

            // Labels are refreshed from prefs, and then the gender and birthday popups and their
            // tick marks are hidden, so each showing starts with those popups closed.
            InitData();
            mGender.gameObject.SetActive(false);
            mManSelcet.gameObject.SetActive(false);
            mGirlSelect.gameObject.SetActive(false);

            mChoiceTime.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads every value from UserPrefs.Current(lastUserId). Later checks overwrite the first
        /// assignments: the raw Sex value gives way to a label for "0" or "1", and the
        /// grade-plus-class text gives way to a grade label when SexGradGe is one character.
        /// </summary>
        public void InitData()
        {
            minputName.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName;

            mTextphone.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).Phone;

            mTextgrade.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe +
                              UserPrefs.Current(SystemPrefs.Current().lastUserId).BanName;

            mTextGender.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).Sex;

            mTextBirthday.text = Utils.TimeLateRoot(UserPrefs.Current(SystemPrefs.Current().lastUserId).BirthDay);

          

            // School names longer than 14 characters show their first 13 plus an ellipsis. For
            // example, a 20-character name shows as 14 characters. A name of exactly 14 is shown
            // whole. An empty name leaves the label unchanged.
            if (!string.IsNullOrEmpty(UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing))
            {
                var name = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                if (name.Length > 14)
                {
                    var NewName = name.Substring(0, 13);
                    NewName = NewName + "…";

                    mTextschool.text = NewName;
                }
                else
                {
                    mTextschool.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                }
               
            }

            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).Sex == "0")
            {
                mTextGender.text = "男";
            }

            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).Sex == "1")
            {
                mTextGender.text = "女";
            }

            // A one-character SexGradGe is treated as a grade index and mapped to a label. For
            // example, "3" shows the third-grade label. Longer values keep the concatenation
            // above.
            if (UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe.Length == 1)
            {
                GetGender(UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe);
            }

            Utils.GetRealPictures(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon, mHeadimg, null);
        }

        /// <summary>
        /// Despite its name, this maps a grade index string to a grade label. "0" and "1" both give
        /// first grade, and any value outside "0" to "9" leaves the label untouched.
        /// </summary>
        void GetGender(string index)
        {
            switch (index)
            {
                case "0":
                    mTextgrade.text = "一年级";
                    break;
                case "1":
                    mTextgrade.text = "一年级";
                    break;
                
                case "2":
                    mTextgrade.text = "二年级";
                    break;
                case "3":
                    mTextgrade.text = "三年级";
                    break;
                case "4":
                    mTextgrade.text = "四年级";
                    break;
                case "5":
                    mTextgrade.text = "五年级";
                    break;
                case "6":
                    mTextgrade.text = "六年级";
                    break;
                case "7":
                    mTextgrade.text = "七年级";
                    break;
                case "8":
                    mTextgrade.text = "八年级";
                    break;
                case "9":
                    mTextgrade.text = "九年级";
                    break;
            }
        }

        private void EndInput(string value)
        {
            // The name is sent as typed, including an empty string.
            JObject obj = new JObject();
            obj["Name"] = value;
            GetInterFace(obj.ToString());
        }

        private void EndInputSchool(string value)
        {
            // The check reads the box itself rather than the value argument. On non-blank text,
            // the resolved school name is both sent and saved to prefs at once, without waiting
            // for the server reply.
            if (!string.IsNullOrWhiteSpace(mSchoolInputName.text))
            {
                JObject obj = new JObject();
                obj["SchoolName"] = GetSchoolNameToSend();
                GetInterFace(obj.ToString());

                UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = GetSchoolNameToSend();
                UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            }
        }

        private void SetAlertStr(string str)
        {
            // Shows a one-button confirm dialog, and on confirm only logs the same text.
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, delegate(DIALOG_BOTTON_TYPE type, object[] param)
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    LogUtils.Log(str);
                }
            }, "系统提示", str, "确定");
        }

        public void SetName(string name)
        {
            mTextname.text = name;
        }

        /// <summary>
        /// Besides the grade, this refreshes the school label from prefs, using the same
        /// 13-plus-ellipsis shortening as InitData. It shows the bind-school prompt when no school
        /// is stored.
        /// </summary>
        public void SetGrade(string grade)
        {
            mTextgrade.text = grade;

            if (!string.IsNullOrEmpty(UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing))
            {
                var name = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                if (name.Length > 14)
                {
                    var NewName = name.Substring(0, 13);
                    NewName = NewName + "…";

                    mTextschool.text = NewName;
                }
                else
                {
                    mTextschool.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                }
            }
            else
            {
                mTextschool.text = "绑定学校";
            }


        }

        /// <summary>
        /// Shows or hides the whole school chooser without resetting its region text or input box.
        /// </summary>
        public void SetActiveSchool(bool select)
        {
            mChooseSchoolBG.gameObject.SetActive(select);
        }


        public override void ToBack()
        {
            base.ToBack();


            // After the base back handling, the main menu tab window is shown, and its mine panel,
            // if present, gets the current name text and head texture. The texture cast assumes
            // the head image's main texture is a Texture2D.
            UIMainMenuTabWindow menu =
                TSingleton<UIManager>.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);

            if ((menu != null) && (menu.mUIMinePanel != null))
            {
                menu.mUIMinePanel.SetName(minputName.text);

                menu.mUIMinePanel.SetHeadImg((Texture2D) mHeadimg.mainTexture);
            }
        }

        private void OnClickBack()
        {
            ToBack();
        }

        private void OnClickHead()
        {
            // Requests the camera, read and write permissions in a chain, each one only from the
            // previous one's grant callback. A denial shows the matching toast.
            TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.CAMERA", delegate
                {
                    TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.READ_EXTERNAL_STORAGE",
                        delegate
                        {
                            TSingleton<PermissionManager>.Singleton.ReqPermiss(
                                "android.permission.WRITE_EXTERNAL_STORAGE",
                                delegate { }, delegate { Toast.Show("当前没有相册写入权限,请设置"); });
                        }, delegate { Toast.Show("当前没有相册读取权限,请设置"); });
                }, delegate(){Toast.Show("当前没有相机权限,请设置"); }
            );
            // OnUpload is called once the request calls return. It checks each permission again
            // itself and stops at the first one not yet granted.
            OnUpload();
        }

        private void OnCloseAdress()
        {
            mPanelSelectAddress.gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the gender popup with both ticks cleared, so it does not reflect the current sex.
        /// </summary>
        private void OnClickGender()
        {
            mGender.gameObject.SetActive(true);

            mManSelcet.gameObject.SetActive(false);
            mGirlSelect.gameObject.SetActive(false);
        }

        private void OnClickGirl()
        {
            mManSelcet.gameObject.SetActive(false);
            mGirlSelect.gameObject.SetActive(true);

            AssignmenParameter(GenderSelect.GIRL);
        }

        private void OnClickMan()
        {
            mManSelcet.gameObject.SetActive(true);
            mGirlSelect.gameObject.SetActive(false);
            AssignmenParameter(GenderSelect.MAN);
        }

        private void OnCancelBtnGrader()
        {
            mChoiceTimeGrader.gameObject.SetActive(false);
        }


        /// <summary>
        /// The grade label is converted back to an index for the server.
        /// </summary>
        private void OnCompleteBtnGrader()
        {
            // The grade label takes the picker's current text before that text is converted for
            // the request.
            mTextgrade.text = mGraderText.text;
            JObject obj = new JObject();
            obj["Grade"] = Utils.GetGraderIndex(mTextgrade.text);
            GetInterFace(obj.ToString());
            mChoiceTimeGrader.gameObject.SetActive(false);
        }

        private void OnCancelBtn()
        {
            mChoiceTime.gameObject.SetActive(false);
        }

        private void OnCompleteBtn()
        {
            // Joins the picker texts with dots. For example, 2015, 3 and 8 give "2015.3.8". That
            // string is both shown and sent as BirthDay.
            mTextBirthday.text = mYearText.text + "." + mMonthText.text + "." + mDayText.text;
            JObject obj = new JObject();
            obj["BirthDay"] = mTextBirthday.text;
            GetInterFace(obj.ToString());
            mChoiceTime.gameObject.SetActive(false);
        }

        private void OnBtnBirthday()
        {
            mChoiceTime.gameObject.SetActive(true);
            // Both lists are rebuilt on every open. The 31-step loop adds "1" to "31" to
            // CountryData, and its first 12 steps also add "1" to "12" to CountryDataDay.
            CountryData.Clear();
            CountryDataDay.Clear();
            for (int i = 0; i < 31; i++)
            {
                CountryData.Add((i + 1).ToString());
                if (i < 12)
                    CountryDataDay.Add((i + 1).ToString());
            }

            //给时间赋值


            ExampleCountryNameItemGrader.GetMonth = new string[CountryDataDay.Count];
            // The month picker gets the 12-entry list and the day picker the 31-entry list,
            // through static fields, so every picker instance shares them.
            ExampleCountryNameItemGrader.GetMonth = CountryDataDay.ToArray();

            ExampleCountryNameItemGrader.GetDay = new string[CountryData.Count];
            ExampleCountryNameItemGrader.GetDay = CountryData.ToArray();
        }

        void OnclickGO()
        {
            // Submission is blocked while the region text is still either prompt or the school box
            // is empty. OnClickOpenAdress and OnClickCloseAdress reset the region text to the
            // second prompt.
            if (mRegionTextSelect.text.Equals("选择所在地区") || mRegionTextSelect.text.Equals("请选择所在地区") ||
                string.IsNullOrEmpty(mSchoolInputName.text))
            {
                Toast.Show("请选择班级！");
                return;
            }

            // The school name goes through GetSchoolNameToSend, so a shortened pick is sent in
            // full. The details window then opens with IsSelect true, while OnClickGrade opens the
            // same window with false.
            if (!string.IsNullOrWhiteSpace(mSchoolInputName.text))
            {
                JObject obj = new JObject();
                obj["SchoolName"] = GetSchoolNameToSend();
                GetInterFace(obj.ToString());
            }

            TSingleton<UIManager>.Singleton.ShowWindow<UIMyDetails>(UIWindowType.UI_MY_DETAIL,
                new MyDetailSelect() {IsSelect = true});
        }

        void AssignmenParameter(GenderSelect select)
        {
            switch (select)
            {
                case GenderSelect.MAN:
                    mTextGender.text = "男";
                    break;
                case GenderSelect.GIRL:
                    mTextGender.text = "女";
                    break;
            }

            JObject obj = new JObject();
            // The enum's integer value is sent, 0 or 1, while the label shows the word.
            obj["Sex"] = (int) select;
            GetInterFace(obj.ToString());

            // The coroutine runs on MethodManager, and the popup closes one second later, so the
            // tick just set stays visible briefly.
            MethodManager.Singleton.DoCoroutine(OnCloseGender());
        }

        IEnumerator OnCloseGender()
        {
            yield return new WaitForSeconds(1f);
            mGender.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sends one changed field. The success callback saves the displayed name, sex and birthday,
        /// not just the one sent, and the school box when it holds a school.
        /// </summary>
        void GetInterFace(string value)
        {
            // Whatever field was sent, the success callback saves the current name box, gender
            // label text, birthday label and, when the box is not empty, the resolved school name.
            // Sex is therefore stored as the label text, not as 0 or 1. Nothing is written on
            // failure.
            CommonReqUtil.ReqGetUsrInFo(value.ToString(), delegate
                {
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName = minputName.text;
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Sex = mTextGender.text;
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).BirthDay = mTextBirthday.text;
                    if (!string.IsNullOrEmpty(mSchoolInputName.text))
                        UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = GetSchoolNameToSend();
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();

                    // The top name label is refreshed only after the server accepts a change.
                    SetName(UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName);
                }
            );
        }

        void OnClickGrade()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIMyDetails>(UIWindowType.UI_MY_DETAIL,
                new MyDetailSelect() {IsSelect = false});
        }

        /// <summary>
        /// The WeChat, address and region handlers have empty bodies, and their buttons are hidden
        /// in InitUI except WeChat.
        /// </summary>
        private void OnBindingWeChat()
        {
        }

        private void OnAddAddress()
        {
        }


        private void OnRegion()
        {
        }


        /// <summary>
        /// Puts a picked school into the input box, shortened to 13 characters plus an ellipsis
        /// when it is over 14. Later submits send the full picked name while the box still shows it.
        /// </summary>
        public void GetSchooName(string schoolname)
        {
           
           
            var name = schoolname;
            // A 20-character name shows as its first 13 characters plus an ellipsis, and the pick
            // is remembered for GetSchoolNameToSend.
            if (name.Length > 14)
            {
                var NewName = name.Substring(0, 13);
                NewName = NewName + "…";
                mSchoolInputName.text =
                    NewName;
            }
            else
            {
                mSchoolInputName.text =
                    schoolname;
            }
            mPickedSchoolName = schoolname;
            mPickedSchoolDisplay = mSchoolInputName.text;
        }

        /// <summary>
        /// Returns the full picked name only while the box still shows exactly what GetSchooName
        /// put there. Any edit, or no pick yet (display null), sends the box text as typed. For
        /// example, after picking a 20-character school the 14-character display sends all 20.
        /// </summary>
        private string GetSchoolNameToSend()
        {
            if (mPickedSchoolDisplay != null && mSchoolInputName.text == mPickedSchoolDisplay)
            {
                return mPickedSchoolName;
            }
            return mSchoolInputName.text;
        }

        void OnClickOpenAdress()
        {
            // Opening the chooser resets the region prompt, clears the box and hides the list, so
            // OnclickGO is blocked until a region is confirmed again.
            mRegionTextSelect.text = "请选择所在地区";
            mSchoolInputName.text = null;
            mMyLoopList.gameObject.SetActive(false);
            mChooseSchoolBG.gameObject.SetActive(true);
        }

        /// <summary>
        /// Closing discards the chooser state and redraws the profile's school label from prefs,
        /// with the same shortening or the bind-school prompt.
        /// </summary>
        private void OnClickCloseAdress()
        {
            mRegionTextSelect.text = "请选择所在地区";
            mSchoolInputName.text = null;
            mMyLoopList.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing))
            {
                var name = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                if (name.Length > 14)
                {
                    var NewName = name.Substring(0, 13);
                    NewName = NewName + "…";

                    mTextschool.text = NewName;
                }
                else
                {
                    mTextschool.text = UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing;
                }
                
            }
            else
            {
                mTextschool.text = "绑定学校";
            }

            mChooseSchoolBG.gameObject.SetActive(false);
        }

        void OnClickRegion()
        {
            mPanelSelectAddress.gameObject.SetActive(true);
            SetAddressData();
        }

        void SetAddressData()
        {
            // Labels go back to placeholders and the stage to province before the province list is
            // built.
            mText_Sheng.text = "省";
            mText_Shi.text = "市";
            mText_Qu.text = "区";
            mAddressIndex = 0;
            SetItem(GameDataManager.Instance.GetShengDataList());
        }


        void SetItem(List<Address> addlist)
        {
            // Children are copied to a list first, so the destroy loop works on a fixed snapshot
            // rather than on a child list it is changing. Destroy takes effect at the end of the
            // frame, so old rows may still be counted briefly while the new ones are added.
            List<GameObject> destory_list = new List<GameObject>();
            for (int i = 0; i < mContent.childCount; i++)
            {
                destory_list.Add(mContent.GetChild(i).gameObject);
            }

            for (int i = 0; i < destory_list.Count; i++)
            {
                UnityEngine.Object.Destroy(destory_list[i]);
            }

            for (int i = 0; i < addlist.Count; i++)
            {
                // Each row is a copy of the hidden template, made visible and bound to this window
                // and its Address.
                GameObject go = TSingleton<RPrefab>.Singleton.Instantiate(mObjAddName, mContent);
                go.SetActive(true);
                Create<ItemChoiseAddress>(go).InitItemMyinfo(this, addlist[i]);
            }
        }

        /// <summary>
        /// Fills the level given by mAddressIndex and advances it. A province loads its cities and
        /// a city loads its districts. At stage 2 the index stays put, so a later click replaces
        /// the district. Labels over five characters show four plus an ellipsis.
        /// </summary>
        public void OnClickAddress(Address adr)
        {
            if (mAddressIndex == 0)
            {
                mAddressData.Province = adr.name;
                mAddressData.ProvinceId = adr.id;
                mAddressIndex = 1;

                var name = adr.name;
                if (name.Length > 5)
                {
                    var NewName = name.Substring(0, 4);
                    NewName = NewName + "…";

                    mText_Sheng.text = NewName;
                }
                else
                {
                    mText_Sheng.text = adr.name;
                }

                SetItem(GameDataManager.Instance.GetShengData(adr.id));
            }
            else if (mAddressIndex == 1)
            {
                mAddressData.City = adr.name;
                mAddressData.CityId = adr.id;
                mAddressIndex = 2;

                var name = adr.name;
                if (name.Length > 5)
                {
                    var NewName = name.Substring(0, 4);
                    NewName = NewName + "…";

                    mText_Shi.text = NewName;
                }
                else
                {
                    mText_Shi.text = adr.name;
                }

                // The district list is looked up by both the province id and the city id saved in
                // the previous steps.
                SetItem(GameDataManager.Instance.GetShiData(mAddressData.ProvinceId, mAddressData.CityId));
            }
            else if (mAddressIndex == 2)
            {
                mAddressData.District = adr.name;
                mAddressData.DistrictId = adr.id;

                mText_Qu.text = adr.name;
                var name = adr.name;
                if (name.Length > 5)
                {
                    var NewName = name.Substring(0, 4);
                    NewName = NewName + "…";

                    mText_Qu.text = NewName;
                }
                else
                {
                    mText_Qu.text = adr.name;
                }
            }
        }

        void OnClickChoiseAddressOK()
        {
            // Accepts only once a city has been picked (stage 2). The region text joins the three
            // names, and the same three go into the JSON query stored in SchoolName before the
            // school request.
            if (mAddressIndex == 2 && !string.IsNullOrEmpty(mText_Qu.text))
            {
                mPanelSelectAddress.gameObject.SetActive(false);


                mRegionTextSelect.text = mAddressData.Province + mAddressData.City + mAddressData.District;
                JObject obj = new JObject();
                obj["Province"] = mAddressData.Province;
                obj["City"] = mAddressData.City;
                obj["District"] = mAddressData.District;
                SchoolName = obj.ToString();
                OnSelectSchool();
            }
        }

        void OnSelectSchool()
        {
            CommonReqUtil.ReqGetSchool(SchoolName.ToString(), delegate
            {
                // On success the box is cleared and the school list is taken from the GameData
                // singleton. An empty or missing list hides the loop list and asks for manual
                // input.
                mSchoolInputName.text = null;
                mSchoolList = new List<ReqGetSchoolJsonTypes.SchoolList>();
                mSchoolList = TSingleton<GameData>.Singleton.GetMySchool.data.SchoolList;
                if (mSchoolList == null || mSchoolList.Count == 0)
                {
                    mMyLoopList.gameObject.SetActive(false);
                    Toast.Show("此地区暂无学校数据,请手动输入！");
                    return;
                }

                if (mMyLoopList != null)
                {
                    mMyLoopList.gameObject.SetActive(true);
                    // The count is set to zero before UpdatUI chooses between first-time setup, a
                    // refresh or a resize.
                    mMyLoopList.SetListItemCount(0);
                    UpdatUI();
                }
            }
            );
        }

        void UpdatUI()
        {
            // The first call initialises the list with its row count and the row callback. Later
            // calls refresh the visible rows when the count is unchanged, and otherwise set the
            // new count.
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
                    mMyLoopList.SetListItemCount(mSchoolList.Count, true);
                }
            }
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Out-of-range indexes and null entries return null, so no row is built for them.
            if (index < 0 || index >= mSchoolList.Count)
            {
                return null;
            }

            ReqGetSchoolJsonTypes.SchoolList school = mSchoolList[index];
            if (null == school)
            {
                return null;
            }

            // Rows come from the list's "SysTemSchool" prefab, and an ItemGetSchool script is
            // attached and bound to the school.
            LoopListViewItem2 item = loopList.NewListViewItem("SysTemSchool");

            ItemGetSchool itemScript = Create<ItemGetSchool>(item.gameObject);

            itemScript.InitItem(school);
            return item;
        }

        public void OnUpload()
        {
            // Photo editing is turned off before picking. Each permission is checked in turn, and
            // the first one missing shows its toast and ends the method without opening the
            // picker.
            TSingleton<Native>.Singleton.SetPhotoAllowEdting(false);
            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.CAMERA"))
            {
                Toast.Show("当前没有相机权限,请设置");
                return;
            }

            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册读取权限,请设置");
                return;
            }

            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.WRITE_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册写入权限,请设置");
                return;
            }

            TSingleton<Native>.Singleton.SeletePhoto(delegate(string[] strArr)
            {
                // Only the first selected path is used. Any file already at the path derived from
                // it is deleted before DownLoaderFile runs.
                string localPath = strArr[0];

                string path = DownLoaderTools.GetlocalPath(localPath);
                if (System.IO.File.Exists(path))
                {
                    FileUtils.FileDelete(path);
                }

                DownLoaderFile(localPath);
            }, delegate { });
        }

        public void DownLoaderFile(string localPath)
        {
            // The loader is shown here and hidden on every exit: empty or unparsable upload
            // replies, missing files field, upload failure, and download success or failure.
            NetLoader.ShowNow();

            FileDownLoader file = DownLoaderTools.Create<FileDownLoader>();
            file.DownLoad(localPath, delegate(string name, byte[] bytes)
                {
                    // The 2x2 size is a starting value. LoadImage replaces it with the image's
                    // real size, and the texture is then re-encoded as JPG for the upload.
                    Texture2D t = new Texture2D(2, 2);

                    t.LoadImage(bytes);


                    TSingleton<FileTools>.Singleton.UploadFiles(URLS.URL_UploadTouXiang, t.EncodeToJPG(), localPath,
                        delegate(string res)
                        {
                            // The decoded texture is destroyed once the upload reply arrives,
                            // since only its JPG bytes were needed.
                            UnityEngine.Object.DestroyImmediate(t);

                            if (string.IsNullOrEmpty(res))
                            {
                                NetLoader.HideNow();
                            }
                            else
                            {
                                LogUtils.LogError(res);

                                // The reply is first checked to be a JSON object with Newtonsoft,
                                // then mapped to UpLoadResult with LitJson, and its files value
                                // must be non-empty.
                                JObject joRes = JsonConvert.DeserializeObject(res) as JObject;
                                if (null == joRes)
                                {
                                    NetLoader.HideNow();
                                    return;
                                }

                                //头像地址存储
                                UpLoadResult result = JsonMapper.ToObject<UpLoadResult>(res);
                                if (result == null)
                                {
                                    NetLoader.HideNow();
                                    return;
                                }

                                if (string.IsNullOrEmpty(result.files))
                                {
                                    NetLoader.HideNow();
                                    return;
                                }


                                // The returned file value is turned into a full URL and downloaded
                                // as a texture to confirm and show the new avatar.
                                string url_String = Utils.GetUpLoadURL(result.files);

                                string shortstr = url_String;
                                var textur = DownLoaderTools.Create<TextureDownLoader>();
                                textur.DownLoad(shortstr, delegate(string url, Texture2D texture1)
                                    {
                                        mImage.texture = texture1;
                                        SetIMG(texture1);
                                        NetLoader.HideNow();
                                        Toast.Show("上传成功");

                                        // The URL is stored as StudentIcon and then sent as
                                        // TouXiang. GetInterFace's success callback later saves
                                        // the prefs.
                                        UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon =
                                            shortstr;

                                        GetInterFace("{\"TouXiang\":\"" + shortstr + "\"}");
                                    }, null,
                                    delegate(string des)
                                    {
                                        NetLoader.HideNow();
                                        UnityEngine.Object.DestroyImmediate(t);
                                    });


                                // The loader is hidden as soon as the texture download starts, not
                                // when it finishes.
                                NetLoader.HideNow();
                            }
                        }, delegate()
                        {
                            Toast.Show("上传失败");
                            NetLoader.HideNow();
                        }, delegate(string pro) { });

                }, null,
                delegate(string des) { NetLoader.HideNow(); }
            );
        }

        /// <summary>
        /// Builds a sprite from the whole texture with its pivot at the bottom-left corner. SetIMG
        /// does the same for the uploaded avatar.
        /// </summary>
        public void SetHeadImg(Texture2D headTexture)
        {
            mHeadimg.sprite = Sprite.Create(headTexture,
                new Rect(0f, 0f, headTexture.width, headTexture.height), Vector2.zero);
        }

        void SetIMG(Texture2D texture)
        {
            mHeadimg.sprite = Sprite.Create(texture,
                new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
        }
    }
}
