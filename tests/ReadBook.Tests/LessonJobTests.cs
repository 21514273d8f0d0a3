/*
 * Drives the app through the lesson list of course 201 by tapping screen paths, waiting for screen
 * text and reading both the Player's output and the server state the session exposes. OpenBook
 * logs in, opens the second course and the first book, and returns only once lesson 4's title
 * shows, so every test starts from a fully loaded list. An optional hook runs between the book
 * list appearing and the book tap, so server-side changes are in place before the lessons are
 * fetched. Held polls the server state for account 102 because the app's requests reach the server
 * after the screen has already changed.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ReadBook.Tests;

/// <summary>
/// The lesson jobs (video, screen cast, live class, midterm, audio book), from the lesson list of
/// 西游记 (course 201). 小红 (102) has finished lesson 1, so lesson 2 plays straight away; 小明 (101)
/// still owes lesson 1's homework.
/// </summary>
public class LessonJobTests
{
    /// <summary>Logs in and opens 西游记's lesson list; <paramref name="beforeBook"/> runs just before the book is opened.</summary>
    static PlayerSession OpenBook(Dictionary<string, string> settings = null, string phone = "13800000002", string password = "reader02", Action<PlayerSession> beforeBook = null)
    {
        var session = new PlayerSession(settings);
        session.LogIn(phone, password);
        // A "#n" suffix picks the n-th match in screen order, as the option numbering in the
        // midterm test relies on.
        session.Send("tap dikuang/item_1");
        session.WaitFor("CourseItem(Clone)/ButtonEx");
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        session.WaitFor("BookItem(Clone)/bg");
        // Runs after the book list is shown but before the book is tapped, so a change such as a
        // shifted server clock applies to the lesson list that the tap loads.
        beforeBook?.Invoke(session);
        session.Send("tap BookItem(Clone)/bg#1");
        // Lesson 4 is the last lesson the tests tap, so its title showing means items #1 to #4 can
        // all be tapped.
        session.WaitFor("第4课 三打白骨精");
        return session;
    }

    /// <summary>What the server holds for 小红 under <paramref name="path"/>, once her request has reached it.</summary>
    static JsonNode Held(PlayerSession session, params string[] path)
    {
        // The loop has no end condition of its own; it leaves through the return at i == 50, after
        // about 5 s of sleeps.
        for (int i = 0; ; i++)
        {
            // The whole state is read again on every pass; First throws if account 102 is absent
            // instead of retrying.
            JsonNode node = session.State()["Accounts"].AsArray().First(a => (int)a["Id"] == 102);
            foreach (string key in path)
            {
                // The null-conditional access turns a missing key anywhere on the path into null,
                // so the outer loop keeps polling instead of throwing.
                node = node?[key];
            }
            // Returns the first non-null value, or null after the last try, which makes the
            // caller's cast or indexer fail.
            if (node != null || i == 50)
            {
                return node;
            }
            Thread.Sleep(100);
        }
    }

    [Fact]
    public void LessonVideoPlaysAndTheServerRecordsTheWatch()
    {
        using var session = OpenBook(new() { ["MEDIA_SECONDS"] = "4" });
        // Account 102 has finished lesson 1, so lesson 2 opens its video window without a homework
        // dialog.
        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor("UILessonVideoWindow/ui_lesson_Video/btn_back");
        session.Send("tap VideoPlayerWindow/Animations");
        Assert.Contains("Skin/up/bg/Text [Text] \"第2课 大闹天宫\"", session.Screen());

        session.WaitFor("恭喜你看完本节课程,快去完成作业检验学习效果吧!");
        // Lesson 2 is held under key 3012; Held waits because the watch report can arrive after
        // the congratulations text.
        JsonNode lesson = Held(session, "Lessons", "3012");
        Assert.True((bool)lesson["Watched"]);
        // A positive second count shows that watch time was sent as well as the Watched flag.
        Assert.True((int)lesson["Seconds"] > 0);

        // Declining the homework prompt goes back to the list, and the video window must be closed
        // by then.
        session.Send("tap VideoPanel/Animation/Layout/mCancel");
        string list = session.WaitFor("WorkBtnFlat");
        Assert.DoesNotContain("UILessonVideoWindow", list);
    }

    [Fact]
    public void LessonWithHomeworkDueAsksBeforeReplaying()
    {
        // Account 101 still owes lesson 1's homework, so tapping lesson 1 shows the homework
        // question first.
        using var session = OpenBook(null, "13800000001", "reader01");
        session.Send("tap item_template(Clone)/bg#1");
        session.WaitFor("恭喜你成功完成本课次视频学习，是否去做作业检测学习效果？");
        // Cancelling the dialog still opens the lesson video, shown by its TV button.
        session.Send("tap DialogBox/Animation/Layout/mCancel");
        session.WaitFor("UILessonVideoWindow/ui_lesson_Video/TV_bg/TV");
    }

    [Fact]
    public void CastingFindsNoTvAndSendsNoCastLog()
    {
        using var session = OpenBook();
        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor("ui_lesson_Video/TV_bg/TV");
        session.Send("tap TV_bg/TV");
        session.WaitFor("LebooBG/ResetAgain [Button]");
        // Without a CAST_TV setting the device search finds nothing and reports it in the Player's
        // output.
        Assert.Contains("[device] screen cast search: no device", session.Log);
        session.Send("tap LebooBG/GoAcccpt");
        session.WaitFor("没有设备！");
        // The server's own log must hold no cast entry, whose form " cast device=" the next test
        // waits for.
        Assert.DoesNotContain(" cast ", session.State()["Log"].ToJsonString());
    }

    [Fact]
    public void CastingToTheTvPlaysThereAndTheVideoComesBackWhereTheTvStopped()
    {
        // CAST_TV gives the device search a TV to find under that name.
        using var session = OpenBook(new() { ["CAST_TV"] = "客厅电视" });
        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor("ui_lesson_Video/TV_bg/TV");
        session.Send("tap TV_bg/TV");
        session.WaitFor(Text("item_template(Clone)/textRank", "客厅电视"));
        session.Send("tap LebooBG/ScrollView/Viewport/Content/item_template(Clone)");
        session.WaitFor(Text("BgTop/Name", "客厅电视"));
        Assert.Contains("[device] screen cast play " + session.Url("/media/lesson-3012.mp4") + " on 客厅电视", session.Log);
        // Blocks until the server has logged the cast, so the later pause and stop act on a cast
        // already recorded.
        session.StateWhen(s => s["Log"].ToJsonString().Contains(" cast device="));

        // The waits before and after the pause let the TV position move past zero, so the stop
        // second read below is a real position.
        session.Send("wait 2");
        session.Send("tap ui_Center/down/Pause");
        session.Send("wait 2");
        Assert.Contains(Text("BgTop/Title", "已暂停"), session.Screen());
        session.Send("tap ui_Center/top/Exit");
        // The stop second is read from the Player's output; the pause must report the same second,
        // and the local player must then resume there, e.g. a stop at 4 s shows 00:04.
        string at = Regex.Match(session.Log, @"screen cast stop at (\d+) s").Groups[1].Value;
        Assert.Contains("screen cast pause at " + at + " s", session.Log);
        session.Send("tap VideoPlayerWindow/Animations");
        string back = session.Screen();
        // Coming back from the cast must not ask to pick a device again.
        Assert.DoesNotContain("ReplaceDeviceWindow", back);
        // The "00:" prefix holds only while the stop is under a minute, which the few seconds of
        // waits keep.
        Assert.Contains(Text("Skin/down/timePlay", "00:" + at.PadLeft(2, '0')), back);
    }

    [Fact]
    public void CastingOnMobileDataAsksForWifi()
    {
        // Network reachability is set to carrier data, so casting is refused before any search.
        using var session = OpenBook(new() { ["NETWORK"] = "ReachableViaCarrierDataNetwork" });
        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor("ui_lesson_Video/TV_bg/TV");
        session.Send("tap TV_bg/TV");
        session.WaitFor("当前网络为移动网络，请连接WIFI！");
        // The refusal happens before the device search starts, so no search line is written.
        Assert.DoesNotContain("screen cast search", session.Log);
    }

    [Fact]
    public void LiveLessonOpensTheRoomWithTheChildsName()
    {
        using var session = OpenBook();
        session.Send("tap item_template(Clone)/bg#3");
        session.WaitFor("WebLivePanel/Text [Text] \"第3课 直播答疑\"");
        // The room id comes from lesson 3013, and the nickname is the logged-in child's name,
        // percent-encoded as UTF-8.
        Assert.Contains("[device] web view load https://live.example/index.html?courseid=room3013&nickname=%e5%b0%8f%e7%ba%a2", session.Log);
        session.Send("tap WebLivePanel/Button");
        Assert.DoesNotContain("WebLivePanel", session.Screen());
    }

    [Fact]
    public void LiveLessonBeforeItsRoomOpensSaysNotStarted()
    {
        // The server's clock goes back to the morning before the live lesson (2024-09-05 19:00).
        string days = Math.Floor((new DateTime(2024, 9, 5, 8, 0, 0) - DateTime.Now).TotalDays).ToString(CultureInfo.InvariantCulture);
        // days is the whole number of days, floored, from now back to the target morning, so the
        // shifted clock lands at or before that morning: a gap of -10.125 days floors to -11, i.e.
        // 21 hours before it.
        using var session = OpenBook(beforeBook: s => s.Http.GetStringAsync(s.Url("/__test/clock?days=" + days)).Wait());
        session.Send("tap item_template(Clone)/bg#3");
        session.WaitFor("直播尚未开始！");
        // A lesson whose room has not opened loads no web view.
        Assert.DoesNotContain("web view load", session.Log);
    }

    [Fact]
    public void MidtermIsMarkedByTheServerAndOpensTheReport()
    {
        using var session = OpenBook();
        session.Send("tap item_template(Clone)/bg#4");
        // The intro gives the paper's size: 4 questions, 15 minutes, 100 marks.
        session.WaitFor("本次测评包括4道小题，测试时间15分钟，满分100分。");
        session.Send("tap Btn_Start");
        session.WaitFor("TimerBg/Text [Text] \"1/4\"");
        // Options in screen order: #1-3 question 1, #4-5 question 2, #6-7 question 3, #8-10 question 4 (two right answers).
        foreach (string pick in new[] { "1", "4", "7" })
        {
            // Picks options #1, #4 and #7: the first of question 1, the first of question 2 and
            // the second of question 3; the score below shows #7 is wrong.
            session.Send("tap Picture(Clone)/Image#" + pick);
            session.Send("tap ButtonPanel/Next");
            // Lets the next question load before its option is tapped.
            session.Send("wait 1.2");
        }
        // Options #8 and #9 are question 4's two right answers, held later as "80141,80142".
        session.Send("tap Picture(Clone)/Image#8");
        session.Send("tap Picture(Clone)/Image#9");
        // A wrong option picked and taken back again leaves the full score.
        session.Send("tap Picture(Clone)/Image#10");
        // A second tap on #10 deselects it, so only #8 and #9 are sent.
        session.Send("tap Picture(Clone)/Image#10");
        // On the last question the Next button reads as submit.
        Assert.Contains("ButtonPanel/Next/Text [Text] \"提交\"", session.Screen());
        session.Send("tap ButtonPanel/Next");
        session.WaitFor("UIAnsweEndWindow/parent/bg/Bg_Down/ButtonPanel/SeeReport");

        JsonNode paper = Held(session, "Papers", "3014");
        // Each question is worth 25 marks and the wrong third question gets 0, which totals 75.
        Assert.Equal("25,25,0,25", (string)paper["Score"]);
        // A multi-answer question stores its chosen option ids comma-joined.
        Assert.Equal("80141,80142", (string)paper["Answers"][3]["AnswerList"]);

        session.Send("tap SeeReport");
        session.WaitFor("测评报告");
        // The report URL carries each question's score under its own parameter, in the same order
        // as the stored scores.
        Assert.Contains("GeneralizationScoreresult=25&InferScoreresult=25&FeelScoreresult=0&AppreciateScoreresult=25", session.Log);
    }

    [Fact]
    public void MidtermWantsAnAnswerBeforeTheNextQuestion()
    {
        using var session = OpenBook();
        session.Send("tap item_template(Clone)/bg#4");
        session.WaitFor("Btn_Start");
        session.Send("tap Btn_Start");
        session.WaitFor("TimerBg/Text [Text] \"1/4\"");
        // Next with nothing picked shows a prompt and keeps the counter at 1/4.
        session.Send("tap ButtonPanel/Next");
        string screen = session.Screen();
        Assert.Contains("请作答本题", screen);
        Assert.Contains("TimerBg/Text [Text] \"1/4\"", screen);
    }

    [Fact]
    public void AudioBookPlaysNextKeepsItsPlaceAndFloatsOverTheMenu()
    {
        using var session = OpenBook();
        session.Send("tap Panel/ListenBook");
        session.WaitFor("LessonAudioName [Text] \"01 第一回 灵根孕育源流出\"");
        // Next moves from chapter 1 to chapter 2.
        session.Send("tap bgBtn/BtnNext");
        session.WaitFor("LessonAudioName [Text] \"02 第二回 悟彻菩提真妙理\"");
        // Sets a sleep timer of 15 minutes.
        session.Send("tap bgBtn/TimedPlay");
        session.Send("tap Panel/Min15");
        Assert.Contains("播放15分钟后关闭", session.Screen());

        session.Send("wait 6");
        // After 6 s of game time the countdown shows 14:5x; the pattern accepts any last digit,
        // e.g. 14:54.
        Assert.Matches("TimedPlay/Text \\[Text\\] \"14:5\\d\"", session.Screen());
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(session.Folder, "data/PlayerPrefs.json")));
        // The app's saved prefs map the book cover URL to the audio now playing, which is how it
        // keeps its place per book.
        Assert.Equal(session.Url("/media/audio-3102.wav"), (string)prefs["strings"][session.Url("/media/book-301.png")]);

        // Leaving the audio window leaves a floating audio button on the top bar.
        session.Send("tap AudioBg/btn_back");
        session.WaitFor("mWindowTop/AudioBtn [Button]");
        session.Send("tap mWindowTop/AudioBtn");
        string back = session.Screen();
        // Tapping the floating button reopens the audio window, removes the button, and keeps
        // chapter 2.
        Assert.DoesNotContain("mWindowTop/AudioBtn", back);
        Assert.Contains("LessonAudioName [Text] \"02 第二回 悟彻菩提真妙理\"", back);
        session.Send("wait 1");
        session.Send("tap bgBtn/BtnNext");
        // Next after chapter 2 comes back to chapter 1.
        session.WaitFor("LessonAudioName [Text] \"01 第一回 灵根孕育源流出\"");
    }

    [Fact]
    public void AudioBookPreviousOnTheFirstChapterStaysThere()
    {
        using var session = OpenBook();
        session.Send("tap Panel/ListenBook");
        session.WaitFor("LessonAudioName [Text] \"01 第一回 灵根孕育源流出\"");
        session.Send("tap bgBtn/BtnPrev");
        session.Send("wait 1");
        // Previous on chapter 1 changes nothing, so the screen is read after a fixed wait instead
        // of waiting for a change.
        Assert.Contains("LessonAudioName [Text] \"01 第一回 灵根孕育源流出\"", session.Screen());
    }
}
