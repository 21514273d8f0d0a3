/*
 * Data holds a ZuoYeList, and each entry nests its own CommentList. Every field at both levels is
 * a string, counts such as ZanNumber and CommentNumber included. This CommentList is a different
 * type from ReqZuoYeListJsonTypes.CommentList, which has only Content and AddTime.
 */
using System;
using System.Collections.Generic;


namespace MessageData.ReqTaskdetailsJsonTypes
{
    public class CommentList
    {
        public string Id;
        public string YD_StudentZuoYeId;
        public string YD_StudentId;
        public string Content;
        public string AddTime;
        public string IsPause;
        public string LeiBie;
        public string Icon;
        public string StudentName;
    }

    public class ZuoYeList
    {
        public string Id;
        public string YD_StudentPlanId;
        public string YD_StudentId;
        public string YD_StudyRenWuId;
        public string ZuoYeContent;
        public string Category;
        public string AddTime;
        public string NeiRong1;
        public string NeiRong2;
        public string Type;
        public string IsPause;
        public string Rating;
        public string CourseListId;
        public string ZanNumber;
        public string CommentNumber;
        public string IsZan;
        public string KeShiName;
        public List<CommentList> CommentList;
    }

    public class Data
    {
        public List<ZuoYeList> ZuoYeList;
    }
}
