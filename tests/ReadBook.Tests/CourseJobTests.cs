/*
 * Exercises the Courses tab and the buying flow through a PlayerSession that mostly starts from
 * Courses(), logged in as account 101 on the My-courses list. Most assertions read screen text
 * built with Text(...). Facts the screen cannot show are checked in the server JSON: orders, owned
 * courses, chosen books. Payment tests combine a wallet setting with the /__test/pay endpoint, so
 * whether an order is paid is decided only on the server side. WaitGone and the wait command
 * advance game time, not wall-clock time.
 */
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>The Courses tab's jobs: catalogue, audition, buying, the trial paywall, my courses, chosen books, a book's lessons.</summary>
public class CourseJobTests
{
    /// <summary>
    /// Path prefix of the course panel, joined to child paths where the full name is needed.
    /// </summary>
    const string Panel = "UILessonDiscussPanel/Parent/";

    /// <summary>
    /// The wait for the ToggleIng toggle being on makes sure every caller starts with the
    /// My-courses list loaded. The caller owns the returned session and must dispose of it.
    /// </summary>
    static PlayerSession Courses(string phone = "13800000001", string password = "reader01", Dictionary<string, string> settings = null)
    {
        var session = new PlayerSession(settings);
        session.LogIn(phone, password);
        session.Send("tap dikuang/item_1");
        session.WaitFor(Panel + "MyPanel/ToggleIng [Toggle on]");
        return session;
    }

    /// <summary>
    /// First throws when the id is absent, so a wrong id fails the test at once.
    /// </summary>
    static JsonNode Course(PlayerSession session, string id) => session.State()["Courses"].AsArray().First(c => (string)c["Id"] == id);

    /// <summary>
    /// Orders are appended, so the last entry is the order created most recently.
    /// </summary>
    static JsonNode LastOrder(PlayerSession session) => session.State()["Orders"].AsArray().Last();

    /// <summary>
    /// Looks up the account by Id, then checks whether any of its course records has that CourseId.
    /// First throws when the account id is unknown.
    /// </summary>
    static bool Owns(PlayerSession session, int account, string course) =>
        session.State()["Accounts"].AsArray().First(a => (int)a["Id"] == account)["Courses"].AsArray().Any(c => (string)c["CourseId"] == course);

    /// <summary>Waits (game time) until the window is gone from the screen.</summary>
    static string WaitGone(PlayerSession session, string text)
    {
        // 40 tries of 0.25 game seconds gives the window up to 10 seconds of game time to close.
        // On failure, the exception carries the session log.
        for (int i = 0; i < 40; i++)
        {
            string screen = session.Screen();
            if (!screen.Contains(text))
            {
                return screen;
            }
            session.Send("wait 0.25");
        }
        throw new Xunit.Sdk.XunitException("screen still shows '" + text + "':\n" + session.Log);
    }

    /// <summary>
    /// The whole screen line of the time label is returned, so comparing two calls compares the
    /// shown playback time. First throws if the label is not on screen.
    /// </summary>
    static string TimePlayed(PlayerSession session) => session.Screen().Split('\n').First(l => l.Contains("Skin/down/timePlay"));

    static void OpenAll(PlayerSession session)
    {
        session.Send("tap ToggleBg/AllCourse");
        // The catalogue loads asynchronously, so the test waits for one known entry before later
        // taps look for items.
        session.WaitFor(Text("AllScrollView/Viewport/Content/CourseItem(Clone)/CouresName", "名著精读·五年级（秋季班）"));
    }

    [Fact]
    public void CatalogueFiltersByCategoryAndOpensACoursePage()
    {
        using var session = Courses();
        OpenAll(session);
        Assert.Contains(Text("CourseItem(Clone)/CouresName", "名著精读·三年级"), session.Screen());

        // The second tap on the same toggle leaves it on, as asserted at 413, so the category
        // filter stays applied.
        session.Send("tap AllPanel/Panel/Toggle3");
        session.Send("tap AllPanel/Panel/Toggle3");
        string screen = session.Screen();
        Assert.Contains(Panel + "AllPanel/Panel/Toggle3 [Toggle on]", screen);
        Assert.Contains(Text("CourseItem(Clone)/CouresName", "一字一词·识字课"), screen);
        Assert.DoesNotContain("名著精读·三年级", screen);
        session.Send("tap AllPanel/Panel/Toggle1");
        Assert.Contains(Text("CourseItem(Clone)/CouresName", "名著精读·三年级"), session.Screen());

        session.Send("tap AllPanel/Panel/Toggle3");
        session.Send("tap AllScrollView/Viewport/Content/CourseItem(Clone)/bg");
        session.WaitFor(Text("WebDetailPanel/Text", "一字一词·识字课"));
        // The detail page URL carries the student id, the course id 202 and an empty ggid. Only
        // the start of the token parameter is matched, because the token value varies.
        Assert.Contains("[device] web view load http://127.0.0.1:" + session.Port + "/h5/detail.html?stuid=101&courseid=202&ggid=&token=", session.Log);
        Assert.True((int)Course(session, "202")["Sold"] > 45);
    }

    [Fact]
    public void AuditionPlaysTheCourseVideoAndCoursesWithoutOneHaveNoButton()
    {
        using var session = Courses();
        OpenAll(session);
        session.Send("tap CourseItem(Clone)/bg#1");
        session.WaitFor("WebDetailPanel/buy/buyAudition");
        session.Send("tap buy/buyAudition");
        // One game second lets the player prepare and start before the window is tapped.
        session.Send("wait 1");
        session.Send("tap VideoPlayerWindow/Animations");
        session.WaitFor(Text("VideoPlayerWindow/Animations/Skin/up/bg/Text", "名著精读·三年级"));
        Assert.Contains("Play video by avpro url :http://127.0.0.1:" + session.Port + "/media/audition-201.mp4", session.Log);
        // The skin's controls take the tap, not the window's trigger above them: pause holds the time, next seeks on,
        // back closes the player.
        session.Send("tap Skin/down/play");
        // After pause, two game seconds must leave the shown time unchanged. Tapping next must
        // then move it, which checks the seek.
        string paused = TimePlayed(session);
        session.Send("wait 2");
        Assert.Equal(paused, TimePlayed(session));
        session.Send("tap Skin/down/next");
        Assert.NotEqual(paused, TimePlayed(session));
        session.Send("tap Skin/up/back");
        Assert.DoesNotContain("VideoPlayerWindow", session.Screen());
        Assert.Contains("OnMedioEvent Closing", session.Log);

        session.Send("tap WebDetailPanel/Button");
        WaitGone(session, "WebDetailPanel");
        session.Send("tap CourseItem(Clone)/bg#3");
        // Course #3 has no audition video, so its detail page is drawn without the audition
        // button.
        Assert.DoesNotContain("buyAudition", session.WaitFor(Text("WebDetailPanel/Text", "阅读体验课")));
    }

    [Fact]
    public void BuyingChosenCoursesNeedsAnAddressAndTheServerSayingPaid()
    {
        // The wallet closes its sheet as done (answer 0) but takes no money: only the server says whether the order is paid.
        using var session = Courses(settings: new() { ["WECHAT_PAY_ANSWER"] = "0" });
        session.Send("tap dikuang/item_0");
        session.WaitFor(Text("SellBookItem1(Clone)/BookIcon/titlebgNew/booknameParent/BookName", "识字课/体验课完整版 任选"));
        session.Send("tap SellBookItem1(Clone)/BookBtn#4");
        session.WaitFor("WebDetailPanel/buy/btn_buy");
        session.Send("tap WebDetailPanel/buy/btn_buy");
        session.WaitFor(Text("UILessonSelectWindow/parent/ScrollView/Viewport/Content/BookItem(Clone)/ButtonEx/Text", "一字一词·识字课       ￥99"));
        session.Send("tap BookItem(Clone)/ButtonEx#1");
        session.Send("tap SumbButtonEx");
        string screen = session.WaitFor("WebPayDetailPanel/WebView/addressexit");
        Assert.Contains(Text("WebPayDetailPanel/WebView/addressexit", "寄到 小明妈妈 13800000001 北京市北京市海淀区中关村大街1号") + " [Button]", screen);
        Assert.Contains(Text("WebPayDetailPanel/buy/textDiscountPrice", "<size=26>￥</size>99"), screen);
        // The order already exists once the pay page opens: unpaid, tied to course 202 and to
        // package 51, the package it was reached through.
        JsonNode order = LastOrder(session);
        Assert.Equal("202", (string)order["CourseIds"][0]);
        Assert.Equal("51", (string)order["GgId"]);
        Assert.False((bool)order["Paid"]);

        session.Send("tap WebPayDetailPanel/buy/btn_buy");
        // The first buy tap happens before the address line is tapped, so the page runs
        // nohaveaddress and the wallet is never called.
        Assert.Contains("[device] web view run script nohaveaddress('')", session.Log);
        Assert.DoesNotContain("wechat pay", session.Log);

        // Tapping the address line accepts it, and only then does the second buy tap reach the
        // wallet.
        session.Send("tap WebView/addressexit");
        session.Send("tap WebPayDetailPanel/buy/btn_buy");
        WaitGone(session, "WebPayDetailPanel");
        session.Send("wait 4");
        Assert.Contains(" isVerifySuccess : False", session.Log);
        Assert.DoesNotContain("WebCommonPanel", session.Screen());
        // With verification false, no result page opens and the account still does not own course
        // 202.
        Assert.False(Owns(session, 101, "202"));

        session.Send("tap dikuang/item_1");
        OpenAll(session);
        session.Send("tap AllPanel/Panel/Toggle3");
        session.Send("tap AllScrollView/Viewport/Content/CourseItem(Clone)/bg");
        session.WaitFor("WebDetailPanel/buy/btn_buy");
        session.Send("tap WebDetailPanel/buy/btn_buy");
        session.WaitFor("WebPayDetailPanel/WebView/addressexit");
        order = LastOrder(session);
        // An order started from the catalogue rather than the package carries a different GgId.
        Assert.NotEqual("51", (string)order["GgId"]);
        // The test endpoint marks this order paid before the buy tap, so verification succeeds.
        // The course then shows in the My-courses list, and the success page loads with the
        // order's TradeNo.
        session.Http.GetStringAsync(session.Url("/__test/pay?order=" + order["TradeNo"])).Wait();
        session.Send("tap WebView/addressexit");
        session.Send("tap WebPayDetailPanel/buy/btn_buy");
        session.WaitFor(Text("MyScrollView/Viewport/Content/CourseItem(Clone)/CouresName", "一字一词·识字课"));
        Assert.Contains("[device] web view load http://127.0.0.1:" + session.Port + "/h5/paysuccess.html?TradeNo=" + order["TradeNo"], session.Log);
    }

    [Fact]
    public void TrialCoursePaywallCancelsOrGoesToBuyingTheRest()
    {
        // Account 102 holds the trial course used here, as the stuid=102 in the URL at 523 shows.
        using var session = Courses("13800000002", "reader02");
        session.Send("tap CourseItem(Clone)/ButtonEx#2");
        session.WaitFor(Text("UILessonDetailWindow/parent/top/CourseName", "阅读体验课"));
        // The second lesson of the trial course is locked, so tapping it opens the buy dialog
        // instead of the lesson.
        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor(Text("DialogBox/Animation/background/mLabelText", "立即购买解锁更多精彩课程"));
        session.Send("tap DialogBox/Animation/Layout/mCancel");
        // Cancel must only close the dialog and leave the lesson window, without opening a course
        // page.
        string screen = WaitGone(session, "DialogBox/Animation");
        Assert.Contains("UILessonDetailWindow/parent/top/CourseName", screen);
        Assert.DoesNotContain("WebDetailPanel", screen);

        session.Send("tap item_template(Clone)/bg#2");
        session.WaitFor("DialogBox/Animation/Layout/mConfirm");
        session.Send("tap DialogBox/Animation/Layout/mConfirm");
        screen = session.WaitFor(Text("WebDetailPanel/Text", "解锁剩余课程"));
        Assert.DoesNotContain("UILessonDetailWindow", screen);
        // Confirming opens the detail page of course 133, whose order at 526 is priced 49.
        Assert.Contains("/h5/detail.html?stuid=102&courseid=133&ggid=&token=", session.Log);
        session.Send("tap WebDetailPanel/buy/btn_buy");
        Assert.Contains(Text("WebPayDetailPanel/buy/textDiscountPrice", "<size=26>￥</size>49"), session.WaitFor(Text("WebPayDetailPanel/Text", "订单确认")));
        Assert.Equal("133", (string)LastOrder(session)["CourseIds"][0]);
    }

    [Fact]
    public void MyCoursesShowProgressAndOpenTheBookList()
    {
        using var session = Courses();
        string screen = session.Screen();
        Assert.Contains(Text("MyScrollView/Viewport/Content/CourseItem(Clone)/TotalCourse", "1/7课时"), screen);
        Assert.Contains(Text("CourseItem(Clone)/ButtonEx/Text", "开始选书"), screen);
        session.Send("tap MyPanel/ToggleEnd");
        // No course of this account is finished, so the ended list is empty.
        Assert.DoesNotContain("CourseItem(Clone)", session.Screen());
        session.Send("tap MyPanel/ToggleIng");
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        screen = session.WaitFor(Text("UILessonBooksWindow/parent/top/CoureName", "名著精读·三年级"));
        Assert.Contains(Text("BookItem(Clone)/CouresName", "西游记"), screen);
        Assert.Contains(Text("BookItem(Clone)/TotalCourse", "0/2课时"), screen);
    }

    [Fact]
    public void ACourseNotYetBegunSaysWhenItStarts()
    {
        using var session = new PlayerSession();
        session.LogIn();
        // Moves the test server's clock back 36500 days, so every course start date lies in the
        // future when the list is fetched.
        session.Http.GetStringAsync(session.Url("/__test/clock?days=-36500")).Wait();
        session.Send("tap dikuang/item_1");
        session.WaitFor(Panel + "MyPanel/ToggleIng [Toggle on]");
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        string screen = session.WaitFor("DialogBox/Animation/background/mLabelText");
        Assert.Contains("开课，记得准时来上课哦！", screen);
        // The dialog replaces the book list: a course that has not begun cannot be opened.
        Assert.DoesNotContain("UILessonBooksWindow", screen);
    }

    [Fact]
    public void ChosenBooksGoThroughTheCartToTheServer()
    {
        using var session = Courses();
        session.Send("tap CourseItem(Clone)/ButtonEx#2");
        session.WaitFor(Text("UIOptionalBookWindow/parent/ScrollView/Viewport/Content/item_template(Clone)/bookName", "草房子"));
        session.Send("tap item_template(Clone)/AddBtn#1");
        // A second tap on the same book only shows the toast, so the cart count at 569 stays at 2
        // after one more book is added.
        session.Send("tap item_template(Clone)/AddBtn#1");
        Assert.Contains(Text("Toast/mPrefab/Text", "一本书只能买一次哦！"), session.Screen());
        session.Send("tap item_template(Clone)/AddBtn#2");
        Assert.Contains(Text("UIOptionalBookWindow/parent/BuyButtonEx/Text", "2"), session.Screen());

        session.Send("tap BuyButtonEx");
        string screen = session.WaitFor(Text("UIBuyCarWindow/parent/bottom/textPrice", "2本"));
        Assert.Contains(Text("UIBuyCarWindow/parent/ScrollView/Viewport/Content/item_template(Clone)/bookName", "小王子"), screen);
        // Splitting on the marker path and subtracting one counts its occurrences. Two markers
        // match the two books in the cart.
        Assert.Equal(2, screen.Split("UIBuyCarWindow/parent/ScrollView/Viewport/Content/item_template(Clone)/Panel/bule(Clone)").Length - 1);
        session.Send("tap UIBuyCarWindow/parent/bottom/ButtonEx");
        screen = session.WaitFor(Text("Toast/mPrefab/Text", "选购成功"));
        Assert.DoesNotContain("UIOptionalBookWindow", screen);
        // Waiting for the progress to show three lessons makes sure the server has stored the
        // choice before the state is read.
        session.WaitFor("0/3课时");
        JsonNode books = session.State()["Accounts"].AsArray().First(a => (int)a["Id"] == 101)["Courses"].AsArray().First(c => (string)c["CourseId"] == "204")["Books"];
        // The books are stored for course 204 in the order they were added.
        Assert.Equal(new[] { "306", "307" }, books.AsArray().Select(b => (string)b));
    }

    [Fact]
    public void BookLessonPageShowsTasksAndWhyTheyAreLocked()
    {
        using var session = Courses();
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        session.WaitFor("UILessonBooksWindow");
        session.Send("tap BookItem(Clone)/bg#1");
        string screen = session.WaitFor(Text("UILessonDetailWindow/parent/BookDes/BookName", "西游记"));
        Assert.Contains(Text("item_template(Clone)/ItemName", "期中测评"), screen);
        Assert.Contains("item_template(Clone)/WorkBtnFlat [Button]", screen);
        // Two lessons of the book are locked, and the second lock's toast says the lesson's time
        // has not come.
        Assert.Equal(2, screen.Split("item_template(Clone)/LockBtn [Button]").Length - 1);
        session.Send("tap item_template(Clone)/LockBtn#2");
        Assert.Contains(Text("Toast/mPrefab/Text", "上课时间未到，请稍后再来学习"), session.Screen());
    }
}
