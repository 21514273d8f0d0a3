/*
 * Drives the app through its Home tab with one PlayerSession per test and checks two things: the
 * screen dump returned by WaitFor and Screen, and the device log and server state the session
 * exposes. Each test logs in or registers, taps objects by path, waits for a marker string, and
 * then asserts on object paths, quoted texts and their order. Where a tap changes data on the
 * server, the test first waits with StateWhen until the server reflects the change, and only then
 * compares it with what the screen shows.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ReadBook.Tests;

/// <summary>The Home tab's jobs: home page, banners, course cards, shortcut buttons, free trial lesson, free zone.</summary>
public class HomeJobTests
{
    /// <summary>
    /// Path prefix of the Home tab's scrolling content. Joined with a card's relative path, it pins
    /// an assertion to cards on the Home page, not to same-named objects in other windows.
    /// </summary>
    const string Home = "UIMainMenuTabWindow/PanelRoot/UIMainPanel/ScrollView/Viewport/Content/";

    /// <summary>
    /// Regex.Escape makes the text match literally, so a path such as LessonSystem(Clone) is not
    /// read as a regex group. The result is the number of non-overlapping occurrences.
    /// </summary>
    static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;

    [Fact]
    public void HomePageShowsBannersButtonsAndSectionsByPosition()
    {
        using var session = new PlayerSession();
        session.LogIn();
        // The optional-course title is the last section in the expected order, so waiting for it
        // means the whole page has been built.
        string screen = session.WaitFor("自选好书课");
        Assert.Matches(@"BannerPanel\(Clone\)/ScrollView/Viewport/Content/Item\d+ \[Button\]", screen);
        Assert.Contains("GroupBtnPanel(Clone)/GroupBtn/introduce [Button]", screen);
        Assert.Contains("GroupBtnPanel(Clone)/GroupBtn/DailyTasks [Button]", screen);
        // Sections in the order trial, promotion, system, optional, each followed by its cards.
        string[] order = { "\"体验课\"", "\"阅读体验课\"", "\"促销课\"", "\"名著精读+识字课 套餐\"", "\"系统课\"", "\"名著精读·三年级\"", "\"自选课\"", "\"自选好书课\"", "\"识字课/体验课完整版 任选\"" };
        // The search starts at the shortcut button panel, so every section title must also appear
        // below the shortcut buttons.
        int at = screen.IndexOf("GroupBtnPanel(Clone)");
        foreach (string text in order)
        {
            // Each search starts one past the previous hit. For example, if the trial section
            // title is found at index 500, its first card title must be found after 500, or next
            // stays at -1 and the assertion fails.
            int next = screen.IndexOf(text, at + 1);
            Assert.True(next > at, text + " out of order:\n" + screen);
            at = next;
        }
        // The first card is the trial course, and its sold label on the second card shows the
        // seeded limit of 100 and 30 sold.
        Assert.Contains(Text(Home + "SellBookItem(Clone)/BookIcon/titlebgNew/booknameParent/BookName", "阅读体验课"), screen);
        Assert.Contains(Text(Home + "SellBookItem1(Clone)/Content/PriceObject/Text", "限售100  已售30"), screen);
        // A banner or course that exists only in other data must not appear on the page.
        Assert.DoesNotContain("寒假阅读营", screen);
    }

    [Fact]
    public void ComingBackToTheHomeTabKeepsOneCopyOfEachSection()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.WaitFor("自选好书课");
        // Switches to another tab, then comes back so the Home tab builds again.
        session.Send("tap dikuang/item_1");
        session.WaitFor("UILessonDiscussPanel");
        // The second tap on the already active Home tab must not add a second set of sections
        // either.
        session.Send("tap dikuang/item_0");
        session.Send("tap dikuang/item_0");
        session.Send("wait 1");
        string screen = session.Screen();
        // Exactly one optional-course header and one optional-course card title mean no section
        // was duplicated.
        Assert.Equal(1, Count(screen, Text("LessonSystem(Clone)/Text", "自选课")));
        Assert.Equal(1, Count(screen, "\"自选好书课\""));
    }

    [Fact]
    public void BannersOpenTheirPageOrTheMiniProgram()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.WaitFor("BannerPanel(Clone)");
        // Item n of the looping carousel shows banner n % 3 (11 without AppUrl, 12 mini program, 13 with AppUrl).
        var opened = new HashSet<int>();
        // Polls at most 60 times with half a second between polls, about 30 seconds, and stops as
        // soon as all three banners have been opened.
        for (int i = 0; i < 60 && opened.Count < 3; i++)
        {
            foreach (Match m in Regex.Matches(session.Screen(), @"BannerPanel\(Clone\)/ScrollView/Viewport/Content/Item(\d+) \[Button\]"))
            {
                // The index in the item name maps to a banner. For example, Item4 gives 4 % 3 = 1,
                // the mini-program banner, and Item6 gives 0.
                int banner = int.Parse(m.Groups[1].Value) % 3;
                // HashSet.Add returns false for a banner already opened, so each banner is tapped
                // once even though the looping carousel shows it under many item numbers.
                if (!opened.Add(banner))
                {
                    continue;
                }
                string reply = session.Send("tap Content/Item" + m.Groups[1].Value);
                // The carousel may have moved the item since the screen was read. The banner is
                // then forgotten so a later poll retries it, and the loop leaves the stale match
                // list.
                if (reply.Contains("! no such object"))
                {
                    opened.Remove(banner);
                    break;
                }
                // The mini-program banner opens no panel and only logs a device call, so the loop
                // moves on to the next visible item without waiting.
                if (banner == 1)
                {
                    Assert.Contains("[device] open WeChat mini program gh_readbook_mall path pages/index/index", reply);
                    continue;
                }
                // Both other banners open the web panel. It must show no buy button, and it logs
                // which address it loaded: a server detail page for banner 0 and an outside page
                // for banner 2.
                string screen = session.WaitFor("WebUrlPanel/Text");
                Assert.Contains(Text("WebUrlPanel/Text", banner == 0 ? "秋季班报名" : "暑期共读"), screen);
                Assert.DoesNotContain("WebUrlPanel/buy/btn_buy", screen);
                Assert.Contains(banner == 0 ? "[device] web view load " + session.Url("/h5/detail.html?ggid=11")
                    : "[device] web view load https://activity.example/summer-reading.html", session.Log);
                // Closes the panel and leaves the match list, because the screen read earlier is
                // stale once a panel has opened.
                session.Send("tap WebUrlPanel/Button");
                break;
            }
            // Gives the carousel time to scroll so other items come into view.
            session.Send("wait 0.5");
        }
        Assert.Equal(3, opened.Count);
    }

    [Fact]
    public void CourseCardOpensItsDetailPageAndCountsTheBuyer()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.WaitFor("名著精读+识字课 套餐");
        // The #1 suffix picks the first of the objects matching the path.
        session.Send("tap SellBookItem1(Clone)/BookBtn#1");
        string screen = session.WaitFor("WebDetailPanel/Text");
        Assert.Contains(Text("WebDetailPanel/Text", "名著精读+识字课 套餐"), screen);
        Assert.Contains("WebDetailPanel/buy/btn_buy [Button]", screen);
        // The port, the token and the empty courseid are matched loosely. The student id and the
        // ad id are fixed.
        Assert.Matches(@"\[device\] web view load http://127\.0\.0\.1:\d+/h5/detail\.html\?stuid=101&courseid=&ggid=5&token=\w+", session.Log);
        // Waits until the server's sold count for ad 5 has moved away from the seeded 30.
        JsonNode state = session.StateWhen(s => s["Ads"].AsArray().Any(a => (string)a["Fields"]["Id"] == "5" && (string)a["Fields"]["Sold"] != "30"));
        string sold = (string)state["Ads"].AsArray().First(a => (string)a["Fields"]["Id"] == "5")["Fields"]["Sold"];
        // Accepts any count from 31 to 39, that is, at least this one buyer over the seeded 30.
        Assert.InRange(int.Parse(sold), 31, 39);
        session.Send("tap WebDetailPanel/Button");
        // After the detail page closes, the card must show the same sold count the server
        // recorded.
        Assert.Contains(Text(Home + "SellBookItem1(Clone)/Content/PriceObject/Text", "限售100  已售" + sold), session.Screen());
    }

    [Fact]
    public void ShortcutButtonsOpenTheCatalogueOnTheirKindAndTheHelpPage()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.WaitFor("GroupBtn/introduce");
        // The introduce shortcut opens the catalogue with its second toggle on. The catalogue then
        // lists the system course but not the literacy course.
        session.Send("tap GroupBtn/introduce");
        string screen = session.WaitFor("AllScrollView/Viewport/Content/CourseItem(Clone)/CouresName");
        Assert.Contains("AllPanel/Panel/Toggle2 [Toggle on]", screen);
        Assert.Contains("\"名著精读·三年级\"", screen);
        Assert.DoesNotContain("\"一字一词·识字课\"", screen);

        // Goes back to the Home tab before trying the next shortcut.
        session.Send("tap dikuang/item_0");
        session.Send("tap GroupBtn/Assessment");
        // The assessment shortcut opens the same catalogue on its third toggle, which shows the
        // literacy course and hides the system course.
        screen = session.WaitFor("\"一字一词·识字课\"");
        Assert.Contains("AllPanel/Panel/Toggle3 [Toggle on]", screen);
        Assert.DoesNotContain("\"名著精读·三年级\"", screen);

        session.Send("tap dikuang/item_0");
        session.Send("tap GroupBtn/DailyTasks");
        Assert.Contains(Text("WebCommonPanel/Text", "如何上课"), session.WaitFor("WebCommonPanel"));
        Assert.Contains("[device] web view load " + session.Url("/help/ruhexue.shtml"), session.Log);
    }

    [Fact]
    public void NewChildClaimsTheFreeTrialLesson()
    {
        using var session = new PlayerSession();
        session.WaitFor("UILoginInterfaceWindow");
        // This phone number is not a seeded account, so logging in with it leads to the register
        // guide, which is then skipped.
        session.Send("type Parent/Phone 13900000077");
        session.Send("type Parent/Password trial77");
        session.Send("tap Agreement/Toggle");
        session.Send("tap BtnLogin");
        session.WaitFor("UIRegisterGuideWindow");
        session.Send("tap top/NoGuide");
        session.WaitFor("UIMainMenuTabWindow/BG/Golesson");
        session.Send("tap BG/Golesson");
        Assert.Contains(Text("WebCommonPanel/Text", "免费领取体验课"), session.WaitFor("WebCommonPanel"));
        // The new account's id is only known from server state. The device log must show the page
        // loaded with that id and the phone number.
        string id = session.State()["Accounts"].AsArray().First(a => (string)a["Phone"] == "13900000077")["Id"].ToString();
        Assert.Contains("[device] web view load " + session.Url("/h5/tiyanke?mobile=13900000077&studentid=" + id), session.Log);

        // What the page does when the child claims the lesson there.
        session.Http.PostAsync(session.Url("/h5/tiyanke?studentid=" + id), null).Result.EnsureSuccessStatusCode();
        session.Send("tap WebCommonPanel/Button");
        // Closing the page must refresh My courses with the trial course and remove the
        // free-lesson button from the main menu.
        string screen = session.WaitFor("MyScrollView/Viewport/Content/CourseItem(Clone)/CouresName");
        Assert.Contains("\"阅读体验课\"", screen);
        Assert.DoesNotContain("UIMainMenuTabWindow/BG/Golesson", screen);
    }

    [Fact]
    public void FreeTrialLessonAsksAGuestToLogInFirst()
    {
        using var session = new PlayerSession();
        session.LogIn();
        // Opens the fourth tab, then settings, then logs out, so the free-lesson button is tapped
        // as a guest.
        session.Send("tap dikuang/item_3");
        session.WaitFor("ContactInformation/btnSetUp");
        session.Send("tap ContactInformation/btnSetUp");
        session.Send("tap btn_Logout/btn_AboutUs");
        session.WaitFor("UIMainMenuTabWindow/BG/Golesson");
        session.Send("tap BG/Golesson");
        // A guest gets the login window, with a back button, instead of the trial page.
        Assert.Contains("UILoginInterfaceWindow/top/btn_Back [Button]", session.WaitFor("UILoginInterfaceWindow"));
        Assert.DoesNotContain("WebCommonPanel", session.Screen());

        // Xiaoming already has courses: after logging in no page opens.
        session.Send("type Parent/Phone 13800000001");
        session.Send("type Parent/Password reader01");
        session.Send("tap BtnLogin");
        // Polls for up to 10 seconds (40 × 0.25) until the login window closes. The extra second
        // afterwards gives any page that might open time to appear.
        for (int i = 0; i < 40 && session.Screen().Contains("UILoginInterfaceWindow"); i++)
        {
            session.Send("wait 0.25");
        }
        session.Send("wait 1");
        string screen = session.Screen();
        Assert.DoesNotContain("UILoginInterfaceWindow", screen);
        Assert.DoesNotContain("WebCommonPanel", screen);
        // The trial page address never reaches the device log for an account that already has
        // courses.
        Assert.DoesNotContain("tiyanke", session.Log);
    }

    [Fact]
    public void FreeZoneListsLessonsCountsLearnersAndRecordsAWatchedVideo()
    {
        // The session starts with MEDIA_SECONDS set to 2.
        using var session = new PlayerSession(new() { ["MEDIA_SECONDS"] = "2" });
        session.LogIn();
        session.WaitFor("GroupBtn/FreeZone");
        session.Send("tap GroupBtn/FreeZone");
        // The first zone card shows 88 learners and 2 lessons. The second card shows 150 learners
        // before it is opened.
        string screen = session.WaitFor("\"88人学习  共2节\"");
        Assert.Contains("\"150人学习\"", screen);

        session.Send("tap ContentItem(Clone)/bg#2");
        screen = session.WaitFor("\"如何写读后感\"");
        Assert.Contains(Text("UIFreeLessonDetailWindow/parent/Top/name", "名师小课"), screen);
        Assert.Contains(Text("UIFreeLessonDetailWindow/parent/Bottom/serializeChapter", "共2讲/已更新2讲"), screen);
        // Opening the second zone raises its learner count from 150 to 151, both on the detail
        // window and in the server's record for zone 82.
        Assert.Contains(Text("UIFreeLessonDetailWindow/parent/Bottom/peopleIcon/peopleNum", "151人学习"), screen);
        Assert.Equal(151, (int)session.State()["FreeZones"].AsArray().First(z => (string)z["Fields"]["Id"] == "82")["StudyNum"]);

        session.Send("tap DetailItem(Clone)/bg#1");
        Assert.Contains("UIFreeZoneVideoWindow/ui_lesson_Video/btn_back", session.WaitFor("UIFreeZoneVideoWindow"));
        Assert.Contains("Play video by avpro url :" + session.Url("/media/free-9021.mp4"), session.Log);
        // Waits until account 101's watched list holds the key 902:9021, which is the same chapter
        // whose video address the log shows.
        session.StateWhen(s => s["Accounts"].AsArray().First(a => (int)a["Id"] == 101)["FreeStudied"].AsArray().Any(k => (string)k == "902:9021"));
        // After the video, the chapter item carries the studied marker.
        Assert.Contains("DetailItem(Clone)/isStudyText", session.WaitFor("isStudyText"));
    }

    [Fact]
    public void FreeChapterNotOpenYetSaysToWait()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.WaitFor("GroupBtn/FreeZone");
        session.Send("tap GroupBtn/FreeZone");
        session.WaitFor("\"名师直播回放\"");
        // The first zone's second chapter has not opened, so tapping it shows a toast and opens no
        // video window.
        session.Send("tap ContentItem(Clone)/bg#1");
        session.WaitFor("\"下期直播：怎样读童话\"");
        session.Send("tap DetailItem(Clone)/bg#2");
        string screen = session.Screen();
        Assert.Contains(Text("Toast/mPrefab/Text", "等待开课"), screen);
        Assert.DoesNotContain("UIFreeZoneVideoWindow", screen);
    }
}
