/*
 * Describes books with their Teacher list and caches book lists per course id in BooksData. Update
 * copies the MyKeChengBook reference from another instance, and AddBooks stores or replaces a
 * course's list. GetBooks points MyKeChengBook at the cached list and returns this same object,
 * not a copy. UpdateBookData replaces one Book, matched by ID, inside a cached list. Most Book
 * fields are strings, counts and times included.
 */
using System;
using System.Collections.Generic;
using SolreLor;

namespace MessageData.ReqMyBookInCourseJsonTypes
{
    public class Teacher
    {
        public string Id;
        public string TeacherName;
        public string TeacherImg;
        public string NickName;
        public string Introduce;
        public string IntroImg;
        /// <summary>
        /// TeacherKind and RelatedId are the only int fields of Teacher; Id is a string.
        /// </summary>
        public int TeacherKind;
        public int RelatedId;
    }

    /// <summary>
    /// 课程
    /// </summary>
    public class Book
    {
        /// <summary>
        /// 图书id
        /// </summary>
        public string ID;
        /// <summary>
        /// 图书名称
        /// </summary>
        public string BookName;
        /// <summary>
        /// 封面图片
        /// </summary>
        public string FengMianImg;
        /// <summary>
        /// 学习周期——
        /// </summary>
        public string StudyZhouQi;
        public string XueXiZiLiao;
        public string XueXiZiLiao2;
        /// <summary>
        /// 每页平均词数
        /// </summary>
        public string PageWords;
        /// <summary>
        /// 总页数
        /// </summary>
        public string PageNum;
        /// <summary>
        /// 总词数
        /// </summary>
        public string WordsNum;
        /// <summary>
        /// 计划开始时间——
        /// </summary>
        public string BeginTime;
        /// <summary>
        /// 计划结束时间——
        /// </summary>
        public string EndTime;
        /// <summary>
        /// 进度——
        /// </summary>
        public string Progress;
        /// <summary>
        /// 思维图背景色
        /// </summary>
        public string SiWeiBgColor;
        /// <summary>
        /// 思维图图片
        /// </summary>
        public string SiWeiImg;
        /// <summary>
        /// 暂停状态——
        /// </summary>
        public string SiWeiIsPause;
        /// <summary>
        /// 学员课程锁定，0未锁定，1锁定
        /// </summary>
        public string IsLock;
        /// <summary>
        /// 产品是否是测评专用，1是，0否
        /// </summary>
        public string IsCePing;
        /// <summary>
        /// 计划数量
        /// </summary>
        public string PlanNum;
        /// <summary>
        /// 已学计划数量——
        /// </summary>
        public string StudyNum;
        /// <summary>
        /// 图书的等级
        /// </summary>
        public string BookGrade;
        /// <summary>
        /// 图书的类型：专业，非专业
        /// </summary>
        public string BookType;
        /// <summary>
        /// 图书的详细介绍
        /// </summary>
        public string BookDetail;
        /// <summary>
        /// 思维导图的图书简介
        /// </summary>
        public string BookIntro;
        /// <summary>
        /// 已完成的课时
        /// </summary>
        public string StudyedCoursePlanNum;
        /// <summary>
        /// 课程规则介绍链接地址
        /// </summary>
        public string KeBiaoGuiZe;
        /// <summary>
        /// 思维导图教师
        /// </summary>
        public List<Teacher> Teacher;
    }

    public class BooksData : GSingleData<BooksData>.UpdateSingle
    {
        public List<Book> MyKeChengBook;

        /// <summary>
        /// Keys are course ids; each value is the list of Book stored by AddBooks, held by
        /// reference.
        /// </summary>
        public Dictionary<string, List<Book>> CourseDic = new Dictionary<string, List<Book>>();

        /// <summary>
        /// Takes the other object's list reference and leaves this object's CourseDic untouched.
        /// </summary>
        public void Update(BooksData booksData){
            this.MyKeChengBook = booksData.MyKeChengBook;
        }

        /// <summary>
        /// Ignores null books or an empty courseid. A second call for the same course replaces its
        /// list. If the dictionary was null, it is rebuilt first.
        /// </summary>
        public void AddBooks(string courseid, List<Book> books)
        {
            if (CourseDic == null)
            {
                CourseDic = new Dictionary<string, List<Book>>();
                CourseDic.Clear();
            }
            if (books == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(courseid))
            {
                return;
            }
            if (CourseDic.ContainsKey(courseid))
            {
                CourseDic[courseid] = books;
                return;
            }
            CourseDic.Add(courseid, books); 
        }

        /// <summary>
        /// Changes this object: MyKeChengBook is set to the cached list and this is returned. So
        /// calling it for course A and then course B leaves both results showing B. For an empty or
        /// unknown id it returns null and leaves MyKeChengBook as it was.
        /// </summary>
        public BooksData GetBooks(string courseid){
            if (string.IsNullOrEmpty(courseid))
            {
                return null;
            }
            if (CourseDic == null){
                return null;
            }
            if (CourseDic.ContainsKey(courseid))
            {
                this.MyKeChengBook = CourseDic[courseid];
                return this;
            }
            return null;
        }

        /// <summary>
        /// Returns true only for a non-empty id present in the cache; the list content is not
        /// checked.
        /// </summary>
        public bool IsHaveBookInCourses(string courseid){
            if (string.IsNullOrEmpty(courseid))
            {
                return false;
            }
            if (CourseDic == null)
            {
                return false;
            }
            return CourseDic.ContainsKey(courseid);
        }

        /// <summary>
        /// Returns without doing anything if any argument is missing or the course is not cached.
        /// </summary>
        public void UpdateBookData(string courseid, string bookid, Book book){
            if(string.IsNullOrEmpty(courseid)){
                return;
            }
            if (string.IsNullOrEmpty(bookid))
            {
                return;
            }
            if(book == null){
                return;
            }
            if (CourseDic == null)
            {
                return;
            }
            if (CourseDic.ContainsKey(courseid))
            {
                UpdateBookByID(bookid, CourseDic[courseid], book);
            }
        }

        /// <summary>
        /// Replaces, in place, each Book whose ID equals bookid. The list comes from CourseDic, so
        /// the change is visible through MyKeChengBook whenever it points at the same list.
        /// </summary>
        public void UpdateBookByID(string bookid, List<Book> books, Book book){
            if(string.IsNullOrEmpty(bookid)){
                return;
            }
            if(books == null){
                return;
            }
            if(book == null){
                return;
            }
            for (int i = 0; i < books.Count; i++)
            {
                if (books[i].ID.Equals(bookid))
                {
                    books[i] = book;
                }
            }
        }

        /// <summary>
        /// Empties the cache but not MyKeChengBook, which may still reference a list taken from it.
        /// </summary>
        public void Clear(){
            if (CourseDic == null)
            {
                return;
            }
            CourseDic.Clear();
        }
    }
}
