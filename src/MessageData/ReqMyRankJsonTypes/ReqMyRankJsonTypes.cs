/*
 * Data holds a StudentInfo, a QiTaRen list, PaiMing and ShengLv. Every field in this file is a
 * string, so ranks and scores must be parsed before they are compared or added.
 */
using System.Collections.Generic;


namespace MessageData.ReqMyRankJsonTypes
{
    public class StudentInfo
    {
        public string StudentName;
        public string Icon;
        /// <summary>
        /// 科币
        /// </summary>
        public string ChangXiangJiFen;
    }

    public class QiTaRen
    {
        public string PaiMing;
        public string StuId;
        public string StuName;
        public string TouXiang;
        /// <summary>
        /// 科币
        /// </summary>
        public string JiFen;
    }

    public class Data
    {
        public StudentInfo StudentInfo;
        public List<QiTaRen> QiTaRen;
        public string PaiMing;
        public string ShengLv;
    }
}
