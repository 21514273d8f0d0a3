// Stands in for the app's backend: lessons (video watched, homework with uploaded photos or
// recordings, likes, the homework wall), tests (marked here), the free zone, audio plays, the
// TV-cast log, QR images for sharing, reading check-ins and file uploads (served back by GET).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace ReadBookServer
{
    public partial class Api
    {
        private static readonly string[] FreeZoneKeys = { "Id", "BookId", "Img", "WebUrl", "CourseName", "Introduce", "StudyNum", "MianFeiType", "MianFeiTitle", "MianFeiImg", "MianFeiContent", "YinPinNum" };
        private static readonly string[] FreePlanKeys = { "Id", "BookPlanName", "PlanIntroduce", "ShowType", "StudyUrl", "VideoImg", "VideoId", "MianFeiName", "IsStudy", "Name", "Url", "Sort", "ShiChang", "BoFangNum" };

        private void LessonRoutes()
        {
            Msg("/api/jiekouV4/GetBookPlanStudyZuoYe/", q =>
            {
                Account a = Me(q);
                Plan p = LessonOf(a, q["courseid"], q["bookplanid"], out _, out _);
                var task = p.Task == null ? new object[0] : new[] { D("Id", int.Parse(p.Task.Id), "BiaoTi", p.Task.Title, "ZuoYeShuoMing", p.Task.Explain, "WorkType", p.Task.WorkType, "ZuoYeEndTime", p.Task.EndTime) };
                var mine = S.Homework.Where(h => h.StuId == a.Id && h.PlanId == p.Id).Select(h => D("Id", h.Id, "ZuoYeContent", h.Text, "Category", h.Category, "NeiRong1", h.NeiRong1,
                    "NeiRong2", h.NeiRong2, "type", h.Category, "Rating", h.Rating, "VoiceLen", h.VoiceLen, "TeacherComm", h.Comments.Count));
                return Ok(D("BookPlanStudyZuoYe", task, "MyBookPlanStudyZuoYe", mine));
            });
            Msg("/api/JieKouV2/GetBookPlanStudyRenWu/", q =>
            {
                Plan p = LessonOf(Me(q), "", q["bookplanid"], out _, out _);
                return Ok(D("BookPlanStudyRenWu", p.Task == null ? new object[0] : new[] { D("Id", p.Task.Id, "BiaoTi", p.Task.Title, "ZuoYeShuoMing", p.Task.Explain, "WorkType", p.Task.WorkType.ToString(), "ZuoYeEndTime", p.Task.EndTime) }));
            });
            Msg("/api/jiekouV4/ZuoYeShangChuan/", SubmitHomework);
            Msg("/api/jiekouV4/ZuoYeList/", HomeworkList);
            Msg("/api/jiekouV4/ZuoYeDianZan/", q =>
            {
                Account a = Me(q);
                Homework h = S.Homework.Find(x => x.Id.ToString() == q["zuoyeid"]) ?? throw new Fail("0", "作业不存在");
                if (h.StuId == a.Id)
                {
                    throw new Fail("0", "不可以给自己点赞哦");
                }
                bool liked = h.Likes.Remove(a.Id);
                if (!liked)
                {
                    h.Likes.Add(a.Id);
                }
                return Ok(D("result", "true", "IsZan", liked ? 0 : 1));
            });
            Msg("/api/YueDuV2/ZuoYeList/", q =>
            {
                Account a = Me(q);
                return Ok(D("ZuoYeList", S.Homework.Where(h => h.BookId == q["bookid"]).OrderByDescending(h => h.Rating).ThenByDescending(h => h.Id).Select(h => D("Id", h.Id.ToString(),
                    "YD_StudentPlanId", h.PlanId, "YD_StudentId", h.StuId.ToString(), "YD_StudyRenWuId", S.PlanById(h.PlanId, out _)?.Task?.Id ?? "", "ZuoYeContent", h.Text,
                    "Category", h.Category.ToString(), "AddTime", h.AddTime, "NeiRong1", h.NeiRong1, "NeiRong2", h.NeiRong2, "Type", h.Category.ToString(), "IsPause", "0",
                    "Rating", h.Rating.ToString(), "CourseListId", h.CourseId, "ZanNumber", h.Likes.Count.ToString(), "CommentNumber", h.Comments.Count.ToString(),
                    "IsZan", h.Likes.Contains(a.Id) ? "1" : "0", "KeShiName", S.PlanById(h.PlanId, out _)?.Name ?? "",
                    "CommentList", h.Comments.Select((c, i) => D("Id", (i + 1).ToString(), "YD_StudentZuoYeId", h.Id.ToString(), "YD_StudentId", h.StuId.ToString(), "Content", c.Content,
                        "AddTime", c.AddTime, "IsPause", "0", "LeiBie", "1", "Icon", "", "StudentName", c.Teacher))))));
            });
            Msg("/api/jiekouV4/GetPaper/", GetPaper);
            Free("/api/jiekouV4/PostPaperStudentAnswer", PostAnswers);
            Old("GETResult", q =>
            {
                // ResultInfo = "1,g|2,t|3,f|4,a": the four ability scores of an old-style review.
                Account a = Me(q);
                Plan p = LessonOf(a, "", q["BookPlanId"], out _, out _);
                var tags = q["ResultInfo"].Split('|').Select(x => x.Split(',')).Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
                a.Papers[p.Id] = new PaperResult { Score = string.Join(",", new[] { "1", "2", "3", "4" }.Select(t => int.TryParse(tags.GetValueOrDefault(t), out int n) ? n : 0)), AddTime = S.NowStr };
                return Rows(D("result", true));
            });
            Old("ClickVideo", q =>
            {
                Account a = Me(q);
                LessonOf(a, "", q["BookPlanId"], out _, out _);
                return Rows(D("result", true, "JiFen", a.JiFen));
            });
            Old("WatchVideo", WatchVideo);
            Msg("/api/JieKouV4/FreeZoneList", q => Ok(D("FreeZoneList", S.FreeZones.Select(z => FreeZoneKeys.ToDictionary(k => k, k => (object)(k == "StudyNum" ? z.StudyNum.ToString()
                : k == "YinPinNum" ? z.Plans.Count.ToString() : z.Fields.GetValueOrDefault(k) ?? ""))))));
            Msg("api/JieKouV4/FreeZonePlan", q =>
            {
                FreeZone z = S.FreeZones.Find(x => x.Fields.GetValueOrDefault("BookId") == q["bookid"] && (q["mianfeitype"] == "" || x.Fields.GetValueOrDefault("MianFeiType") == q["mianfeitype"]))
                    ?? throw new Fail("0", "暂未有免费课程，敬请期待");
                return Ok(D("FreePlanList", z.Plans.Select((p, i) => FreePlanKeys.ToDictionary(k => k, k => (object)(k == "IsStudy" ? (q.User?.FreeStudied.Contains(q["bookid"] + ":" + p.GetValueOrDefault("Id")) == true ? "1" : "0")
                    : k == "Sort" ? (i + 1).ToString() : p.GetValueOrDefault(k) ?? (k == "BoFangNum" ? "0" : ""))))));
            });
            Msg("/api/JieKouV4/FreeZoneStudy", q =>
            {
                FreeZone z = S.FreeZones.Find(x => x.Fields.GetValueOrDefault("BookId") == q["bookid"]) ?? throw new Fail("0", "课程不存在");
                if (!z.Plans.Any(p => p.GetValueOrDefault("Id") == q["bookplanid"]))
                {
                    throw new Fail("0", "课次不存在");
                }
                string key = q["bookid"] + ":" + q["bookplanid"];
                if (q.User != null && !q.User.FreeStudied.Contains(key))
                {
                    q.User.FreeStudied.Add(key);
                }
                return Ok(D());
            });
            Msg("api/JieKouV4/FreeZoneStudyNum", q =>
            {
                FreeZone z = S.FreeZones.Find(x => x.Fields.GetValueOrDefault("Id") == q["courseid"]) ?? throw new Fail("0", "课程不存在");
                z.StudyNum++;
                return Ok(D());
            });
            Msg("/api/jiekouV4/SetYinPinHistory", q =>
            {
                int plays = Played(q["YinPinId"]);
                return Ok(D("BoFangNum", plays, "YinPinId", q.Int("YinPinId")));
            });
            Old("YinPinHistory", q => Rows(D("YinPinId", q["YinPinId"], "BoFangNum", Played(q["YinPinId"]))));
            Msg("/api/JieKouV4/TouPinLog", q =>
            {
                S.Log.Add(S.NowStr + " cast device=" + q["DeviceIP"] + " stuid=" + q.User?.Id);
                return Ok(D());
            });
            Msg("/api/JieKouV4/ShareQr", q => Ok(D("url", QrFor(q["url"] + (q["url"].Contains('?') ? "&" : "?") + "inviter=" + Me(q).InviteCode))));
            Msg("api/JieKouV4/SiWeiQr", q =>
            {
                Book b = S.BookById(q["BookId"]) ?? throw new Fail("0", "图书不存在");
                return Ok(D("url", QrFor("http://" + q.Http.Request.Host.Value + "/h5/siwei?courseid=" + q["CourseId"] + "&bookid=" + b.Id + "&stuid=" + Me(q).Id)));
            });
            Old("GetShareBook", q => Rows(D("NowPage", Me(q).ReadPages.GetValueOrDefault(q["FreeBookId"]).ToString())));
            Old("PostShareBook", q =>
            {
                Account a = Me(q);
                int begin = q.Int("BeginPage", 1), end = q.Int("EndPage", -1);
                string error = end < 0 ? "请输入数字" : end > 1000 ? "超出书本总页数！" : end < begin ? "阅读页数不能比开始阅读数小，请重新设置！" : "";
                if (error == "")
                {
                    a.ReadPages[q["FreeBookId"]] = end;
                    S.Log.Add(S.NowStr + " reading stuid=" + a.Id + " book=" + q["FreeBookId"] + " pages=" + begin + "-" + end + " time=" + q["ReadTime"] + " feeling=" + q["Feeling"]);
                }
                return Rows(D("result", error == "", "errorInfo", error));
            });
            Old("UploadTouXiang", q => Upload(q, "touxiang", false));
            Old("UploadZuoYe", q => Upload(q, "zuoye", false));
            Old("UploadYinYue", q => Upload(q, "yinyue", false));
            Old("17UploadFile", q => Upload(q, "file", true));
        }

        /// <summary>The lesson, if the user holds a course that has its book (the given course first).</summary>
        private Plan LessonOf(Account a, string courseId, string planId, out Book book, out Course course)
        {
            Plan p = S.PlanById(planId, out book) ?? throw new Fail("0", "课次不存在");
            Book b = book;
            var held = a.Courses.Select(o => S.CourseById(o.CourseId)).Where(c => c != null && S.BooksOf(c, a).Contains(b)).OrderBy(c => c.Id == courseId ? 0 : 1).ToList();
            course = Owned(a, held.Count > 0 ? held[0].Id : throw new Fail("0", "请先购买该课程"));
            return p;
        }

        private object SubmitHomework(Req q)
        {
            Account a = Me(q);
            Plan p = LessonOf(a, q["courseid"], q["bookplanid"], out Book b, out Course c);
            if (p.Task == null)
            {
                throw new Fail("0", "本视频没有作业");
            }
            Homework h = S.Homework.Find(x => x.StuId == a.Id && x.PlanId == p.Id);
            if (h != null && h.Comments.Count > 0)
            {
                throw new Fail("0", "作业已经批改完成 不能再次提交哦");
            }
            if (q["ZuoYeWenZi"] == "")
            {
                throw new Fail("0", "请填写你的精彩描述");
            }
            if (p.Task.WorkType == 2 && q["ZuoYeNeiRong1"] == "" && q["ZuoYeNeiRong2"] == "")
            {
                throw new Fail("0", "请上传作业图片");
            }
            if (p.Task.WorkType == 3 && q["ZuoYeNeiRong1"] == "")
            {
                throw new Fail("0", "请上传你的语音描述");
            }
            if (h == null)
            {
                h = new Homework { Id = int.Parse(S.NextId()), StuId = a.Id, CourseId = c.Id, BookId = b.Id, PlanId = p.Id };
                S.Homework.Add(h);
                S.AddPoints(a, S.Rules.Homework, "提交作业", b.Id);
            }
            h.Category = q.Int("Category", p.Task.WorkType);
            h.Text = q["ZuoYeWenZi"];
            h.NeiRong1 = q["ZuoYeNeiRong1"];
            h.NeiRong2 = q["ZuoYeNeiRong2"];
            h.VoiceLen = q.Int("VoiceLen");
            h.AddTime = S.NowStr;
            S.LessonOf(a, p.Id).Ended = true;
            return Env("99999", "作业上传成功", h.Id.ToString());
        }

        /// <summary>My homework (ismy=1), or everyone's for a book (and lesson, unless bookplanid is 0); newest first, page p of pagesize.</summary>
        private object HomeworkList(Req q)
        {
            Account a = Me(q);
            var list = q["ismy"] == "1" ? S.Homework.Where(h => h.StuId == a.Id)
                : S.Homework.Where(h => h.BookId == q["bookid"] && (q["bookplanid"] == "0" || q["bookplanid"] == "" || h.PlanId == q["bookplanid"]));
            int size = Math.Max(1, q.Int("pagesize", 10)), page = Math.Max(1, q.Int("p", 1));
            var rows = list.OrderByDescending(h => h.AddTime).ThenByDescending(h => h.Id).Skip((page - 1) * size).Take(size).Select(h =>
            {
                Account who = S.Acc(h.StuId.ToString());
                return D("StudentName", who?.Name ?? "", "Icon", who?.Avatar ?? "", "BookPlanName", S.PlanById(h.PlanId, out _)?.Name ?? "", "BookName", S.BookById(h.BookId)?.Name ?? "",
                    "Id", h.Id, "ZuoYeContent", h.Text, "NeiRong1", h.NeiRong1, "NeiRong2", h.NeiRong2, "Rating", h.Rating, "ZanNum", h.Likes.Count, "CommentNum", h.Comments.Count,
                    "VoiceLen", h.VoiceLen, "AddTime", h.AddTime, "Category", h.Category.ToString(), "IsZan", h.Likes.Contains(a.Id) ? "1" : "0",
                    "CommentList", h.Comments.Select(c => D("Content", c.Content, "AddTime", c.AddTime)));
            });
            return Ok(D("ZuoYeList", rows));
        }

        private object GetPaper(Req q)
        {
            Account a = Me(q);
            Plan p = LessonOf(a, "", q["bookplanid"], out _, out _);
            bool open = p.Paper != null && !(DateTime.TryParse(p.StudyBeginDate, out DateTime begin) && begin > S.Now);
            PaperResult r = a.Papers.GetValueOrDefault(p.Id);
            var questions = !open ? new List<Dictionary<string, object>>() : p.Paper.Questions.Select((x, i) => D("Id", x.Id, "Title", x.Title, "ActionType", x.ActionType, "ShowType", x.ShowType,
                "Estimate", x.Estimate, "Score", x.Score, "Sort", (i + 1).ToString(), "Tag", x.Tag, "Timing", x.Timing, "Category", x.Category,
                "Option", x.Options.Select((o, j) => D("Id", o.Id, "QuestionsId", x.Id, "Content", o.Content, "ZiYuanUrl", o.ZiYuanUrl, "VideoId", "", "ShowType", "1", "SortType", "1",
                    "Sort", (j + 1).ToString(), "Group", o.Group, "IsPause", "0", "IsRight", o.IsRight, "AddWid", "", "AddTime", "")),
                "GeneralizationScore", 0, "InferScore", 0, "FeelScore", 0, "AppreciateScore", 0, "isMultiple", 0, "seleceID", "")).ToList();
            string[] scores = (r?.Score ?? "").Split(',');
            return Ok(D("IsSend", r == null ? 0 : 1,
                "StudentScore", r == null ? new object[0] : scores.Select((s, i) => (object)D("Tag", (i + 1).ToString(), "Score", s)).ToArray(),
                "StudentAnswer", (r?.Answers ?? new List<AnswerRec>()).Select(x => D("QuestionId", x.QuestionId.ToString(), "AnswerList", x.AnswerList, "IsCorrect", x.IsCorrect.ToString())),
                "QuestionList", questions,
                "Paper", p.Paper == null ? null : D("Id", p.Paper.Id, "Name", p.Paper.Name, "Introduce", p.Paper.Introduce, "ShowPage", p.Paper.ShowPage, "Duration", p.Paper.Duration)));
        }

        /// <summary>
        /// JSON {"PaperResult":"{bookplanid, stuid, sourcetype, score, answer:[{QuestionId, AnswerList, IsCorrect}]}"} with no token.
        /// Answers are marked here against the right options; the four ability scores are the
        /// marked totals per tag, or the client's when it sent no answers (capped at the paper's).
        /// </summary>
        private object PostAnswers(Req q)
        {
            JsonNode r;
            try
            {
                r = JsonNode.Parse(q["PaperResult"]);
            }
            catch (Exception)
            {
                throw new Fail("0", "答卷格式错误");
            }
            string stuid = r?["stuid"]?.ToString() ?? "";
            Account a = q.User ?? S.Acc(stuid) ?? throw new Fail("0", "学生不存在");
            Plan p = LessonOf(a, "", r["bookplanid"]?.ToString(), out _, out _);
            if (p.Paper == null)
            {
                throw new Fail("0", "没有试卷");
            }
            var result = new PaperResult { AddTime = S.NowStr };
            int[] byTag = new int[4], max = new int[4];
            foreach (Question x in p.Paper.Questions)
            {
                if (int.TryParse(x.Tag, out int t) && t >= 1 && t <= 4)
                {
                    max[t - 1] += int.TryParse(x.Score, out int s) ? s : 0;
                }
            }
            foreach (JsonNode item in r["answer"]?.AsArray() ?? new JsonArray())
            {
                Question x = p.Paper.Questions.Find(y => y.Id == item?["QuestionId"]?.ToString());
                if (x == null)
                {
                    continue;
                }
                var chosen = Ids(item["AnswerList"]?.ToString()).OrderBy(s => s);
                bool right = chosen.SequenceEqual(x.Options.Where(o => o.IsRight == "1").Select(o => o.Id).OrderBy(s => s));
                result.Answers.Add(new AnswerRec { QuestionId = int.Parse(x.Id), AnswerList = item["AnswerList"]?.ToString() ?? "", IsCorrect = right ? 1 : 0 });
                if (right && int.TryParse(x.Tag, out int t) && t >= 1 && t <= 4)
                {
                    byTag[t - 1] += int.TryParse(x.Score, out int s) ? s : 0;
                }
            }
            if (result.Answers.Count == 0)
            {
                string[] sent = (r["score"]?.ToString() ?? "").Split(',');
                byTag = Enumerable.Range(0, 4).Select(i => Math.Clamp(i < sent.Length && int.TryParse(sent[i], out int v) ? v : 0, 0, max[i])).ToArray();
            }
            result.Score = string.Join(",", byTag);
            a.Papers[p.Id] = result;
            S.LessonOf(a, p.Id).Ended = true;
            return D("status", "99999", "msg", "", "bookplanid", int.Parse(p.Id), "stuid", a.Id, "sourcetype", r["sourcetype"]?.GetValue<int>() ?? 2, "score", result.Score, "answer", new object[0]);
        }

        /// <summary>Any report of watching marks the video watched (points once); a lesson without homework or test is then done.</summary>
        private object WatchVideo(Req q)
        {
            Account a = Me(q);
            Plan p = LessonOf(a, q["CourseId"], q["BookPlanId"], out Book b, out _);
            Lesson l = S.LessonOf(a, p.Id);
            if (!l.Watched)
            {
                l.Watched = true;
                S.AddPoints(a, S.Rules.Video, "观看视频", b.Id);
            }
            l.Seconds = Math.Max(l.Seconds, q.Int("ShiChang"));
            if (p.Task == null && p.Paper == null)
            {
                l.Ended = true;
            }
            return Rows(D("result", true, "JiFen", a.JiFen));
        }

        /// <summary>One more play of a book track or a free-zone audio lesson.</summary>
        private int Played(string id)
        {
            Track t = S.Books.SelectMany(b => b.Audio).FirstOrDefault(x => x.Id == id);
            if (t != null)
            {
                return ++t.Plays;
            }
            var p = S.FreeZones.SelectMany(z => z.Plans).FirstOrDefault(x => x.GetValueOrDefault("Id") == id) ?? throw new Fail("0", "音频不存在");
            p["BoFangNum"] = ((int.TryParse(p.GetValueOrDefault("BoFangNum"), out int n) ? n : 0) + 1).ToString();
            return n + 1;
        }

        /// <summary>A host-relative path of a PNG standing for the text (the client prefixes Native.Host).</summary>
        private string QrFor(string text)
        {
            string path = S.Qr.FirstOrDefault(kv => kv.Value == text).Key;
            if (path == null)
            {
                path = "/qr/" + S.NextId() + ".png";
                S.Qr[path] = text;
            }
            return path;
        }

        /// <summary>
        /// Multipart field "files". Kept in memory and served back at the path given ("s/" before the
        /// name gives the same picture as its thumbnail). URL_17UploadFile answers an array of absolute
        /// URLs, the others one host-relative path.
        /// </summary>
        private object Upload(Req q, string kind, bool array)
        {
            var f = q.Files.FirstOrDefault(x => x.Name == "files");
            if (f.Data == null || f.Data.Length == 0)
            {
                return D("status", "0", "msg", "没有上传文件", "files", array ? new object[0] : "");
            }
            bool png = f.Data.Length > 4 && f.Data[0] == 0x89 && f.Data[1] == 'P', jpg = f.Data.Length > 2 && f.Data[0] == 0xFF && f.Data[1] == 0xD8;
            string ext = System.IO.Path.GetExtension(f.FileName ?? "");
            ext = ext != "" ? ext.ToLowerInvariant() : png ? ".png" : jpg ? ".jpg" : ".dat";
            string path = "/upload/" + kind + "/" + S.Now.ToString("yyyyMMdd") + "/" + Guid.NewGuid().ToString("N") + ext;
            S.Uploads[path] = new Upload { Data = f.Data, Type = png ? "image/png" : jpg ? "image/jpeg" : kind == "yinyue" ? "audio/wav" : "application/octet-stream" };
            return D("status", "99999", "msg", "", "files", array ? new object[] { "http://" + q.Http.Request.Host.Value + path } : path);
        }
    }
}
