/*
 * Passed as the window parameter to UISubmitHomeworkWindow, which reads the CourseData, Book and
 * BookInfo IDs for the upload and BookInfo.BookPlanName for its header.
 */
using MessageData;

namespace ReadBook
{
    public class SubmitHomeworkParam
    { 
        public string PlanID;//计划id
        public string CourseBookID;//书籍id
        public string Kind;
        public string ISGOBuy;//是否购买
        public bool IsPortrait = false;//是否为竖版

        public BookInfo BookInfo;
        public CourseData CourseData;
        public ReqMyBookInCourseJsonTypes.Book Book;
    }
}
