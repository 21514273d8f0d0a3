// Stands in for the app's backend: sign-in (phone and password, WeChat/QQ/Apple openid), tokens,
// the profile, schools, the VIP reading card, daily sign-in, sharing, points and ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ReadBookServer
{
    public partial class Api
    {
        private void AccountRoutes()
        {
            Free("/api/JieKouV4/LoginLog", q =>
            {
                S.Log.Add(S.NowStr + " login-log device=" + q["device"] + " sid=" + q["sid"] + " stuid=" + q["stuid"]);
                return Ok(D());
            });
            Free("/api/JieKouV2/GetToken/", GetToken);
            Free("/api/JieKouV2/denglu/", Login);
            Free("/api/JieKouV2/WeChatLogin", q => ThirdLogin(q, false));
            Free("/api/JieKouV2/WeChatBind", q => ThirdLogin(q, true));
            Free("/api/JieKouV2/WeChatReg", WeChatReg);
            Msg("/api/JieKouV4/ZhuXiao", ZhuXiao);
            Msg("/api/DengLu/PiLiangXiuGaiZiLiao", q => Ok(new[] { D("errorInfo", "", "result", Modify(Me(q), q["NewValues"])) }));
            Old("DengLu_XiuGaiZiLiao", q => Rows(D("result", Modify(Me(q), q["NewValues"]), "errorInfo", "")));
            Msg("/api/JieKouV4/SelectSchool", SelectSchool);
            Msg("api/JieKouV4/AddSchool", AddSchool);
            Old("DengLu_KaiTongHuiYuan", ActivateVip);
            Old("DailyTasks", DailyTasks);
            Old("DengLu_QianDao", SignIn);
            Msg("/api/DengLu/fenxiang", q => Ok(new[] { Share(Me(q), q["Category"] + "/" + q["WhereLieBie"]) }));
            Old("fenxiangShare", q => Rows(Share(Me(q), "old")));
            Msg("/api/JieKouV2/GalraFenBiLog", PointsLog);
            Msg("/api/YueDuV2/MyRanking/", q => Ok(Ranking(Me(q), x => x.JiFen, "ChangXiangJiFen")));
            Msg("/api/YueDuV2/MyBookRanking/", q => Ok(Ranking(Me(q), x => x.Points.Where(p => p.BookId == q["bookid"]).Sum(p => p.Category == 0 ? p.JiFen : 0), "JiFen")));
            Old("GetAllData", GetAllData);
        }

        private Dictionary<string, object> UserInfo(Account a, string token)
        {
            return D("Id", a.Id.ToString(), "PartnerId", "", "StuName", a.Name, "Sex", a.Sex, "NianJi", a.Grade.ToString(), "TouXiangImg", a.Avatar,
                "ShouJiHao", a.Phone, "Password", "", "EnablePassword", "", "ZhuCeShiJian", a.RegTime, "BangDingCode", a.InviteCode,
                "JiFen", a.JiFen.ToString(), "VipDengJi", a.VipLevel, "Token", token, "VipDaoQiShiJian", a.VipUntil, "LockPass", "",
                "LaiYuan", "", "BirthDay", a.BirthDay, "XueXiaoMing", a.School, "BanName", a.BanName);
        }

        private string Issue(Account a, string device)
        {
            var t = new Token { Value = Guid.NewGuid().ToString("N"), AccountId = a?.Id ?? 0, Device = device, Issued = S.NowStr };
            S.Tokens.Add(t);
            return t.Value;
        }

        private Account NewAccount(string phone, string password)
        {
            var a = new Account { Id = S.Accounts.Select(x => x.Id).DefaultIfEmpty(100).Max() + 1, Phone = phone, Password = password, RegTime = S.NowStr };
            a.InviteCode = "YQ" + a.Id;
            S.Accounts.Add(a);
            return a;
        }

        /// <summary>
        /// GetToken proves the device with secret = AES(devicenumber + stuid) under the app's key
        /// (env READBOOK_SERVER_SECRET_KEY, else the app's placeholder). The token speaks for stuid.
        /// </summary>
        private object GetToken(Req q)
        {
            string device = q["devicenumber"], stuid = q["stuid"];
            string key = (Environment.GetEnvironmentVariable("READBOOK_SERVER_SECRET_KEY") ?? "YOUR_ENCRYPT_KEY").PadRight(32).Substring(0, 32);
            string plain = "";
            try
            {
                using Aes aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = new byte[16];
                byte[] secret = Convert.FromBase64String(q["secret"]);
                plain = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(secret, 0, secret.Length));
            }
            catch (Exception)
            {
            }
            if (q["secret"] == "" || plain != device + stuid)
            {
                throw new Fail("10002", "Token不对，验证不通过");
            }
            Account a = stuid == "0" ? null : S.Acc(stuid);
            if (a != null && a.Frozen)
            {
                throw new Fail("10004", "账号已冻结");
            }
            return Ok(D("token", Issue(a, device)));
        }

        private object LoginReply(Account a, bool isNew, string device, string msg = "")
        {
            if (a.Frozen)
            {
                throw new Fail("10004", "账号已冻结");
            }
            string token = Issue(a, device);
            return Ok(D("result", true, "isnew", isNew, "isneedmobile", false, "token", token, "UserInfo", UserInfo(a, token), "MyKeCheng", MyCourses(a)), msg);
        }

        private static object Refused(string msg)
        {
            return Ok(D("result", false, "isnew", false, "isneedmobile", false, "token", "", "UserInfo", null, "MyKeCheng", new object[0]), msg);
        }

        /// <summary>Phone and password; a phone not seen before makes a new account (isnew).</summary>
        private object Login(Req q)
        {
            string phone = q["username"], password = q["password"];
            if (phone == "" || password == "")
            {
                return Refused("请输入手机号和密码");
            }
            Account a = S.Accounts.Find(x => x.Phone == phone);
            if (a == null)
            {
                a = NewAccount(phone, password);
                Account inviter = q["invitationcode"] == "" ? null : S.Accounts.Find(x => x.InviteCode == q["invitationcode"] && x != a);
                if (inviter != null)
                {
                    a.InvitedBy = inviter.Id.ToString();
                    S.AddPoints(inviter, S.Rules.Invite, "邀请好友");
                }
                return LoginReply(a, true, q["DeviceNo"]);
            }
            if (a.Password != password)
            {
                return Refused("密码错误");
            }
            return LoginReply(a, false, q["DeviceNo"]);
        }

        /// <summary>
        /// Sign-in with a third-party openid (LoginType 1 WeChat, 2 QQ, 3 Apple). An unknown openid
        /// asks for a phone (isneedmobile); binding links it to the account of that phone, making
        /// one when the phone is new (isnew).
        /// </summary>
        private object ThirdLogin(Req q, bool bind)
        {
            string openid = q["openid"], type = q["LoginType"];
            if (openid == "")
            {
                return Refused("登录失败");
            }
            Account a = S.Accounts.Find(x => x.OpenIds.GetValueOrDefault(type) == openid);
            if (!bind)
            {
                return a == null
                    ? Ok(D("result", true, "isnew", false, "isneedmobile", true, "token", "", "UserInfo", null, "MyKeCheng", new object[0]))
                    : LoginReply(a, false, q["DeviceNo"]);
            }
            string mobile = q["mobile"];
            if (mobile == "")
            {
                return Refused("请输入手机号");
            }
            if (a != null && a.Phone != "" && a.Phone != mobile)
            {
                return Refused("该账号已绑定其他手机号");
            }
            Account byPhone = S.Accounts.Find(x => x.Phone == mobile);
            if (byPhone != null && byPhone.OpenIds.TryGetValue(type, out string other) && other != openid)
            {
                return Refused("该手机号已绑定其他账号");
            }
            bool isNew = false;
            if (a != null && byPhone != null && a != byPhone)
            {
                a.OpenIds.Remove(type);
            }
            a = byPhone ?? a;
            if (a == null)
            {
                a = NewAccount(mobile, "");
                a.Name = q["nickname"];
                a.Avatar = q["icon"] == "" ? a.Avatar : q["icon"];
                isNew = true;
            }
            a.Phone = mobile;
            a.OpenIds[type] = openid;
            return LoginReply(a, isNew, q["sid"]);
        }

        private object WeChatReg(Req q)
        {
            string openid = q["openid"], type = q["LoginType"];
            if (openid == "")
            {
                throw new Fail("0", "登录失败");
            }
            Account a = S.Accounts.Find(x => x.OpenIds.GetValueOrDefault(type) == openid);
            if (a == null)
            {
                a = NewAccount("", "");
                a.OpenIds[type] = openid;
            }
            return Ok(D("userinfo", UserInfo(a, "")));
        }

        /// <summary>Deletes the account whose phone and password are given.</summary>
        private object ZhuXiao(Req q)
        {
            Account a = S.Accounts.Find(x => x.Phone == q["username"] && x.Phone != "" && x.Password == q["password"]);
            if (a == null || (q.User != null && q.User != a))
            {
                throw new Fail("0", "账号或密码错误");
            }
            S.Accounts.Remove(a);
            S.Tokens.RemoveAll(t => t.AccountId == a.Id);
            S.Addresses.RemoveAll(x => x.StuId == a.Id);
            return Ok(D());
        }

        /// <summary>Applies NewValues, a JSON object of Name, Sex, Grade, BirthDay, SchoolName, BanName, TouXiang.</summary>
        private bool Modify(Account a, string json)
        {
            JsonObject o;
            try
            {
                o = JsonNode.Parse(json).AsObject();
            }
            catch (Exception)
            {
                throw new Fail("0", "资料格式错误");
            }
            foreach (var kv in o)
            {
                string v = kv.Value?.ToString() ?? "";
                switch (kv.Key.ToLowerInvariant())
                {
                    case "name": a.Name = v; break;
                    case "sex": a.Sex = v; break;
                    case "grade": a.Grade = int.TryParse(v, out int g) ? g : a.Grade; break;
                    case "birthday": a.BirthDay = v; break;
                    case "schoolname": a.School = v; break;
                    case "banname": a.BanName = v; break;
                    case "touxiang": a.Avatar = v; break;
                }
            }
            return true;
        }

        private (string Province, string City, string District) Region(string json)
        {
            try
            {
                JsonNode o = JsonNode.Parse(json);
                return (o["Province"]?.ToString() ?? "", o["City"]?.ToString() ?? "", o["District"]?.ToString() ?? "");
            }
            catch (Exception)
            {
                throw new Fail("0", "地区格式错误");
            }
        }

        private object SelectSchool(Req q)
        {
            var r = Region(q["StrAddress"]);
            var list = S.Schools.Where(s => s.Province == r.Province && s.City == r.City && s.District == r.District);
            return Ok(D("SchoolList", list.Select(s => D("id", s.Id, "SchoolTypeId", s.SchoolTypeId, "SchoolType", s.SchoolType, "SchoolName", s.SchoolName,
                "ShortName", s.ShortName, "Province", s.Province, "City", s.City, "District", s.District, "ProvinceId", s.ProvinceId, "CityId", s.CityId, "DistrictId", s.DistrictId))));
        }

        private object AddSchool(Req q)
        {
            var r = Region(q["StrAddress"]);
            if (q["SchoolName"] == "")
            {
                throw new Fail("0", "请输入学校名称");
            }
            if (!S.Schools.Any(s => s.SchoolName == q["SchoolName"] && s.District == r.District && s.City == r.City))
            {
                S.Schools.Add(new School { Id = S.NextId(), SchoolName = q["SchoolName"], ShortName = q["SchoolName"], Province = r.Province, City = r.City, District = r.District });
            }
            return Ok(D());
        }

        /// <summary>The QR text of a reading card the server issued and nobody used yet gives a year (its Days) of VIP.</summary>
        private object ActivateVip(Req q)
        {
            Account a = Me(q);
            VipCard card = S.VipCards.Find(c => c.Code == q["ErWeiMa"] && c.Code != "");
            if (card == null || card.UsedBy != "")
            {
                return Rows(D("result", false, "errorInfo", "二维码错误"));
            }
            card.UsedBy = a.Id.ToString();
            DateTime from = DateTime.TryParse(a.VipUntil, out DateTime until) && until > S.Now ? until : S.Now;
            a.VipLevel = "1";
            a.VipUntil = from.AddDays(card.Days).ToString("yyyy-MM-dd");
            return Rows(D("result", true, "errorInfo", "", "VipDaoQiShiJian", a.VipUntil));
        }

        private object DailyTasks(Req q)
        {
            Account a = Me(q);
            DateTime monday = S.Now.Date.AddDays(-(((int)S.Now.DayOfWeek + 6) % 7));
            int week = a.SignDays.Count(d => DateTime.TryParse(d, out DateTime t) && t >= monday && t <= S.Now.Date);
            bool invited = S.Accounts.Any(x => x.InvitedBy == a.Id.ToString() && x.RegTime.StartsWith(S.Today));
            return Env("99999", "SUCCESS", D("intQianDaoCount", week, "boolIsQianDao", a.SignDays.Contains(S.Today), "boolIsFenXiang", a.ShareDays.Contains(S.Today),
                "boolIsYaoQing", invited, "jifen", S.Rules.SignIn, "fxjifen", S.Rules.Share));
        }

        /// <summary>Once a day: the day is recorded and the sign-in points given.</summary>
        private object SignIn(Req q)
        {
            Account a = Me(q);
            if (a.SignDays.Contains(S.Today))
            {
                return Rows(D("result", false, "errorInfo", "今日已签到", "JiFen", a.JiFen, "JiFen2", 0));
            }
            a.SignDays.Add(S.Today);
            int got = S.AddPoints(a, S.Rules.SignIn, "每日签到");
            return Rows(D("result", true, "errorInfo", "", "JiFen", a.JiFen, "JiFen2", got));
        }

        /// <summary>A reported share; the share points are given once a day.</summary>
        private Dictionary<string, object> Share(Account a, string what)
        {
            int got = 0;
            if (!a.ShareDays.Contains(S.Today))
            {
                a.ShareDays.Add(S.Today);
                got = S.AddPoints(a, S.Rules.Share, "分享");
            }
            S.Log.Add(S.NowStr + " share stuid=" + a.Id + " " + what);
            return D("result", true, "JiFen2", got, "JiFen", a.JiFen);
        }

        private object PointsLog(Req q)
        {
            Account a = Me(q);
            var list = Enumerable.Reverse(a.Points).Select(p => D("Id", p.Id, "Category", p.Category, "JiFen", p.JiFen, "ShengYuAllJiFen", p.Balance, "Memo", p.Memo, "AddTime", p.AddTime));
            return Ok(D("gelunbilist", list, "jifen", a.JiFen.ToString()));
        }

        /// <summary>Everyone ordered by the score; my place, the share of others I beat, and the top 20.</summary>
        private Dictionary<string, object> Ranking(Account a, Func<Account, int> score, string myScoreKey)
        {
            var list = S.Ranking(score);
            int place = list.IndexOf(a) + 1;
            string rate = list.Count <= 1 ? "100%" : ((list.Count - place) * 100 / (list.Count - 1)) + "%";
            return D("StudentInfo", D("StudentName", a.Name, "Icon", a.Avatar, myScoreKey, score(a).ToString()),
                "QiTaRen", list.Take(20).Select((x, i) => D("PaiMing", (i + 1).ToString(), "StuId", x.Id.ToString(), "StuName", x.Name, "TouXiang", x.Avatar, "JiFen", score(x).ToString())),
                "PaiMing", place.ToString(), "ShengLv", rate);
        }

        /// <summary>The old whole-profile reload (after a VIP card): {"msg":"SUCCESS","data":[{...}]}.</summary>
        private object GetAllData(Req q)
        {
            Account a = Me(q);
            var rank = Ranking(a, x => x.JiFen, "JiFen");
            var signIn = D("QianDaoShu", a.SignDays.Count.ToString(), "JiFen", S.Rules.SignIn.ToString(), "YiYueShu", a.SignDays.Count(d => d.StartsWith(S.Now.ToString("yyyy-MM"))).ToString(),
                "StuId", a.Id.ToString(), "JinRiQianDao", a.SignDays.Contains(S.Today) ? "1" : "0", "XiangQing", a.SignDays);
            var myHomework = S.Homework.Where(h => h.StuId == a.Id).Select(h => D("PingLun", h.Comments.Count.ToString(), "BookId", h.BookId, "BookName", S.BookById(h.BookId)?.Name ?? "",
                "NeiRong1", h.NeiRong1, "NeiRong2", h.NeiRong2, "KeShiName", S.PlanById(h.PlanId, out _)?.Name ?? "", "Rating", h.Rating.ToString(), "LeiBie", h.Category.ToString(),
                "StudentID", h.StuId.ToString(), "WenZi", h.Text, "ZhouYeID", h.Id.ToString(), "DanZan", h.Likes.Count.ToString(), "YiDanZan", "0", "StuIcon", a.Avatar,
                "TeacherComment", h.Comments.Select((c, i) => D("WenZi", Convert.ToBase64String(Encoding.UTF8.GetBytes(c.Content)), "ReUserPosition", "老师", "ReUserName", c.Teacher,
                    "AddTime", c.AddTime, "ReUserId", "0", "DanZan", "0", "PingLunId", (i + 1).ToString(), "PingLun", "0", "YiDanZan", "0", "PLList", new object[0])),
                "StudentDiscuss", new object[0]));
            var user = D("VipDengJi", a.VipLevel, "NianJi", a.Grade.ToString(), "TouXiangImg", a.Avatar, "JiFen", a.JiFen.ToString(), "ShouJiaHao", a.Phone, "Token", q.Tok?.Value ?? "",
                "ZhuCeShiJian", a.RegTime, "StuName", a.Name, "XueXiaoMing", a.School, "Sex", a.Sex, "VipDaoQiShiJian", a.VipUntil, "Id", a.Id.ToString(), "LaXinBianMa", a.InviteCode,
                "SignIn", new[] { signIn }, "MyHomeWork", myHomework);
            var good = S.Homework.Where(h => h.Rating >= 4).Select(h => D("TouXiangImg", S.Acc(h.StuId.ToString())?.Avatar ?? "", "StuName", S.Acc(h.StuId.ToString())?.Name ?? "",
                "NeiRong1", h.NeiRong1, "NeiRong2", h.NeiRong2, "ImageHeight", "0", "ImageWidth", "0", "Content", h.Text, "AddTime", h.AddTime, "Category", h.Category.ToString(),
                "Id", h.Id, "StuId", h.StuId, "DanZan", h.Likes.Count));
            var goods = S.Goods.Select(g => D("JiFen", g.JiFen, "ImgSrc", g.ImgSrc, "Description", g.Description, "Name", g.Name, "SurplusNumber", g.Stock, "Price", Money(g.Price),
                "Id", int.Parse(g.Id), "ImgList", g.Imgs));
            var ads = S.Ads.Select(ad => D("CourseNote", F(ad, "CourseNote"), "Position", F(ad, "Position"), "CourseName", F(ad, "CourseName"), "ImageURL", F(ad, "ImageURL"),
                "IsYouJi", F(ad, "IsYouJi"), "intIsJieShu", "0", "SourcePrice", F(ad, "SourcePrice"), "Id", F(ad, "Id"), "NowPrice", F(ad, "NowPrice"), "Title", F(ad, "Title"),
                "Note1", F(ad, "Note1"), "Note2", F(ad, "Note2"), "Note3", F(ad, "Note3"), "TuanGouList", new object[0]));
            return Env("99999", "SUCCESS", new[] { D("UserInfo", user,
                "MyRanking", new[] { D("PaiMing", rank["PaiMing"], "ShengLv", rank["ShengLv"], "QiTaRen", rank["QiTaRen"]) },
                "GoodHomeWork", good, "WoDeKeCheng", LegacyCourses(a, true), "CourseQuery", LegacyCourses(a, false),
                "StudyTogether", new object[0], "TogetherGroup", new object[0], "MyThought", new object[0],
                "IntegralMall", D("GoodsList", goods), "MyShippingAddress", S.Addresses.Where(x => x.StuId == a.Id).Select(LegacyAddress),
                "CourseAdvertising", ads, "KeChengKind", S.Kinds.Select(k => D("ImageURL", k.ImageURL, "ID", k.Id, "KindName", k.KindName))) });
        }
    }
}
