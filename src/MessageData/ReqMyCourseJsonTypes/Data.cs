/*
 * Holds the MyKeCheng list of CourseData, the only field of this type.
 */
using System.Collections.Generic;


namespace MessageData.ReqMyCourseJsonTypes
{
    public class Data
    {
        public List<CourseData> MyKeCheng;

    }
}
