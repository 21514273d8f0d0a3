/*
 * Holds two lists for one record: KeChengKind, a list of BookCourseKind, and KeCheng, a list of
 * CourseData.
 */
using System.Collections.Generic;


namespace MessageData.ReqAllCourseJsonTypes
{
    public class Data
    {
        public List<BookCourseKind> KeChengKind;
        public List<CourseData> KeCheng;
    }
}
