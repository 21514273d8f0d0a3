/*
 * Defines the data holders and request messages this client exchanges with a set of HTTP
 * endpoints. MyCourseList and UserInfo derive from GSingleData<T>.UpdateSingle and take new state
 * through Update methods. Plain field classes hold course, book, audio and order records, and each
 * Req* class with status, msg and usually data fields is the type named by one message's MsgType
 * string. Every *Msg class derives from BaseMsgPak and fills a private per-instance dictionary in
 * its constructor. Its overrides fix POST, UseJson false, IsParse true, a null handler and a
 * relative endpoint path; IsSync is true except for the token and ZuoYeDianZan messages.
 */
namespace MessageData
{
    using System;
    using System.Collections.Generic;
    using BestHTTP;
    using SolreLor;
    using ReadBook;

    /// <summary>
    /// Holds the current course list and replaces it wholesale or one course at a time.
    /// </summary>
    public class MyCourseList : GSingleData<MyCourseList>.UpdateSingle
    {
        /// <summary>
        /// Public and reassignable, so it can become null through Update; UpdateCourseData checks
        /// for that before touching it.
        /// </summary>
        public List<CourseData> Courses;
        /// <summary>
        /// Starts with an empty, non-null list, so UpdateCourseData is a no-op rather than
        /// returning early until Update supplies real courses.
        /// </summary>
        public MyCourseList()
        {
            this.Courses = new List<CourseData>();
            this.Courses.Clear();
        }
        /// <summary>
        /// Throws NullReferenceException if myCourse is null, because it reads myCourse.Courses
        /// with no check.
        /// </summary>
        public void Update(MyCourseList myCourse)
        {
            // Assigns the list reference, not a copy, so this instance and myCourse share one
            // List; changes made through either one show in both. If myCourse.Courses is null,
            // this list becomes null too.
            Courses = myCourse.Courses;
        }

        /// <summary>
        /// Replaces, in place, every entry whose ID equals courseid. No match means no change; it
        /// never appends a new course.
        /// </summary>
        public void UpdateCourseData(string courseid, CourseData courseData)
        {
            // Each of the three guards returns silently, with no signal to the caller, when the id
            // is null or empty, the replacement is null, or the list is null.
            if (string.IsNullOrEmpty(courseid))
            {
                return;
            }

            if (courseData == null)
            {
                return;
            }

            if (Courses == null)
            {
                return;
            }

            // An index loop is used because each match is written back into the list slot, which
            // the iteration variable of a foreach could not do. The loop does not stop at the
            // first match: with IDs ["a","b","a"] and courseid "a", slots 0 and 2 both receive
            // courseData, leaving the same object in two places.
            for (int i =0;i<Courses.Count;i++)
            {
                if(Courses[i].ID.Equals(courseid))
                {
                    // The slot receives the caller's object itself, so later edits to courseData
                    // show in the list.
                    Courses[i] = courseData;
                }
            }
        }
    }

    /// <summary>
    /// Holds the signed-in user's profile and token as strings, merged field by field through
    /// Update.
    /// </summary>
    public class UserInfo : GSingleData<UserInfo>.UpdateSingle
    {
        public string Id;
        public string PartnerId;
        public string StuName;
        public string Sex;
        public string NianJi;
        public string TouXiangImg;
        public string ShouJiHao;
        public string Password;
        public string EnablePassword;
        public string ZhuCeShiJian;
        public string BangDingCode;
        public string JiFen;
        public string VipDengJi;
        public string Token;
        public string VipDaoQiShiJian;
        public string LockPass;
        public string LaiYuan;
        public string BirthDay;

        /// <summary>
        /// These two fields are not set in the constructor, so they stay null, unlike the other
        /// strings. Update does not copy them either, so they keep whatever a direct assignment
        /// gave them.
        /// </summary>
        public string XueXiaoMing;
        public string BanName;

        /// <summary>
        /// Sets every other field to string.Empty so none of them is null on a fresh instance.
        /// </summary>
        public UserInfo()
        {
            Id = string.Empty;
            PartnerId = string.Empty;
            StuName = string.Empty;
            Sex = string.Empty;
            NianJi = string.Empty;
            TouXiangImg = string.Empty;
            ShouJiHao = string.Empty;
            Password = string.Empty;
            EnablePassword = string.Empty;
            ZhuCeShiJian = string.Empty;
            BangDingCode = string.Empty;
            JiFen = string.Empty;
            VipDengJi = string.Empty;
            Token = string.Empty;
            VipDaoQiShiJian = string.Empty;
            LockPass = string.Empty;
            LaiYuan = string.Empty;
            BirthDay = string.Empty;
        }

        /// <summary>
        /// Passes each of the eighteen matched fields to BaseData.UpdateField with a ref to this
        /// instance's own field, so that helper decides whether the incoming value replaces the
        /// current one. Throws NullReferenceException if userInfo is null.
        /// </summary>
        public void Update(UserInfo userInfo)
        {          
            // The ref argument lets UpdateField write straight into this instance; a field dropped
            // from this list is never refreshed by Update.
            BaseData.UpdateField(userInfo.Id, ref this.Id);
            BaseData.UpdateField(userInfo.PartnerId, ref this.PartnerId);
            BaseData.UpdateField(userInfo.StuName, ref StuName);
            BaseData.UpdateField(userInfo.Sex, ref Sex);
            BaseData.UpdateField(userInfo.NianJi, ref NianJi);
            BaseData.UpdateField(userInfo.TouXiangImg, ref TouXiangImg);
            BaseData.UpdateField(userInfo.ShouJiHao, ref ShouJiHao);
            BaseData.UpdateField(userInfo.Password, ref Password);
            BaseData.UpdateField(userInfo.EnablePassword, ref EnablePassword);
            BaseData.UpdateField(userInfo.ZhuCeShiJian, ref ZhuCeShiJian);
            BaseData.UpdateField(userInfo.BangDingCode, ref BangDingCode);
            BaseData.UpdateField(userInfo.JiFen, ref JiFen);
            BaseData.UpdateField(userInfo.VipDengJi, ref VipDengJi);
            BaseData.UpdateField(userInfo.Token, ref Token);
            BaseData.UpdateField(userInfo.VipDaoQiShiJian, ref VipDaoQiShiJian);
            BaseData.UpdateField(userInfo.LockPass, ref LockPass);
            BaseData.UpdateField(userInfo.LaiYuan, ref LaiYuan);
            BaseData.UpdateField(userInfo.BirthDay, ref BirthDay);

        }
    }

    /// <summary>
    /// Holds haoshi, status, msg and a ReqLoginJsonTypes.Data payload; all three string fields are
    /// null until assigned.
    /// </summary>
    public class ReqLogin
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqLoginJsonTypes.Data data;
    }

    /// <summary>
    /// Holds status, msg and a ReqMyCourseJsonTypes.Data payload; unlike ReqLogin it has no haoshi
    /// field.
    /// </summary>
    public class ReqMyCourse
    {
        public string status;
        public string msg;
        public ReqMyCourseJsonTypes.Data data;
    }

    /// <summary>
    /// Plain field holder for one book entry; every field is a string and none is initialized, so
    /// unset fields are null and callers must parse any value they need as a number or flag.
    /// </summary>
    public class BookInfo
    {
        public string Id;
        public string BookPlanName;
        public string StudyZhouQi;
        public string PlanIntroduce;
        public string DayIndex;
        public string ShowType;
        public string StudyTime;
        public string IsStudy;
        public string StudyUrl;
        public string Gradle;
        public string VideoImg;
        public string IsLock;
        public string VideoId;
        public string Duration;
        public string IsEnd;
        public string IsCePing;
        
        public string BeginTime;
        public string IsWatchVideo;
        public string BeginThenAdd;//本次课的开始时间

        public string StudyBeginDate;//学习开始日期
        public string PlanNum;//总课程数
        public string StudyNum;
        public string BookGrade;
        public string BookType; //分类
        public string BookDetail;// 详情内容
        public string BookIntro;
        public string StudyedCoursePlanNum;

        public string BookType2;
        public string BookType3;
    }

    /// <summary>
    /// Plain field holder with string Id, Name, YeMaBegin, YeMaEnd, Content and Sort, all null
    /// until assigned.
    /// </summary>
    public class BookReadJiHua
    {
        public string Id;
        public string Name;
        public string YeMaBegin;
        public string YeMaEnd;
        public string Content;
        public string Sort;
    }

    /// <summary>
    /// Holds one audio item's strings plus UI state that lives only in memory on this object.
    /// </summary>
    public class BookYinPin
    {
        public string Id;
        public string Name;
        public string Url;
        public string Sort;
        public string ShiChang;
        public string BoFangNum;
        /// <summary>
        /// Defaults to false on a new instance.
        /// </summary>
        public bool Isselect;
        /// <summary>
        /// Created per instance by the field initializer, so each item starts with its own empty
        /// list of Unity GameObjects and never shares it with another item.
        /// </summary>
        public List<UnityEngine.GameObject> mAudioAnimation = new List<UnityEngine.GameObject>();
    }
    /// <summary>
    /// Type named by ReqBookInfoMsg.MsgType; data uses ReqBookInfoJsonTypes.BookInfosData.
    /// </summary>
    public class ReqBookInfo
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqBookInfoJsonTypes.BookInfosData data;
    }


    /// <summary>
    /// Type named by ReqMyBookInCourseMsg.MsgType; data uses ReqMyBookInCourseJsonTypes.BooksData.
    /// </summary>
    public class ReqMyBookInCourse
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqMyBookInCourseJsonTypes.BooksData data;
    }

    /// <summary>
    /// Request for GetMyKeChengBookInfo carrying courseid, bookid and BeginTime.
    /// </summary>
    public class ReqBookInfoMsg : BaseMsgPak
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the dictionary exists when
        /// the constructor adds keys, and each message owns its own copy.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Keys are fixed and distinct, so Add never throws for duplicates. A null argument is
        /// stored as a null value, since only keys must be non-null.
        /// </summary>
        public ReqBookInfoMsg(string courseid, string bookid, string beginTime)
        {
            dic.Add("courseid", courseid);
            dic.Add("bookid", bookid);
            dic.Add("BeginTime", beginTime);
        }

        /// <summary>
        /// Returns true, as most messages in this namespace do; only ReqGetTokenMsg and
        /// ReqZuoYeDianZanMsg return false.
        /// </summary>
        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        /// <summary>
        /// Returns the namespace-qualified name of the ReqBookInfo class declared in this
        /// namespace; renaming or moving that class without changing this string breaks the match.
        /// </summary>
        public override string MsgType
        {
            get { return "MessageData.ReqBookInfo"; }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so anything that edits it changes what this
        /// message carries.
        /// </summary>
        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        /// <summary>
        /// Returns null, as every message here does, so no IMessageHandler comes from the message
        /// itself.
        /// </summary>
        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        /// <summary>
        /// Path is relative and ends with a slash; some other messages here omit the trailing
        /// slash.
        /// </summary>
        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/GetMyKeChengBookInfo/"; }
        }
    }

    /// <summary>
    /// Request for GetMyKeChengBook, pairing with ReqMyBookInCourse.
    /// </summary>
    public class ReqMyBookInCourseMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Both values are passed through as given strings; nothing here validates or converts
        /// iszxcourse.
        /// </summary>
        public ReqMyBookInCourseMsg(string courseid, string iszxcourse)
        {
            dic.Add("courseid", courseid);
            dic.Add("iszxcourse", iszxcourse);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqMyBookInCourse"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/GetMyKeChengBook/"; }
        }
    }

    /// <summary>
    /// Type named by ReqGetTokenMsg.MsgType; it has no haoshi field.
    /// </summary>
    public class ReqGetToken
    {
        public string status;
        public string msg;
        public ReqGetTokenJsonTypes.Data data;
    }

    /// <summary>
    /// Request for GetToken carrying devicenumber, stuid and secret, all supplied by the caller.
    /// </summary>
    public class ReqGetTokenMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqGetTokenMsg(string devicenumber, string stuid,string secret)
        {
            dic.Add("devicenumber", devicenumber);
            dic.Add("stuid", stuid);
            dic.Add("secret", secret);
        }

        /// <summary>
        /// One of two messages here whose IsSync returns false; the other is ReqZuoYeDianZanMsg.
        /// </summary>
        public override bool IsSync
        {
            get { return false; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqGetToken"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/GetToken/"; }
        }
    }

    /// <summary>
    /// Type named by ReqGetBookPlanStudyRenWuMsg.MsgType.
    /// </summary>
    public class ReqGetBookPlanStudyRenWu
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqGetBookPlanStudyRenWuJsonTypes.Data data;
    }

    /// <summary>
    /// Request for GetBookPlanStudyRenWu keyed only by the book plan id.
    /// </summary>
    public class ReqGetBookPlanStudyRenWuMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Holds a single parameter, bookplanid, taken verbatim from the caller.
        /// </summary>
        public ReqGetBookPlanStudyRenWuMsg(string bookplanid)
        {
            dic.Add("bookplanid", bookplanid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqGetBookPlanStudyRenWu"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/GetBookPlanStudyRenWu/"; }
        }
    }

    /// <summary>
    /// Type named by ReqInsertDingDanInfoMsg.MsgType.
    /// </summary>
    public class ReqInsertDingDanInfo
    {
        public string status;
        public string msg;
        public ReqInsertDingDanInfoJsonTypes.Data data;
    }

    /// <summary>
    /// Request for InsertDingDanInfo sending courseid and ggid.
    /// </summary>
    public class ReqInsertDingDanInfoMsg: BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqInsertDingDanInfoMsg(string courseid,string ggid)
        {
            dic.Add("courseid", courseid);
            dic.Add("ggid", ggid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqInsertDingDanInfo"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/InsertDingDanInfo/"; }
        }
    }

    /// <summary>
    /// Request for UpdateDingDanInfo; its MsgType names ReqUpdateDingDanInfo, declared just after
    /// it.
    /// </summary>
    public class ReqUpdateDingDanInfoMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        /// <summary>
        /// Parameter order is courseid, ggid, dingdanid, tradeno, applereceipt. Callers must follow
        /// that order, since all five are strings and a swap compiles without error. The keys are
        /// added in a different order from the parameters.
        /// </summary>
        public ReqUpdateDingDanInfoMsg(string courseid,string ggid, string dingdanid,string tradeno, string applereceipt)
        {
            dic.Add("courseid", courseid);
            dic.Add("dingdanid", dingdanid);
            dic.Add("tradeno", tradeno);
            dic.Add("applereceipt", applereceipt);
            // ggid is added last even though it is the second parameter; the key name, not its
            // position, is what ties it to the argument.
            dic.Add("ggid", ggid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqUpdateDingDanInfo"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/UpdateDingDanInfo/"; }
        }
    }

    /// <summary>
    /// Holds status, msg and a ReqUpdateDingDanInfoJsonTypes.Data payload.
    /// </summary>
    public class ReqUpdateDingDanInfo
    {
        public string status;
        public string msg;
        public ReqUpdateDingDanInfoJsonTypes.Data data;
    }


    /// <summary>
    /// Type named by ReqAppWeChatPayMsg.MsgType.
    /// </summary>
    public class ReqAppWeChatPay
    {
        public string status;
        public string msg;
        public ReqAppWeChatPayJsonTypes.Data data;
    }

    /// <summary>
    /// Type named by ReqAppWeChatPayQueryMsg.MsgType.
    /// </summary>
    public class ReqAppWeChatPayQuery
    {
        public string status;
        public string msg;
        public ReqAppWeChatPayQueryJsonTypes.Data data;
    }

    /// <summary>
    /// Request for AppWeChatPay sending courseid and ggid.
    /// </summary>
    public class ReqAppWeChatPayMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqAppWeChatPayMsg(string courseid, string ggid)
        {
            dic.Add("courseid", courseid);
            dic.Add("ggid", ggid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqAppWeChatPay"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        /// <summary>
        /// Uses the JieKouV4 path prefix, unlike the order messages above, which use JieKouV2.
        /// </summary>
        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV4/AppWeChatPay/"; }
        }
    }

    /// <summary>
    /// Request for AppWeChatPayQuery; besides courseid and ggid it sends tradeno and dingdanid.
    /// </summary>
    public class ReqAppWeChatPayQueryMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();
       
        /// <summary>
        /// All four parameters are strings added under distinct keys, so each call builds exactly
        /// four entries.
        /// </summary>
        public ReqAppWeChatPayQueryMsg(string courseid,string ggid,string tradeno,string dingdanid)
        {
            dic.Add("courseid", courseid);
            dic.Add("ggid", ggid);
            dic.Add("tradeno", tradeno);
            dic.Add("dingdanid", dingdanid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqAppWeChatPayQuery"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV4/AppWeChatPayQuery/"; }
        }
    }

    /// <summary>
    /// Unlike the other responses, data is a List, so one reply can hold several
    /// ReqCourseAdvertisingDetailsJsonTypes.Data entries.
    /// </summary>
    public class ReqCourseAdvertisingDetails
    {
        public string status;
        public string msg;
        public List<ReqCourseAdvertisingDetailsJsonTypes.Data> data;
    }

    /// <summary>
    /// Request for the CourseAdvertisingDetails path under /api/ShouYe rather than the JieKou
    /// prefixes.
    /// </summary>
    public class ReqCourseAdvertisingDetailsMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Stores the single value under the key "AdvertisingId", with the same capitalization as
        /// the parameter.
        /// </summary>
        public ReqCourseAdvertisingDetailsMsg(string AdvertisingId)
        {
            dic.Add("AdvertisingId", AdvertisingId);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqCourseAdvertisingDetails"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/ShouYe/CourseAdvertisingDetails"; }
        }
    }

    /// <summary>
    /// Type named by ReqGetAllBookMsg.MsgType.
    /// </summary>
    public class ReqGetAllBook
    {
        public string status;
        public string msg;
        public ReqGetAllBookJsonTypes.Data data;
    }

    /// <summary>
    /// Plain field holder for one book entry; the strings are null until assigned.
    /// </summary>
    public class OptionalBookInfo
    {
        public string Id;        
        public string BookName;
        public string BeginTime;
        public string StudyZhouQi;
        public string MuLu;
        public string VideoId;
        public string VideoUrl;
        public string XueXiZiLiao;
        public string Sort;
        public string IsPause;
        public string AddTime;
        public string AddWid;
        public string XueXiZiLiao2;
        public string EndTime;
        public string PageNum;
        public string PageWords;
        public string AllWords;
        public string FengMianImg;
        public string PlanNum;
        public string StudyNum;
        public string BookGrade;
        public string BookType;
        public string BookType2;
        public string BookType3;
        public string BookDetail;
        public string BookIntro;
        public string KeBiaoGuiZe;

        /// <summary>
        /// Defaults to false and stays in memory on this object.
        /// </summary>
        public bool IsSelete;

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int BuyNum;
    }
    /// <summary>
    /// Request for GetAllBook with no parameters.
    /// </summary>
    public class ReqGetAllBookMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// The body is empty, so Params returns an empty but non-null dictionary.
        /// </summary>
        public ReqGetAllBookMsg()
        {
           
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqGetAllBook"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/GetAllBook"; }
        }
    }
    /// <summary>
    /// The three types ReqWeChatBind, ReqWeChatLogin and ReqWeChatReg share the status, msg and
    /// data layout, each with its own Data type.
    /// </summary>
    public class ReqWeChatBind
    {
        public string status;
        public string msg;
        public ReqWeChatBindJsonTypes.Data data;
    }
    public class ReqWeChatLogin
    {
        public string status;
        public string msg;
        public ReqWeChatLoginJsonTypes.Data data;
    }
    public class ReqWeChatReg
    {
        public string status;
        public string msg;
        public ReqWeChatRegJsonTypes.Data data;
    }
    /// <summary>
    /// Request for WeChatBind sending openid, LoginType, mobile, nickname and icon.
    /// </summary>
    public class ReqWeChatBindMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// The parameter order (openid, mobile, LoginType, icon, nickname) differs from the order
        /// in which keys are added; the two string pairs next to each other, mobile and icon, are
        /// easy to swap by mistake.
        /// </summary>
        public ReqWeChatBindMsg(string openid,string mobile,int LoginType,string icon,string nickname)
        {
            dic.Add("openid", openid);
            // The int is converted with ToString, so a LoginType of 2 is sent as "2".
            dic.Add("LoginType", LoginType.ToString());
            dic.Add("mobile", mobile);
            dic.Add("nickname", nickname);
            dic.Add("icon", icon);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqWeChatBind"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/WeChatBind"; }
        }
    }

    /// <summary>
    /// Request for WeChatLogin sending openid, LoginType and a device number.
    /// </summary>
    public class ReqWeChatLoginMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Callers supply only openid and LoginType; DeviceNo is filled in here.
        /// </summary>
        public ReqWeChatLoginMsg(string openid, int LoginType)
        {
            dic.Add("openid", openid);
            dic.Add("LoginType", LoginType.ToString());
            // Utils.GetUUID is called once, at construction, so the value is fixed for the life of
            // this message object.
            dic.Add("DeviceNo", Utils.GetUUID());
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqWeChatLogin"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/WeChatLogin"; }
        }
    }

    /// <summary>
    /// Request for WeChatReg sending only openid and LoginType, with no DeviceNo, unlike
    /// ReqWeChatLoginMsg.
    /// </summary>
    public class ReqWeChatRegMsg: BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// LoginType becomes a decimal string, for example 1 becomes "1".
        /// </summary>
        public ReqWeChatRegMsg(string openid, int LoginType)
        {
            dic.Add("openid", openid);
            dic.Add("LoginType", LoginType.ToString());
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqWeChatReg"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/JieKouV2/WeChatReg"; }
        }
    }

    /// <summary>
    /// Request for AddZxBook sending bookid and courseid; its MsgType names ReqAddZxBook.
    /// </summary>
    public class ReqAddZxBookMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Takes bookid first, then courseid; both are strings, so swapping them compiles without
        /// error.
        /// </summary>
        public ReqAddZxBookMsg(string bookid,string courseid)
        {
            dic.Add("bookid", bookid);
            dic.Add("courseid", courseid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqAddZxBook"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            // This path has no leading slash, unlike the other endpoint paths here.
            get { return "api/JieKouV2/AddZxBook"; }
        }
    }

    /// <summary>
    /// Holds only status and msg; there is no data field.
    /// </summary>
    public class ReqAddZxBook
    {
        public string status;
        public string msg;
    }

    /// <summary>
    /// Type named by ReqZuoYeListMsg.MsgType; data uses ReqZuoYeListJsonTypes.HomeData.
    /// </summary>
    public class ReqZuoYeList
    {
        public string status;
        public string msg;
        public ReqZuoYeListJsonTypes.HomeData data;
    }


    /// <summary>
    /// Request for ZuoYeList, taking integer filters and paging values.
    /// </summary>
    public class ReqZuoYeListMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// All six arguments are ints converted with ToString, so a call with (1, 12, 34, 56, 20,
        /// 1) sends ismy "1", courseid "12", bookid "34", bookplanid "56", pagesize "20" and p "1".
        /// </summary>
        public ReqZuoYeListMsg(int ismy,int courseid,int bookid,int bookplanid, int pagesize, int p)
        {
            dic.Add("ismy", ismy.ToString());
            dic.Add("courseid", courseid.ToString());
            dic.Add("bookid", bookid.ToString());
            dic.Add("bookplanid", bookplanid.ToString());
            dic.Add("pagesize", pagesize.ToString());
            // The page value goes out under the one-letter key "p", so renaming the key changes
            // what the endpoint receives.
            dic.Add("p", p.ToString());
        }
        
        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqZuoYeList"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/jiekouV4/ZuoYeList/"; }
        }
    }

    /// <summary>
    /// Request for ZuoYeDianZan carrying a single zuoyeid.
    /// </summary>
    public class ReqZuoYeDianZanMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// The int id is converted to its decimal string, for example 7 becomes "7".
        /// </summary>
        public ReqZuoYeDianZanMsg(int zuoyeid)
        {
            dic.Add("zuoyeid", zuoyeid.ToString());
        }

        /// <summary>
        /// Returns false, as ReqGetTokenMsg also does; every other message here returns true.
        /// </summary>
        public override bool IsSync
        {
            get { return false; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqZuoYeDianZan"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/jiekouV4/ZuoYeDianZan/"; }
        }
    }

    /// <summary>
    /// Request for ZuoYeShangChuan sending identifiers, a category, text and two content values
    /// plus a voice length.
    /// </summary>
    public class ReqZuoYeShangChuanMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Seven string parameters come before the int VoiceLen. Because they share one type, the
        /// compiler cannot catch arguments passed in the wrong order.
        /// </summary>
        public ReqZuoYeShangChuanMsg(string courseid,
                                     string bookid,
                                     string bookplanid,
                                     string Category,
                                     string ZuoYeWenZi,
                                     string ZuoYeNeiRong1,
                                     string ZuoYeNeiRong2,
                                     int VoiceLen
                                     )
        {
            dic.Add("courseid", courseid);
            dic.Add("bookid", bookid);
            dic.Add("bookplanid", bookplanid);
            dic.Add("Category", Category);
            dic.Add("ZuoYeWenZi", ZuoYeWenZi);
            dic.Add("ZuoYeNeiRong1", ZuoYeNeiRong1);
            dic.Add("ZuoYeNeiRong2", ZuoYeNeiRong2);
            // VoiceLen is the only value converted with ToString; the other seven are stored as
            // given, including null.
            dic.Add("VoiceLen", VoiceLen.ToString());            
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqZuoYeShangChuan"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/jiekouV4/ZuoYeShangChuan/"; }
        }
    }

    /// <summary>
    /// Type named by ReqZuoYeDianZanMsg.MsgType.
    /// </summary>
    public class ReqZuoYeDianZan
    {
        public string status;
        public string msg;
        public ReqZuoYeDianZanJsonTypes.Data data;
    }

    /// <summary>
    /// Unlike the other responses here, data is a plain string rather than a typed payload.
    /// </summary>
    public class ReqZuoYeShangChuan
    {
        //字符串类型
        public string data;
        //字符串类型
        public string msg;
        //字符串类型
        public string status;
    }

    /// <summary>
    /// Request for GetBookPlanStudyZuoYe keyed by courseid, bookid and bookplanid.
    /// </summary>
    public class ReqGetBookPlanStudyZuoYeMsg : BaseMsgPak
    {
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// All three identifiers arrive as strings, unlike ReqZuoYeListMsg, which takes the same
        /// ids as ints.
        /// </summary>
        public ReqGetBookPlanStudyZuoYeMsg(string courseid,string bookid,string bookplanid)
        {
            dic.Add("courseid", courseid);
            dic.Add("bookid", bookid);
            dic.Add("bookplanid", bookplanid);
        }

        public override bool IsSync
        {
            get { return true; }
        }

        public override bool IsParse
        {
            get { return true; }
        }

        public override bool UseJson
        {
            get { return false; }
        }

        public override HTTPMethods Methods
        {
            get { return HTTPMethods.Post; }
        }

        public override string MsgType
        {
            get { return "MessageData.ReqGetBookPlanStudyZuoYe"; }
        }

        public override Dictionary<string, string> Params
        {
            get { return dic; }
        }

        public override IMessageHandler MsgHandler
        {
            get { return null; }
        }

        public override string MsgInterfaceUrl
        {
            get { return "/api/jiekouV4/GetBookPlanStudyZuoYe/"; }
        }
    }

    /// <summary>
    /// Type named by ReqGetBookPlanStudyZuoYeMsg.MsgType.
    /// </summary>
    public class ReqGetBookPlanStudyZuoYe
    {
        public string status;
        public string msg;
        public ReqGetBookPlanStudyZuoYeJsonTypes.Data data;
    }

    /// <summary>
    /// Holds status, msg and files; no message in this namespace names this class in its MsgType.
    /// </summary>
    public class UpLoadResult
    {
        public string status;
        public string msg;
        /// <summary>
        /// files is a single string rather than a list.
        /// </summary>
        public string files;
    }
}
