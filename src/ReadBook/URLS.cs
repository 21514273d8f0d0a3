using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// Addresses on the app's server, whose host comes from the native settings (api.xml). The
    /// URL_ constants are paths of the older calls, /api/ and the name with '_' as '/';
    /// ResManager.SendURLData joins them to the host. The properties are addresses that callers
    /// use whole (uploads, pages, pictures), so they are joined here.
    /// </summary>
    public static class URLS
    {
        public const string URL_GetAllData = "/api/GetAllData";
        public const string URL_DengLu_XiuGaiZiLiao = "/api/DengLu/XiuGaiZiLiao";
        public const string URL_DengLu_QianDao = "/api/DengLu/QianDao";
        public const string URL_DengLu_KaiTongHuiYuan = "/api/DengLu/KaiTongHuiYuan";
        public const string URL_DailyTasks = "/api/DailyTasks";
        public const string URL_fenxiangShare = "/api/fenxiangShare";
        public const string URL_HanJiaCourse = "/api/HanJiaCourse";
        public const string URL_HanJiaBuyCourse = "/api/HanJiaBuyCourse";
        public const string URL_YinPinHistory = "/api/YinPinHistory";
        public const string URL_GETResult = "/api/GETResult";
        public const string URL_ClickVideo = "/api/ClickVideo";
        public const string URL_WatchVideo = "/api/WatchVideo";
        public const string URL_SaveCourseBookSort = "/api/SaveCourseBookSort";
        public const string URL_2H5Info_CourseBook1 = "/api/2H5Info/CourseBook1";
        public const string URL_HomePage_Advertisement = "/api/HomePage/Advertisement";
        public const string URL_MyOrderList = "/api/MyOrderList";
        public const string URL_OrderDetails = "/api/OrderDetails";
        public const string URL_WeChatPlaceOrder = "/api/WeChatPlaceOrder";
        public const string URL_AdvertisingWeChatPlaceOrder = "/api/AdvertisingWeChatPlaceOrder";
        public const string URL_WeChatPay2 = "/api/WeChatPay2";
        public const string URL_Pay_WeChatPayQuery = "/api/Pay/WeChatPayQuery";
        public const string URL_IntegralForGoods = "/api/IntegralForGoods";
        public const string URL_PersonalEffects = "/api/PersonalEffects";
        public const string URL_MallPayQuery = "/api/MallPayQuery";
        public const string URL_AddJiJianDiZhi = "/api/AddJiJianDiZhi";
        public const string URL_UpdateJiJianDiZhi = "/api/UpdateJiJianDiZhi";
        public const string URL_GetShareBook = "/api/GetShareBook";
        public const string URL_PostShareBook = "/api/PostShareBook";
        public const string URL_GongDu_19MyMinds_MyXiangFa = "/api/GongDu/19MyMinds/MyXiangFa";
        public const string URL_GongDu_20DeleteMyThink_XiangFaDel = "/api/GongDu/20DeleteMyThink/XiangFaDel";
        public const string URL_GongDu_26FaBuXiangFa = "/api/GongDu/26FaBuXiangFa";
        public const string URL_GongDu_27PingLunHuiFu = "/api/GongDu/27PingLunHuiFu";
        public const string URL_GongDu_28ViewMyThink_MyPingLun = "/api/GongDu/28ViewMyThink/MyPingLun";
        public const string URL_GongDu_30DianZan = "/api/GongDu/30DianZan";
        public const string URL_GongDu_31PingLunDel = "/api/GongDu/31PingLunDel";

        /// <summary>
        /// Uploads (multipart field "files"). The first three answer "files" as one path on the
        /// host, URL_17UploadFile as an array of whole addresses.
        /// </summary>
        public static string URL_UploadTouXiang { get { return OnHost("/api/UploadTouXiang"); } }
        public static string URL_UploadZuoYe { get { return OnHost("/api/UploadZuoYe"); } }
        public static string URL_UploadYinYue { get { return OnHost("/api/UploadYinYue"); } }
        public static string URL_17UploadFile { get { return OnHost("/api/17UploadFile"); } }

        /// <summary>
        /// Sites that relative picture paths (starting with '/') are appended to.
        /// </summary>
        public static string WEBSITE { get { return TSingleton<Native>.Singleton.Host; } }
        public static string WEBSITEQA { get { return TSingleton<Native>.Singleton.Host; } }
        public static string HEADURL { get { return OnHost("/ImgIcon/morentouxiang.png"); } }

        /// <summary>
        /// Pages shown in the web view or shared as links; callers append the query.
        /// </summary>
        public static string DATEILURLV2 { get { return OnHost("/h5/detail.html"); } }
        public const string PAYPANARM = "?stuid={0}&courseid={1}&ggid={2}&token={3}";
        public static string GGIDURL { get { return OnHost("/h5/detail.html?ggid="); } }
        public static string COURSEURL { get { return OnHost("/h5/course.html?courseid="); } }
        public static string BOOKPAYHTML { get { return OnHost("/h5/bookpay.html?"); } }
        public static string BOOKPAYSUCESS { get { return OnHost("/h5/paysuccess.html?"); } }
        public static string GLENNMAL { get { return OnHost("/h5/mall.html?"); } }
        public static string ORDERPATH { get { return OnHost("/h5/order.html?stuid="); } }
        public static string PATHURL { get { return OnHost("/h5/address.html?stuid="); } }
        public static string INVITESHARECUTOM { get { return OnHost("/h5/invite.html"); } }
        public static string TIYANKE { get { return OnHost("/h5/tiyanke"); } }
        public static string EVALUATIONREPORT { get { return OnHost("/h5/report.html"); } }
        public static string BOOKSHARE { get { return OnHost("/h5/share/book.html?"); } }
        public static string ALTHOUGH { get { return OnHost("/h5/share/word.html?"); } }
        public static string LEARNINGSHARING { get { return OnHost("/h5/share/learning.html?"); } }
        public static string FREEZONEAUDIO { get { return OnHost("/h5/share/audio.html?"); } }
        public static string FREEZONEVIDEO { get { return OnHost("/h5/share/video.html?"); } }

        /// <summary>
        /// The sample question of the discussion room.
        /// </summary>
        public const string QuestionID = "";

        private static string OnHost(string path)
        {
            return PathUtils.CombinePath(TSingleton<Native>.Singleton.Host, path);
        }
    }
}
