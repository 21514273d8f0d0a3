/*
 * Data lists the courses for one advertisement. Total, SourceTotal and each course's Price are
 * kept as strings, while Id and SalesWay are ints.
 */
using System.Collections.Generic;


namespace MessageData.ReqCourseAdvertisingDetailsJsonTypes
{
    public class CourseList{
        public int Id;
        public string CourseName;
        public string Price;
    }

    public class Data
    {
        public string Total;
        public int Id;
        public string ImageURL;
        public List<CourseList> CourseList;

        public string SourceTotal;
        public int SalesWay;
    }
}
