// Stands in for the app's backend: the state the server keeps in memory. It is loaded at start from
// the seed files in data/ (accounts, catalogue, home page, free zone, schools, cards, mall...) and
// every reply is computed from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace ReadBookServer
{
    public class Account
    {
        public int Id;
        public string Phone = "", Password = "", Name = "", Sex = "", BirthDay = "", Avatar = "1", School = "", BanName = "";
        public string RegTime = "", VipLevel = "0", VipUntil = "", InviteCode = "", InvitedBy = "";
        public int Grade;
        public bool Frozen;
        public Dictionary<string, string> OpenIds = new Dictionary<string, string>();  // LoginType -> openid
        public List<Owned> Courses = new List<Owned>();
        public List<PointEntry> Points = new List<PointEntry>();
        public List<string> SignDays = new List<string>();
        public List<string> ShareDays = new List<string>();
        public Dictionary<string, Lesson> Lessons = new Dictionary<string, Lesson>();      // plan id -> progress
        public Dictionary<string, PaperResult> Papers = new Dictionary<string, PaperResult>(); // plan id -> test result
        public Dictionary<string, int> ReadPages = new Dictionary<string, int>();          // book id -> last page read
        public List<string> FreeStudied = new List<string>();
        public int JiFen { get { return Points.Sum(p => p.Category == 0 ? p.JiFen : -p.JiFen); } }
    }

    public class Owned { public string CourseId = "", Date = "", Expire = "", Source = "1"; public List<string> Books = new List<string>(); public List<string> Sort; }
    public class Lesson { public bool Watched, Ended; public int Seconds; }
    public class PaperResult { public string Score = "", AddTime = ""; public List<AnswerRec> Answers = new List<AnswerRec>(); }
    public class AnswerRec { public int QuestionId, IsCorrect; public string AnswerList = ""; }
    public class PointEntry { public int Id, Category, JiFen, Balance; public string Memo = "", AddTime = "", BookId = ""; }
    public class Token { public string Value = "", Device = "", Issued = ""; public int AccountId; }

    public class Course
    {
        public string Id = "", Kind = "", Name = "", Cover = "", Intro = "", WebUrl = "", Grade = "", BeginTime = "";
        public string ShowPrice = "0", TruePrice = "0", VipPrice = "", Audition = "", TryVideoUrl = "", TryVideoIcon = "", IOSPrice = "", IOSGoodsId = "", MaxNum = "";
        public int Sold, ValidDays = 365, ZiXuanBookCount;
        public bool ZiXuan, Trial;
        public List<string> Books = new List<string>();
        public List<Teacher> Teachers = new List<Teacher>();
    }
    public class Teacher { public string Id = "", TeacherName = "", TeacherImg = "", NickName = "", Introduce = "", IntroImg = ""; public int TeacherKind, RelatedId; }
    public class Kind { public string Id = "", KindName = "", ImageURL = ""; }
    public class Book
    {
        public string Id = "", Name = "", Cover = "", Intro = "", Detail = "", Grade = "", Type = "", Type2 = "", Type3 = "", StudyZhouQi = "";
        public string XueXiZiLiao = "", XueXiZiLiao2 = "", PageNum = "", PageWords = "", WordsNum = "", BeginTime = "", EndTime = "", MuLu = "";
        public string SiWeiImg = "", SiWeiBgColor = "", KeBiaoGuiZe = "";
        public bool Optional;
        public List<Plan> Plans = new List<Plan>();
        public List<ReadStep> ReadPlan = new List<ReadStep>();
        public List<Track> Audio = new List<Track>();
    }
    public class Plan
    {
        public string Id = "", Name = "", ShowType = "1", Intro = "", StudyUrl = "", VideoImg = "", VideoId = "", Duration = "", StudyBeginDate = "", BeginTime = "";
        public HomeworkTask Task;
        public Paper Paper;
    }
    public class HomeworkTask { public string Id = "", Title = "", Explain = "", EndTime = ""; public int WorkType; }
    public class Paper { public string Id = "", Name = "", Introduce = "", ShowPage = "1", Duration = ""; public List<Question> Questions = new List<Question>(); }
    public class Question { public string Id = "", Title = "", Tag = "", Score = "0", ActionType = "1", ShowType = "1", Estimate = "", Timing = "", Category = ""; public List<Choice> Options = new List<Choice>(); }
    public class Choice { public string Id = "", Content = "", IsRight = "0", Group = "", ZiYuanUrl = ""; }
    public class ReadStep { public string Id = "", Name = "", YeMaBegin = "", YeMaEnd = "", Content = ""; }
    public class Track { public string Id = "", Name = "", Url = "", ShiChang = ""; public int Plays; }
    public class Ad { public Dictionary<string, string> Fields = new Dictionary<string, string>(); public List<string> CourseIds = new List<string>(); }
    public class FreeZone { public Dictionary<string, string> Fields = new Dictionary<string, string>(); public int StudyNum; public List<Dictionary<string, string>> Plans = new List<Dictionary<string, string>>(); }
    public class School { public string Id = "", SchoolName = "", ShortName = "", SchoolType = "", Province = "", City = "", District = ""; public int SchoolTypeId, ProvinceId, CityId, DistrictId; }
    public class Region { public string Id = "", Name = ""; }
    public class VipCard { public string Code = "", UsedBy = ""; public int Days = 365; }
    public class Goods { public string Id = "", Name = "", Description = "", ImgSrc = "", Price = "0"; public int JiFen, Stock; public List<string> Imgs = new List<string>(); }
    public class Notice { public string Id = "", Title = "", Content = "", Category = "", LinkUrl = "", ImgUrl = "", BeginTime = "", EndTime = "", AddTime = ""; }
    public class Address { public string Id = "", Name = "", Mobile = "", ProvinceId = "", CityId = "", DistrictId = "", Province = "", City = "", District = "", Detail = ""; public int StuId; }
    public class Homework
    {
        public int Id, StuId, Category, VoiceLen, Rating;
        public string CourseId = "", BookId = "", PlanId = "", Text = "", NeiRong1 = "", NeiRong2 = "", AddTime = "";
        public List<Comment> Comments = new List<Comment>();
        public List<int> Likes = new List<int>();
    }
    public class Comment { public string Content = "", AddTime = "", Teacher = ""; }
    public class Order
    {
        public string TradeNo = "", DingDanId = "", GgId = "", GoodsId = "", AddressId = "", Amount = "0", AddTime = "", PaidTime = "", PayWay = "wechat", PrepayId = "";
        public int StuId, Source = 1;  // 1 course, 2 mall goods
        public bool Paid;
        public List<string> CourseIds = new List<string>();
    }
    public class Feedback { public int StuId; public string Content = "", AddTime = ""; public List<string> Imgs = new List<string>(); }
    public class Thought { public int Id, StuId; public string CommonReadId = "", Content = "", File = "", AddTime = ""; public List<int> Likes = new List<int>(); public List<Thought> Comments = new List<Thought>(); }
    public class Rules { public int SignIn = 5, Share = 10, Video = 2, Homework = 10, Invite = 20; }
    public class Upload { public byte[] Data; public string Type = ""; }

    public class State
    {
        public List<Account> Accounts = new List<Account>();
        public List<Kind> Kinds = new List<Kind>();
        public List<Course> Courses = new List<Course>();
        public List<Book> Books = new List<Book>();
        public List<Ad> Ads = new List<Ad>();
        public List<FreeZone> FreeZones = new List<FreeZone>();
        public List<School> Schools = new List<School>();
        public List<Region> Regions = new List<Region>();
        public List<VipCard> VipCards = new List<VipCard>();
        public List<Goods> Goods = new List<Goods>();
        public List<Notice> Notices = new List<Notice>();
        public List<Address> Addresses = new List<Address>();
        public List<Homework> Homework = new List<Homework>();
        public List<Order> Orders = new List<Order>();
        public List<Feedback> Feedback = new List<Feedback>();
        public List<Thought> Thoughts = new List<Thought>();
        public List<Token> Tokens = new List<Token>();
        public List<string> Log = new List<string>();        // login log, cast log, reading check-ins...
        public Dictionary<string, string> Qr = new Dictionary<string, string>();  // image path -> text it stands for
        public Rules Rules = new Rules();
        public double ClockDays;                              // test-only shift of the server's clock
        public int LastId = 1000;
        [JsonIgnore] public Dictionary<string, Upload> Uploads = new Dictionary<string, Upload>();
        [JsonIgnore] public HashSet<string> Media = new HashSet<string>();

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>Reads every data/*.json file; each holds some of the top-level lists.</summary>
        public static State Load(string dir)
        {
            var all = new JsonObject();
            var media = new HashSet<string>();
            foreach (var file in Directory.GetFiles(dir, "*.json").OrderBy(f => f))
            {
                string text = File.ReadAllText(file);
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, "\"(/media/[^\"]+)\""))
                {
                    media.Add(m.Groups[1].Value);
                }
                foreach (var kv in JsonNode.Parse(text).AsObject().ToList())
                {
                    all[kv.Key] = kv.Value?.DeepClone();
                }
            }
            State s = all.Deserialize<State>(Json);
            s.Media = media;
            foreach (Account a in s.Accounts)
            {
                int balance = 0;
                foreach (PointEntry p in a.Points)
                {
                    p.Balance = balance += p.Category == 0 ? p.JiFen : -p.JiFen;
                }
            }
            s.LastId = Math.Max(s.LastId, s.Homework.Select(h => h.Id).DefaultIfEmpty(0).Max());
            return s;
        }

        [JsonIgnore] public DateTime Now { get { return DateTime.Now.AddDays(ClockDays); } }
        [JsonIgnore] public string NowStr { get { return Now.ToString("yyyy-MM-dd HH:mm:ss"); } }
        [JsonIgnore] public string Today { get { return Now.ToString("yyyy-MM-dd"); } }
        public string NextId() { return (++LastId).ToString(); }

        public Account Acc(string id) { return Accounts.Find(a => a.Id.ToString() == (id ?? "").Trim()); }
        public Course CourseById(string id) { return Courses.Find(c => c.Id == id); }
        public Book BookById(string id) { return Books.Find(b => b.Id == id); }
        public Ad AdById(string id) { return Ads.Find(a => a.Fields.GetValueOrDefault("Id") == id); }
        public Plan PlanById(string id, out Book book)
        {
            book = Books.Find(b => b.Plans.Any(p => p.Id == id));
            return book?.Plans.Find(p => p.Id == id);
        }
        public Owned OwnedOf(Account a, string courseId) { return a?.Courses.Find(o => o.CourseId == courseId); }

        /// <summary>The books a user studies in a course: the chosen ones for a self-chosen course, in the user's order if set.</summary>
        public List<Book> BooksOf(Course c, Account a)
        {
            Owned o = OwnedOf(a, c.Id);
            List<string> ids = c.ZiXuan ? (o?.Books ?? new List<string>()) : c.Books;
            var books = ids.Select(BookById).Where(b => b != null).ToList();
            if (o?.Sort != null)
            {
                books = books.OrderBy(b => o.Sort.IndexOf(b.Id) < 0 ? int.MaxValue : o.Sort.IndexOf(b.Id)).ToList();
            }
            return books;
        }

        public Lesson LessonOf(Account a, string planId)
        {
            if (!a.Lessons.TryGetValue(planId, out Lesson l))
            {
                a.Lessons[planId] = l = new Lesson();
            }
            return l;
        }

        /// <summary>A lesson is done once its homework is in, its test handed in, or (without either) its video watched; a live lesson once it began.</summary>
        public bool Ended(Account a, Plan p)
        {
            if (a == null)
            {
                return false;
            }
            if (p.ShowType == "2" || p.ShowType == "11")
            {
                return DateTime.TryParse(p.StudyBeginDate, out DateTime t) && t < Now;
            }
            if (p.Paper != null)
            {
                return a.Papers.ContainsKey(p.Id);
            }
            return a.Lessons.TryGetValue(p.Id, out Lesson l) && l.Ended;
        }

        public int AddPoints(Account a, int n, string memo, string bookId = "")
        {
            if (n == 0)
            {
                return 0;
            }
            int balance = a.JiFen + n;
            a.Points.Add(new PointEntry { Id = int.Parse(NextId()), Category = n > 0 ? 0 : 1, JiFen = Math.Abs(n), Balance = balance, Memo = memo, AddTime = NowStr, BookId = bookId });
            return n;
        }

        /// <summary>Gives the courses of a paid order (or a free claim) to the user.</summary>
        public void Grant(Account a, IEnumerable<string> courseIds, string source)
        {
            foreach (string id in courseIds)
            {
                Course c = CourseById(id);
                if (c != null && OwnedOf(a, id) == null)
                {
                    a.Courses.Add(new Owned { CourseId = id, Date = NowStr, Expire = Now.AddDays(c.ValidDays).ToString("yyyy-MM-dd HH:mm:ss"), Source = source });
                }
            }
        }

        /// <summary>Accounts by points, best first; equal points keep the older account first.</summary>
        public List<Account> Ranking(Func<Account, int> score)
        {
            return Accounts.OrderByDescending(score).ThenBy(a => a.Id).ToList();
        }
    }
}
