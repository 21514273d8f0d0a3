/*
 * Data holds a MessageList plus three counts, all strings. Each MessageList entry also keeps
 * BeginTime, EndTime, AddTime, Category and IsPause as text. Any comparison or count arithmetic
 * needs parsing first.
 */
using System.Collections.Generic;


namespace MessageData.ReqSystemNotifyJsonTypes
{
    public class MessageList
    {
        public string Id;
        public string Title;
        public string Content;
        public string Category;
        public string LinkUrl;
        public string ImgUrl;
        public string BeginTime;
        public string EndTime;
        public string IsPause;
        public string AddTime;
        public string AddWid;
    }

    public class Data
    {
        public List<MessageList> MessageList;
        /// <summary>
        /// 课程通知数
        /// </summary>
        public string CourseNotifyCount;
        /// <summary>
        /// 系统通知数
        /// </summary>
        public string SysNotifyCount;
        /// <summary>
        /// 科币提现
        /// </summary>
        public string HuiFuDzNotifyCount;
    }
}
