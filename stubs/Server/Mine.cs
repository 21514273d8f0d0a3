// Stands in for the app's backend: the points mall (exchange for points, or an order paid by
// WeChat that stays unpaid until a test pays it), shipping addresses, feedback, notices and the
// reading-group posts (thoughts, comments, likes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ReadBookServer
{
    public partial class Api
    {
        private void MineRoutes()
        {
            Msg("/api/YueDuV2/IntegralMall/", q =>
            {
                Account a = Me(q);
                int size = Math.Max(1, q.Int("pagesize", 30)), page = Math.Max(1, q.Int("pageindex", 1));
                return Ok(D("IntegralMall", S.Goods.Skip((page - 1) * size).Take(size).Select(g => D("Id", g.Id, "Name", g.Name, "Description", g.Description, "Price", g.Price,
                    "SurplusNumber", g.Stock.ToString(), "GoodsJiFen", g.JiFen.ToString(), "ImgSrc", g.ImgSrc, "ImgList", g.Imgs.Select(i => D("ImgUrl", i)))), "StudentJiFen", a.JiFen.ToString()));
            });
            Msg("/api/YueDuV2/MyShippingAddress/", q => Ok(D("MyShippingAddress", S.Addresses.Where(x => x.StuId == Me(q).Id).ToList().Select(x => D("Id", x.Id, "YD_StudentId", x.StuId.ToString(),
                "Name", x.Name, "Mobile", x.Mobile, "ProvinceId", x.ProvinceId, "CityId", x.CityId, "DistrictId", x.DistrictId, "Province", x.Province, "City", x.City,
                "District", x.District, "Address", x.Detail, "IsPause", "0")))));
            Old("AddJiJianDiZhi", q => SaveAddress(q, new Address { Id = S.NextId(), StuId = Me(q).Id }, true));
            Old("UpdateJiJianDiZhi", q => SaveAddress(q, S.Addresses.Find(x => x.Id == q["ObjId"] && x.StuId == Me(q).Id) ?? throw new Fail("0", "地址不存在"), false));
            Old("IntegralForGoods", q =>
            {
                Account a = Me(q);
                Goods g = S.Goods.Find(x => x.Id == q["GoodsId"]);
                string error = g == null ? "商品不存在" : !S.Addresses.Any(x => x.Id == q["StuAddressId"] && x.StuId == a.Id) ? "请先选择您的邮寄地址"
                    : a.JiFen < g.JiFen ? "积分不足,无法兑换" : g.Stock <= 0 ? "库存不足,无法兑换" : "";
                if (error == "")
                {
                    g.Stock--;
                    S.AddPoints(a, -g.JiFen, "兑换" + g.Name);
                    Order o = NewOrder(a, 2, "0");
                    o.GoodsId = g.Id;
                    o.AddressId = q["StuAddressId"];
                    o.PayWay = "points";
                    o.Paid = true;
                    o.PaidTime = S.NowStr;
                }
                return Rows(D("result", error == "", "errorInfo", error));
            });
            Old("PersonalEffects", q =>
            {
                Account a = Me(q);
                Goods g = S.Goods.Find(x => x.Id == q["GoodsId"]);
                string error = g == null ? "商品不存在" : !S.Addresses.Any(x => x.Id == q["StuAddressId"] && x.StuId == a.Id) ? "请先选择您的邮寄地址" : g.Stock <= 0 ? "库存不足" : "";
                if (error != "")
                {
                    return Rows(D("result", "False", "errorInfo", error));
                }
                Order o = NewOrder(a, 2, g.Price);
                o.GoodsId = g.Id;
                o.AddressId = q["StuAddressId"];
                return Rows(D("result", "True", "errorInfo", "", "WeChatPayInfo", PayInfo(o), "TradeNo", o.TradeNo));
            });
            Old("MallPayQuery", q => S.Orders.Find(x => x.TradeNo == q["TradeNo"]) is Order o ? Rows(D("result", o.Paid ? "1" : "2", "ErrorInfo", ""))
                : Rows(D("result", "0", "ErrorInfo", "订单不存在")));
            Msg("/api/SystemSetting/LeaveMessage/", q =>
            {
                Account a = Me(q);
                if (q["content"] == "")
                {
                    throw new Fail("0", "请输入您的意见");
                }
                S.Feedback.Add(new Feedback { StuId = a.Id, Content = q["content"], AddTime = S.NowStr, Imgs = new[] { q["imgurl1"], q["imgurl2"], q["imgurl3"] }.Where(x => x != "").ToList() });
                return Env("99999", "", null);
            });
            Msg("api/JieKouV2/SystemNotify", q =>
            {
                var notices = S.Notices.Where(n => !(DateTime.TryParse(n.BeginTime, out DateTime b) && b > S.Now) && !(DateTime.TryParse(n.EndTime, out DateTime e) && e < S.Now)).ToList();
                int likes = q.User == null ? 0 : S.Homework.Where(h => h.StuId == q.User.Id).Sum(h => h.Likes.Count);
                return Ok(D("MessageList", notices.Select(n => D("Id", n.Id, "Title", n.Title, "Content", n.Content, "Category", n.Category, "LinkUrl", n.LinkUrl, "ImgUrl", n.ImgUrl,
                    "BeginTime", n.BeginTime, "EndTime", n.EndTime, "IsPause", "0", "AddTime", n.AddTime, "AddWid", "")),
                    "CourseNotifyCount", notices.Count(n => n.Category == "2").ToString(), "SysNotifyCount", notices.Count(n => n.Category != "2").ToString(), "HuiFuDzNotifyCount", likes.ToString()));
            });
            // Reading-group posts: thoughts on a shared book, comments on them (LeiBie 2), likes.
            Old("GongDu_26FaBuXiangFa", q =>
            {
                Account a = Me(q);
                if (q["Content"] == "")
                {
                    return Rows(D("result", false, "StudyTogether", new object[0], "TogetherGroup", new object[0]));
                }
                S.Thoughts.Add(new Thought { Id = int.Parse(S.NextId()), StuId = a.Id, CommonReadId = q["CommonReadId"], Content = q["Content"], File = q["UploadFile"], AddTime = S.NowStr });
                return Rows(D("result", true, "StudyTogether", new object[0], "TogetherGroup", new object[0]));
            });
            Old("GongDu_19MyMinds_MyXiangFa", q => Env("99999", "SUCCESS", S.Thoughts.Where(t => t.StuId == Me(q).Id).ToList().Select(t => D("Id", t.Id.ToString(), "CommonReadId", t.CommonReadId,
                "Content", t.Content, "UploadFile", t.File, "AddTime", t.AddTime, "ZanNum", t.Likes.Count, "PingLunNum", t.Comments.Count))));
            Old("GongDu_20DeleteMyThink_XiangFaDel", q => Rows(D("result", S.Thoughts.RemoveAll(t => t.Id.ToString() == q["XiangFaId"] && t.StuId == Me(q).Id) > 0 ? "true" : "false")));
            Old("GongDu_30DianZan", q =>
            {
                Account a = Me(q);
                Thought t = q["LeiBie"] == "2" ? S.Thoughts.SelectMany(x => x.Comments).FirstOrDefault(x => x.Id.ToString() == q["LunTanId"]) : S.Thoughts.Find(x => x.Id.ToString() == q["LunTanId"]);
                if (t != null && !t.Likes.Remove(a.Id))
                {
                    t.Likes.Add(a.Id);
                }
                return Rows(D("result", t != null ? "true" : "false"));
            });
            Old("GongDu_27PingLunHuiFu", q =>
            {
                Account a = Me(q);
                Thought t = S.Thoughts.Find(x => x.Id.ToString() == q["PingLunID"]);
                if (t == null || q["Content"] == "")
                {
                    return Rows(D("result", false));
                }
                t.Comments.Add(new Thought { Id = int.Parse(S.NextId()), StuId = a.Id, CommonReadId = t.Id.ToString(), Content = q["Content"], AddTime = S.NowStr });
                return Rows(D("result", true));
            });
            Old("GongDu_28ViewMyThink_MyPingLun", q => Rows(D("PlList", (S.Thoughts.Find(x => x.Id.ToString() == q["LunTanId"])?.Comments ?? new List<Thought>()).Select(c => D(
                "PlStuIcon", S.Acc(c.StuId.ToString())?.Avatar ?? "", "PlStuId", c.StuId.ToString(), "PlId", c.Id.ToString(), "PlStuName", S.Acc(c.StuId.ToString())?.Name ?? "",
                "PlNeiRong", c.Content, "PlTime", c.AddTime, "PlZan", c.Likes.Count)))));
            Old("GongDu_31PingLunDel", q => Rows(D("result", S.Thoughts.Sum(t => t.Comments.RemoveAll(c => c.Id.ToString() == q["LunTanId"] && c.StuId == Me(q).Id)) > 0 ? "true" : "false")));
        }

        private Dictionary<string, object> LegacyAddress(Address x)
        {
            return D("ShuoJi", x.Mobile, "QuId", x.DistrictId, "Qu", x.District, "ShengId", x.ProvinceId, "StudId", x.StuId, "Shi", x.City, "Id", x.Id, "Sheng", x.Province,
                "DiZhi", x.Detail, "Name", x.Name, "ShiId", x.CityId);
        }

        /// <summary>NewValues = {Name, ShuoJi, Sheng, Shi, Qu, DiZhi}; Sheng/Shi/Qu are region ids, named from the seed's regions.</summary>
        private object SaveAddress(Req q, Address x, bool isNew)
        {
            JsonNode v;
            try
            {
                v = JsonNode.Parse(q["NewValues"]);
            }
            catch (Exception)
            {
                return Rows(D("result", false, "Id", "", "errorInfo", "填写内容不能为空"));
            }
            string Get(string k, string old) { string s = v?[k]?.ToString() ?? ""; return s == "" && !isNew ? old : s; }
            var n = new Address { Id = x.Id, StuId = x.StuId, Name = Get("Name", x.Name), Mobile = Get("ShuoJi", x.Mobile), ProvinceId = Get("Sheng", x.ProvinceId),
                CityId = Get("Shi", x.CityId), DistrictId = Get("Qu", x.DistrictId), Detail = Get("DiZhi", x.Detail) };
            if (new[] { n.Name, n.Mobile, n.ProvinceId, n.CityId, n.DistrictId, n.Detail }.Any(s => s == ""))
            {
                return Rows(D("result", false, "Id", "", "errorInfo", "填写内容不能为空"));
            }
            if (!Regex.IsMatch(n.Mobile, "^1\\d{10}$"))
            {
                return Rows(D("result", false, "Id", "", "errorInfo", "请输入正确的手机号"));
            }
            string Name(string id) { return S.Regions.Find(r => r.Id == id)?.Name ?? id; }
            n.Province = Name(n.ProvinceId);
            n.City = Name(n.CityId);
            n.District = Name(n.DistrictId);
            int at = S.Addresses.IndexOf(x);
            if (at < 0)
            {
                S.Addresses.Add(n);
            }
            else
            {
                S.Addresses[at] = n;
            }
            return Rows(D("result", true, "Id", n.Id, "errorInfo", ""));
        }
    }
}
