namespace ReadBook
{   /// <summary>
    /// 详情参数
    /// </summary>
    public class FreeLessonDetailData
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Tittle;

        /// <summary>
        /// 书名
        /// </summary>
        public string BookName;

        /// <summary>
        /// 学习人数
        /// </summary>
        public string PeopleNum;

        /// <summary>
        /// 描述
        /// </summary>
        public string Description;

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Url;

        /// <summary>
        /// id
        /// </summary>
        public string BookID;

        /// <summary>
        /// 类型
        /// </summary>
        public string FreeType;
        /// <summary>
        /// 分享地址
        /// </summary>
     
        public string MianFeiContent;
        /// <summary>
        /// 分享标题
        /// </summary>
        public string MianFeiTitle;
        /// <summary>
        /// 分享连接
        /// </summary>
        public string MianFeiImg;
        /// <summary>
        /// 免费分享的回调
        /// </summary>
        public string MianFeiType;

        /// <summary>
        /// The list item id, which is separate from BookID.
        /// </summary>
        public string ID;
    }
}
