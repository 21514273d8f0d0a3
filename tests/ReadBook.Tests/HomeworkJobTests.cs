/*
 * Tests homework, the homework wall, reading check-ins, mind maps and sharing for course 201,
 * running one PlayerSession per test. Most tests start from OpenBook, which logs in and opens a
 * book's lesson list, and they assert on the screen, the device log and the server state.
 * SubmitPhotoAndVoice builds on OpenBook. It writes the picker and microphone files into the
 * session folder, then hands in two homeworks, waiting until the server has each one before going
 * on. Small helpers read back account 101's homework by plan id, the account itself, and the
 * device log line of a share.
 */
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>
/// Homework, the homework wall, the reading plan, the mind map and the share sheet,
/// from 西游记 (course 201). Lesson 1's homework is a photo, lesson 2's a recording.
/// </summary>
public class HomeworkJobTests
{
    // A 4x3 PNG and a short 8-bit WAV that the picker and the microphone hand over.
    static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAEElEQVR42mM4YWQERww4OQAZdg4RKnlZ5gAAAABJRU5ErkJggg==");
    static readonly byte[] Voice = Convert.FromBase64String(
        "UklGRnQAAABXQVZFZm10IBAAAAABAAEAQB8AAEAfAAABAAgAZGF0YVAAAACAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgA==");

    /// <summary>Logs in (小明 unless told) and opens the n-th book of course 201.</summary>
    static PlayerSession OpenBook(int book, Dictionary<string, string> settings = null)
    {
        // A null settings dictionary is passed to PlayerSession as is.
        var session = new PlayerSession(settings);
        session.LogIn();
        // Second tab, first course card, then the chosen book. Returns once the lesson rows are
        // listed, and the caller owns and disposes the session.
        session.Send("tap dikuang/item_1");
        session.WaitFor("CourseItem(Clone)/ButtonEx");
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        session.WaitFor("BookItem(Clone)/bg");
        session.Send("tap BookItem(Clone)/bg#" + book);
        session.WaitFor("item_template(Clone)/ItemName");
        return session;
    }

    /// <summary>
    /// Returns null while student 101 has handed in nothing for the plan. Callers use that as the
    /// not-yet-submitted check.
    /// </summary>
    static JsonNode Homework(JsonNode state, string plan) => state["Homework"].AsArray().FirstOrDefault(h => (int)h["StuId"] == 101 && (string)h["PlanId"] == plan);

    /// <summary>
    /// First throws if account 101 is missing from the state, so a test fails there rather than on
    /// a null.
    /// </summary>
    static JsonNode Me(JsonNode state) => state["Accounts"].AsArray().First(a => (int)a["Id"] == 101);

    /// <summary>The line the share stand-in logged for a share to the platform.</summary>
    static string Shared(PlayerSession session, string platform) => session.Log.Split('\n').FirstOrDefault(l => l.StartsWith("[device] share to " + platform + ": ")) ?? "";

    /// <summary>Opens 西游记 with the photo and recording written into the session folder, and hands in lesson 1 (photo) and lesson 2 (voice).</summary>
    static PlayerSession SubmitPhotoAndVoice()
    {
        // The {folder} placeholder in the settings names files inside the session's own folder.
        // The files can only be written once the session exists, and they must exist before the
        // photo button or the record button is tapped.
        var session = OpenBook(1, new() { ["PHOTO_FILE"] = "{folder}/photo.png", ["MIC_FILE"] = "{folder}/voice.wav" });
        File.WriteAllBytes(Path.Combine(session.Folder, "photo.png"), Photo);
        File.WriteAllBytes(Path.Combine(session.Folder, "voice.wav"), Voice);

        // The first lesson row's homework asks for a photo. Tapping PhotoBtn1 takes the prepared
        // PNG, and the close button appears once the photo is attached.
        session.Send("tap item_template(Clone)/RowBtn#1");
        session.Send("tap item_template(Clone)/WorkBtn");
        session.WaitFor("item_4(Clone)/PhotoBtn1");
        session.Send("type item_2(Clone)/InputField 石猴很勇敢");
        session.Send("tap PhotoBtn1");
        session.WaitFor("PhotoBtn1/RawImage/CloseBtn");
        session.Send("tap item_5(Clone)/ButtonEx");
        session.WaitFor("\"作业上传成功\"");
        // Waits until the server holds plan 3011 before starting the second homework.
        session.StateWhen(s => Homework(s, "3011") != null);

        session.Send("tap item_template(Clone)/RowBtn#2");
        session.Send("tap item_template(Clone)/WorkBtn");
        session.WaitFor("item_6(Clone)/RecordBtn");
        session.Send("type item_2(Clone)/InputField 悟空大闹天宫");
        session.Send("tap RecordBtn");
        // Records for about 2 seconds. The voice test later expects a recorded length of at least
        // 2.
        session.Send("wait 2");
        session.Send("tap PauseRecordBtn");
        session.Send("wait 0.5");
        // Polls for up to 10 seconds (40 × 0.25) while the upload animation shows. Submitting
        // before it ends would race the upload.
        for (int i = 0; i < 40 && session.Screen().Contains("UISubmitHomeworkWindow/parent/Anim"); i++)
        {
            session.Send("wait 0.25");  // the recording is still uploading
        }
        session.Send("tap item_5(Clone)/ButtonEx");
        session.StateWhen(s => Homework(s, "3012") != null);
        return session;
    }

    [Fact]
    public void HomeworkWithPhotoVoiceAndTextReachesTheServer()
    {
        using var session = SubmitPhotoAndVoice();
        JsonNode state = session.State();
        JsonNode photo = Homework(state, "3011"), voice = Homework(state, "3012");
        Assert.Equal("石猴很勇敢", (string)photo["Text"]);
        // Category 2 is the photo homework and 3 the voice homework. Each uploaded file is fetched
        // back from its NeiRong1 address and must match the bytes handed over.
        Assert.Equal(2, (int)photo["Category"]);
        Assert.Equal(Photo, session.Http.GetByteArrayAsync((string)photo["NeiRong1"]).Result);
        Assert.Equal("悟空大闹天宫", (string)voice["Text"]);
        Assert.Equal(3, (int)voice["Category"]);
        Assert.True((int)voice["VoiceLen"] >= 2);
        Assert.Equal(Voice, session.Http.GetByteArrayAsync((string)voice["NeiRong1"]).Result);
        // Handing in the homework also marks lesson 3011 as ended for the account.
        Assert.True((bool)Me(state)["Lessons"]["3011"]["Ended"]);
    }

    [Fact]
    public void PhotoHomeworkWithoutAPhotoIsNotSent()
    {
        using var session = OpenBook(1);
        session.Send("tap item_template(Clone)/RowBtn#1");
        session.Send("tap item_template(Clone)/WorkBtn");
        session.WaitFor("item_4(Clone)/PhotoBtn1");
        session.Send("type item_2(Clone)/InputField 石猴很勇敢");
        // Submits the text without the photo. The window stays open with the request for a
        // picture, and the server gets nothing.
        session.Send("tap item_5(Clone)/ButtonEx");
        Assert.Contains("UISubmitHomeworkWindow", session.WaitFor("\"请上传作业图片\""));
        Assert.Null(Homework(session.State(), "3011"));
    }

    [Fact]
    public void HomeworkWallAndMyHomeworkListItAndALikeCountsOnce()
    {
        using var session = SubmitPhotoAndVoice();
        session.Send("tap BookDes/Panel/ReadRank");
        string wall = session.WaitFor("孙悟空大闹天宫，我最喜欢他的勇敢。");
        Assert.Contains("UIMyHomeWorkWindow/top/Text [Text] \"作业墙\"", wall);
        Assert.Contains("观察很仔细，写得很好！", wall);
        // The #3 suffix taps the third like button on the wall. Its title turns to 1, and homework
        // 5001 then lists exactly account 101 as liker.
        session.Send("tap ItemHomeWorkWall0(Clone)/parent/BtnPanel/btn_zan#3");
        Assert.Contains("btn_zan/Title [Text] \"1\"", session.WaitFor("\"点赞成功\""));
        JsonNode liked = session.StateWhen(s => s["Homework"].AsArray().First(h => (int)h["Id"] == 5001)["Likes"].AsArray().Count > 0);
        Assert.Equal("[101]", liked["Homework"].AsArray().First(h => (int)h["Id"] == 5001)["Likes"].ToJsonString());

        // Backs out through the wall, the lesson detail and the book list, then opens the fourth
        // tab's My homework.
        session.Send("tap UIMyHomeWorkWindow/top/btn_back");
        session.Send("tap UILessonDetailWindow/parent/top/BackBtn");
        session.Send("tap UILessonBooksWindow/parent/top/btn_Back");
        session.Send("tap dikuang/item_3");
        session.WaitFor("middle/btnMyHomeworks");
        session.Send("tap middle/btnMyHomeworks");
        string mine = session.WaitFor("parent/text_content [Text] \"石猴很勇敢\"");
        Assert.Contains("UIMyHomeWorkWindow/top/Text [Text] \"我的作业\"", mine);
        Assert.Contains("parent/ImagePanel/pic1 [Button]", mine);
        Assert.Contains("parent/text_content [Text] \"悟空大闹天宫\"", mine);
        // The voice length is shown with two apostrophes. For example, a VoiceLen of 3 displays as
        // 3''.
        Assert.Contains("parent/sounds/Text [Text] \"" + (int)Homework(session.State(), "3012")["VoiceLen"] + "''\"", mine);
        // My homework lists only the signed-in account's homework, so the other account's name
        // must be absent.
        Assert.DoesNotContain("小红", mine);
        session.Send("tap ItemHomeWorkWall0(Clone)/parent/ImagePanel/pic1");
        // Tapping the picture opens the image viewer at the photo's own 4x3 size.
        session.WaitFor("AdjustImageWindow/Scroll View/Content/RawImage [Button] [RawImage 4x3]");
    }

    [Fact]
    public void LikingYourOwnHomeworkIsRefused()
    {
        using var session = new PlayerSession();
        // Logs in as the second seeded account, whose homework is the one with that wall text.
        session.LogIn("13800000002", "reader02");
        session.Send("tap dikuang/item_3");
        session.WaitFor("middle/btnMyHomeworks");
        session.Send("tap middle/btnMyHomeworks");
        session.WaitFor("孙悟空大闹天宫，我最喜欢他的勇敢。");
        session.Send("tap btn_zan");
        // The refusal leaves the like count at 0 on screen and the server's like list for 5001
        // empty.
        Assert.Contains("btn_zan/Title [Text] \"0\"", session.WaitFor("\"不可以给自己点赞哦\""));
        Assert.Empty(session.State()["Homework"].AsArray().First(h => (int)h["Id"] == 5001)["Likes"].AsArray());
    }

    [Fact]
    public void ReadingPlanAndCheckInAreRecordedAndShared()
    {
        using var session = OpenBook(1);
        session.Send("tap BookDes/Panel/ReadPlan");
        // Waits for the second plan row's page range, then checks the first row's chapters and
        // pages.
        string plan = session.WaitFor("ItemReadPlan2(Clone)/text3 [Text] \"81-150\"");
        Assert.Contains("ItemReadPlan1(Clone)/text2 [Text] \"第一回至第七回\"", plan);
        Assert.Contains("ItemReadPlan1(Clone)/text3 [Text] \"1-80\"", plan);

        session.Send("tap middle/ShareBtn");
        // The check-in form starts at page 1. Ending at page 30 with 20 minutes is stored as 30
        // pages read for book 301 and logged with the note.
        session.WaitFor("StartPageText [Text] \"1\"");
        session.Send("type endPage 30");
        session.Send("type readbookFeel 很好看");
        session.Send("type InputFieldreadtime 20");
        session.Send("tap checkbtn");
        session.WaitFor("UIShareSDKWindow/parent/BgPanel/QQ");
        Assert.Equal(30, (int)Me(session.StateWhen(s => Me(s)["ReadPages"]["301"] != null))["ReadPages"]["301"]);
        Assert.Contains(session.State()["Log"].AsArray(), l => ((string)l).Contains("reading stuid=101 book=301 pages=1-30 time=20 feeling=很好看"));

        session.Send("tap BgPanel/WechatCicleFriends");
        session.Send("wait 0.5");
        // The expected day count is derived from a fixed start time and today's clock, so the
        // share title and the sday parameter must both carry the same number.
        string days = (DateTime.Now - DateTime.Parse("2024-09-01 10:00:00")).Days.ToString();
        Assert.Contains("\"title\":\"阅读打卡小明累计在整本书阅读" + days + "天\"", Shared(session, "WeChat"));
        Assert.Contains("&sday=" + days + "&", Shared(session, "WeChat"));
    }

    [Fact]
    public void CheckInNoteWithAmpersandAndPlusReachesTheServerWhole()
    {
        using var session = OpenBook(1);
        session.Send("tap BookDes/Panel/ReadPlan");
        session.WaitFor("middle/ShareBtn");
        session.Send("tap middle/ShareBtn");
        session.WaitFor("StartPageText [Text] \"1\"");
        session.Send("type endPage 30");
        // The note holds &, = and +, which would split or change a form or query value if not
        // encoded. The server log must show the note unchanged.
        session.Send("type readbookFeel 好看&开心=1+1");
        session.Send("type InputFieldreadtime 20");
        session.Send("tap checkbtn");
        JsonNode state = session.StateWhen(s => Me(s)["ReadPages"]["301"] != null);
        Assert.Contains(state["Log"].AsArray(), l => ((string)l).Contains("pages=1-30 time=20 feeling=好看&开心=1+1"));
    }

    [Fact]
    public void CheckInEndingBeforeTheStartPageIsRefused()
    {
        using var session = OpenBook(1);
        session.Send("tap BookDes/Panel/ReadPlan");
        session.WaitFor("middle/ShareBtn");
        session.Send("tap middle/ShareBtn");
        session.WaitFor("StartPageText [Text] \"1\"");
        // An end page equal to the start page of 1 is refused with a message. No share sheet opens
        // and nothing is stored for book 301.
        session.Send("type endPage 1");
        session.Send("tap checkbtn");
        string screen = session.WaitFor("阅读页数不能比开始阅读数小，请重新设置！");
        Assert.DoesNotContain("UIShareSDKWindow", screen);
        Assert.Null(Me(session.State())["ReadPages"]["301"]);
    }

    [Fact]
    public void MindMapShowsWithItsQrCodeAndSharesAScreenshot()
    {
        using var session = OpenBook(1);
        session.Send("tap BookDes/Panel/MindMap");
        // The mind map and its background are both shown at 84x84. The share view then adds a
        // 168x168 QR code.
        string map = session.WaitFor("AdjustMindMapWindow/Scroll View/Content/RawImage [RawImage 84x84]");
        Assert.Contains("AdjustMindMapWindow/Background [RawImage 84x84]", map);
        session.Send("tap TopMenu/GoShare");
        Assert.Contains("ShareDown/QRCode [RawImage 168x168]", session.WaitFor("UIShareSDKWindow/parent/BgPanel/QQ"));
        session.Send("tap BgPanel/QQ");
        session.Send("wait 0.5");
        // Sharing to QQ sends the screenshot file, which is left in the session's data/cache
        // folder, and the mind map window is still open afterwards.
        Assert.Contains("ShareIcon.png", Shared(session, "QQ"));
        Assert.Contains("AdjustMindMapWindow/TopMenu/GoShare", session.Screen());
        Assert.True(File.Exists(Path.Combine(session.Folder, "data/cache/ShareIcon.png")));
    }

    [Fact]
    public void MissingMindMapShowsTheTeacherIsUploading()
    {
        // The second book has no mind map, so only the waiting message appears and no map window
        // opens.
        using var session = OpenBook(2);
        session.Send("tap BookDes/Panel/MindMap");
        Assert.DoesNotContain("AdjustMindMapWindow", session.WaitFor("\"老师上传中，请耐心等待哦！\""));
    }

    [Fact]
    public void SharingALessonRecordsTheShareTask()
    {
        // The session starts with SHARE_SECONDS set to 5. The share comes from the free zone's
        // second lesson.
        using var session = new PlayerSession(new() { ["SHARE_SECONDS"] = "5" });
        session.LogIn();
        session.Send("tap GroupBtn/FreeZone");
        session.WaitFor("ContentItem(Clone)/bg");
        session.Send("tap ContentItem(Clone)/bg#2");
        session.WaitFor("Top/shareButton");
        session.Send("tap Top/shareButton");
        session.WaitFor("UIShareSDKWindow/parent/BgPanel/QQ");
        session.Send("tap BgPanel/QQ");
        session.Send("wait 0.5");
        Assert.Contains("\"title\":\"名师小课\"", Shared(session, "QQ"));
        JsonNode state = session.StateWhen(s => Me(s)["ShareDays"].AsArray().Count > 0);
        // The server logs the share task for student 101 and adds a points entry with the share
        // memo.
        Assert.Contains(state["Log"].AsArray(), l => ((string)l).EndsWith("share stuid=101 3/1"));
        Assert.Equal("分享", (string)Me(state)["Points"].AsArray().Last()["Memo"]);
    }

    [Fact]
    public void ComingBackAtOnceFromAShareRecordsNoShareTask()
    {
        // Here SHARE_SECONDS is 1 and the test waits 3 seconds after sharing. The share line must
        // still reach the device log, but ShareDays stays empty.
        using var session = OpenBook(1, new() { ["SHARE_SECONDS"] = "1" });
        session.Send("tap UILessonDetailWindow/parent/top/ShareBtn");
        session.WaitFor("UIShareSDKWindow/parent/BgPanel/WechatFriends");
        session.Send("tap BgPanel/WechatFriends");
        session.Send("wait 3");
        Assert.Contains("\"title\":\"小明邀请您加入整本书阅读\"", Shared(session, "WeChatMoments"));
        Assert.Empty(Me(session.State())["ShareDays"].AsArray());
    }
}
