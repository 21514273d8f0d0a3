/*
 * Data holds a list of point records plus the current jifen. The jifen total comes as a string,
 * while each record's Category, JiFen and ShengYuAllJiFen are ints.
 */
using System.Collections.Generic;


namespace MessageData.ReqConsumptionJsonTypes
{
    public class Gelunbilist
    {
        public int Id;
        /// <summary>
        /// 分类1表示增加2减少
        /// </summary>
        public int Category;
        /// <summary>
        /// 积分
        /// </summary>
        public int JiFen;
        public int ShengYuAllJiFen;
        /// <summary>
        /// 描述
        /// </summary>
        public string Memo;
        /// <summary>
        /// AddTime is kept as a string and is not parsed into a date.
        /// </summary>
        public string AddTime;
    }

    public class Data
    {
        public List<Gelunbilist> gelunbilist;
        public string jifen;
    }
}
