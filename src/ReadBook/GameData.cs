/*
 * Keeps one cache per server response type, each wrapped in a GSingleData container, plus one
 * plain ReqCourseAdvertisingDetails object. InitSingleton creates all of them, and Clear simply
 * reruns it, so clearing swaps each property to a new instance rather than emptying the old one.
 * Code that kept a reference to an earlier container still sees the earlier data. The GSingleData
 * properties have private setters, so only this class can replace them; CourseAdvertisingDetails
 * has a public setter and can also be replaced from outside.
 */
using SolreLor;
using MessageData;

namespace ReadBook
{
    /// <summary>
    /// 与服务器请求有关的数据
    /// </summary>
    public class GameData : TSingleton<GameData>
    {
        /// <summary>
        /// 首页轮播图
        /// </summary>
        public GSingleData<ReqMainBannerJsonTypes.Data> MainBannerData { get; private set; }

        /// <summary>
        /// 个人信息
        /// </summary>
        public GSingleData<UserInfo> UserInfoData { get; private set; }

        /// <summary>
        /// 我的课程数据
        /// </summary>
        public GSingleData<MyCourseList> MyCouresDataList { get; private set; }

        /// <summary>
        /// 全部课程数据
        /// </summary>
        public GSingleData<ReqAllCourseJsonTypes.Data> AllCouresData { get; private set; }
        /// <summary>
        /// Cache whose payload is the BooksData type of ReqMyBookInCourseJsonTypes, not a Data type
        /// like most of its neighbours.
        /// </summary>
        public GSingleData<ReqMyBookInCourseJsonTypes.BooksData> MyBooksInCourse { get; private set; }

        /// <summary>
        /// 商场信息
        /// </summary>
        public GSingleData<ReqShoppingMallJsonTypes.Data> GetShoppingMall { get; private set; }

        /// <summary>
        /// 收货地址列表
        /// </summary>
        public GSingleData<ReqShoppingAddressJsonTypes.Data> GetShoppingAdress { get; private set; }

        /// <summary>
        /// 个人排行榜信息
        /// </summary>
        public GSingleData<ReqMyRankJsonTypes.Data> GetMyRank { get; private set; }
        /// <summary>
        /// 任务详情
        /// </summary>
        public GSingleData<ReqTaskdetailsJsonTypes.Data> GetMyTakDetail { get; private set; }
        /// <summary>
        /// 测评详情
        /// </summary>
        public GSingleData<ReqEvaluationJsonTypes.Data> GetMyEvaluation { get; private set; }
        /// <summary>
        /// 书籍排行
        /// </summary>
        public GSingleData<ReqBookRankingJsonTypes.Data> GetMyBookRanking { get; private set; }

        /// <summary>
        /// 书籍信息
        /// </summary>
        public GSingleData<ReqBookInfoJsonTypes.BookInfosData> BookInfo { get; private set; }

        /// <summary>
        /// Cache for the ReqGetBookPlanStudyZuoYeJsonTypes.Data response; the property name and the
        /// request type name use different words, so search by the type when tracing where it is
        /// filled.
        /// </summary>
        public GSingleData<ReqGetBookPlanStudyZuoYeJsonTypes.Data> GetBookPlanStudyRenWu { get; private set; }

        
        /// <summary>
        /// 消费记录
        /// </summary>
        public GSingleData<ReqConsumptionJsonTypes.Data> GetConsumption { get; private set; }

        /// <summary>
        /// 课程广告详情
        /// </summary>
        public ReqCourseAdvertisingDetails CourseAdvertisingDetails { get; set; }

        /// <summary>
        /// 我的消息
        /// </summary>
        public GSingleData<ReqSystemNotifyJsonTypes.Data> GetMyMessage { get; private set; }

        /// <summary>
        /// 分校信息
        /// </summary>
        public GSingleData<ReqGetSchoolJsonTypes.Data> GetMySchool { get; private set; }

        /// <summary>
        /// Two separate caches follow, one for each QR code response type, so filling one leaves
        /// the other untouched.
        /// </summary>
        public GSingleData<ReqGetQRCodeJsonTypes.Data> GetQRCode { get; private set; }
        public GSingleData<ReqGetMindMapQRCodeJsonTypes.Data> GetMindMapQRCode { get; private set; }
        /// <summary>
        /// 有购课的书籍
        /// </summary>
        public GSingleData<ReqGetAllBookJsonTypes.Data> GetOptionalBookInfoList { get; private set; }
        /// <summary>
        /// Payload here is the HomeData type of ReqZuoYeListJsonTypes.
        /// </summary>
        public GSingleData<ReqZuoYeListJsonTypes.HomeData> GetHomeWorkList { get; private set; }


        /// <summary>
        /// 自由专区的计划列表
        /// </summary>
        public GSingleData<ReqFreeZoneListJsonTypes.Data> GetFreeZoneList { get; private set; }

        /// <summary>
        /// 自由专区计划详情
        /// </summary>
        public GSingleData<ReqFreeZonePlanJsonTypes.Data> GetFreeZonePlan { get; private set; }

        /// <summary>
        /// 音频播放泛型存储
        /// </summary>
        public GSingleData<AudioPayerParamTipeData> AudioPayerData { get; private set; }


        /// <summary>
        /// 继承初始化
        /// </summary>
        protected override void InitSingleton()
        {
            // Each line builds a new empty container, and no line reads another property, so the
            // order of these assignments does not matter.
            MainBannerData = new GSingleData<ReqMainBannerJsonTypes.Data>();
            UserInfoData = new GSingleData<UserInfo>();
            MyCouresDataList = new GSingleData<MessageData.MyCourseList>();
            AllCouresData = new GSingleData<ReqAllCourseJsonTypes.Data>();
            MyBooksInCourse = new GSingleData<ReqMyBookInCourseJsonTypes.BooksData>();
            BookInfo = new GSingleData<ReqBookInfoJsonTypes.BookInfosData>();
            GetBookPlanStudyRenWu = new GSingleData<ReqGetBookPlanStudyZuoYeJsonTypes.Data>();
            GetShoppingMall = new GSingleData<ReqShoppingMallJsonTypes.Data>();
            GetShoppingAdress = new GSingleData<ReqShoppingAddressJsonTypes.Data>();
            GetMyRank = new GSingleData<ReqMyRankJsonTypes.Data>();
            GetMyTakDetail = new GSingleData<ReqTaskdetailsJsonTypes.Data>();
            GetMyEvaluation = new GSingleData<ReqEvaluationJsonTypes.Data>();
            GetMyBookRanking = new GSingleData<ReqBookRankingJsonTypes.Data>();
            GetConsumption = new GSingleData<ReqConsumptionJsonTypes.Data>();
            // The only member that is not wrapped in GSingleData; it is still recreated here, so
            // Clear resets it too.
            CourseAdvertisingDetails = new ReqCourseAdvertisingDetails();
            GetOptionalBookInfoList = new GSingleData<ReqGetAllBookJsonTypes.Data>();
            GetMySchool = new GSingleData<ReqGetSchoolJsonTypes.Data>();
            GetMyMessage = new GSingleData<ReqSystemNotifyJsonTypes.Data>();
            GetHomeWorkList = new GSingleData<ReqZuoYeListJsonTypes.HomeData>();
            GetQRCode = new GSingleData<ReqGetQRCodeJsonTypes.Data>();
            GetMindMapQRCode = new GSingleData<ReqGetMindMapQRCodeJsonTypes.Data>();

            GetFreeZoneList= new GSingleData<ReqFreeZoneListJsonTypes.Data>();
            GetFreeZonePlan = new GSingleData<ReqFreeZonePlanJsonTypes.Data>();

            AudioPayerData = new GSingleData<AudioPayerParamTipeData>();
        }

        /// <summary>
        /// Clears by recreating every cache through InitSingleton rather than by resetting the
        /// existing containers.
        /// </summary>
        public void Clear()
        {
            // Any new cache property must also be created in InitSingleton, or it stays null at
            // startup and is never reset here.
            InitSingleton();
        }
    }
}
