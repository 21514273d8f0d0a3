/*
 * Plain JSON-shaped holders for a book ranking reply. Data nests one StudentInfo and a List of
 * QiTaRen entries, and every value is kept as a string, so any numeric parsing is left to the
 * reader.
 */
using System.Collections.Generic;

namespace MessageData.ReqBookRankingJsonTypes
{
    public class StudentInfo
    {
        public string StudentName;
        public string Icon;
        public string JiFen;
    }
    public class QiTaRen 
    {
        public string PaiMing;
        public string StuId;
        public string StuName;
        public string TouXiang;
        public string JiFen;
    }
    public class Data
    {
        public StudentInfo StudentInfo;
        public string PaiMing;
        public string ShengLv;
        public List<QiTaRen> QiTaRen;
    } 
}
