/*
 * Declares plain data holders with public fields and no behaviour. ReqAllCourse pairs status and
 * msg strings with a data object of an outer nested type, and CourseData lists its teachers as
 * Teacher objects. BookCourseKind is not referenced by the other classes in this file.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MessageData 
{
    public class BookCourseKind
    {
        public string Id;
        public string KindName;
        public string ImageURL;
    }

    public class Teacher
    {
        public string Id;
        public string TeacherName;
        public string TeacherImg;
        public string NickName;
        public string Introduce;
        public string IntroImg;
        public int TeacherKind;
        public int RelatedId;
    }

    /// <summary>
    /// Every field except Teacher and IsHide is a string, so a caller that needs any value as a
    /// number or flag must parse it from text first.
    /// </summary>
    public class CourseData
    {
        public string ID;
        public string Kind;
        public string Progress;
        public string Grade;
        public string KeChengName;
        public string WebUrl;
        public string FengMianImg;
        public string BeginTime;
        public string JieShao;
        public string StudyedCoursePlanNum;
        public string CoursePlanNum;
        public string ZiXuanCoursePlanNum;
        public string HaveZiXuanBookCount;
        public string ZiXuanBookCount;
        public string Audition;
        public string IsBegin;
        public string ShowPrice;
        public string TruePrice;
        public string TryVideoUrl;
        public string TryVideoIcon;
        public string IOSPrice;
        public string IOSGoodsId;
        public string YiShouNum;
        public string MaxNum;
        public string IsZiXuanCourse;
        public string BookCount;
        /// <summary>
        /// Stays null unless it is assigned, so code that iterates it needs a null check.
        /// </summary>
        public List<Teacher> Teacher;
        public bool IsHide;
        public string DingDanSource;
        public string ExpireTime;
        public string IsPause;
    }

    public class ReqAllCourse
    {
        public string status;
        public string msg;
        public ReqAllCourseJsonTypes.Data data;
    }
    
}
