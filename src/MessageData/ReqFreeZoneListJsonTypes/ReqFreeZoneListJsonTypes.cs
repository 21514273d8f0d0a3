using System.Collections.Generic;


namespace MessageData.ReqFreeZoneListJsonTypes
{
    /// <summary>
    /// Free trial course entry.
    /// </summary>
    public class FreeZoneList
    {
        /// <summary>
        /// 免费体验课程的ID
        /// </summary>
        public string Id;
        /// <summary>
        /// 图书ID
        /// </summary>
        public string BookId;
        /// <summary>
        /// 图书封面
        /// </summary>
        public string Img;
        /// <summary>
        /// 跳转免费试听页面
        /// </summary>
        public string WebUrl;
        /// <summary>
        /// 课程名称
        /// </summary>
        public string CourseName;
        /// <summary>
        /// 简介
        /// </summary>
        public string Introduce;
        /// <summary>
        /// 学习人数
        /// </summary>
        public string StudyNum;
        /// <summary>
        /// 免费体验内容类型，默认听名言
        /// </summary>
        public string MianFeiType;
        /// <summary>
        /// 免费体验内容类型的名称
        /// </summary>
        public string MianFeiTitle;
        /// <summary>
        /// 免费体验内容类型的封面
        /// </summary>
        public string MianFeiImg;
        /// <summary>
        /// 免费体验内容类型的描述
        /// </summary>
        public string MianFeiContent;
        /// <summary>
        /// Text like every other field here.
        /// </summary>
        public string YinPinNum;
    }

    /// <summary>
    /// Free zone list, null when absent.
    /// </summary>
    public class Data
    {
        public List<FreeZoneList> FreeZoneList;
    }
}
