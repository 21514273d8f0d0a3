/*
 * Lists the courses offered for the fixed GuangGaoId 7 and lets the user filter them by grade,
 * check them and claim one. InitUI starts GetMycourse, whose reply reaches ChangeNameCall. That
 * method fills MyCourseDataList through AddCourse, then SelectObj builds a row for each course,
 * stored in dAllBooks under a key of grade plus name for the grade filter. Row toggles call
 * OnToggleClick, which keeps vsBook, SelectBook and the count label in step. The checked list can
 * be opened in UISelectedCourseWindow, and OnGetBibliography posts a claim whose result
 * HanJiaCourse shows in an overlay.
 */
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReadBook;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one course as read from the course list reply: its name, an icon path for
/// Utils.GetImageURL, the grade text and the id, all as strings.
/// </summary>
public class HotGameData
{
    public string CourseName;
    public string Icon;
    public string Grade;
    public string CourseId;
}
class UIVacationActivitiesWindow : WWindow {
    public const string PrefabName = "UIVacationActivitiesWindow";
    Text selectGradesLabel;//筛查年级
    Text LabelTitle;
    Text LessonNumber;//选中数量
    Button GetBibliography;//领取
    Button AllBtn;//全部
    Button selectionButton;//已选择
    Button selectGrades;//筛选年级按钮
    Transform BookContent;//课本内容
    Transform GrageButtonList;//课本年级列表
    /// <summary>
    /// Maps each row object to the key Grade followed by CourseName, and OnClickSearch matches the
    /// grade filter against these keys.
    /// </summary>
    Dictionary<string, GameObject> dAllBooks;
    /// <summary>
    /// Holds the ids of the checked rows; OnGetBibliography sends the first one or two of them.
    /// </summary>
    List<string> vsBook;
    /// <summary>
    /// Counts checks minus unchecks, and LessonNumber displays this value.
    /// </summary>
    int SelectBook = 0;
    Transform item_template;
    public List<HotGameData> MyCourseDataList;//优惠活动列表
    Text bgTitleContent;
    Button btnConfirmTake;
    protected override void InitUI()
    {
        base.InitUI();
        // 获取当前热门优惠列表
        item_template = CanvasManager.FindGameObj<Transform>(transform, "item_template");
        // The template stays hidden, and SelectObj activates each clone made from it.
        item_template.gameObject.SetActive(false);
        dAllBooks = new Dictionary<string, GameObject>();
        dAllBooks.Clear();
        vsBook = new List<string>();
        vsBook.Clear();
        // The rows are built from the reply in ChangeNameCall, not here.
        GetMycourse();
        LessonNumber = CanvasManager.FindGameObj<Text>(transform, "LessonNumber");
        LabelTitle = CanvasManager.FindGameObj<Text>(transform, "LabelTitle");
        selectGradesLabel = CanvasManager.FindGameObj<Text>(transform, "selectGradesLabel");
        CanvasManager.FindGameObj<Button>(transform, "btn_back").onClick.AddListener(OnReturn);
        GetBibliography = CanvasManager.FindGameObj<Button>(transform, "GetBibliography");
        GetBibliography.enabled = false;
        GetBibliography.onClick.AddListener(OnGetBibliography);
        GetBibliography.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        AllBtn = CanvasManager.FindGameObj<Button>(transform, "AllBtn");
        AllBtn.onClick.AddListener(OnAllBtn);
        AllBtn.gameObject.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        BookContent = CanvasManager.FindGameObj<Transform>(transform, "BookContent");
        selectionButton = CanvasManager.FindGameObj<Button>(transform, "selectionButton");
        selectionButton.onClick.AddListener(OnselectionButton);
        GrageButtonList = CanvasManager.FindGameObj<Transform>(transform, "GrageButtonList");
        // Each grade button captures its own label, so a click filters by that button's text and
        // turns AllBtn white.
        for (int i = 0; i < GrageButtonList.childCount; i++)
        {
            Text GrageText = GrageButtonList.GetChild(i).transform.CanvasFindGameObj<Text>("Text");
            GrageButtonList.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                AllBtn.gameObject.GetComponent<Image>().color = Color.white;
                OnGrageButtonList(GrageText.text);
            });
        }
        // The grade list stays hidden until OnselectGrades opens it.
        GrageButtonList.gameObject.SetActive(false);
        selectGrades = CanvasManager.FindGameObj<Button>(transform, "selectGrades");
        selectGrades.onClick.AddListener(OnselectGrades);
        bgTitleContent = CanvasManager.FindGameObj<Text>(transform, "bgTitleContent");
        btnConfirmTake = CanvasManager.FindGameObj<Button>(transform, "btnConfirmTake");
        btnConfirmTake.onClick.AddListener(OnSkipLesson);
        bgTitleContent.transform.parent.parent.gameObject.SetActive(false);
    }
    void SelectObj()
    {
        LogUtils.Log("书目列表：" + MyCourseDataList.Count);
        for (int i = 0; i < MyCourseDataList.Count; i++)
        {
            // Clones are placed under the template's parent, and each one's localScale is reset to
            // one.
            GameObject obj = RPrefab.Singleton.Instantiate(item_template.gameObject, item_template.parent);
            obj.gameObject.SetActive(true);
            obj.transform.localScale = Vector3.one;
            Text GrageText = obj.transform.CanvasFindGameObj<Text>("GrageText");
            Text bookname = obj.transform.CanvasFindGameObj<Text>("bookname");
            Text CourseId = obj.transform.CanvasFindGameObj<Text>("CourseId");
            GrageText.text = MyCourseDataList[i].Grade;
            CourseId.text = MyCourseDataList[i].CourseId;
            bookname.text = MyCourseDataList[i].CourseName;
            RawImage bookVicoe = obj.transform.CanvasFindGameObj<RawImage>("bookcover");
            ResManager.Instance.LoadPicture(Utils.GetImageURL(MyCourseDataList[i].Icon),
                (string str, Texture2D texture) =>
                {
                    bookVicoe.texture = texture;
                }
                );
            obj.transform.Find("selectedbook").GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
            {
                OnToggleClick(value, CourseId.text);
            });
            // Dictionary.Add throws on a repeated key, so two courses with the same grade and name
            // would stop the loop at the second one.
            dAllBooks.Add(GrageText.text + bookname.text, obj.gameObject);
        }
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="dic">游戏ID</param>
    public void Onfresh(List<string> dic)
    {
        // vsBook is emptied first, so the Remove calls fired when toggles go off below find
        // nothing. The isOn = true calls in GetBookSelect then add the given ids back through
        // OnToggleClick.
        vsBook.Clear();
        // Child 0 of BookContent is skipped here, as it is in GetBookSelect and OnAllBtn.
        for (int i = 1; i < BookContent.childCount; i++)
        {
            BookContent.GetChild(i).transform.CanvasFindGameObj<Toggle>("selectedbook").isOn = false;
        }
        for (int i = 0; i < dic.Count; i++)
        {
            GetBookSelect(dic[i]);
        }
    }
    void GetBookSelect(string id)
    {
        // Every row whose id text equals id is checked, and an id with no matching row is ignored.
        for (int i = 1; i < BookContent.childCount; i++)
        {
            Text CourseId = BookContent.GetChild(i).transform.CanvasFindGameObj<Text>("CourseId");
            if (id == CourseId.text)
            {
                BookContent.GetChild(i).transform.CanvasFindGameObj<Toggle>("selectedbook").isOn = true;
            }
        }
    }
    /// <summary>
    /// 年级列表
    /// </summary>
    void OnselectGrades()
    {
        // This only opens the list; choosing a grade closes it again in OnGrageButtonList.
        GrageButtonList.gameObject.SetActive(true);
    }
    /// <summary>
    /// 年级列表赋值
    /// </summary>
    void OnGrageButtonList(string Grage)
    {
        // Hides the list, shows the chosen grade in the label, then filters the rows by it.
        GrageButtonList.gameObject.SetActive(false);
        selectGradesLabel.text = Grage;
        OnClickSearch();
    }
    /// <summary>
    /// The same MyCourseDataList object is passed along. UISelectedCourseWindow only reads vsBook
    /// and builds its own selection list, so checks made there do not change this window's
    /// selection.
    /// </summary>
    void OnselectionButton()
    {
        UIManager.Singleton.ShowWindow<UISelectedCourseWindow>(UIWindowType.UI_SELECTED_COURSE_WINDOW).OnFresh(vsBook,MyCourseDataList);
    }
    /// <summary>
    /// 选中书本
    /// </summary>
    /// <param name="value">选中是后开关的bool值</param>
    /// <param name="bookID">选中的书本ID</param>
    public void OnToggleClick(bool value, string bookID)
    {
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
        // LessonNumber shows SelectBook, and OnGetBibliography parses it back for the limit check.
        LessonNumber.text = SelectBook.ToString();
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
    void OnAllBtn()
    {
        // Resets the label to the generic grade text, greys AllBtn and shows every row, which
        // undoes any grade filter.
        selectGradesLabel.text = "年级";
        AllBtn.gameObject.GetComponent<Image>().color = new Color32(201, 201, 201, 255);//#C9C9C9FF
        for (int i = 1; i < BookContent.childCount; i++)
        {
            BookContent.GetChild(i).gameObject.SetActive(true);
        }
        GrageButtonList.gameObject.SetActive(false);

    }
    void OnGetBibliography()
    {
        // int.Parse reads the label that OnToggleClick sets. When it is 2 or more, a notice is
        // shown and nothing is sent.
        if (int.Parse(LessonNumber.text) > 1)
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
        // Two ids such as "A" and "B" are sent as "A,B"; any other count sends only vsBook[0].
        if (vsBook.Count == 2)
        {
            HTTP = vsBook[0] + "," + vsBook[1];
        }
        else
        {
            HTTP = vsBook[0];
        }
        ResManager.Instance.SendURLData(URLS.URL_HanJiaBuyCourse, string.Format("CourseList={0}&GuangGaoId={1}&StuId={2}", HTTP, 7, GameDataManager.Instance.GetDefsData().StudentID), HanJiaCourse, true);
    }
    /// <summary>
    /// Handles the reply the same way UISelectedCourseWindow does: the overlay text depends on
    /// Result, and only SUCCESS reloads course data from WoDeKeCheng.
    /// </summary>
    void HanJiaCourse(string json)
    {
        LogUtils.Log("返回json：" + json);
        if (json == null) return;
        JObject jd = JsonConvert.DeserializeObject(json) as JObject;
        JObject data = (JObject)jd["data"][0];
        JArray MyLesson = (JArray)data["WoDeKeCheng"];
        bgTitleContent.transform.parent.parent.gameObject.SetActive(true);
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
    void OnSkipLesson()
    {
        bgTitleContent.transform.parent.parent.gameObject.SetActive(false);
        // Also hides UILessonBuyWindow before showing the course tab, then this window destroys
        // itself.
        UIManager.Singleton.HideWindows<UILessonBuyWindow>(true);
        UIManager.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW).ShowTab(MENUTYPE.MenuState_KeCheng);
        Destroy(this.gameObject);
    }
    void GetUpdateJson(JArray MyLesson)
    {
        GameDataManager.Instance.ReadMyCourseData(MyLesson);
    }
    void OnReturn()
    {
        ToBack();
    }
    void OnClickSearch()
    {
        // The combined label "一 二年级" is replaced by "二年级" before matching, and that new text also
        // stays in the label.
        if (selectGradesLabel.text == "一 二年级")
        {
            selectGradesLabel.text = "二年级";
        }
        foreach (var item in dAllBooks)
        {
            // A row is shown when the label is empty or when its key contains the label. For
            // example, the label "二年级" keeps every key that begins with that grade text and hides
            // all the others.
            item.Value?.gameObject.SetActive(string.IsNullOrEmpty(selectGradesLabel.text) || item.Key.Contains(selectGradesLabel.text));
        }
    }
    void GetMycourse()
    {
        // A fresh list exists before the request is sent, so SelectObj and GetMyCourseData never
        // meet a null list.
        MyCourseDataList = new List<HotGameData>();
        ResManager.Instance.SendURLData(URLS.URL_HanJiaCourse, string.Format("GuangGaoId={0}&StuId={1}", 7, GameDataManager.Instance.GetDefsData().StudentID), ChangeNameCall, true);
    }
    void ChangeNameCall(string json)
    {
        // The list is cleared before parsing, so a null reply or an empty CourseList leaves it
        // empty and builds no rows.
        MyCourseDataList.Clear();
        if (json == null) return;
        JObject jd = JsonConvert.DeserializeObject(json) as JObject;
        JObject data = (JObject)jd["data"][0];
        // Only the CourseList of the first data element is read.
        JArray MyLesson = (JArray)data["CourseList"];
        if (MyLesson.Count == 0) return;
        for (int i = 0; i < MyLesson.Count; i++)
        {
            AddCourse((JObject)MyLesson[i]);
        }

        SelectObj();
    }
    void AddCourse(JObject jd)
    {
        HotGameData data = new HotGameData();
        // Each field goes through ToString, so a course that lacks one of these keys throws here.
        data.CourseName = jd["CourseName"].ToString();
        data.CourseId = jd["CourseId"].ToString();
        data.Grade = jd["Grade"].ToString();
        data.Icon = jd["Icon"].ToString();
        MyCourseDataList.Add(data);
    }
    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<HotGameData> GetMyCourseData()
    {
        return MyCourseDataList;
    }
}
