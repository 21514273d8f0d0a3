// Stands in for the app's backend (the reading school's HTTP API): an ASP.NET Core app on 127.0.0.1
// that keeps its state in memory (State.cs), seeded from data/*.json, and answers every call the
// client makes (handlers in Account.cs, Courses.cs, Lessons.cs, Mine.cs).
//
// How the client finds it: with GameConfig's environment UNKNOW the app reads
// Assets/StreamingAssets/ReadBook/Config/api.xml and joins each interface path to <httpapi url>:
//   <config><httpapi url="http://127.0.0.1:5123"/><wsapi url="ws://127.0.0.1:5123/ws"/><source url="u3d"/></config>
// Media, uploads and QR images are served back from the same address (Native.Host + path).
// The legacy URLS.URL_* calls are answered at /api/<Name> with '_' read as '/'
// (URLS.URL_DengLu_QianDao -> /api/DengLu/QianDao, URLS.URL_UploadZuoYe -> /api/UploadZuoYe), by GET
// or POST. Paths match without regard to case, a trailing '/' or a doubled /api prefix.
//
// Port: first argument (--port N or a bare N), else env READBOOK_SERVER_PORT, else 5123 (0 = any free
// one); the line "listening on http://127.0.0.1:PORT" is printed when ready. Seed folder: env
// READBOOK_SERVER_DATA, else data/ beside the binary.
// Test-only routes (the app never calls them): /__test/pay?order=TRADENO|DINGDANID marks an order
// paid (the only way a course is bought), /__test/state dumps the state, /__test/clock?days=N moves
// the server's clock, /__test/comment?zuoyeid=&content=&rating= adds a teacher's review,
// /__test/tokens forgets every token (as a restart of the backend does), /__test/freeze?id=N freezes an account.
// POST /h5/tiyanke?studentid=N is what the free trial-lesson H5 page (URLS.TIYANKE) does: it gives
// the free trial course (price 0) once.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ReadBookServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("READBOOK_SERVER_PORT");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = args[++i];
                }
                else if (int.TryParse(args[i], out _))
                {
                    port = args[i];
                }
            }
            string dir = Environment.GetEnvironmentVariable("READBOOK_SERVER_DATA");
            if (string.IsNullOrEmpty(dir))
            {
                dir = new[] { Path.Combine(AppContext.BaseDirectory, "data"), "stubs/Server/data", "data" }.First(Directory.Exists);
            }
            var api = new Api(State.Load(dir));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, string.IsNullOrEmpty(port) ? 5123 : int.Parse(port)));
            var app = builder.Build();
            app.Run(api.Handle);
            app.Start();
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Console.WriteLine("listening on " + address);
            app.WaitForShutdown();
        }
    }

    /// <summary>A refusal: the status code and the message the client shows.</summary>
    public class Fail : Exception
    {
        public string Code;
        public Fail(string code, string msg) : base(msg) { Code = code; }
    }

    /// <summary>One request: its parameters (query, form or JSON), files, and who sent it.</summary>
    public class Req
    {
        public HttpContext Http;
        public Dictionary<string, string> P = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<(string Name, string FileName, byte[] Data)> Files = new List<(string, string, byte[])>();
        public JsonNode Body;
        public Account User;
        public Token Tok;
        public string this[string key] { get { return P.TryGetValue(key, out string v) ? (v ?? "").Trim() : ""; } }
        public int Int(string key, int def = 0) { return int.TryParse(this[key], out int v) ? v : def; }

        public static async Task<Req> Read(HttpContext ctx)
        {
            var q = new Req { Http = ctx };
            foreach (var kv in ctx.Request.Query)
            {
                q.P[kv.Key] = kv.Value.ToString();
            }
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var kv in form)
                {
                    q.P[kv.Key] = kv.Value.ToString();
                }
                foreach (var f in form.Files)
                {
                    var ms = new MemoryStream();
                    await f.CopyToAsync(ms);
                    q.Files.Add((f.Name, f.FileName, ms.ToArray()));
                }
                return q;
            }
            string text = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
            if (text.TrimStart().StartsWith("{"))
            {
                try
                {
                    q.Body = JsonNode.Parse(text);
                }
                catch (JsonException)
                {
                    return q;
                }
                foreach (var kv in q.Body.AsObject())
                {
                    q.P[kv.Key] = kv.Value is JsonValue v && v.TryGetValue(out string s) ? s : kv.Value?.ToJsonString();
                }
            }
            else
            {
                // Legacy calls send a hand-built "k=v&k=v" text whose values are not always escaped.
                foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    q.P[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return q;
        }
    }

    public partial class Api
    {
        private readonly State S;
        private readonly Dictionary<string, (Func<Req, object> Handler, int Kind)> routes = new Dictionary<string, (Func<Req, object>, int)>();
        private const int NeedsToken = 0, TokenFree = 1, Legacy = 2;

        public Api(State s)
        {
            S = s;
            AccountRoutes();
            CourseRoutes();
            LessonRoutes();
            MineRoutes();
        }

        private void Msg(string path, Func<Req, object> h) { routes[Key(path)] = (h, NeedsToken); }
        private void Free(string path, Func<Req, object> h) { routes[Key(path)] = (h, TokenFree); }
        private void Old(string urlsName, Func<Req, object> h) { routes[Key(urlsName)] = (h, Legacy); }

        /// <summary>Route key: lower case, '_' as '/', no empty segments, no leading api/ (the host may already end in /api).</summary>
        private static string Key(string path)
        {
            var parts = (path ?? "").ToLowerInvariant().Replace('_', '/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            while (parts.Count > 0 && (parts[0] == "api" || parts[0] == "url"))
            {
                parts.RemoveAt(0);
            }
            return string.Join("/", parts);
        }

        public async Task Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? "/";
            if (path.StartsWith("/__test/", StringComparison.OrdinalIgnoreCase))
            {
                var tq = await Req.Read(ctx);
                string res;
                lock (S)
                {
                    try
                    {
                        res = Json(ctx, TestRoute(path.Substring(8).Trim('/').ToLowerInvariant(), tq));
                    }
                    catch (Fail f)
                    {
                        ctx.Response.StatusCode = 404;
                        res = Json(ctx, Env(f.Code, f.Message, null));
                    }
                }
                await Write(ctx, res);
                return;
            }
            if (HttpMethods.IsGet(ctx.Request.Method) && await ServeFile(ctx, path))
            {
                return;
            }
            if (!routes.TryGetValue(Key(path), out var route))
            {
                ctx.Response.StatusCode = 404;
                await Write(ctx, Json(ctx, Env("10009", "no such interface: " + path, null)));
                return;
            }
            var q = await Req.Read(ctx);
            string reply;
            lock (S)
            {
                try
                {
                    Identify(q, route.Kind);
                    reply = Json(ctx, route.Handler(q));
                }
                catch (Fail f)
                {
                    reply = Json(ctx, Env(f.Code, f.Message, route.Kind == Legacy ? new object[0] : null));
                }
                catch (Exception e) when (e is FormatException || e is NullReferenceException || e is InvalidOperationException || e is JsonException)
                {
                    Console.Error.WriteLine(path + ": " + e);
                    reply = Json(ctx, Env("10009", "服务器发生未知错误", route.Kind == Legacy ? new object[0] : null));
                }
            }
            await Write(ctx, reply);
        }

        /// <summary>
        /// Message calls carry the token the client got from GetToken or a login; a missing or unknown
        /// one (or one of a deleted account) answers 10003, and the client asks for a new one. The
        /// token-free calls (start-up log, token, logins, home page, test answers) and the legacy
        /// calls, which carry StuId instead, ignore a token that is not valid.
        /// </summary>
        private void Identify(Req q, int kind)
        {
            string t = q["token"];
            q.Tok = t == "" ? null : S.Tokens.Find(x => x.Value == t);
            Account byToken = q.Tok == null || q.Tok.AccountId == 0 ? null : S.Acc(q.Tok.AccountId.ToString());
            if (q.Tok != null && q.Tok.AccountId != 0 && byToken == null)
            {
                q.Tok = null;
            }
            if (q.Tok == null && kind == NeedsToken)
            {
                throw new Fail("10003", "Token不存在，验证不通过,请重新获取");
            }
            q.User = byToken;
            if (kind == Legacy)
            {
                string id = q["StuId"] != "" ? q["StuId"] : q["StudentId"];
                Account byId = S.Acc(id);
                if (byToken != null && byId != null && byId != byToken)
                {
                    throw new Fail("10002", "Token不对，验证不通过");
                }
                q.User = byToken ?? byId;
            }
            // A frozen account's token still lets the token-free calls through: they check the account
            // they are asked for (after a logout the app asks a token for stuid 0 with the old one).
            if (q.User != null && q.User.Frozen && kind != TokenFree)
            {
                throw new Fail("10004", "账号已冻结");
            }
        }

        private Account Me(Req q)
        {
            return q.User ?? throw new Fail("0", "请先登录");
        }

        private static Dictionary<string, object> Env(string status, string msg, object data)
        {
            return new Dictionary<string, object> { ["status"] = status, ["msg"] = msg, ["data"] = data };
        }

        private static Dictionary<string, object> Ok(object data, string msg = "") { return Env("99999", msg, data); }

        /// <summary>The legacy shape: {"data":[row, ...]}.</summary>
        private static Dictionary<string, object> Rows(params object[] rows) { return Env("99999", "SUCCESS", rows); }

        private static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2)
            {
                d[(string)kv[i]] = kv[i + 1];
            }
            return d;
        }

        /// <summary>The reply as JSON text; built under the lock, as the lists in it are read from the state lazily.</summary>
        private static string Json(HttpContext ctx, object reply)
        {
            // Seed media paths are given out as absolute URLs on this server.
            return JsonSerializer.Serialize(reply, State.Json).Replace("\"/media/", "\"http://" + ctx.Request.Host.Value + "/media/");
        }

        private static async Task Write(HttpContext ctx, string json)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(json);
        }

        private object TestRoute(string name, Req q)
        {
            switch (name)
            {
                case "pay":
                    Order o = S.Orders.Find(x => x.TradeNo == q["order"] || x.DingDanId == q["order"]) ?? throw new Fail("0", "no such order");
                    if (!o.Paid)
                    {
                        o.Paid = true;
                        o.PaidTime = S.NowStr;
                        Account a = S.Acc(o.StuId.ToString());
                        if (o.Source == 1 && a != null)
                        {
                            S.Grant(a, o.CourseIds, "1");
                        }
                        Goods g = S.Goods.Find(x => x.Id == o.GoodsId);
                        if (o.Source == 2 && g != null)
                        {
                            g.Stock--;
                        }
                    }
                    return Ok(o);
                case "state":
                    return S;
                case "clock":
                    S.ClockDays = double.TryParse(q["days"], out double d) ? d : 0;
                    return Ok(D("now", S.NowStr));
                case "comment":
                    Homework h = S.Homework.Find(x => x.Id.ToString() == q["zuoyeid"]) ?? throw new Fail("0", "no such homework");
                    h.Comments.Add(new Comment { Content = q["content"], AddTime = S.NowStr, Teacher = q["teacher"] });
                    h.Rating = q.Int("rating", h.Rating);
                    return Ok(h);
                case "tokens":
                    S.Tokens.Clear();
                    return Ok(D());
                case "freeze":
                    Account f = S.Acc(q["id"]) ?? throw new Fail("0", "no such account");
                    f.Frozen = true;
                    return Ok(D());
            }
            throw new Fail("0", "no such test route");
        }

        /// <summary>GET of media named in the seed data and of uploads (both with their "s/" thumbnails), of QR images and of the H5/help pages.</summary>
        private async Task<bool> ServeFile(HttpContext ctx, string path)
        {
            while (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(4);  // Native.Host may itself end in /api
            }
            byte[] data = null;
            string type = "application/octet-stream";
            string ext = Path.GetExtension(path).ToLowerInvariant();
            lock (S)
            {
                if (S.Uploads.TryGetValue(path, out Upload up) || S.Uploads.TryGetValue(path.Replace("/s/", "/"), out up))
                {
                    data = up.Data;
                    type = up.Type;
                }
                else if (S.Qr.TryGetValue(path, out string text))
                {
                    data = Png(text, 8);
                    type = "image/png";
                }
                else if (S.Media.Contains(path) || S.Media.Contains(path.Replace("/s/", "/")))
                {
                    if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                    {
                        data = Png(path, 4);
                        type = "image/png";
                    }
                    else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg")
                    {
                        data = Wav(2);
                        type = "audio/wav";
                    }
                    else
                    {
                        data = Encoding.UTF8.GetBytes(path);
                        type = ext == ".srt" ? "text/plain" : "video/mp4";
                    }
                }
                else if (path.Equals("/h5/bookpay.html", StringComparison.OrdinalIgnoreCase))
                {
                    data = Encoding.UTF8.GetBytes(OrderPage(ctx.Request.Query["stuid"], ctx.Request.Query["courseid"], ctx.Request.Query["ggid"]));
                    type = "text/html; charset=utf-8";
                }
                else if (path.StartsWith("/help/") || path.StartsWith("/h5/"))
                {
                    data = Encoding.UTF8.GetBytes("<html><body><h1>" + WebUtility.HtmlEncode(path) + "</h1></body></html>");
                    type = "text/html; charset=utf-8";
                }
            }
            if (data == null)
            {
                return false;
            }
            ctx.Response.ContentType = type;
            await ctx.Response.Body.WriteAsync(data);
            return true;
        }

        /// <summary>A grey-scale PNG whose 21x21 squares are drawn from a hash of the text (looks like a QR code; it encodes nothing).</summary>
        private static byte[] Png(string text, int scale)
        {
            byte[] bits = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text));
            int n = 21, w = n * scale;
            var raw = new MemoryStream();
            for (int y = 0; y < w; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    int cell = (y / scale) * n + x / scale;
                    raw.WriteByte((bits[cell / 8 % 32] >> (cell % 8) & 1) == 1 ? (byte)20 : (byte)235);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(zs);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            ihdr[3] = (byte)w;
            ihdr[2] = (byte)(w >> 8);
            ihdr[7] = (byte)w;
            ihdr[6] = (byte)(w >> 8);
            ihdr[8] = 8;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            crc ^= 0xFFFFFFFF;
            s.Write(BitConverter.GetBytes(data.Length).Reverse().ToArray());
            s.Write(body);
            s.Write(BitConverter.GetBytes(crc).Reverse().ToArray());
        }

        /// <summary>Silence as 16-bit mono 8 kHz WAV.</summary>
        private static byte[] Wav(int seconds)
        {
            int len = 8000 * 2 * seconds;
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + len);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(8000);
            w.Write(16000);
            w.Write((short)2);
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(len);
            w.Write(new byte[len]);
            return s.ToArray();
        }
    }
}
