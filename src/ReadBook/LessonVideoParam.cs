/*
 * Groups course and plan identifier strings, Kind and ISGOBuy strings, and BookInfo, Book and
 * CourseData references in one object.
 */
using MessageData;

namespace ReadBook
{
    public class LessonVideoParam
    {
        public string courseBookID;
        public string courseName;
        public string planID;
        public string BoolPlanID;
        public string Kind;
        public string ISGOBuy;
        public BookInfo BookInfo;
        public ReqMyBookInCourseJsonTypes.Book Book;
        public CourseData CourseData;
    }
}
