/*
 * Holds, as a lazily created singleton, the signed-in student's data that the app fetches in one
 * request, and answers lookups over it. InterFaceData sends the stored student ID to the all-data
 * endpoint. ReadJsonAllData receives the reply and offers retry or quit when it is null; otherwise
 * it hands each section of the first data object to its own parser in a fixed order, then sets
 * HotFixGlobal.IsReqAllData and invokes the caller's callback. The parsers fill public lists and
 * defsData in place, and the getters return those same list objects or search them linearly,
 * giving the first match or null. Init must run before LoadAddressData, which fills addressData
 * once from a bundled JSON resource for the province, city and district lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReadBook;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// All parsed data is per-instance state on the one shared instance, and most lists are public
/// fields, so any caller holding a list sees it cleared and refilled when the next response is
/// parsed.
/// </summary>
public class GameDataManager{

    //  单例属性  
    private static GameDataManager s_instance;

    // 获取单例对象  
    public static GameDataManager Instance  
    {  
        get  
        {  
            // The instance is created on first access only. Init is not called here, so callers
            // must call Init themselves before anything that reads addressData.
            if (s_instance == null)  
            {  
                s_instance = new GameDataManager();  
            }  
            return s_instance;  
        }  
    }

    /// <summary>
    /// Replaces defsData and addressData with fresh objects, discarding parsed user info and any
    /// loaded address tables. The public lists are left as they are.
    /// </summary>
    public void Init()
    {
        LogUtils.Log("GameDataManager  Init"); 
        defsData = new DefsData();
        addressData = new AddressData();
    }
    

    
    
    /// <summary>
    /// Profile, sign-in, homework and own-rank data. JsonDefsData, UpdateDefsData and GetDefsData
    /// create it when null. The homework lookups, AddPingLun and AddMyIdeaThough read it directly
    /// and need it to exist.
    /// </summary>
    private DefsData defsData;
    /// <summary>
    /// Created only by Init and filled only by LoadAddressData.
    /// </summary>
    private AddressData addressData;
    public bool IsAddress;
    public int dizhiID;

    /// <summary>
    /// Sends "StuId=&lt;id&gt;" to URLS.URL_GetAllData with ReadJsonAllData as the handler for the
    /// response text. The ID comes from PlayerPrefs, where JsonDefsData and UpdateDefsData store
    /// it, and it is 0 when the key was never written.
    /// </summary>
    public void InterFaceData(Action action = null)
    {
        // Kept so that ReLog can resend the request with the same callback after a failure, and so
        // that ReadJsonAllData can call it once parsing finishes.
        mCallBack = action;
        LogUtils.Log("学生ID" + PlayerPrefs.GetInt("StudentID"));
        int id = PlayerPrefs.GetInt("StudentID");
        ResManager.Instance.SendURLData(URLS.URL_GetAllData, string.Format("StuId={0}", id),
            ReadJsonAllData, true);
    }

    private Action mCallBack;

    /// <summary>
    /// Re-issues the all-data request with the callback saved by the last InterFaceData call, which
    /// keeps the retry chain going as long as the user keeps confirming.
    /// </summary>
    private void ReLog()
    {
        InterFaceData(mCallBack);
    }

    /// <summary>
    /// Quits the application. Unity ignores Application.Quit when running in the editor.
    /// </summary>
    private void DoExit()
    {
        Application.Quit();
    }

    public void ReadJsonAllData(string str)
    {
        // A null response means the request failed. The dialog's confirm button retries through
        // ReLog, and any other choice quits, so the user cannot continue without data.
        if (str == null)
        {
            DialogBox.Show(DIALOG_BOTTON_TYPE.OK_CANCEL, (type, param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    ReLog();
                }
                else
                {
                    DoExit();
                }
            }, "系统提示", "联网失败，是否重新连接？", "确定", "再想想");

            // Stops here so that nothing below runs on a failed request, and the callback is only
            // invoked later by a successful retry.
            return;
        }

        LogUtils.Log("ReadJsonAllData=" + str);

        // The reply must carry "msg" equal to "SUCCESS". Any other value returns silently, leaving
        // every list, the IsReqAllData flag and the callback untouched.
        var respObj = JsonConvert.DeserializeObject<JObject>(str);
        var status = respObj["msg"];
        if (status.ToString() != "SUCCESS")
        {
            return;
        }

        LogUtils.Log("str = " + str);
        // Only the first element of the "data" array is used. Every section below is read from
        // that one object.
        var json = respObj["data"][0] as JObject;

        // JsonDefsData runs first because it may create defsData and sets StudentID. JsonRankData
        // returns early when defsData is null, and AddMyIdeaThough compares against
        // defsData.StudentID and CommonDegreeGroupDataList, both of which are set by calls earlier
        // in this sequence.
        JsonDefsData(json["UserInfo"] as JObject);
        JsonRankData(json["MyRanking"] as JArray);

        ReadHomeData(json["GoodHomeWork"]as JArray);
        ReadMyCourseData(json["WoDeKeCheng"]as JArray);
        ReadAllCoursesData(json["CourseQuery"] as JArray);
        ReadPartnerData(json["StudyTogether"]as JArray);
        ReadGroupData(json["TogetherGroup"]as JArray);
        ReadMyIdeaThough(json["MyThought"]as JArray);
        // The mall section is an object, and the goods array sits under its "GoodsList" key.
        ReadMyMerchandise(json["IntegralMall"]["GoodsList"] as JArray);
        ReadMerchandiseAddress(json["MyShippingAddress"]as JArray);    
   
        ReadCourseAdvertisingData(json["CourseAdvertising"] as JArray);
        JsonKeChengKindData(json["KeChengKind"] as JArray);
        
        
        // Reached only if every parser above completed. A missing key (a null token whose ToString
        // throws) or a failed int.Parse anywhere stops the sequence, so both the flag and the
        // callback are skipped.
        HotFixGlobal.IsReqAllData = true;

        // The null-conditional call means InterFaceData may be called without a callback.
        mCallBack?.Invoke();


    }

    /// <summary>
    /// An empty array returns before Clear, so the previous advertisements stay in place.
    /// ReadHomeData, by contrast, clears first and ends up empty.
    /// </summary>
    public void ReadCourseAdvertisingData(JArray json)
    {
        LogUtils.Log("ReadCourseAdvertisingData =  " + json.ToString());
        
        if (json.Count == 0)
        {
            return;
        }

        CourseAdvertisingData.Clear();
        for (int i = 0; i < json.Count; i++)
        {
            AddCourseAdvertisingData(json[i] as JObject);
        }
    }

    private void AddCourseAdvertisingData(JObject jd)
    {
        // Every key below is required. A missing one yields a null token, and calling ToString on
        // it throws, which aborts this item and the rest of the parse.
        AddCourseAdvertising data = new AddCourseAdvertising();

        data.CourseNote = jd["CourseNote"].ToString();
        data.Position = jd["Position"].ToString();
        data.CourseName = jd["CourseName"].ToString();
        data.ImageURL = jd["ImageURL"].ToString();
        data.IsYouJi =jd["IsYouJi"].ToString();
        data.intIsJieShu = jd["intIsJieShu"].ToString();
        data.SourcePrice = jd["SourcePrice"].ToString();
        data.Id = jd["Id"].ToString();
        data.NowPrice = jd["NowPrice"].ToString();
        data.Title = jd["Title"].ToString();
        data.Note1 = jd["Note1"].ToString();
        data.Note2 = jd["Note2"].ToString();
        data.Note3 = jd["Note3"].ToString();

        // Each group-buy entry is appended to data.TuanGouObj by AddTuanGouList, so the array must
        // be present even when it is empty.
        JArray TuanGouList = jd["TuanGouList"] as JArray;

        for (int i = 0; i < TuanGouList.Count; i++)
        {
            AddTuanGouList(data, TuanGouList[i] as JObject);
        }

        // Key presence is tested on a parsed copy, and the values are then read from jd itself.
        // vipprice and VipDengJi are optional and keep their defaults when absent.
        JObject o = JObject.Parse(jd.ToString());
        if ( o.ContainsKey("vipprice") ) {
            data.vipprice = jd["vipprice"].ToString();
        }

        if ( o.ContainsKey("VipDengJi") ) {
            data.VipDengJi = jd["VipDengJi"].ToString();
        }

        CourseAdvertisingData.Add(data);
    }

    private void AddTuanGouList(AddCourseAdvertising data, JObject dataJson)
    {
        // The entry is added to the list before its fields are set. Because the list holds the
        // reference, the later assignments still show, but a throw part-way leaves a partly filled
        // entry behind.
        TuanGouList tgl = new TuanGouList();
        data.TuanGouObj.Add(tgl);
        tgl.PeopleNum  = dataJson["PeopleNum"].ToString();
        tgl.Price = dataJson["Price"].ToString();
        tgl.TGId  = dataJson["TGId"].ToString();
    }


    /// <summary>
    /// Returns the live list, which ReadCourseAdvertisingData clears and refills in place.
    /// </summary>
    public List<AddCourseAdvertising> GetCourseAdvertising()
    {
        return CourseAdvertisingData;
    }
    
    /// <summary>
    /// Returns true when defsData has not been created yet. Otherwise the result depends only on
    /// StudentName: for example, a parsed StuName of "" gives false.
    /// </summary>
    public bool IsLogin()
    {
        if (defsData == null)
        {
            return true;
        }

        return !String.IsNullOrEmpty(defsData.StudentName);
    }
    
    public void JsonDefsData(JObject respObj)
    {
        // An empty UserInfo object returns early and keeps whatever profile was parsed before.
        if (respObj.Count == 0)
        {
            return;
        }

        if (defsData == null)
        {
            defsData = new DefsData();
        }

        //UserInfo
        defsData.StudentVipLevel = respObj["VipDengJi"].ToString();
        defsData.StudentGrade = respObj["NianJi"].ToString();
        defsData.StudentHeadImg = respObj["TouXiangImg"].ToString();
        defsData.StudentScore = respObj["JiFen"].ToString();
        defsData.StudentPhone = respObj["ShouJiaHao"].ToString();
        defsData.StudentToken = respObj["Token"].ToString();
        defsData.StudentRegisterTime = respObj["ZhuCeShiJian"].ToString();
        defsData.StudentName = respObj["StuName"].ToString();
        defsData.StudentSchool = respObj["XueXiaoMing"].ToString();
        defsData.StudentSex = respObj["Sex"].ToString();
        defsData.StudentVipValidUntil = respObj["VipDaoQiShiJian"].ToString();
        defsData.StudentID = respObj["Id"].ToString();
        defsData.LaXinBianMa = respObj["LaXinBianMa"].ToString();

        // Persists the ID so that the next InterFaceData call sends it. A non-numeric Id throws
        // FormatException here, after the fields above have already been overwritten.
        PlayerPrefs.SetInt("StudentID", int.Parse(defsData.StudentID));

        //SignIn
        defsData.qiandao.XiangQiangList.Clear();
        // Uses the first element of the "SignIn" array, so the array must contain at least one
        // object. XiangQiangList is cleared just before so that repeated parses do not pile up
        // entries.
        JObject js = respObj["SignIn"][0] as JObject;
        JsonDataQianDoa(js);

        //作业
        defsData.homeworkList.Clear();
        // homeworkList was cleared above, so after this loop it holds exactly the entries from
        // this response. The Count check only skips a loop that would not run anyway.
        JArray Jhomeworklist = respObj["MyHomeWork"] as JArray;
        if (Jhomeworklist.Count != 0)
        {
            for (int i = 0; i < Jhomeworklist.Count; i++)
            {
                JsonDataHomeWork(Jhomeworklist[i] as JObject);
            }
        }
    }

    /// <summary>
    /// Copies a typed UserInfo into defsData. Phone, school, LaXinBianMa, sign-in and homework are
    /// not part of this copy and keep their earlier values, and the student ID is persisted just as
    /// JsonDefsData does.
    /// </summary>
    public void UpdateDefsData(MessageData.UserInfo userInfo)
    {
        if (defsData == null)
        {
            defsData = new DefsData();
        }

        //UserInfo
        defsData.StudentVipLevel =userInfo.VipDengJi;
        defsData.StudentGrade = userInfo.NianJi;
        defsData.StudentHeadImg = userInfo.TouXiangImg;
        defsData.StudentScore = userInfo.JiFen;
        defsData.StudentToken = userInfo.Token;
        defsData.StudentRegisterTime = userInfo.ZhuCeShiJian;
        defsData.StudentName = userInfo.StuName;
        defsData.StudentSex = userInfo.Sex;
        defsData.StudentVipValidUntil = userInfo.VipDaoQiShiJian;
        defsData.StudentID = userInfo.Id;
        PlayerPrefs.SetInt("StudentID", int.Parse(defsData.StudentID));
    }

    //签到
    private void JsonDataQianDoa(JObject js)
    {
        //qiandao
        defsData.qiandao.QianDaoShu =js["QianDaoShu"].ToString();
        defsData.qiandao.JiFen = js["JiFen"].ToString();
        defsData.qiandao.YiYueShu = js["YiYueShu"].ToString();
        defsData.qiandao.StuId = js["StuId"].ToString();
        defsData.qiandao.JinRiQanDao =js["JinRiQianDao"].ToString();

        // The detail strings are appended, not replaced. JsonDefsData clears the list before
        // calling this method, so each parse leaves exactly this response's entries.
        JArray JXiangqiang = js["XiangQing"] as JArray;
        for (int j = 0; j < JXiangqiang.Count; j++)
        {
            defsData.qiandao.XiangQiangList.Add(JXiangqiang[j].ToString());
        }
    }

    //作业点评
    public void JsonDataHomeWork(JObject js)
    {
        // The new record is added to defsData.homeworkList before it is filled. A direct call from
        // outside JsonDefsData therefore appends to the existing list without clearing it.
        MyHomeWorkData homework = new MyHomeWorkData();
        defsData.homeworkList.Add(homework);
        homework.PingLun = js["PingLun"].ToString();
        homework.BookId = js["BookId"].ToString();
        homework.BookName = js["BookName"].ToString();
        homework.NeiRong1 = js["NeiRong1"].ToString();
        homework.NeiRong2 = js["NeiRong2"].ToString();
        homework.KeShiName = js["KeShiName"].ToString();
        homework.Rating = js["Rating"].ToString();
        homework.LeiBie = js["LeiBie"].ToString();
        homework.StudentID = js["StudentID"].ToString();
        homework.WenZi = js["WenZi"].ToString();
        homework.ZhouYeID = js["ZhouYeID"].ToString();
        homework.DanZan = js["DanZan"].ToString();
        homework.YiDanZan = js["YiDanZan"].ToString();
        homework.StuIcon = js["StuIcon"].ToString();

        homework.hmplList.Clear();
        // Teacher comments are added first and student discussions after, in the same hmplList,
        // with the bool telling them apart. The list order is therefore all teacher entries, then
        // all student entries.
        JArray jteacherComment = js["TeacherComment"] as JArray;
        for (int i = 0; i < jteacherComment.Count; i++)
        {
            JsDataHomeWorkpinglun(jteacherComment[i] as JObject, homework, true);
        }

        JArray jstuDiscuss = js["StudentDiscuss"] as JArray;
        for (int i = 0; i < jstuDiscuss.Count; i++)
        {
            JsDataHomeWorkpinglun(jstuDiscuss[i] as JObject, homework, false);
        }
    }

    /// <summary>
    /// Null or empty comment objects are skipped, so the arrays may contain {} placeholders without
    /// adding blank entries.
    /// </summary>
    private void JsDataHomeWorkpinglun(JObject js, MyHomeWorkData data, bool teacher)
    {
        if ( js == null || js.Count == 0 ) {
            return;
        }
        
        MyHomeWorkPingLun pl = new MyHomeWorkPingLun();
        data.hmplList.Add(pl);
        pl.teacher = teacher;
        // The comment text goes through CanvasManager.FromBase64String. The reply text in
        // JsonDataHomeWorkpinglunHuiFu is stored as received.
        pl.WenZi = CanvasManager.FromBase64String(js["WenZi"].ToString());
        pl.ReUserPosition = js["ReUserPosition"].ToString();
        pl.ReUserName = js["ReUserName"].ToString();
        pl.AddTime = js["AddTime"].ToString();
        pl.ReUserId = js["ReUserId"].ToString();
        pl.DanZan = js["DanZan"].ToString();
        pl.PingLunId = js["PingLunId"].ToString();
        pl.PingLun = js["PingLun"].ToString();
        pl.YiDanZan = js["YiDanZan"].ToString();
        

        //点评回复
        pl.huifulist.Clear();
        // Replies under "PLList" are attached to this comment. The array must be present, even if
        // it is empty.
        JArray JHuifulist = js["PLList"] as JArray;
        for (int j = 0; j < JHuifulist.Count; j++)
        {
            JsonDataHomeWorkpinglunHuiFu(JHuifulist[j] as JObject, pl);
        }
    }

    private void JsonDataHomeWorkpinglunHuiFu(JObject js, MyHomeWorkPingLun pl)
    {
        // A reply records two user triples, ReUser* and ReUser*2, and its own id in PingLunId,
        // which GetMyHomeWorkPingLunHuiFu matches on.
        MyHomeWorkPingLunHuiFu pl_huifu = new MyHomeWorkPingLunHuiFu();
        pl.huifulist.Add(pl_huifu);
        pl_huifu.ReUserId = js["ReUserId"].ToString();
        pl_huifu.ReUserName = js["ReUserName"].ToString();
        pl_huifu.ReUserPosition = js["ReUserPosition"].ToString();
        pl_huifu.WenZi = js["WenZi"].ToString();
        pl_huifu.PingLunId = js["PingLunId"].ToString();
        pl_huifu.AddTime = js["AddTime"].ToString();
        pl_huifu.ReUserId2 = js["ReUserId2"].ToString();
        pl_huifu.ReUserName2 = js["ReUserName2"].ToString();
        pl_huifu.ReUserPosition2 = js["ReUserPosition2"].ToString();
    }


    /// <summary>
    /// Linear search of defsData.homeworkList by ZhouYeID, returning the first match or null.
    /// defsData must already exist.
    /// </summary>
    public MyHomeWorkData GetHomeWorkData(string zuoyeID)
    {
        for (int i = 0; i < defsData.homeworkList.Count; i++)
        {
            if (defsData.homeworkList[i].ZhouYeID == zuoyeID)
            {
                return defsData.homeworkList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the live comment list of the matching homework, or null when no homework has that
    /// ID.
    /// </summary>
    public List<MyHomeWorkPingLun> GetHomeWorkPingLunList(string zuoyeID)
    {
        MyHomeWorkData hmdata = GetHomeWorkData(zuoyeID);
        if ( hmdata != null )
        {
            return hmdata.hmplList;
        }

        return null;
    }

    /// <summary>
    /// Searches one homework object's comments by PingLunId. The homework must be non-null.
    /// </summary>
    public MyHomeWorkPingLun GetMyHomeWorkPingLun(MyHomeWorkData homeDta, string PingLunId)
    {
        for (int i = 0; i < homeDta.hmplList.Count; i++)
        {
            if (homeDta.hmplList[i].PingLunId == PingLunId)
            {
                return homeDta.hmplList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Resolves the homework by ID first and returns null when either the homework or the comment
    /// is not found.
    /// </summary>
    public MyHomeWorkPingLun GetMyHomeWorkPingLun(string zuoyeID, string PingLunId)
    {
        MyHomeWorkData hmdata = GetHomeWorkData(zuoyeID);
        if (hmdata != null)
        {
            for (int i = 0; i < hmdata.hmplList.Count; i++)
            {
                if (hmdata.hmplList[i].PingLunId == PingLunId)
                {
                    return hmdata.hmplList[i];
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Matches replies on their own PingLunId and returns the first match or null.
    /// </summary>
    public MyHomeWorkPingLunHuiFu GetMyHomeWorkPingLunHuiFu(MyHomeWorkPingLun pl, string huifuID)
    {
        for (int i = 0; i < pl.huifulist.Count; i++)
        {
            if (pl.huifulist[i].PingLunId == huifuID)
            {
                return pl.huifulist[i];
            }
        }
        return null;
    }


    public void ReadHomeData(JArray json)
    {
        // The list is cleared before the empty check, so an empty array leaves no home items
        // behind.
        homeShowDatasList.Clear();
        if (json.Count == 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            AddHomeData(json[i] as JObject);
        }
    }


    private void AddHomeData(JObject jd)
    {
        // NeiRong1 and NeiRong2 are stored as NeiRongOne and NeiRongTwo. Id, StuId and DanZan must
        // be integer text, otherwise int.Parse throws before the item is added.
        HomeShowData data = new HomeShowData();
        data.TouXiangImg = jd["TouXiangImg"].ToString();
        data.StuName = jd["StuName"].ToString();
        data.NeiRongTwo = jd["NeiRong2"].ToString();
        data.ImageHeight = jd["ImageHeight"].ToString();
        data.Content = jd["Content"].ToString();
        data.ImageWidth = jd["ImageWidth"].ToString();
        data.AddTime = jd["AddTime"].ToString();
        data.Category = jd["Category"].ToString();
        data.NeiRongOne = jd["NeiRong1"].ToString();
        data.Id = int.Parse(jd["Id"].ToString());
        data.StuId = int.Parse(jd["StuId"].ToString());
        data.DanZan = int.Parse(jd["DanZan"].ToString());
        homeShowDatasList.Add(data);
    }

    public List<HomeShowData> GetHomeShowData()
    {
        return homeShowDatasList;
    }

    /// <summary>
    /// Returns the first home item whose integer Id matches, or null.
    /// </summary>
    public HomeShowData GetHomeShowData(int ID)
    {
        for (int i = 0; i < homeShowDatasList.Count; i++)
        {
            if (homeShowDatasList[i].Id == ID)
            {
                return homeShowDatasList[i];
            }
        }

        return null;
    }

    /// <summary>
    ///  我的课程列表
    /// </summary>
    /// <param name="json"></param>
    public void ReadMyCourseData(JArray json)
    {
        // Cleared first, so an empty array yields an empty course list.
        MyCourseDataList.Clear();
        if (json.Count == 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            AddMyCourseData(json[i] as JObject);
        }
    }

    private void AddMyCourseData(JObject jd)
    {
        LogUtils.Log("MyCourseData=" + jd.ToString());
        MyCourseData data = new MyCourseData();
        data.ID = int.Parse(jd["ID"].ToString());
        // Kind is parsed only when its text is non-empty, so "" leaves Kind at the MyCourseData
        // default, while "3" sets 3.
        if (jd["Kind"].ToString() != "")
        {
            data.Kind = int.Parse(jd["Kind"].ToString());
        }

        // float.Parse reads with the invariant culture, so the decimal separator is always a dot.
        data.Progress = float.Parse(jd["Progress"].ToString(), CultureInfo.InvariantCulture);
        data.KeChengName = jd["KeChengName"].ToString();
        data.WebUrl = jd["WebUrl"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.ShiPin = jd["ShiPin"].ToString();
        data.ShiPinImg = jd["ShiPinImg"].ToString();
        data.NoYes = jd["NoYes"].ToString();
        data.JieShao = jd["JieShao"].ToString();
        // Grade must be set before the BookPlan loop below, because AddBookPlanData copies
        // data.Grade into each plan's Gradge.
        if ( jd.ContainsKey("Grade") ) {
            data.Grade = jd["Grade"].ToString();
        }
        if ( jd.ContainsKey("BeginTime") ) {
            data.BeginTime = jd["BeginTime"].ToString();
        }
                        
        data.bookplanList.Clear();
        // Each plan is parsed in full, including its table of contents, schedule items, homework,
        // audio, reading plan and ranking.
        JArray JBookPlan = jd["BookPlan"] as JArray;
        for (int i = 0; i < JBookPlan.Count; i++)
        {
            AddBookPlanData(data, JBookPlan[i] as JObject);
        }

        MyCourseDataList.Add(data);
    }

    private void AddBookPlanData(MyCourseData data, JObject jd)
    {
        BookPlan bookplan = new BookPlan();
        data.bookplanList.Add(bookplan);
        // Takes the grade from the course already being built, not from the plan's own JSON.
        bookplan.Gradge = data.Grade;
        bookplan.ID = jd["ID"].ToString();
        bookplan.Name = jd["Name"].ToString();
        bookplan.XueXiZiLiao = jd["XueXiZiLiao"].ToString();
        bookplan.ZhouQi = jd["ZhouQi"].ToString();
        bookplan.ZiLiao = jd["ZiLiao"].ToString();
        // EndTime, GoTime and IsBegin are optional here, while AddAllBookPlanData requires EndTime
        // and GoTime.
        if ( jd.ContainsKey("EndTime") ) {
            bookplan.EndTime = jd["EndTime"].ToString();
        }
        if ( jd.ContainsKey("GoTime")) {
            bookplan.GoTime = jd["GoTime"].ToString();
        }
        bookplan.FengMianImg = jd["FengMianImg"].ToString();
        bookplan.ShiPinImg = jd["ShiPinImg"].ToString();
        bookplan.JieShao = jd["JieShao"].ToString();
        bookplan.ShiPin = jd["ShiPin"].ToString();
        if ( jd.ContainsKey("IsBegin") ) {
            bookplan.IsBegin = int.Parse(jd["IsBegin"].ToString());
        }
        // Three cases for each page count: a missing key leaves the default, an empty string logs
        // a note and leaves the default, and text such as "120" is parsed to 120.
        if ( jd.ContainsKey("PageWords") ) {
            if ( jd["PageWords"].ToString().Equals("") ) {
                LogUtils.Log("没有数据");
            } else {
                bookplan.PageWords = int.Parse(jd["PageWords"].ToString());
            }
        }
        if ( jd.ContainsKey("PageNum") ) {
            if ( jd["PageNum"].ToString().Equals("") ) {
                LogUtils.Log("没有数据PageNum");
            } else {
                bookplan.PageNum = int.Parse(jd["PageNum"].ToString());  
            }
        }
        if ( jd.ContainsKey("WordsNum") ) {
            if ( jd["WordsNum"].ToString().Equals("") ) {
                LogUtils.Log("没有数据WordsNum");
            } else {
                bookplan.WordsNum = int.Parse(jd["WordsNum"].ToString());
            }
        }

        bookplan.muluList.Clear();
        bookplan.jihusList.Clear();
        JArray JMuLu = jd["MuLu"] as JArray;
        for (int i = 0; i < JMuLu.Count; i++)
        {
            AddMuLuData(bookplan, JMuLu[i] as JObject);
        }

        // AddJiHuaData copies bookplan.Name into each schedule item, which is why Name is assigned
        // before this loop.
        JArray jihalist = jd["JiHua"] as JArray;
        for (int i = 0; i < jihalist.Count; i++)
        {
            AddJiHuaData(bookplan, jihalist[i] as JObject);
        }

        JArray zuoyelist = jd["HomeWork"] as JArray;
        for (int i = 0; i < zuoyelist.Count; i++)
        {
            AddZuoYeData(bookplan,zuoyelist[i] as JObject);
        }

        JArray yinpinlist = jd["YinPin"] as JArray;
        for (int i = 0; i < yinpinlist.Count; i++)
        {
            AddYinPinData(bookplan, yinpinlist[i] as JObject);
        }

        JArray yueDuJiHualist = jd["YueDuJiHua"] as JArray;
        for ( int i = 0; i < yueDuJiHualist.Count; i++ ) {
            AddYueDuJiHuaData(bookplan, yueDuJiHualist[i] as JObject);
        }
         //排行数据
        bookplan.BookRankList.Clear();
        // Uses the first element of the "Ranking" array, so it must exist. JsonBookRank returns at
        // once if that object is empty, leaving BookRankList empty.
        JObject jobookranking = jd["Ranking"][0] as JObject;
        JsonBookRank(bookplan, jobookranking);
      }

    /// <summary>
    /// Sets the student's own rank fields from the top level, then appends one RankData per
    /// "QiTaRen" entry to BookRankList.
    /// </summary>
    public void JsonBookRank(BookPlan bp, JObject jRank) {
        if ( jRank.Count == 0 ) {
            return;
        }
        //自己排名数据
        bp.mineRank.name = jRank["StuName"].ToString();
        bp.mineRank.paiming = jRank["PaiMing"].ToString();
        bp.mineRank.jifen = jRank["JiFen"].ToString();
        bp.mineRank.touxiangPath = jRank["TouXiang"].ToString();
        //其他排名数据
        JArray jotherank = jRank["QiTaRen"] as JArray;
        // foreach casts each element to JObject, so a non-object element throws
        // InvalidCastException.
        foreach (JObject jo in jotherank) {
            RankData rank = new RankData();
            rank.paiming = jo["PaiMing"].ToString();
            rank.id = jo["StuId"].ToString();
            rank.jifen = jo["JiFen"].ToString();
            rank.name = jo["StuName"].ToString();
            rank.touxiangPath = jo["TouXiang"].ToString();
            bp.BookRankList.Add(rank);
        }
    }

    private void AddMuLuData(BookPlan bookplan, JObject jd)
    {
        // All three keys are required, and ID and Content stay as strings.
        MuLuData data = new MuLuData();
        bookplan.muluList.Add(data);
        data.ID = jd["ID"].ToString();
        data.Content = jd["Content"].ToString();
        data.MuLuName = jd["MuLuName"].ToString();
    }


    /// <summary>
    /// Every key is optional, and a missing one leaves that field at its default. The entry is
    /// appended even when the object has none of them.
    /// </summary>
    public void AddYinPinData(BookPlan bookplan, JObject jd) 
    {
        SListenAudio data = new SListenAudio();
        bookplan.BookSListenAudio.Add(data);
        if ( jd.ContainsKey("Name") )
        {
            data.Name = jd["Name"].ToString();
        }
        if ( jd.ContainsKey("Url") )
        {
            data.Url = jd["Url"].ToString();
        }
        if ( jd.ContainsKey("ID"))
        {
            data.ID = jd["ID"].ToString();
        }
        if ( jd.ContainsKey("ShiChang") )
        {
            data.ShiChang = jd["ShiChang"].ToString();
        }
        if ( jd.ContainsKey("BoFangNum") ) 
        {
            data.BoFangNum = jd["BoFangNum"].ToString();
        }
        if ( jd.ContainsKey("IsEnd") )
        {
            data.IsEnd = jd["IsEnd"].ToString();
        }
    }

    ///<summary>
    ///  阅读计划添加信息
    /// </summary>
    public void AddYueDuJiHuaData(BookPlan bookplan, JObject jd) 
    {
        // Same optional-key pattern as AddYinPinData. Page bounds are kept as strings, not parsed.
        ReadPlan data = new ReadPlan();
        bookplan.BookReadPlan.Add(data);
        if ( jd.ContainsKey("YeMaBegin") ) {
            data.YeMaBegin = jd["YeMaBegin"].ToString();
        }
        if ( jd.ContainsKey("Name") ) {
            data.Name = jd["Name"].ToString();
        }
        if ( jd.ContainsKey("ID") ) {
            data.ID = jd["ID"].ToString();
        }
        if ( jd.ContainsKey("YeMaEnd") ) {
            data.YeMaEnd = jd["YeMaEnd"].ToString();
        }
    }

    ///<summary>
    /// 获取阅读计划列表
    /// </summary>
    public List<ReadPlan> GetYueDuJiHuaDataList(string bookplanID) {
        // Searches MyCourseDataList only and returns the reading plan of the first book plan with
        // that ID, or null.
        for ( int i = 0; i < MyCourseDataList.Count; ++i ) {
            for ( int j = 0; j < MyCourseDataList[i].bookplanList.Count; ++j ) {
                if (MyCourseDataList[i].bookplanList[j].ID == bookplanID) {
                    return MyCourseDataList[i].bookplanList[j].BookReadPlan;
                }
            }
        }
        return null;
    }

    private void AddJiHuaData(BookPlan bookplan, JObject jd)
    {
        // ZhouQi, FengMianImg, ID, Name, XueXiJiHua, Questions, Duration, RenWu and ShiPin are
        // required, and the keys checked with ContainsKey are optional.
        ShuMuJiHua data = new ShuMuJiHua();
        bookplan.jihusList.Add(data);
        data.ZhouQi = jd["ZhouQi"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.ID = jd["ID"].ToString();
        if ( jd.ContainsKey("EndTime") ) {
            data.EndTime = jd["EndTime"].ToString();
        }
        if ( jd.ContainsKey("GoTime") ) {
             data.GoTime =  jd["GoTime"].ToString();
        }
        if ( jd.ContainsKey("AttendTime") ) {
            data.AttendTime = jd["AttendTime"].ToString();
        }
        data.Name = jd["Name"].ToString();
        data.XueXiJiHua = jd["XueXiJiHua"].ToString();
        if ( jd.ContainsKey("IsLearn") ) {
            data.IsLearn = jd["IsLearn"].ToString();
        }
        if ( jd.ContainsKey("ShowType") ) {
            data.ShowType = jd["ShowType"].ToString();
        }
        if ( jd.ContainsKey("IsLock") ) {
            data.IsLock = jd["IsLock"].ToString();
        }
        JArray JQuestions = jd["Questions"] as JArray; 
        // The "Duration" value is stored as Time.
        data.Time = jd["Duration"].ToString();
        data.BookName = bookplan.Name;
        
        // A missing or empty LastEvaluation sets isReview to false. Otherwise each entry's Type
        // picks a score field, for example [{"Type":"2","Score":"3"}] sets tuiduan_ScoreIndex to
        // "3". Types other than "1" to "4" are ignored, and a repeated Type overwrites the earlier
        // score.
        JArray tmp = jd["LastEvaluation"] as JArray;
        if ( tmp == null || tmp.Count == 0 ) {
            data.isReview  = false;
        } else {
            data.isReview   = true;
            for ( int i = 0; i < tmp.Count; i++ ) {
                if ( tmp[i]["Type"].ToString() == "1" ) {
                    data.gaikuo_ScoreIndex = tmp[i]["Score"].ToString();
                }
                if ( tmp[i]["Type"].ToString() == "2" ) {
                    data.tuiduan_ScoreIndex = tmp[i]["Score"].ToString();
                }
                if ( tmp[i]["Type"].ToString() == "3" ) {
                    data.ganshou_ScoreIndex = tmp[i]["Score"].ToString();
                }
                if ( tmp[i]["Type"].ToString() == "4" ) {
                    data.jianshang_ScoreIndex = tmp[i]["Score"].ToString();
                }
            }
        }


        // Passing the default type 0 means Timing is not read for these questions.
        JsonCeTi(JQuestions, data.questionsList);

        JArray XArry = jd["RenWu"] as JArray;
        // Only the first task in "RenWu" is used. An empty array leaves renwu at its defaults, but
        // the key must be present.
        if (XArry.Count > 0)
        {
            data.renwu.BiaoTi = XArry[0]["BiaoTi"].ToString();
            data.renwu.ZuoYeShuoMing = XArry[0]["ZuoYeShuoMing"].ToString();
            data.renwu.LeiXing = XArry[0]["LeiXing"].ToString();
            data.renwu.Id = XArry[0]["Id"].ToString();
            data.renwu.ZouYeEndTime = XArry[0]["ZouYeEndTime"].ToString();
        }

        JArray VArry = jd["ShiPin"] as JArray;

        // Every element writes into the same data.video, and QuestionsList is cleared on each
        // pass. With two videos, the second one's fields and interactive questions are what
        // remain.
        foreach (JObject j in VArry)
        {
            data.video.ShiPinUrl = j["ShiPinUrl"].ToString();
            data.video.KeChengName = j["KeChengName"].ToString();
            data.video.KeChengLeiBie = j["KeChengLeiBie"].ToString();
            data.video.ShiChang = j["ShiChang"].ToString();
            data.video.ShiPinImg = j["ShiPinImg"].ToString();
            data.video.Name = j["Name"].ToString();
            data.video.QuestionsList.Clear();
            JArray AArry = (JArray) j["Interact"];
            // Type 1 makes JsonCeTi also read each question's Timing.
            JsonCeTi(AArry,data.video.QuestionsList,1);
        }
    }

    private void JsonCeTi(JArray jQuestions, List<Questions> qulist,int type = 0)
    {
        // Questions are appended to qulist without clearing it, so callers clear the list or pass
        // a fresh one. Estimate, ShowType, ActionType, Id and Score must be integer text.
        for (int j = 0; j < jQuestions.Count; j++)
        {
            Questions ques = new Questions();
            qulist.Add(ques);
            ques.VideoUrl = jQuestions[j]["VideoUrl"].ToString();
            ques.VideoImg = jQuestions[j]["VideoImg"].ToString();
            ques.Estimate = int.Parse(jQuestions[j]["Estimate"].ToString());
            ques.ShowType = int.Parse(jQuestions[j]["ShowType"].ToString());
            ques.ImgUrl = jQuestions[j]["ImgUrl"].ToString();
            ques.ActionType = int.Parse(jQuestions[j]["ActionType"].ToString());
            ques.Id  = int.Parse(jQuestions[j]["Id"].ToString());
            ques.Score = int.Parse(jQuestions[j]["Score"].ToString());

            ques.Title = jQuestions[j]["Title"].ToString();
            ques.Dimension = jQuestions[j]["Dimension"].ToString();
            if ( type != 0 )
            {
                ques.Timing = jQuestions[j]["Timing"].ToString();
            }
            JArray jOptions = jQuestions[j]["Options"] as JArray;
            JArray jAnswer = jQuestions[j]["Answer"] as JArray;
            // The Count checks only skip loops that would not run anyway. Options and Answer must
            // still be present as arrays.
            if ( jOptions.Count > 0 ) {
                for (int i = 0; i < jOptions.Count; i++)
                {
                    SetMyOptions(ques, jOptions[i] as JObject);
                }
            }

            if ( jAnswer.Count > 0 ) {
                for (int i = 0; i < jAnswer.Count; i++)
                {
                    SetMyAnswer(ques, jAnswer[i] as JObject);
                }
            }
        }
    }

    /// <summary>
    /// 选项设置
    /// </summary>
    /// <param name="questions"></param>
    public void SetMyOptions(Questions questions, JObject jd)
    {
        // Each option is appended to questions.options, with ShowType and Id parsed as integers.
        Options op = new Options();
        questions.options.Add(op);
        op.VideoImg = jd["VideoImg"].ToString();
        op.VideoUrl = jd["VideoUrl"].ToString();
        op.Content = jd["Content"].ToString();
        op.ImgUrl = jd["ImgUrl"].ToString();
        op.ShowType = int.Parse(jd["ShowType"].ToString());
        op.Id = int.Parse(jd["Id"].ToString());
        op.Group = jd["Group"].ToString();
    }

    /// <summary>
    /// 答题设置
    /// </summary>
    /// <param name="questions"></param>
    public void SetMyAnswer(Questions questions, JObject jd)
    {
        // Each answer pairs a Group with YD_OptionsId, both kept as strings.
        Answer ans = new Answer();
        questions.answer.Add(ans);
        ans.Group = jd["Group"].ToString();
        ans.YD_OptionsId = jd["YD_OptionsId"].ToString();
    }

    public RenwuData GetRenwuData(ShuMuJiHua shumu)
    {
        return shumu.renwu;
    }

    public VideoPlayData GetVideoPlayData(ShuMuJiHua shumu)
    {
        return shumu.video;
    }

    public void AddZuoYeData(BookPlan bookplan, JObject jd)
    {
        // The JSON keys StudName and StudIcon fill StuName and StudIcon, and Id is kept as a
        // string for GetZuoYeData.
        ZuoYeDianPing data = new ZuoYeDianPing();
        bookplan.zuoyeList.Add(data);
        data.PingLun = jd["PingLun"].ToString();
        data.StuName = jd["StudName"].ToString();
        data.NeiRong1 = jd["NeiRong1"].ToString();
        data.KeShiId = jd["KeShiId"].ToString();
        data.DianPing = jd["DianPing"].ToString();
        data.LeiBie = jd["LeiBie"].ToString();
        data.StudentID = jd["StudentID"].ToString();
        data.WenZi = jd["WenZi"].ToString();
        data.StudIcon = jd["StudIcon"].ToString();
        data.AddTime = jd["AddTime"].ToString();
        data.Id = jd["Id"].ToString();
        data.DanZan = jd["DanZan"].ToString();
        data.NeiRong2 = jd["NeiRong2"].ToString();
    }

    public List<MyCourseData> GetMyCourseData()
    {
        return MyCourseDataList;
    }

    /// <summary>
    /// Returns the first course in MyCourseDataList with that integer ID, or null.
    /// </summary>
    public MyCourseData GetMyCourseData(int ID)
    {
        for (int i = 0; i < MyCourseDataList.Count; i++)
        {
            if (MyCourseDataList[i].ID == ID)
            {
                return MyCourseDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the live plan list of the first matching course, or null.
    /// </summary>
    public List<BookPlan> GetBookPlanData(int MyCourseDataID)
    {
        for (int i = 0; i < MyCourseDataList.Count; i++)
        {
            if (MyCourseDataList[i].ID == MyCourseDataID)
            {
                return MyCourseDataList[i].bookplanList;
            }
        }

        return null;
    }

    /// <summary>
    /// With a course given, only that course's plans are searched. Without one, every course is
    /// scanned in list order, so if two courses share a plan ID the earlier course's plan is
    /// returned.
    /// </summary>
    public BookPlan GetBookPlan(string BookPlanID, MyCourseData data = null)
    {
        if( data != null )
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < MyCourseDataList.Count; i++)
            {
                MyCourseData mydata = MyCourseDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return mydata.bookplanList[j];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// With no course given, the scan only finds which course owns the plan and then recurses with
    /// that course, where the first branch returns the audio list.
    /// </summary>
    public List<SListenAudio> GetBookListenAudio(string BookPlanID, MyCourseData data = null) 
    {
        if( data != null )
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].BookSListenAudio;
                }
            }
        }
        else
        {
            for (int i = 0; i < MyCourseDataList.Count; i++)
            {
                MyCourseData mydata = MyCourseDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetBookListenAudio(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same two-branch search as GetBookListenAudio, returning the plan's schedule items.
    /// </summary>
    public List<ShuMuJiHua> GetShuMuJiHuaList(string BookPlanID, MyCourseData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].jihusList;
                }
            }
        }
        else
        {
            for (int i = 0; i < MyCourseDataList.Count; i++)
            {
                MyCourseData mydata = MyCourseDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetShuMuJiHuaList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// BookPlanData must be non-null. Matches schedule items by their string ID.
    /// </summary>
    public ShuMuJiHua GetJiHuaData(string jihuaID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.jihusList.Count; i++)
        {
            if (BookPlanData.jihusList[i].ID == jihuaID)
            {
                return BookPlanData.jihusList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// GetBookPlan returns null for an unknown plan ID, and that null goes straight into the
    /// overload above, so the plan ID must exist.
    /// </summary>
    public ShuMuJiHua GetJiHuaData(string jihuaID, string BookPlanID, MyCourseData data = null)
    {
        BookPlan BookPlanData = GetBookPlan(BookPlanID, data);
        return GetJiHuaData(jihuaID, BookPlanData);
    }


    /// <summary>
    /// Same two-branch search, returning the table-of-contents list.
    /// </summary>
    public List<MuLuData> GetMuLuDataList(string BookPlanID, MyCourseData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].muluList;
                }
            }
        }
        else
        {
            for (int i = 0; i < MyCourseDataList.Count; i++)
            {
                MyCourseData mydata = MyCourseDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetMuLuDataList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }


    public MuLuData GetMuLuData(string muluID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.muluList.Count; i++)
        {
            if (BookPlanData.muluList[i].ID == muluID)
            {
                return BookPlanData.muluList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// As with GetJiHuaData, the plan ID must resolve to a plan.
    /// </summary>
    public MuLuData GetMuLuData(string muluID, string BookPlanID, MyCourseData data = null)
    {
        BookPlan BookPlanData = GetBookPlan(BookPlanID, data);
        return GetMuLuData(muluID, BookPlanData);
    }
    
    
    /// <summary>
    /// Same two-branch search, returning the plan's homework reviews.
    /// </summary>
    public List<ZuoYeDianPing> GetZuoYeDataList(string BookPlanID, MyCourseData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].zuoyeList;
                }
            }
        }
        else
        {
            for (int i = 0; i < MyCourseDataList.Count; i++)
            {
                MyCourseData mydata = MyCourseDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetZuoYeDataList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }


    public ZuoYeDianPing GetZuoYeData(string zuoyeID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.zuoyeList.Count; i++)
        {
            if (BookPlanData.zuoyeList[i].Id == zuoyeID)
            {
                return BookPlanData.zuoyeList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// As with GetJiHuaData, the plan ID must resolve to a plan.
    /// </summary>
    public ZuoYeDianPing GetZuoYeData(string zuoyeID, string BookPlanID, MyCourseData data = null)
    {
        BookPlan BookPlanData = GetBookPlan(BookPlanID, data);
        return GetZuoYeData(zuoyeID, BookPlanData);
    }
    
    
    
    
    public List<AllCoursesData> AllCoursesDataList = new List<AllCoursesData>();
    /// <summary>
    ///  全网课程列表
    /// </summary>
    /// <param name="json"></param>
    public void ReadAllCoursesData(JArray json)
    {
        // Cleared before the empty check, so an empty array yields an empty catalogue.
        AllCoursesDataList.Clear();
        if (json.Count == 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            AddAllCoursesData(json[i] as JObject);
        }
    }

    private void AddAllCoursesData(JObject jd)
    {
        LogUtils.Log("AllCoursesData=" + jd.ToString());
        AllCoursesData data = new AllCoursesData();
        data.KeChengName = jd["KeChengName"].ToString();
        data.WebUrl = jd["WebUrl"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.ShiPin = jd["ShiPin"].ToString();
        data.ShiPinImg = jd["ShiPinImg"].ToString();
        data.JieShao = jd["JieShao"].ToString();
        data.ID = int.Parse(jd["ID"].ToString());
        data.Audition = jd["Audition"].ToString();

        // An empty Kind text leaves Kind at the AllCoursesData default.
        if (jd["Kind"].ToString() != "")
        {
            data.Kind = int.Parse(jd["Kind"].ToString());
        }

        data.bookplanList.Clear();
        // Plans are parsed only for Kind 4 or 5. Any other kind keeps an empty plan list even when
        // BookPlan is present.
        if (data.Kind == 4 || data.Kind == 5)
        {
            JArray JBookPlan = jd["BookPlan"] as JArray;
            if (JBookPlan.Count != 0)
            {
                for (int i = 0; i < JBookPlan.Count; i++)
                {
                    AddAllBookPlanData(data, JBookPlan[i] as JObject);
                }
            }
        }

        AllCoursesDataList.Add(data);
    }

    private void AddAllBookPlanData(AllCoursesData data, JObject jd)
    {
        // A reduced plan parse: GoTime and EndTime are required, and grade, page counts, audio,
        // reading plan and ranking are not read.
        BookPlan bookplan = new BookPlan();
        data.bookplanList.Add(bookplan);
        bookplan.ID = jd["ID"].ToString();
        bookplan.Name = jd["Name"].ToString();
        bookplan.XueXiZiLiao = jd["XueXiZiLiao"].ToString();
        bookplan.ZhouQi = jd["ZhouQi"].ToString();
        bookplan.ZiLiao = jd["ZiLiao"].ToString();
        bookplan.GoTime = jd["GoTime"].ToString();
        bookplan.EndTime = jd["EndTime"].ToString();
        bookplan.FengMianImg = jd["FengMianImg"].ToString();
        bookplan.ShiPinImg = jd["ShiPinImg"].ToString();
        bookplan.JieShao = jd["JieShao"].ToString();
        bookplan.ShiPin = jd["ShiPin"].ToString();


        bookplan.muluList.Clear();
        bookplan.jihusList.Clear();

        // The Count guards skip empty arrays, but MuLu, JiHua and HomeWork must all be present.
        JArray JMuLu = jd["MuLu"] as JArray;
        if (JMuLu.Count != 0)
        {
            for (int i = 0; i < JMuLu.Count; i++)
            {
                AddAllMuLuData(bookplan, JMuLu[i] as JObject);
            }
        }

        JArray jihalist = jd["JiHua"] as JArray;
        if (jihalist.Count != 0)
        {
            for (int i = 0; i < jihalist.Count; i++)
            {
                AddAllJiHuaData(bookplan, jihalist[i] as JObject);
            }
        }

        JArray zuoyelist = jd["HomeWork"] as JArray;
        if (zuoyelist.Count != 0)
        {
            for (int i = 0; i < zuoyelist.Count; i++)
            {
                AddAllZuoYeData(bookplan, zuoyelist[i] as JObject);
            }
        }
    }

    private void AddAllZuoYeData(BookPlan bookplan, JObject jd)
    {
        ZuoYeDianPing data = new ZuoYeDianPing();
        bookplan.zuoyeList.Add(data);
        data.PingLun = jd["PingLun"].ToString();
        data.StuName = jd["StudName"].ToString();
        data.NeiRong1 = jd["NeiRong1"].ToString();
        data.KeShiId = jd["KeShiId"].ToString();
        data.DianPing = jd["DianPing"].ToString();
        data.LeiBie = jd["LeiBie"].ToString();
        data.StudentID = jd["StudentID"].ToString();
        data.WenZi = jd["WenZi"].ToString();
        data.StudIcon = jd["StudIcon"].ToString();
        data.AddTime = jd["AddTime"].ToString();
        data.Id = jd["Id"].ToString();
        data.DanZan = jd["DanZan"].ToString();
        data.NeiRong2 = jd["NeiRong2"].ToString();
    }

    private void AddAllMuLuData(BookPlan bookplan, JObject jd)
    {
        MuLuData data = new MuLuData();
        bookplan.muluList.Add(data);
        data.ID = jd["ID"].ToString();
        data.Content = jd["Content"].ToString();
        data.MuLuName = jd["MuLuName"].ToString();
    }

    /// <summary>
    /// Unlike AddJiHuaData, this reads no questions, review scores or lock and learn flags. The
    /// video comes from the first ShiPin element only, whereas AddJiHuaData keeps the last.
    /// </summary>
    private void AddAllJiHuaData(BookPlan bookplan, JObject jd)
    {
        ShuMuJiHua data = new ShuMuJiHua();
        bookplan.jihusList.Add(data);
        data.ZhouQi = jd["ZhouQi"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.ID = jd["ID"].ToString();
        if ( jd.ContainsKey("EndTime") ) {
            data.EndTime = jd["EndTime"].ToString();
        }
        if ( jd.ContainsKey("GoTime") ) {
            data.GoTime = jd["GoTime"].ToString();
        }
        data.Name = jd["Name"].ToString();
        data.XueXiJiHua = jd["XueXiJiHua"].ToString();
        JArray XArry = jd["RenWu"] as JArray;
        if (XArry.Count > 0)
        {
            data.renwu.BiaoTi = XArry[0]["BiaoTi"].ToString();
            data.renwu.ZuoYeShuoMing = XArry[0]["ZuoYeShuoMing"].ToString();
            data.renwu.LeiXing = XArry[0]["LeiXing"].ToString();
            data.renwu.Id = XArry[0]["Id"].ToString();
            data.renwu.ZouYeEndTime = XArry[0]["ZouYeEndTime"].ToString();
        }

        JArray VArry = jd["ShiPin"] as JArray;
        if (VArry.Count > 0)
        {
            data.video.ShiPinUrl = VArry[0]["ShiPinUrl"].ToString();
            data.video.KeChengName = VArry[0]["KeChengName"].ToString();
            data.video.KeChengLeiBie = VArry[0]["KeChengLeiBie"].ToString();
            data.video.ShiChang = VArry[0]["ShiChang"].ToString();
            data.video.ShiPinImg = VArry[0]["ShiPinImg"].ToString();
            data.video.Name = VArry[0]["Name"].ToString();
        }
    }


    public RenwuData GetAllRenwuData(ShuMuJiHua shumu)
    {
        return shumu.renwu;
    }

    public VideoPlayData GetAllVideoPlayData(ShuMuJiHua shumu)
    {
        return shumu.video;
    }


    /// <summary>
    /// Returns the plan list of the first catalogue course with that ID, or null.
    /// </summary>
    public List<BookPlan> GetALLBookPlanData(int AllCourseDataID)
    {
        for (int i = 0; i < AllCoursesDataList.Count; i++)
        {
            if (AllCoursesDataList[i].ID == AllCourseDataID)
            {
                return AllCoursesDataList[i].bookplanList;
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetBookPlan, but over AllCoursesDataList, so a plan ID is looked up only
    /// within the list this method family covers.
    /// </summary>
    public BookPlan GetALLBookPlan(string BookPlanID, AllCoursesData data = null)
    {
        if( data != null )
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < AllCoursesDataList.Count; i++)
            {
                AllCoursesData mydata = AllCoursesDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return mydata.bookplanList[j];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// With no course given, finds the owning catalogue course and recurses with it.
    /// </summary>
    public List<ShuMuJiHua> GetALLShuMuJiHuaList(string BookPlanID, AllCoursesData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].jihusList;
                }
            }
        }
        else
        {
            for (int i = 0; i < AllCoursesDataList.Count; i++)
            {
                AllCoursesData mydata = AllCoursesDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetALLShuMuJiHuaList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }

    public ShuMuJiHua GetALLJiHuaData(string jihuaID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.jihusList.Count; i++)
        {
            if (BookPlanData.jihusList[i].ID == jihuaID)
            {
                return BookPlanData.jihusList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// The plan ID must exist in the catalogue, since a null plan is passed on to the overload that
    /// reads its list.
    /// </summary>
    public ShuMuJiHua GetALLJiHuaData(string jihuaID, string BookPlanID, AllCoursesData data = null)
    {
        BookPlan BookPlanData = GetALLBookPlan(BookPlanID, data);
        return GetALLJiHuaData(jihuaID, BookPlanData);
    }


    public List<MuLuData> GetALLMuLuDataList(string BookPlanID, AllCoursesData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].muluList;
                }
            }
        }
        else
        {
            for (int i = 0; i < AllCoursesDataList.Count; i++)
            {
                AllCoursesData mydata = AllCoursesDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetALLMuLuDataList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }


    public MuLuData GetALLMuLuData(string muluID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.muluList.Count; i++)
        {
            if (BookPlanData.muluList[i].ID == muluID)
            {
                return BookPlanData.muluList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same requirement: an unknown plan ID leaves a null plan for the overload.
    /// </summary>
    public MuLuData GetALLMuLuData(string muluID, string BookPlanID, AllCoursesData data = null)
    {
        BookPlan BookPlanData = GetALLBookPlan(BookPlanID, data);
        return GetALLMuLuData(muluID, BookPlanData);
    }


    /// <summary>
    /// Same two-branch search over the catalogue, returning the plan's homework reviews.
    /// </summary>
    public List<ZuoYeDianPing> GetALLZuoYeDataList(string BookPlanID, AllCoursesData data = null)
    {
        if (data != null)
        {
            for (int i = 0; i < data.bookplanList.Count; i++)
            {
                if (data.bookplanList[i].ID == BookPlanID)
                {
                    return data.bookplanList[i].zuoyeList;
                }
            }
        }
        else
        {
            for (int i = 0; i < AllCoursesDataList.Count; i++)
            {
                AllCoursesData mydata = AllCoursesDataList[i];
                for (int j = 0; j < mydata.bookplanList.Count; j++)
                {
                    if (mydata.bookplanList[j].ID == BookPlanID)
                    {
                        return GetALLZuoYeDataList(BookPlanID, mydata);
                    }
                }
            }
        }

        return null;
    }
    
    public ZuoYeDianPing GetAllZuoYeData(string zuoyeID, BookPlan BookPlanData)
    {
        for (int i = 0; i < BookPlanData.zuoyeList.Count; i++)
        {
            if (BookPlanData.zuoyeList[i].Id == zuoyeID)
            {
                return BookPlanData.zuoyeList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The plan ID must resolve in the catalogue for the search by homework Id to run.
    /// </summary>
    public ZuoYeDianPing GetAllZuoYeData(string zuoyeID, string BookPlanID, AllCoursesData data = null)
    {
        BookPlan BookPlanData = GetALLBookPlan(BookPlanID, data);
        return GetAllZuoYeData(zuoyeID, BookPlanData);
    }


    public List<AllCoursesData> GetAllCoursesData()
    {
        return AllCoursesDataList;
    }

    /// <summary>
    /// Returns the first catalogue course with that integer ID, or null.
    /// </summary>
    public AllCoursesData GetAllCoursesData(int ID)
    {
        for (int i = 0; i < AllCoursesDataList.Count; i++)
        {
            if (AllCoursesDataList[i].ID == ID)
            {
                return AllCoursesDataList[i];
            }
        }

        return null;
    }

    public List<ReadingPartner> ReadingPartnerDataList = new List<ReadingPartner>();

    public void ReadPartnerData(JArray json)
    {
        ReadingPartnerDataList.Clear();
    }


    private void AddReadPartnerData(JObject jd)
    {
        // Id must be integer text, and the partner is added only after every field is read.
        ReadingPartner data = new ReadingPartner();
        data.StuName = jd["StuName"].ToString();
        data.TouXiangImg = jd["TouXiangImg"].ToString();
        data.Id = int.Parse(jd["Id"].ToString());
        ReadingPartnerDataList.Add(data);
    }

    public List<ReadingPartner> GetReadPartnerData()
    {
        return ReadingPartnerDataList;
    }

    public ReadingPartner GetReadPartnerData(int ID)
    {
        for (int i = 0; i < ReadingPartnerDataList.Count; i++)
        {
            if (ReadingPartnerDataList[i].Id == ID)
            {
                return ReadingPartnerDataList[i];
            }
        }

        return null;
    }

    public List<CommonDegreeGroup> CommonDegreeGroupDataList = new List<CommonDegreeGroup>();

    public void ReadGroupData(JArray json)
    {
        CommonDegreeGroupDataList.Clear();
        // Logging json.Count means the array must be non-null here.
        LogUtils.Log("共读群=" + json.Count);
    }

    private void AddReadDegreeGroup(JObject jd)
    {
        // The group is added to the list before its fields are parsed. PingLunShu, RenShu and ID
        // must be integer text.
        CommonDegreeGroup data = new CommonDegreeGroup();
        CommonDegreeGroupDataList.Add(data);
        data.GongDuName = jd["GongDuName"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.PingLunShu = int.Parse(jd["PingLunShu"].ToString());
        data.RenShu = int.Parse(jd["RenShu"].ToString());
        data.ShiPin = jd["ShiPin"].ToString();
        data.ID = int.Parse(jd["ID"].ToString());
        data.ShiPinImg = jd["ShiPinImg"].ToString();
        data.Time = jd["Time"].ToString();
        data.ZuoZheName = jd["ZuoZheName"].ToString();
        data.JieShao = jd["JieShao"].ToString();
        data.xiangfalist.Clear();
        JArray JXiangFa = jd["XiangFa"] as JArray;
        for (int i = 0; i < JXiangFa.Count; i++)
        {
            JsonXiangFa(JXiangFa[i] as JObject, data);
        }
    }

    private void JsonXiangFa(JObject js, CommonDegreeGroup data)
    {
        XiangFaData xiangfa = new XiangFaData();
        data.xiangfalist.Add(xiangfa);
        xiangfa.NeiRong = js["NeiRong"].ToString();
        xiangfa.TouXiangImg = js["TouXiangImg"].ToString();
        xiangfa.YiDanZan = js["YiDanZan"].ToString();
        xiangfa.Zan = js["Zan"].ToString();
        xiangfa.NeiRongId = js["NeiRongId"].ToString();
        xiangfa.PingLun = js["PingLun"].ToString();
        xiangfa.Time = js["Time"].ToString();
        xiangfa.XueShengName = js["XueShengName"].ToString();
        // The "XueShengId" value becomes StuID, which AddMyIdeaThough compares with the current
        // student's ID.
        xiangfa.StuID = js["XueShengId"].ToString();
        JArray JpingLun = js["PingLunList"] as JArray;
        for (int i = 0; i < JpingLun.Count; i++)
        {
            JsonPingLun(JpingLun[i] as JObject, xiangfa);
        }
    }

    private void JsonPingLun(JObject js, XiangFaData xiangfa)
    {
        XiangFaPingLun pinglun = new XiangFaPingLun();
        xiangfa.pinglunList.Add(pinglun);
        pinglun.PlNeiRong = js["PlNeiRong"].ToString();
        pinglun.PlStuName = js["PlStuName"].ToString();
        pinglun.PlId = js["PlId"].ToString();
        pinglun.PlStuId = js["PlStuId"].ToString();
        // The JSON key PlTime fills the field PlTima. The reply list goes into PlList through
        // JsonPingLunHUiFu.
        pinglun.PlTima = js["PlTime"].ToString();
        pinglun.PlStuIcon = js["PlStuIcon"].ToString();
        pinglun.PlZan = js["PlZan"].ToString();
        JArray JpingLunhuifu = js["PlHuiFuList"] as JArray;
        for (int i = 0; i < JpingLunhuifu.Count; i++)
        {
            JsonPingLunHUiFu(JpingLunhuifu[i] as JObject, pinglun);
        }
    }

    private void JsonPingLunHUiFu(JObject js, XiangFaPingLun pinlun)
    {
        PingLunHuiFu huifu = new PingLunHuiFu();
        pinlun.PlList.Add(huifu);
        huifu.HuiFuPingLun = js["HuiFuPingLun"].ToString();
        huifu.Zan = js["Zan"].ToString();
        huifu.PingName = js["PingName"].ToString();
        huifu.HuiFuId = js["HuiFuId"].ToString();
        huifu.Id = js["Id"].ToString();
        huifu.LeiBie = js["LeiBie"].ToString();
        huifu.HfTime = js["HfTime"].ToString();
        huifu.HuiFuName = js["HuiFuName"].ToString();
    }

    public List<CommonDegreeGroup> GetReadCommonDegreeGroupList()
    {
        return CommonDegreeGroupDataList;
    }

    /// <summary>
    /// Returns the first group with that integer ID, or null.
    /// </summary>
    public CommonDegreeGroup GetReadCommonDegreeGroup(int ID)
    {
        for (int i = 0; i < CommonDegreeGroupDataList.Count; i++)
        {
            if (CommonDegreeGroupDataList[i].ID == ID)
            {
                return CommonDegreeGroupDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// GroupID -1 searches every group by recursing once per group ID. An explicit ID that matches
    /// no group leaves grp null, and reading its xiangfalist then throws. If group IDs repeat, each
    /// recursion resolves to the first group with that ID.
    /// </summary>
    public XiangFaData GetXiangFaData(string xiangfaID, int GroupID = -1)
    {
        if (GroupID == -1)
        {
            List<CommonDegreeGroup> list = GetReadCommonDegreeGroupList();
            for (int i = 0; i < list.Count; i++)
            {
                XiangFaData found = GetXiangFaData(xiangfaID, list[i].ID);
                if (found != null)
                {
                    return found;
                }
            }
        }
        else
        {
            CommonDegreeGroup grp = GetReadCommonDegreeGroup(GroupID);
            for (int i = 0; i < grp.xiangfalist.Count; i++)
            {
                if (grp.xiangfalist[i].NeiRongId == xiangfaID)
                {
                    return grp.xiangfalist[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// With an idea ID, only that idea's comments are searched, and the loop condition handles a
    /// missing idea by returning null. With a null ID, every comment of every idea in every group
    /// is scanned.
    /// </summary>
    public XiangFaPingLun GetXiangFaPingLun(string pinglunID, string xiangfaID = null)
    {
        if (xiangfaID != null)
        {
            XiangFaData xfdata = GetXiangFaData(xiangfaID, -1);
            for (int i = 0; xfdata != null && i < xfdata.pinglunList.Count; i++)
            {
                if (xfdata.pinglunList[i].PlId == pinglunID)
                {
                    return xfdata.pinglunList[i];
                }
            }
        }
        else
        {
            List<CommonDegreeGroup> list = GetReadCommonDegreeGroupList();
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[i].xiangfalist.Count; j++)
                {
                    XiangFaData xfdata = list[i].xiangfalist[j];
                    for (int k = 0; k < xfdata.pinglunList.Count; k++)
                    {
                        if (xfdata.pinglunList[k].PlId == pinglunID)
                        {
                            return xfdata.pinglunList[k];
                        }
                    }
                }
            }
        }

        return null;
    }


    public List<MyIdeaThough> MyIdeaThoughDataList = new List<MyIdeaThough>();

    public void ReadMyIdeaThough(JArray json)
    {
        MyIdeaThoughDataList.Clear();
    }

    private void AddMyIdeaThough(JObject jd)
    {
        MyIdeaThough data = new MyIdeaThough();
        // PingLun, ShuId, Zan and Id must be integer text.
        data.PingLun = int.Parse(jd["PingLun"].ToString());
        data.Time = jd["Time"].ToString();
        data.TouXiangImg = jd["TouXiangImg"].ToString();
        data.Name = jd["Name"].ToString();
        data.NeiRong = jd["NeiRong"].ToString();
        data.ShuId = int.Parse(jd["ShuId"].ToString());
        data.QiTaNeiRong = jd["QiTaNeiRong"].ToString();
        data.ZuoZheName = jd["ZuoZheName"].ToString();
        data.YiZan = jd["YiZan"].ToString();
        data.FengMianImg = jd["FengMianImg"].ToString();
        data.Zan = int.Parse(jd["Zan"].ToString());
        data.Id = int.Parse(jd["Id"].ToString());
        data.XueShengName = jd["XueShengName"].ToString();
        // Links the thought to a group idea posted by the current student whose NeiRongId equals
        // the thought's Id as text. The loops do not stop at a match, so the last match wins, and
        // defsData must exist.
        for (int i = 0; i < CommonDegreeGroupDataList.Count; i++)
        {
            for (int j = 0; j < CommonDegreeGroupDataList[i].xiangfalist.Count; j++)
            {
                if (CommonDegreeGroupDataList[i].xiangfalist[j].StuID == defsData.StudentID)
                {
                    if (CommonDegreeGroupDataList[i].xiangfalist[j].NeiRongId == data.Id.ToString())
                    {
                        data.xiangfa = CommonDegreeGroupDataList[i].xiangfalist[j];
                    }
                }
            }
        }

        MyIdeaThoughDataList.Add(data);
    }

    public List<MyIdeaThough> GetReadMyIdeaThoughList()
    {
        return MyIdeaThoughDataList;
    }

    /// <summary>
    /// Returns the first thought with that integer Id, or null.
    /// </summary>
    public MyIdeaThough GetReadMyIdeaThough(int ID)
    {
        for (int i = 0; i < MyIdeaThoughDataList.Count; i++)
        {
            if (MyIdeaThoughDataList[i].Id == ID)
            {
                return MyIdeaThoughDataList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Ideas with a null NeiRongId are skipped, so a null argument never matches and the method
    /// returns null.
    /// </summary>
    public XiangFaData GetXiangFaDataByNeiRongID(string neirongID)
    {
        for (int i = 0; i < CommonDegreeGroupDataList.Count; i++)
        {
            CommonDegreeGroup cdg = CommonDegreeGroupDataList[i];
            for (int j = 0; j < cdg.xiangfalist.Count; j++)
            {
                if (cdg.xiangfalist[j].NeiRongId != null)
                {
                    if (cdg.xiangfalist[j].NeiRongId == neirongID)
                    {
                        return cdg.xiangfalist[j];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the group idea that AddMyIdeaThough linked to this thought, which may itself be
    /// null.
    /// </summary>
    public XiangFaData GetMyThoughXiangFaData(int mythoughID)
    {
        MyIdeaThough thought = GetReadMyIdeaThough(mythoughID);
        if (thought != null)
        {
            return thought.xiangfa;
        }

        return null;
    }

    /// <summary>
    /// Inserts a locally built comment at the front of the first idea with that NeiRongId and
    /// returns. If no idea matches, nothing is added. PlId is left empty, author fields come from
    /// defsData, and the like count starts at "0".
    /// </summary>
    public void AddPingLun(string neirongID, string neirong)
    {
        for (int i = 0; i < CommonDegreeGroupDataList.Count; i++)
        {
            CommonDegreeGroup cdg = CommonDegreeGroupDataList[i];
            for (int j = 0; j < cdg.xiangfalist.Count; j++)
            {
                if (cdg.xiangfalist[j].NeiRongId != null)
                {
                    if (cdg.xiangfalist[j].NeiRongId == neirongID)
                    {
                        XiangFaPingLun pl = new XiangFaPingLun();
                        cdg.xiangfalist[j].pinglunList.Insert(0, pl);
                        pl.PlNeiRong = neirong;
                        pl.PlStuName = defsData.StudentName;
                        pl.PlId = "";
                        pl.PlStuId = defsData.StudentID;
                        pl.PlTima = String.Format("{0}",
                            DateTime.Now.ToString("yyyy.MM.dd hh:mm:ss"));
                        pl.PlStuIcon = defsData.StudentHeadImg;
                        pl.PlZan = "0";
                        return;
                    }
                }
            }
        }
    }


    public List<MyMerchandise> MyMerchandiseDataList = new List<MyMerchandise>();

    public void ReadMyMerchandise(JArray json)
    {
        // Cleared before the empty check, so an empty goods array yields an empty list.
        MyMerchandiseDataList.Clear();
        if (json.Count == 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            AddMyMerchandise(json[i] as JObject);
        }
    }

    private void AddMyMerchandise(JObject jd)
    {
        MyMerchandise data = new MyMerchandise();
        // JiFen, SurplusNumber and Id must be integer text.
        data.JiFen = int.Parse(jd["JiFen"].ToString());
        data.ImgSrc = jd["ImgSrc"].ToString();
        data.Description = jd["Description"].ToString();
        data.Name = jd["Name"].ToString();
        data.SurplusNumber = int.Parse(jd["SurplusNumber"].ToString());
        // Price is parsed with the invariant culture, as Progress is.
        data.Price = float.Parse(jd["Price"].ToString(), CultureInfo.InvariantCulture);
        data.Id = int.Parse(jd["Id"].ToString());
        data.ImgList.Clear();
        // Each image entry is cast to string and prefixed with a fixed base address, so ImgList
        // holds full URLs, not the relative paths from the JSON.
        foreach (var str in jd["ImgList"] as JArray)
        {
            string s = (string) str;
            data.ImgList.Add("http://mall.example" + s);
        }

        MyMerchandiseDataList.Add(data);
    }

    public List<MyMerchandise> GetMyMerchandise()
    {
        return MyMerchandiseDataList;
    }

    public MyMerchandise GetMyMerchandise(int ID)
    {
        for (int i = 0; i < MyMerchandiseDataList.Count; i++)
        {
            if (MyMerchandiseDataList[i].Id == ID)
            {
                return MyMerchandiseDataList[i];
            }
        }

        return null;
    }


    public List<MerchandiseAddress> MerchandiseAddressDataList = new List<MerchandiseAddress>();

    public void ReadMerchandiseAddress(JArray json)
    {
        // Cleared before the empty check, so an empty array yields no addresses.
        MerchandiseAddressDataList.Clear();
        if (json.Count == 0)
        {
            return;
        }

        for (int i = 0; i < json.Count; i++)
        {
            AddMerchandiseAddress(json[i] as JObject);
        }
    }

    private void AddMerchandiseAddress(JObject jd)
    {
        MerchandiseAddress data = new MerchandiseAddress();

        data.ShuoJi = jd["ShuoJi"].ToString();
        data.QuId = jd["QuId"].ToString();
        data.Qu = jd["Qu"].ToString();
        data.ShengId = jd["ShengId"].ToString();
        // Only StudId is parsed as an integer. Id stays a string, and GetMerchandiseAddress
        // compares it as a string.
        data.StudId = int.Parse(jd["StudId"].ToString());
        data.Shi = jd["Shi"].ToString();
        data.Id = jd["Id"].ToString();
        data.Sheng = jd["Sheng"].ToString();
        data.DiZhi = jd["DiZhi"].ToString();
        data.Name = jd["Name"].ToString();
        data.ShiId = jd["ShiId"].ToString();
        MerchandiseAddressDataList.Add(data);
    }

    public List<MerchandiseAddress> GetMerchandiseAddress()
    {
        return MerchandiseAddressDataList;
    }

    public MerchandiseAddress GetMerchandiseAddress(string ID)
    {
        for (int i = 0; i < MerchandiseAddressDataList.Count; i++)
        {
            if (MerchandiseAddressDataList[i].Id == ID)
            {
                return MerchandiseAddressDataList[i];
            }
        }

        return null;
    }



    
    /// <summary>
    /// An empty array or a null defsData returns early, keeping the previous ranklist. Otherwise
    /// the first entry supplies the student's rank and ShengLv, and its QiTaRen entries replace
    /// ranklist.
    /// </summary>
    private void JsonRankData(JArray js)
    {
        if (js.Count == 0)
        {
            LogUtils.Log("排行数据为null");
            return;
        }


        if (defsData == null)
        {
            LogUtils.Log("学生信息为空");
            return;
        }

        ranklist.Clear();
        defsData.StudentMyRank = js[0]["PaiMing"].ToString();
        defsData.StudentMyRate = js[0]["ShengLv"].ToString();

        LogUtils.Log("胜率：" + defsData.StudentMyRate);
        LogUtils.Log("胜率2：" + defsData.StudentMyRank);

        foreach (JObject jd in js[0]["QiTaRen"] as JArray)
        {
            RankData data = new RankData();
            data.paiming = jd["PaiMing"].ToString();
            data.id = jd["StuId"].ToString();
            data.jifen = jd["JiFen"].ToString();
            data.name = jd["StuName"].ToString();
            data.touxiangPath = jd["TouXiang"].ToString();
            ranklist.Add(data);
        }
    }


    public List<KeChengKind> KeChengKindList = new List<KeChengKind>();

    /// <summary>
    /// Creates defsData when needed, so this never returns null. Callers get the same object that
    /// later parses overwrite.
    /// </summary>
    public DefsData GetDefsData()
    {
        if (defsData == null)
        {
            defsData = new DefsData();
        }

        return defsData;
    }
    
    private void JsonKeChengKindData(JArray js) {
        // An empty array returns before Clear, so the previous course kinds are kept.
        if ( js.Count == 0 ) {
            return;
        }

        LogUtils.Log("开始解析课程分类");
        KeChengKindList.Clear();
        for (int i = 0; i < js.Count; i++) {
            KeChengKind data = new KeChengKind();
            data.ImageURL = js[i]["ImageURL"].ToString();
            data.ID = js[i]["ID"].ToString();
            data.kindName = js[i]["KindName"].ToString();
            KeChengKindList.Add(data);
        }
        LogUtils.Log("解析课程分类结束");
    }
    
    public List<HomeShowData> homeShowDatasList = new List<HomeShowData>();
    public List<MyCourseData> MyCourseDataList = new List<MyCourseData>();
    public List<RankData> ranklist = new List<RankData>();

    //用于存储完成状态
    public List<RenwuData> RenwuDataDataList = new List<RenwuData>();
    public List<VideoPlayData> VideoPlayDataList = new List<VideoPlayData>();
    public List<AddCourseAdvertising> CourseAdvertisingData = new  List<AddCourseAdvertising>();
    //地址初始化
    public void LoadAddressData() {
        //加载城市信息
        if ( addressData.shengList.Count != 0 ) {
            // A non-empty province list means the tables are already loaded, so this runs once per
            // addressData. After Init creates a fresh addressData, the next call loads again.
            return;
        }
        // Reads a TextAsset from Resources and parses it. addressData must already have been
        // created by Init.
        JObject allAddressData = JsonConvert.DeserializeObject<JObject>(Resources.Load<TextAsset>("shengshiqu").text);

        //省份解析
        JArray jShenglist = allAddressData["data"][0]["Province"] as JArray;
        // Provinces are appended in file order, and GetShengData relies on that order.
        for ( int i = 0; i < jShenglist.Count; i++ ) {
            JsonAdress(jShenglist[i] as JObject, addressData.shengList);
        }

        //市解析
        JObject jshi = allAddressData["data"][0]["City"] as JObject;
        // City groups are read from keys "1" to n, where n is the object's property count: with 3
        // properties, keys "1", "2" and "3" are read. A key outside that sequence yields null and
        // throws. shiList[i] therefore holds the group under key i+1.
        for ( int i = 0; i < jshi.Count; i++ ) {
            JArray jshilist = jshi[(i+1).ToString()] as JArray;
            List<Address> ad = new List<Address>();
            addressData.shiList.Add(ad); 
            for ( int j = 0; j < jshilist.Count; j++ ) {
                JsonAdress(jshilist[j] as JObject, ad);
            }
        }

        //区解析
        JObject jqu = allAddressData["data"][0]["District"] as JObject;
        // Districts follow the same numbered-key scheme into quList, so quList[k-1] holds the
        // group under key k.
        for ( int i = 0; i < jqu.Count; i++ ) {
            JArray jqulist = jqu[(i+1).ToString()] as JArray;
            List<Address> ad = new List<Address>();
            addressData.quList.Add(ad); 
            for ( int j = 0; j < jqulist.Count; j++ ) {
                JsonAdress(jqulist[j] as JObject, ad);
            }
        }
        
    }

    private void JsonAdress(JObject js, List<Address> addlist) {
        // The entry is appended before name and id are read, and both keys are required.
        Address data = new Address();
        addlist.Add(data);
        data.name = js["name"].ToString();
        data.id = js["id"].ToString();
    }

    public List<Address> GetShengDataList() {
        return addressData.shengList;
    }

    /// <summary>
    /// Finds the province's position in shengList and returns the city group at the same position.
    /// This works only if the City key (position+1) belongs to that province: a province at index 2
    /// gets the group under key "3".
    /// </summary>
    public List<Address> GetShengData(string shengID) {
        for ( int i = 0; i < addressData.shengList.Count; i++ ) {
            if ( addressData.shengList[i].id == shengID ) {
                return addressData.shiList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// The district group is picked from shiID alone: "5" gives quList[4], the group under key "5".
    /// Non-numeric text throws FormatException, and "0" gives index -1, which throws.
    /// </summary>
    public List<Address> GetShiData(string shengID, string shiID) {
        return addressData.quList[int.Parse(shiID) - 1];
    }

    /// <summary>读取json-string元素的值，如果没有元素则返回null
    /// 
    /// </summary>
    public static string ReadJson(JObject jd, string jsonField)
    {
        // Returns null for a missing key. A key present with a JSON null gives an empty string,
        // because Json.NET's JValue.ToString returns string.Empty for a null value.
        if (jd.ContainsKey(jsonField))
        {
            return jd[jsonField].ToString();
        }
        else
            return null;
    }
}
