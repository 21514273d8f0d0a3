/*
 * Edits the student's profile: a name, a grade from a dropdown, a sex chosen with paired buttons,
 * and a head image shown after a photo is taken. Start sends the values as a JSON object to the
 * profile-change URL. On a true reply the cached DefsData is updated, the window goes back, and
 * the main menu's mine panel gets the new name. AfterShow picks up a callback from a LoginParam,
 * and ToBack runs it once and then clears it.
 */
using SolreLor;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace ReadBook
{
    class UIRegisterInfoWindow: WWindow
    {
        public static string PrefabName = "Canvas_RegisterInfo";

        private Button btn_back;
        private Button btn_Head;
        private InputField username;
        private Dropdown usergrade;
        private Button Button_Start;
        private Button Button_BoyOK;
        private Button Button_GirlOK;
        private Button Button_BoyNo;
        private Button Button_GirlNo;
        /// <summary>
        /// Holds 0 for boy or 1 for girl. It is set to 0 in InitUI, and OnSexClick changes it.
        /// </summary>
        private int sex_Index;
        Action mCallBack;
        protected override void InitUI()
        {
            //初始性别男
            base.InitUI();
            sex_Index = 0;
            btn_back = transform.Find("top/btn_back").GetComponent<Button>();
            btn_back.onClick.AddListener(OnBackClick);
            btn_Head = transform.Find("btn_Head").GetComponent<Button>();
            btn_Head.onClick.AddListener(OnHeadClick);
            username = transform.Find("user_Name/InputField").GetComponent<InputField>();
            usergrade = transform.Find("user_Grade/inputGrade/selectGrades").GetComponent<Dropdown>();
            Button_BoyOK = transform.Find("user_Sex/Button_BoyOK").GetComponent<Button>();
            Button_GirlOK = transform.Find("user_Sex/Button_GirlOK").GetComponent<Button>();
            Button_BoyNo = transform.Find("user_Sex/Button_BoyNo").GetComponent<Button>();
            Button_GirlNo = transform.Find("user_Sex/Button_GirlNo").GetComponent<Button>();
            //根据点击过来的按钮设置对应图片显示
            Button_BoyNo.onClick.AddListener(()=>OnSexClick(Button_BoyNo));
            Button_GirlNo.onClick.AddListener(()=> OnSexClick(Button_GirlNo));

            Button_Start = transform.Find("Button_Start").GetComponent<Button>();
            Button_Start.onClick.AddListener(OnStartClick);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            LoginParam param = mParam as LoginParam;
            if (param != null)
            {
                mCallBack = param.CallBack;
            }
        }
        void OnStartClick()
        {
            DefsData defsData = GameDataManager.Instance.GetDefsData();
             string name = username.text;
            // The dropdown value counts from 0, so index 0 is sent as grade 1 and index 2 as grade
            // 3.
            int grade = usergrade.value + 1;
            int sex = sex_Index ;
            JObject jsonObj = new JObject();
            // Name is left out of the JSON when it is empty, while Grade and Sex are always
            // included. The JObject's JSON text goes into the NewValues field.
            if (name != "")
            {
                jsonObj["Name"] = name;
            }
            jsonObj["Grade"] = grade;
            jsonObj["Sex"] = sex;
            ResManager.Instance.SendURLData(URLS.URL_DengLu_XiuGaiZiLiao,
                string.Format("StuId={0}&NewValues={1}", defsData.StudentID,jsonObj), ChangeCall, true);


        }
        void ChangeCall(string str)
        {
            LogUtils.Log("ChangCall:" + str);

            if (str != null)
            {
                var obj2 = JsonConvert.DeserializeObject(str) as JObject;
                var ret = obj2["data"][0]["result"];
                if ((bool)ret)
                {
                    Toast.Show("修改成功");
                    DefsData defsData = GameDataManager.Instance.GetDefsData();
                    // Cached values are rebuilt from the current controls, not from the sent JSON.
                    // An empty name leaves StudentName unchanged, just as the request left Name
                    // out.
                    if (username.text != "")
                    {
                        defsData.StudentName = username.text;
                       
                    }
                    defsData.StudentGrade = (usergrade.value + 1).ToString();

                    var val = sex_Index.ToString();
                     defsData.StudentSex = val;
                    // ToBack runs the stored callback before the main menu panel is updated.
                    ToBack();
                    //更新我的界面信息
                   
                    var value = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                    // The name is pushed only if the main menu window and its mine panel both
                    // exist.
                    if (value!=null && value.mUIMinePanel!=null)
                    {
                        value.mUIMinePanel.SetName(defsData.StudentName);
                    }
                }
                else
                {
                    Toast.Show("修改失败");
                }

            }
            else
            {
                Toast.Show("修改失败");
            }
        }

        void OnHeadClick()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UITakePhotoWindow>(UIWindowType.UI_TAKE_PHOTO_WINDOW);
        }
        //设置头像图片
        public void SetHeadImg(Texture2D s)
        {
            // This relies on the child order under btn_Head. Child 0 holds the RawImage and an
            // Image whose color is set to white, child 1 is a Text that gets blanked, and child 2
            // is an object that gets hidden.
            btn_Head.transform.GetChild(0).GetComponent<RawImage>().texture = s;
            btn_Head.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            //隐藏文字
            btn_Head.transform.GetChild(1).GetComponent<Text>().text = "";
            btn_Head.transform.GetChild(2).gameObject.SetActive(false);
        }

        void OnBackClick()
        {
            ToBack();
        }
        /// <summary>
        /// 性别按钮点击事件
        /// </summary>
        void OnSexClick(Button button)
        {
            // The choice goes by GameObject name. Button_BoyNo selects boy (0), and any other
            // button selects girl (1), swapping which OK and No buttons are visible.
            if (button.name=="Button_BoyNo")
            {
                Button_BoyOK.gameObject.SetActive(true);
                Button_GirlOK.gameObject.SetActive(false);
                Button_BoyNo.gameObject.SetActive(false);
                Button_GirlNo.gameObject.SetActive(true);
                sex_Index = 0;
            }
            else
            {
                Button_BoyOK.gameObject.SetActive(false);
                Button_GirlOK.gameObject.SetActive(true);
                Button_BoyNo.gameObject.SetActive(true);
                Button_GirlNo.gameObject.SetActive(false);
                sex_Index =1;
            }
        }
        public override void ToBack()
        {
            base.ToBack();
            // The callback is cleared after it runs, so a later ToBack does not call it again
            // until AfterShow sets one from a new LoginParam.
            mCallBack?.Invoke();
            mCallBack = null;
        }
    }
}
