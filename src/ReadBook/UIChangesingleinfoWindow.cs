/*
 * Lets a student change one profile field, name or grade, with OnRefresh choosing the mode before
 * the window is used. InitUI caches the controls and AddEvent wires the back and confirm buttons.
 * The confirm handler reads the stored mode and sends the student ID plus a JSON object of the new
 * value to URL_DengLu_XiuGaiZiLiao. Each response callback reads a boolean at data[0].result. On
 * success it writes the value into the shared DefsData, updates UIMyInFoWindow when it is open and
 * goes back; otherwise it shows a failure dialog.
 */
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIChangesingleinfoWindow : WWindow
    {
        private Button mButton_back;
        private Button mButton_confirm;
        private Transform mChangename;      //修改姓名
        private Transform mChangegrade;     //修改年级
        private InputField mInputName;
        private Dropdown mDrop;
        /// <summary>
        /// Written only by OnRefresh and read by OnrReviseClick, so OnRefresh has to run before
        /// confirm is pressed for the right field to be sent.
        /// </summary>
        private EType mEType;
        private Text mTexttitle;

        protected override void InitUI()
        {
            base.InitUI();
            mButton_back = transform.Find("top/btn_back").GetComponent<Button>();
            mButton_confirm = transform.Find("btnconfirm").GetComponent<Button>();
            // The two panels are resolved before the input field and dropdown because those are
            // looked up beneath them.
            mChangename = transform.Find("root/changename").transform;
            mChangegrade = transform.Find("root/changegrade").transform;
            mInputName = mChangename.Find("inputName").GetComponent<InputField>();
            mDrop = mChangegrade.Find("inputGrade/selectGrades").GetComponent<Dropdown>();
            mTexttitle = transform.Find("texttitle").GetComponent<Text>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mButton_confirm.onClick.AddListener(OnrReviseClick);
            mButton_back.onClick.AddListener(OnClickBack);
        }

        internal void OnRefresh(EType eType)
        {
            mEType = eType;
            // The dropdown index is zero-based while the stored grade is one-based, so
            // StudentGrade "3" selects index 2. It is set in both modes, and int.Parse throws when
            // StudentGrade is not integer text.
            mDrop.value = int.Parse(GameDataManager.Instance.GetDefsData().StudentGrade) - 1;
            mTexttitle.text = eType == EType.ChangeGrade ? "修改年级" : "修改姓名";
            // ChangeName shows the name panel and returns early; any other mode shows the grade
            // panel.
            if (eType == EType.ChangeName)
            {
                mChangename.gameObject.SetActive(true);
                mChangegrade.gameObject.SetActive(false);
                return;
            }
            mChangename.gameObject.SetActive(false);
            mChangegrade.gameObject.SetActive(true);
        }

        private void OnClickBack()
        {
            ToBack();
        }

        /// <summary>
        /// 提交修改
        /// </summary>
        private void OnrReviseClick()
        {
            DefsData defsData = GameDataManager.Instance.GetDefsData();
            if (mEType == EType.ChangeName)
            {
                // An empty name sends nothing and shows no message.
                if (string.IsNullOrEmpty(mInputName.text))
                {
                    return;
                }
                JObject nameValues = new JObject();
                nameValues["Name"] = mInputName.text;
                // NewValues carries the JObject's JSON text, for example {"Name": "..."}, escaped
                // before it goes into the query string.
                ResManager.Instance.SendURLData(URLS.URL_DengLu_XiuGaiZiLiao, string.Format("StuId={0}&NewValues={1}", defsData.StudentID, System.Uri.EscapeDataString(nameValues.ToString())), ChangeNameCall, true);
                return;
            }
            if (mEType == EType.ChangeGrade)
            {
                JObject gradeValues = new JObject();
                // Converts back to the one-based grade, so index 4 is sent as "5".
                gradeValues["Grade"] = string.Format("{0}", mDrop.value + 1);
                ResManager.Instance.SendURLData(URLS.URL_DengLu_XiuGaiZiLiao, string.Format("StuId={0}&NewValues={1}", defsData.StudentID, gradeValues), ChangeGradeCall, true);
            }
        }

        private void SetAlertStr(string str)
        {
            // The texts are title, message and button label; the confirm callback only logs the
            // message.
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (DIALOG_BOTTON_TYPE type, object[] param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    LogUtils.Log(str);
                }
            }, new string[] { "系统提示", str, "确定" });
        }

        private void ChangeNameCall(string str)
        {
            LogUtils.Log("ChangNameCall:" + str);
            // A null response counts as a failed request.
            if (str == null)
            {
                SetAlertStr("修改失败");
                return;
            }
            JObject jObject = JsonConvert.DeserializeObject(str) as JObject;
            if ((bool)jObject["data"][0]["result"])
            {
                SetAlertStr("修改成功");
                DefsData defsData = GameDataManager.Instance.GetDefsData();
                // Stored only after the server reports success, using the name still in the input
                // field.
                defsData.StudentName = mInputName.text;
                // The result is null-checked, so the profile view is updated only when UIManager
                // returns that window.
                UIMyInFoWindow myInfoWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
                if (myInfoWindow != null)
                {
                    myInfoWindow.SetName(defsData.StudentName);
                }
                ToBack();
                return;
            }
            SetAlertStr("修改失败");
        }

        private void ChangeGradeCall(string str)
        {
            if (str == null)
            {
                SetAlertStr("修改失败");
                return;
            }
            JObject jObject = JsonConvert.DeserializeObject(str) as JObject;
            if ((bool)jObject["data"][0]["result"])
            {
                SetAlertStr("修改成功");
                DefsData defsData = GameDataManager.Instance.GetDefsData();
                // Saved as one-based integer text, the same format OnRefresh parses back into the
                // dropdown.
                defsData.StudentGrade = (mDrop.value + 1).ToString();
                UIMyInFoWindow myInfoWindow = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
                if (myInfoWindow != null)
                {
                    // The profile view shows the grade with the 年级 suffix, for example "5年级".
                    myInfoWindow.SetGrade(defsData.StudentGrade + "年级");
                }
                ToBack();
                return;
            }
            SetAlertStr("修改失败");
        }
    }
}
