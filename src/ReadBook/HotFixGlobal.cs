/*
 * Holds app-wide values as static fields, so every screen reads and writes one shared copy that
 * lasts until it is overwritten. The nested classes group the values used around lessons and their
 * books.
 */
using System.Collections.Generic;

namespace ReadBook {
    public static class HotFixGlobal {
        /// <summary>
        /// 打开支付宝就获取支付结果
        /// </summary>
        public static string GetTradeNo;

        /// <summary>
        /// 从ui主界面(点击专区)进入 audio 界面 为了区别添加的标识
        /// </summary>
        public static bool AudioEntrance;
        /// <summary>
        /// 乐播 
        /// </summary>
        public static bool LeboEntrance;


        public static bool IsIOSReview {
            // Always returns false, so every branch that checks this flag takes the non-review
            // path.
            get { return false; }
        }

        /// <summary>
        /// Starts false; nothing in this class sets it.
        /// </summary>
        public static bool IsReqAllData { get; set; } = false;

        public static string CourseId_1_1 = "131";
        public static string CourseId_1_69 = "132";
        public static string CourseId_2_1 = "130";
        public static string CourseId_2_69 = "133";

        /// <summary>
        /// These fields start as null or default values. Readers must allow for null until some
        /// code assigns them.
        /// </summary>
        public static class LessonBooksParams {
            public static string ID;
            public static string Kind;
            public static string ISGOBuy;
            public static Dictionary<string, int> BookDic;
            public static MessageData.CourseData CourseData;
            public static List<MessageData.ReqMyBookInCourseJsonTypes.Book> Books;
        }

        /// <summary>
        /// Like LessonBooksParams, this is shared static state with no reset of its own.
        /// </summary>
        public static class LessonDetailParams {
            public static string CourseID;
            public static string CourseBookID;
            public static string Jieshao;
            public static string Kind;
            public static string ISGOBuy;
            public static float Jindu;
            public static List<MessageData.BookInfo> MyKeChengBookInfo;
            public static List<MessageData.BookReadJiHua> BookReadJiHua;
            public static List<MessageData.BookYinPin> BookYinPin;
            public static MessageData.ReqMyBookInCourseJsonTypes.Book Book;
            public static MessageData.CourseData CourseData;
        }
    }
}
