/*
 * Shows the courses checked in UIVacationActivitiesWindow as rows and lets the user send a claim
 * for them. OnFresh rebuilds the rows from a list of course ids and the course data, and
 * GetBookSelect makes a row for each matching course. Each row's toggle feeds OnToggleClick, which
 * keeps the selection and the claim button state. OnGetBibliography posts the selection and
 * HanJiaCourse shows the server's result in an overlay. OnSkipLesson closes that overlay, opens
 * the course tab and destroys this window.
 */
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReadBook;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class UISelectedCourseWindow : WWindow {
    public const string PrefabName = "UISelectedCourseWindow";
    Button GetBibliography;//领取
    /// <summary>
    /// Holds the ids of the checked rows in the order they were checked; OnGetBibliography reads
    /// the first one or two of them.
    /// </summary>
    List<string> vsBook;
    /// <summary>
    /// OnToggleClick raises this count on each check and lowers it on each uncheck, and OnFresh
    /// resets it to zero.
    /// </summary>
    int SelectBook = 0;
    Transform item_template;
    List<HotGameData> MyCourseDataList;
    /// <summary>
    /// Keeps the rows made by GetBookSelect so that OnFresh can destroy them before it builds new
    /// ones.
    /// </summary>
    List<GameObject> bookRows = new List<GameObject>();
    Text bgTitleContent;//成功与失
    Button btnConfirmTake;//确认领取
    protected override void InitUI()
    {
        base.InitUI();
        CanvasManager.FindGameObj<Button>(transform, "btn_back").onClick.AddListener(OnReturn);
        GetBibliography = CanvasManager.FindGameObj<Button>(transform, "GetBibliography");
        GetBibliography.onClick.AddListener(OnGetBibliography);
        // The grey colour marks the claim button as off, and it stays disabled until a row is
        // checked.
        GetBibliography.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        GetBibliography.enabled = false;
        bgTitleContent = CanvasManager.FindGameObj<Text>(transform, "bgTitleContent");
        btnConfirmTake = CanvasManager.FindGameObj<Button>(transform, "btnConfirmTake");
        btnConfirmTake.onClick.AddListener(OnSkipLesson);
        // Hides the result overlay, which is the object two levels above the result text.
        bgTitleContent.transform.parent.parent.gameObject.SetActive(false);
    }
    public void OnFresh(List<string> dic,List<HotGameData> COURSEDATA)
    {
        vsBook = new List<string>();
        SelectBook = 0;
        // Removes the rows left from an earlier call, so repeated OnFresh calls do not stack rows.
        for (int i = 0; i < bookRows.Count; i++)
        {
            if (bookRows[i] != null) Destroy(bookRows[i]);
        }
        bookRows.Clear();
        GetBibliography.enabled = false;
        GetBibliography.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        item_template = CanvasManager.FindGameObj<Transform>(transform, "item_template");
        item_template.gameObject.SetActive(false);
        NoSelectTitle = CanvasManager.FindGameObj<Transform>(transform, "NoSelectTitle");
        NoSelectTitle.gameObject.SetActive(false);
        // Zero offsets make the window's edges match its anchors.
        this.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        this.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        MyCourseDataList = COURSEDATA;
        // With no ids, only the empty-selection message is shown and no rows are built.
        if (dic.Count==0)
        {
            NoSelectTitle.gameObject.SetActive(true);
            return;
        }
        for (int i = 0; i < dic.Count; i++)
        { 
            GetBookSelect(dic[i]);
        }
    }
    Transform NoSelectTitle;
    void GetBookSelect(string id)
    {
        // A row is made for every course whose CourseId equals id. An id that matches two entries
        // gives two rows, and an id that matches none gives no row.
        for (int i = 0; i < MyCourseDataList.Count; i++)
        {
            if (MyCourseDataList[i].CourseId == id)
            {
                GameObject obj = RPrefab.Singleton.Instantiate(item_template.gameObject, item_template.parent);
                bookRows.Add(obj);
                obj.gameObject.SetActive(true);
                Text GrageText = obj.transform.CanvasFindGameObj<Text>("GrageText");
                Text bookname = obj.transform.CanvasFindGameObj<Text>("bookname");
                Text CourseId = obj.transform.CanvasFindGameObj<Text>("CourseId");
                GrageText.text = MyCourseDataList[i].Grade;
                CourseId.text = MyCourseDataList[i].CourseId;
                bookname.text = MyCourseDataList[i].CourseName;
                RawImage bookVicoe = obj.transform.CanvasFindGameObj<RawImage>("bookcover");
              
                // The cover texture is set whenever LoadPicture calls back, which may be after the
                // row is already shown.
                ResManager.Instance.LoadPicture(Utils.GetImageURL(MyCourseDataList[i].Icon),
                    (string url, Texture2D texture) =>
                    {
                        bookVicoe.texture=texture;
                    }
                    );
                // The id comes from the row's CourseId text, read when the toggle changes.
                obj.transform.Find("selectedbook").GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
                {
                    OnToggleClick(value, CourseId.text);
                });
            }
        }
    }
    /// <summary>
    /// 选中书本
    /// </summary>
    /// <param name="value">选中是后开关的bool值</param>
    /// <param name="bookID">选中的书本ID</param>
    public void OnToggleClick(bool value, string bookID)
    {
        // Unity raises onValueChanged only when the value actually changes, so a check adds the id
        // once and an uncheck removes it once.
        if (value)
        {
            vsBook.Add(bookID);
            SelectBook = SelectBook + 1;
        }
        else
        {
            vsBook.Remove(bookID);
            SelectBook = SelectBook - 1;
        }
        // The claim button follows vsBook: it is green and enabled with at least one id, and grey
        // and disabled with none.
        if (vsBook.Count > 0)
        {
            GetBibliography.enabled = true;
            GetBibliography.GetComponent<Image>().color = new Color32(96, 193, 90, 255);//#60C15AFF
        }
        else
        {
            GetBibliography.enabled = false;
            GetBibliography.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        }
    }
    void OnGetBibliography()
    {
        LogUtils.Log("SelectBook:" + SelectBook);
        // At most one course may be claimed. When SelectBook is 2 or more, a notice is shown and
        // nothing is sent.
        if (SelectBook > 1)
        {
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM , (DIALOG_BOTTON_TYPE type, object[] param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    LogUtils.Log("最多可领取1课,请确认领取课程数量！");
                }
            }, new string[] { "系统提示", "最多可领取1课,请确认领取课程数量！", "确定" });
            return;
        }
        string HTTP = "";
        // Two ids are joined with a comma, so "A" and "B" give "A,B"; any other count sends only
        // the first id.
        if (vsBook.Count == 2)
        {
            HTTP = vsBook[0] + "," + vsBook[1];
        }
        else
        {
            HTTP = vsBook[0];
        }
        LogUtils.Log("发送参数：" + HTTP);
        // GuangGaoId is sent as the fixed value 7 together with the student id, and the reply goes
        // to HanJiaCourse.
        ResManager.Instance.SendURLData(URLS.URL_HanJiaBuyCourse, string.Format("CourseList={0}&GuangGaoId={1}&StuId={2}", HTTP, 7, GameDataManager.Instance.GetDefsData().StudentID), HanJiaCourse, true);
    }
    void HanJiaCourse(string json)
    {
        LogUtils.Log("返回json：" + json);
        // A null reply leaves the overlay hidden.
        if (json == null) return;
        JObject jd = JsonConvert.DeserializeObject(json) as JObject;
        // Only the first element of the data array is read, and its WoDeKeCheng array is passed on
        // when the claim succeeds.
        JObject data = (JObject)jd["data"][0];
        JArray MyLesson = (JArray)data["WoDeKeCheng"];
        bgTitleContent.transform.parent.parent.gameObject.SetActive(true);
        // SUCCESS reports the claim and reloads the course data, Have reports that the user
        // already took part, and ERROR reports a failure. Any other Result shows the overlay with
        // whatever text it had before.
        if (data["Result"].ToString() == "SUCCESS")
        {
            bgTitleContent.text = "领取成功";
            GetUpdateJson(MyLesson);
        }
        if (data["Result"].ToString() == "Have")
            bgTitleContent.text = "你已经参加过此活动";
        if (data["Result"].ToString() == "ERROR")
            bgTitleContent.text = "领取失败";
    }
    void GetUpdateJson(JArray MyLesson)
    {
        GameDataManager.Instance.ReadMyCourseData(MyLesson);
    }
    void OnSkipLesson()
    {
        bgTitleContent.transform.parent.parent.gameObject.SetActive(false);
        UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW).ShowTab(MENUTYPE.MenuState_KeCheng);
        // The window destroys itself here instead of going back through ToBack.
        Destroy(this.gameObject);
    }
    void OnReturn()
    {
        ToBack();
    }
}
