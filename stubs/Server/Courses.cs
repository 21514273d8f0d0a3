// Stands in for the app's backend: the home page (banners and course cards of each Position), the
// course catalogue, my courses, books and lessons, self-chosen books, and buying: orders stay
// unpaid until a test marks them paid (/__test/pay), which is the only way a course is bought.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ReadBookServer
{
    public partial class Api
    {
        private static readonly string[] AdKeys =
        {
            "Id", "ImageURL", "Title", "Position", "Note1", "Note2", "Note3", "Category", "HuoDongNum", "NumCategory", "SourcePrice", "NowPrice", "CourseName",
            "CourseNote", "IsYouJi", "IOSPrice", "IOSGoodsId", "ItemTitle", "IdSpace", "Sold", "MaxNum", "UpBGcolor", "DownBGColor", "GuangGaoType", "UrlType",
            "AppUrl", "AppId", "BannerImg", "ShiTingUrl", "SalesWay",
        };

        private void CourseRoutes()
        {
            Free("/api/JieKouV2/GetShouYeGuangGao", q => Ok(D("guanggao", S.Ads.Select(ad => AdKeys.ToDictionary(k => k, k => (object)F(ad, k))),
                "CourseAdvertisingDetails", S.Ads.Where(ad => ad.CourseIds.Count > 0).Select(AdDetail))));
            Msg("/api/JieKouV2/GetAllKeCheng", q => Ok(D("KeChengKind", S.Kinds.Select(k => D("Id", k.Id, "KindName", k.KindName, "ImageURL", k.ImageURL)),
                "KeCheng", S.Courses.Select(c => CourseData(c, q.User)))));
            Msg("/api/JieKouV2/GetMyKeCheng/", q => Ok(D("MyKeCheng", MyCourses(q.User))));
            Msg("/api/JieKouV2/GetMyKeChengBook/", q =>
            {
                Account a = Me(q);
                Course c = Owned(a, q["courseid"]);
                var books = S.BooksOf(c, a);
                return Ok(D("MyKeChengBook", books.Select((b, i) => BookData(c, b, a, i, books))));
            });
            Msg("/api/JieKouV2/GetMyKeChengBookInfo/", BookInfo);
            Msg("/api/JieKouV2/GetAllBook", q => Ok(D("BookInfo", S.Books.Where(b => b.Optional).Select((b, i) => D("Id", b.Id, "BookName", b.Name, "BeginTime", b.BeginTime,
                "StudyZhouQi", b.StudyZhouQi, "MuLu", b.MuLu, "VideoId", "", "VideoUrl", "", "XueXiZiLiao", b.XueXiZiLiao, "Sort", (i + 1).ToString(), "IsPause", "0", "AddTime", "",
                "AddWid", "", "XueXiZiLiao2", b.XueXiZiLiao2, "EndTime", b.EndTime, "PageNum", b.PageNum, "PageWords", b.PageWords, "AllWords", b.WordsNum, "FengMianImg", b.Cover,
                "PlanNum", b.Plans.Count.ToString(), "StudyNum", Learners(b).ToString(), "BookGrade", b.Grade, "BookType", b.Type, "BookType2", b.Type2, "BookType3", b.Type3,
                "BookDetail", b.Detail, "BookIntro", b.Intro, "KeBiaoGuiZe", b.KeBiaoGuiZe)))));
            Msg("api/JieKouV2/AddZxBook", AddZxBook);
            Msg("api/JieKouV4/YiGouRenShu", q =>
            {
                int n = Math.Clamp(q.Int("num"), 0, 100);
                Ad ad = S.AdById(q["ggid"]);
                if (ad != null)
                {
                    ad.Fields["Sold"] = (int.TryParse(F(ad, "Sold"), out int sold) ? sold + n : n).ToString();
                }
                Course c = S.CourseById(q["courseid"]);
                if (c != null)
                {
                    c.Sold += n;
                }
                return Ok(D());
            });
            Msg("/api/ShouYe/CourseAdvertisingDetails", q => Ok(S.AdById(q["AdvertisingId"]) is Ad ad ? new[] { AdDetail(ad) } : new object[0]));
            Old("HomePage_Advertisement", q => Ok(S.AdById(q["AdvertisingId"]) is Ad ad ? new[] { AdDetail(ad) } : new object[0]));
            Msg("/api/JieKouV4/AppWeChatPay/", q =>
            {
                Order o = NewCourseOrder(Me(q), q["courseid"], q["ggid"]);
                return Ok(D("tradeno", o.TradeNo, "dingdanid", o.DingDanId, "WeChatPayInfo", PayInfo(o)));
            });
            Msg("/api/JieKouV4/AppWeChatPayQuery/", q =>
            {
                Order o = MyOrder(Me(q), q["tradeno"], q["dingdanid"]);
                return Ok(D("isPaySucc", o?.Paid == true ? "1" : "0", "errorinfo", o == null ? "订单不存在" : ""));
            });
            Msg("/api/JieKouV2/InsertDingDanInfo/", q =>
            {
                Order o = NewCourseOrder(Me(q), q["courseid"], q["ggid"]);
                o.PayWay = "apple";
                return Ok(D("tradeno", o.TradeNo, "dingdanid", o.DingDanId));
            });
            // An App Store receipt cannot be checked here, so only an order a test marked paid reads paid.
            Msg("/api/JieKouV2/UpdateDingDanInfo/", q => Ok(D("isPaySucc", MyOrder(Me(q), q["tradeno"], q["dingdanid"])?.Paid == true ? "1" : "0")));
            // What the free trial-lesson H5 page (URLS.TIYANKE) does when the child claims it.
            Free("/h5/tiyanke", q =>
            {
                Account a = q.User ?? S.Acc(q["studentid"]) ?? throw new Fail("0", "请先登录");
                var trial = S.Courses.Where(c => c.Trial && Money(c.TruePrice) == 0).ToList();
                if (trial.Any(c => S.OwnedOf(a, c.Id) != null))
                {
                    return Ok(D("result", false), "已领取过体验课");
                }
                S.Grant(a, trial.Select(c => c.Id), "5");
                return Ok(D("result", trial.Count > 0, "MyKeCheng", MyCourses(a)));
            });
            Old("HanJiaCourse", q => Rows(D("CourseList", AdCourses(S.AdById(q["GuangGaoId"])).Select(c => D("CourseName", c.Name, "CourseId", c.Id, "Grade", c.Grade, "Icon", c.Cover)))));
            Old("HanJiaBuyCourse", q =>
            {
                // The holiday courses are signed up for free; one with a price needs a paid order.
                Account a = Me(q);
                var ids = Ids(q["CourseList"]);
                var courses = ids.Count > 0 ? ids.Select(S.CourseById).Where(c => c != null).ToList() : AdCourses(S.AdById(q["GuangGaoId"]));
                string result = courses.Count == 0 || courses.Any(c => Money(c.TruePrice) > 0) ? "ERROR" : courses.All(c => S.OwnedOf(a, c.Id) != null) ? "Have" : "SUCCESS";
                if (result == "SUCCESS")
                {
                    S.Grant(a, courses.Select(c => c.Id), "1");
                }
                return Rows(D("Result", result, "WoDeKeCheng", LegacyCourses(a, true)));
            });
            Old("2H5Info_CourseBook1", q =>
            {
                Course c = S.CourseById(q["CourseId"]) ?? throw new Fail("0", "课程不存在");
                return Rows(D("orignalprice", Money(c.TruePrice), "VipDengJi", q.User?.VipLevel ?? "0", "vipprice", Money(c.VipPrice == "" ? c.TruePrice : c.VipPrice), "Pictures", c.Cover));
            });
            Old("WeChatPlaceOrder", q => PlaceOrder(q, q["CourseId"], ""));
            Old("AdvertisingWeChatPlaceOrder", q => PlaceOrder(q, q["CourseList"], q["AdvertisingId"]));
            Old("OrderDetails", q => S.Orders.Find(o => o.TradeNo == q["TradeNo"]) is Order o ? Rows(OrderDetail(o)) : Rows());
            Old("WeChatPay2", q =>
            {
                Order o = S.Orders.Find(x => x.TradeNo == q["TradeNo"]);
                string error = o == null ? "订单不存在" : o.Paid ? "订单已支付" : (int)OrderDetail(o)["LostTime"] == 0 ? "订单已过期" : "";
                return Rows(D("result", error == "" ? "True" : "False", "errorInfo", error, "WeChatPayInfo", error == "" ? PayInfo(o) : null));
            });
            Old("Pay_WeChatPayQuery", q =>
            {
                Order o = S.Orders.Find(x => x.TradeNo == q["TradeNo"]);
                Account a = o == null ? null : S.Acc(o.StuId.ToString());
                return o == null || a == null ? Rows() : Rows(D("result", o.Paid ? "1" : "2", "WoDeKeCheng", LegacyCourses(a, true), "CourseQuery", LegacyCourses(a, false), "ErrorInfo", ""));
            });
            Old("MyOrderList", q => Env("99999", "SUCCESS", S.Orders.Where(o => o.StuId == Me(q).Id).ToList().Select(o => D("DataSource", o.Source.ToString(), "PayState", o.Paid ? "1" : "0",
                "TradeNo", o.TradeNo, "TuanGouLostTime", 0, "TuanGou", new object[0], "CourseName", OrderName(o), "Total", o.Amount, "AddTime", o.AddTime))));
            Old("SaveCourseBookSort", q =>
            {
                Account a = Me(q);
                var ids = Ids(q["CourseBookIdList"]);
                Owned o = a.Courses.Find(x => S.CourseById(x.CourseId) is Course c && ids.Count > 0 && S.BooksOf(c, a).Any(b => b.Id == ids[0])) ?? throw new Fail("0", "请先购买该课程");
                o.Sort = ids;
                return Rows(D("WoDeKeCheng", LegacyCourses(a, true)));
            });
        }

        private static string F(Ad ad, string key) { return ad.Fields.GetValueOrDefault(key) ?? ""; }
        private static decimal Money(string s) { return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal m) ? m : 0; }
        private static string MoneyText(decimal m) { return m.ToString("0.##", CultureInfo.InvariantCulture); }
        private static List<string> Ids(string list) { return (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList(); }
        private List<Course> AdCourses(Ad ad) { return ad == null ? new List<Course>() : ad.CourseIds.Select(S.CourseById).Where(c => c != null).ToList(); }
        private int Learners(Book b) { return S.Accounts.Count(a => a.Courses.Any(o => S.CourseById(o.CourseId) is Course c && S.BooksOf(c, a).Contains(b))); }

        /// <summary>A promotion's courses; SalesWay 1 sells them together at NowPrice.</summary>
        private Dictionary<string, object> AdDetail(Ad ad)
        {
            var courses = AdCourses(ad);
            decimal total = F(ad, "SalesWay") == "1" ? Money(F(ad, "NowPrice")) : courses.Sum(c => Money(c.TruePrice));
            return D("Total", MoneyText(total), "Id", int.TryParse(F(ad, "Id"), out int id) ? id : 0, "ImageURL", F(ad, "ImageURL"),
                "CourseList", courses.Select(c => D("Id", int.Parse(c.Id), "CourseName", c.Name, "Price", c.TruePrice)),
                "SourceTotal", MoneyText(courses.Sum(c => Money(c.ShowPrice))), "SalesWay", int.TryParse(F(ad, "SalesWay"), out int way) ? way : 0);
        }

        private List<Dictionary<string, object>> MyCourses(Account a)
        {
            return a == null ? new List<Dictionary<string, object>>() : a.Courses.Select(o => S.CourseById(o.CourseId)).Where(c => c != null).Select(c => CourseData(c, a)).ToList();
        }

        /// <summary>The course as the user sees it: progress counts over the books the user studies in it.</summary>
        private Dictionary<string, object> CourseData(Course c, Account a)
        {
            Owned o = S.OwnedOf(a, c.Id);
            var books = S.BooksOf(c, a);
            int plans = books.Sum(b => b.Plans.Count), done = books.Sum(b => b.Plans.Count(p => S.Ended(a, p)));
            bool begun = !DateTime.TryParse(c.BeginTime, out DateTime begin) || begin <= S.Now;
            return D("ID", c.Id, "Kind", c.Kind, "Progress", plans == 0 ? "0" : (done * 100 / plans).ToString(), "Grade", c.Grade, "KeChengName", c.Name, "WebUrl", c.WebUrl,
                "FengMianImg", c.Cover, "BeginTime", c.BeginTime, "JieShao", c.Intro, "StudyedCoursePlanNum", done.ToString(), "CoursePlanNum", plans.ToString(),
                "ZiXuanCoursePlanNum", c.ZiXuan ? plans.ToString() : "0", "HaveZiXuanBookCount", c.ZiXuan ? (o?.Books.Count ?? 0).ToString() : "0",
                "ZiXuanBookCount", c.ZiXuan ? c.ZiXuanBookCount.ToString() : "0", "Audition", c.Audition, "IsBegin", begun ? "1" : "0", "ShowPrice", c.ShowPrice,
                "TruePrice", c.TruePrice, "TryVideoUrl", c.TryVideoUrl, "TryVideoIcon", c.TryVideoIcon, "IOSPrice", c.IOSPrice, "IOSGoodsId", c.IOSGoodsId,
                "YiShouNum", (c.Sold + S.Accounts.Count(x => S.OwnedOf(x, c.Id) != null)).ToString(), "MaxNum", c.MaxNum, "IsZiXuanCourse", c.ZiXuan ? "1" : "0",
                "BookCount", (c.ZiXuan ? c.ZiXuanBookCount : c.Books.Count).ToString(), "Teacher", c.Teachers, "DingDanSource", o?.Source ?? "",
                "ExpireTime", o?.Expire ?? "", "IsPause", "0");
        }

        /// <summary>A book of a course: locked until the book before it is done; IsCePing "0" while the test of the book before is not handed in.</summary>
        private Dictionary<string, object> BookData(Course c, Book b, Account a, int index, List<Book> books)
        {
            Book prev = index > 0 ? books[index - 1] : null;
            int done = b.Plans.Count(p => S.Ended(a, p));
            bool prevDone = prev == null || prev.Plans.All(p => S.Ended(a, p));
            bool prevTested = prev == null || prev.Plans.Where(p => p.Paper != null).All(p => S.Ended(a, p));
            return D("ID", b.Id, "BookName", b.Name, "FengMianImg", b.Cover, "StudyZhouQi", b.StudyZhouQi, "XueXiZiLiao", b.XueXiZiLiao, "XueXiZiLiao2", b.XueXiZiLiao2,
                "PageWords", b.PageWords, "PageNum", b.PageNum, "WordsNum", b.WordsNum, "BeginTime", b.BeginTime, "EndTime", b.EndTime,
                "Progress", b.Plans.Count == 0 ? "0" : (done * 100 / b.Plans.Count).ToString(), "SiWeiBgColor", b.SiWeiBgColor, "SiWeiImg", b.SiWeiImg,
                "SiWeiIsPause", b.SiWeiImg == "" ? "1" : "0", "IsLock", prevDone ? "0" : "1", "IsCePing", prevTested ? "1" : "0", "PlanNum", b.Plans.Count.ToString(),
                "StudyNum", Learners(b).ToString(), "BookGrade", b.Grade, "BookType", b.Type, "BookDetail", b.Detail, "BookIntro", b.Intro,
                "StudyedCoursePlanNum", done.ToString(), "KeBiaoGuiZe", b.KeBiaoGuiZe, "Teacher", c.Teachers);
        }

        /// <summary>The course, if the user holds it and it has not expired.</summary>
        private Course Owned(Account a, string courseId)
        {
            Course c = S.CourseById(courseId) ?? throw new Fail("0", "课程不存在");
            Owned o = S.OwnedOf(a, courseId) ?? throw new Fail("0", "请先购买该课程");
            if (DateTime.TryParse(o.Expire, out DateTime end) && end <= S.Now)
            {
                throw new Fail("0", "课程已到期，请联系老师重新购买");
            }
            return c;
        }

        private object BookInfo(Req q)
        {
            Account a = Me(q);
            Course c = Owned(a, q["courseid"]);
            Book b = S.BooksOf(c, a).Find(x => x.Id == q["bookid"]) ?? throw new Fail("0", "课程中没有这本书");
            var books = S.BooksOf(c, a);
            int done = b.Plans.Count(p => S.Ended(a, p));
            // A live lesson's room (StudyUrl) reads "0" until the lesson begins.
            var plans = b.Plans.Select((p, i) =>
            {
                Lesson l = a.Lessons.GetValueOrDefault(p.Id);
                bool ended = S.Ended(a, p);
                return D("Id", p.Id, "BookPlanName", p.Name, "StudyZhouQi", b.StudyZhouQi, "PlanIntroduce", p.Intro, "DayIndex", (i + 1).ToString(), "ShowType", p.ShowType,
                    "StudyTime", p.StudyBeginDate, "IsStudy", l?.Watched == true ? "1" : "0", "StudyUrl", (p.ShowType == "2" || p.ShowType == "11") && !ended ? "0" : p.StudyUrl, "Gradle", b.Grade, "VideoImg", p.VideoImg, "IsLock", "0",
                    "VideoId", p.VideoId, "Duration", p.Paper?.Duration ?? p.Duration, "IsEnd", ended ? "1" : "0", "IsCePing", p.Paper == null || ended ? "1" : "0",
                    "BeginTime", p.BeginTime, "IsWatchVideo", l?.Watched == true ? "1" : "0", "BeginThenAdd", p.StudyBeginDate, "StudyBeginDate", p.StudyBeginDate,
                    "PlanNum", b.Plans.Count.ToString(), "StudyNum", Learners(b).ToString(), "BookGrade", b.Grade, "BookType", b.Type, "BookDetail", b.Detail,
                    "BookIntro", b.Intro, "StudyedCoursePlanNum", done.ToString(), "BookType2", b.Type2, "BookType3", b.Type3);
            });
            return Ok(D("MyKeChengBookInfo", plans,
                "BookReadJiHua", b.ReadPlan.Select((r, i) => D("Id", r.Id, "Name", r.Name, "YeMaBegin", r.YeMaBegin, "YeMaEnd", r.YeMaEnd, "Content", r.Content, "Sort", (i + 1).ToString())),
                "BookYinPin", b.Audio.Select((t, i) => D("Id", t.Id, "Name", t.Name, "Url", t.Url, "Sort", (i + 1).ToString(), "ShiChang", t.ShiChang, "BoFangNum", t.Plays.ToString()))));
        }

        /// <summary>Adds chosen books to a self-chosen course the user holds, up to its allowance, each book once.</summary>
        private object AddZxBook(Req q)
        {
            Account a = Me(q);
            Course c = Owned(a, q["courseid"]);
            Owned o = S.OwnedOf(a, c.Id);
            var ids = Ids(q["bookid"]);
            if (!c.ZiXuan)
            {
                throw new Fail("0", "该课程不能选书");
            }
            if (ids.Count == 0)
            {
                throw new Fail("0", "请选择图书");
            }
            if (ids.Any(id => S.BookById(id)?.Optional != true))
            {
                throw new Fail("0", "图书不存在");
            }
            if (ids.Distinct().Count() != ids.Count || ids.Any(o.Books.Contains))
            {
                throw new Fail("0", "一本书只能买一次哦！");
            }
            if (o.Books.Count + ids.Count > c.ZiXuanBookCount)
            {
                throw new Fail("0", "最多可选" + c.ZiXuanBookCount + "本");
            }
            o.Books.AddRange(ids);
            return Env("99999", "选购成功", null);
        }

        /// <summary>
        /// The order page (URLS.BOOKPAYHTML): the courses, the total and the student's addresses. Choosing an address tells the
        /// app it is set (hybird://method/addressexit), as the page's script does.
        /// </summary>
        private string OrderPage(string stuId, string courseIds, string ggid)
        {
            Ad ad = S.AdById(ggid);
            var ids = Ids(courseIds);
            var courses = ids.Count > 0 ? ids.Select(S.CourseById).Where(c => c != null).ToList() : AdCourses(ad);
            decimal amount = ad != null && ids.Count == 0 && F(ad, "SalesWay") == "1" ? Money(F(ad, "NowPrice")) : courses.Sum(c => Money(c.TruePrice));
            var html = new StringBuilder("<html><body><h1>订单确认</h1>");
            courses.ForEach(c => html.Append("<p>" + WebUtility.HtmlEncode(c.Name) + " ￥" + c.TruePrice + "</p>"));
            html.Append("<p>合计 ￥" + MoneyText(amount) + "</p>");
            var addresses = S.Addresses.Where(x => x.StuId.ToString() == stuId).ToList();
            addresses.ForEach(x => html.Append("<a href=\"hybird://method/addressexit?id=" + x.Id + "\">" + WebUtility.HtmlEncode("寄到 " + x.Name + " " + x.Mobile + " "
                + x.Province + x.City + x.District + x.Detail) + "</a>"));
            return html.Append(addresses.Count == 0 ? "<p>请添加收货地址</p></body></html>" : "</body></html>").ToString();
        }

        /// <summary>An unpaid order for the given courses, or the promotion's courses; a course already held answers 40005.</summary>
        private Order NewCourseOrder(Account a, string courseIds, string ggid)
        {
            Ad ad = S.AdById(ggid);
            var ids = Ids(courseIds);
            var courses = ids.Count > 0 ? ids.Select(id => S.CourseById(id) ?? throw new Fail("0", "课程不存在")).ToList() : AdCourses(ad);
            if (courses.Count == 0)
            {
                throw new Fail("0", "请选择课程");
            }
            if (courses.Any(c => S.OwnedOf(a, c.Id) != null))
            {
                throw new Fail("40005", "您这个课程已经购买过了，请换一个");
            }
            decimal amount = ad != null && ids.Count == 0 && F(ad, "SalesWay") == "1" ? Money(F(ad, "NowPrice")) : courses.Sum(c => Money(c.TruePrice));
            Order o = NewOrder(a, 1, MoneyText(amount));
            o.CourseIds = courses.Select(c => c.Id).ToList();
            o.GgId = ad == null ? "" : F(ad, "Id");
            return o;
        }

        private Order NewOrder(Account a, int source, string amount)
        {
            string id = S.NextId();
            var o = new Order { TradeNo = "RB" + S.Now.ToString("yyyyMMddHHmmss") + id, DingDanId = id, StuId = a.Id, Source = source, Amount = amount, AddTime = S.NowStr, PrepayId = "wx" + Guid.NewGuid().ToString("N") };
            S.Orders.Add(o);
            return o;
        }

        private Order MyOrder(Account a, string tradeNo, string dingdanId)
        {
            return S.Orders.Find(o => o.StuId == a.Id && ((tradeNo != "" && o.TradeNo == tradeNo) || (dingdanId != "" && o.DingDanId == dingdanId)));
        }

        /// <summary>What WeChat's SDK needs to start paying the order (the pay stand-in answers unpaid).</summary>
        private Dictionary<string, object> PayInfo(Order o)
        {
            string nonce = Guid.NewGuid().ToString("N").Substring(0, 16), stamp = new DateTimeOffset(S.Now).ToUnixTimeSeconds().ToString();
            // WeChat's app payment signs all six fields (appid, noncestr, package, partnerid,
            // prepayid, timestamp), sorted by name and followed by the merchant's API key; this
            // sign covers only noncestr, prepayid and timestamp, with no key.
            string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("noncestr=" + nonce + "&prepayid=" + o.PrepayId + "&timestamp=" + stamp)));
            return D("appid", "", "partnerid", "", "prepayid", o.PrepayId, "package", "Sign=WXPay", "noncestr", nonce, "timestamp", stamp, "sign", sign);
        }

        private string OrderName(Order o)
        {
            return o.Source == 2 ? S.Goods.Find(g => g.Id == o.GoodsId)?.Name ?? "" : string.Join(",", o.CourseIds.Select(id => S.CourseById(id)?.Name));
        }

        /// <summary>An unpaid order can be paid for 30 minutes.</summary>
        private Dictionary<string, object> OrderDetail(Order o)
        {
            int left = o.Paid ? 0 : Math.Max(0, (int)(DateTime.Parse(o.AddTime).AddMinutes(30) - S.Now).TotalSeconds);
            return D("CourseName", OrderName(o), "Total", o.Amount, "AddTime", o.AddTime, "LostTime", left, "TradeNo", o.TradeNo);
        }

        private object PlaceOrder(Req q, string courseIds, string ggid)
        {
            Order o;
            try
            {
                o = NewCourseOrder(Me(q), courseIds, ggid);
            }
            catch (Fail f)
            {
                return Rows(D("errorInfo", f.Message));
            }
            return Rows(D("errorInfo", "", "OrderDetails", OrderDetail(o), "TradeNo", o.TradeNo));
        }

        /// <summary>The old course format (GetAllData, the old buying flow): mine, or the whole catalogue.</summary>
        private List<Dictionary<string, object>> LegacyCourses(Account a, bool mine)
        {
            var courses = mine ? a.Courses.Select(o => S.CourseById(o.CourseId)).Where(c => c != null) : S.Courses;
            return courses.Select(c =>
            {
                var books = S.BooksOf(c, a);
                int plans = books.Sum(b => b.Plans.Count), done = books.Sum(b => b.Plans.Count(p => S.Ended(a, p)));
                return D("ID", int.Parse(c.Id), "Kind", c.Kind, "Progress", plans == 0 ? "0" : (done * 100 / plans).ToString(), "KeChengName", c.Name, "WebUrl", c.WebUrl,
                    "FengMianImg", c.Cover, "ShiPin", c.Audition, "ShiPinImg", c.TryVideoIcon, "NoYes", S.OwnedOf(a, c.Id) != null ? "1" : "0", "JieShao", c.Intro,
                    "Grade", c.Grade, "BeginTime", c.BeginTime, "Audition", c.Audition,
                    "BookPlan", books.Select(b => D("ID", b.Id, "Name", b.Name, "XueXiZiLiao", b.XueXiZiLiao, "ZhouQi", b.StudyZhouQi, "ZiLiao", b.XueXiZiLiao2,
                        "EndTime", b.EndTime, "GoTime", b.BeginTime, "FengMianImg", b.Cover, "ShiPinImg", "", "JieShao", b.Intro, "ShiPin", "",
                        "IsBegin", DateTime.TryParse(b.BeginTime, out DateTime t) && t > S.Now ? 0 : 1, "PageWords", b.PageWords, "PageNum", b.PageNum, "WordsNum", b.WordsNum,
                        "MuLu", new object[0], "JiHua", new object[0], "HomeWork", new object[0],
                        "YinPin", b.Audio.Select(x => D("Name", x.Name, "Url", x.Url, "ID", x.Id, "ShiChang", x.ShiChang, "BoFangNum", x.Plays.ToString(), "IsEnd", "0")),
                        "YueDuJiHua", b.ReadPlan.Select(r => D("YeMaBegin", r.YeMaBegin, "Name", r.Name, "ID", r.Id, "YeMaEnd", r.YeMaEnd)),
                        "Ranking", new[] { D() })));
            }).ToList();
        }
    }
}
