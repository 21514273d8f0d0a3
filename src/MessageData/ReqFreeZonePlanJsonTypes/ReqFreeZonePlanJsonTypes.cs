using System.Collections.Generic;


namespace MessageData.ReqFreeZonePlanJsonTypes
{
    /// <summary>
    /// Free plan entry. Every field, including ShowType and IsStudy, is text.
    /// </summary>
    public class FreePlanList
    {
        /// <summary>
        /// 计划的ID
        /// </summary>
        public string Id;
        /// <summary>
        /// 计划名称
        /// </summary>
        public string BookPlanName;
        /// <summary>
        /// 计划简介
        /// </summary>
        public string PlanIntroduce;
        /// <summary>
        /// 显示类型：1直接显示链接,2表示算卦显示类型
        /// </summary>
        public string ShowType;
        /// <summary>
        /// 点击后连接的Url地址
        /// </summary>
        public string StudyUrl;
        /// <summary>
        /// 视频封面
        /// </summary>
        public string VideoImg;
        /// <summary>
        /// 计划对应视频
        /// </summary>
        public string VideoId;
        /// <summary>
        /// 计划对应的免费体验类型名称，默认听名言
        /// </summary>
        public string MianFeiName;
        /// <summary>
        /// 0：未体验，1已体验！
        /// </summary>
        public string IsStudy;
        /// <summary>
        /// 计划对应视频名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 计划对应视频URL
        /// </summary>
        public string Url;
        /// <summary>
        /// 计划对应视频排序
        /// </summary>
        public string Sort;
        /// <summary>
        /// 计划对应视频时长
        /// </summary>
        public string ShiChang;
        /// <summary>
        /// 计划对应视频播放次数
        /// </summary>
        public string BoFangNum;
    }

    /// <summary>
    /// Free plan list, null when absent.
    /// </summary>
    public class Data
    {
        public List<FreePlanList> FreePlanList;
    }
}
