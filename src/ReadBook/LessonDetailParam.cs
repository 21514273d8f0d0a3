using System.Collections.Generic;

namespace ReadBook
{
    /// <summary>
    /// What the lesson detail window shows: the course, the book and its plan, videos and audio.
    /// </summary>
    public class LessonDetailParam
    {
        public string CourseID;
        public string CourseBookID;
        public string Jieshao;
        public string Kind;
        public string ISGOBuy;
        public float Jindu;
        public List<MessageData.BookInfo> MyKeChengBookInfo;
        public List<MessageData.BookReadJiHua> BookReadJiHua;
        public List<MessageData.BookYinPin> BookYinPin;
        public MessageData.ReqMyBookInCourseJsonTypes.Book Book;
        public MessageData.CourseData CourseData;
    }
}
