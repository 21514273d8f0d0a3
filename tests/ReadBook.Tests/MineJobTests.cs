/*
 * Tests the Mine tab against the server state, by default as account 101. Mine logs in, opens the
 * fourth tab and waits for the profile header; Me picks account 101 out of a state snapshot; Until
 * wraps StateWhen so a test can wait until the account holds what the app sent and then assert on
 * that same snapshot. Screen checks and server checks are paired so that each test confirms both
 * what is shown and what was saved.
 */
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>The Mine tab's jobs: profile, my info, grade and school, daily tasks, points, mall.</summary>
public class MineJobTests
{
    /// <summary>
    /// The local date in yyyy-MM-dd form, matched against the server's SignDays entries and the
    /// start of AddTime values.
    /// </summary>
    static string Today => DateTime.Now.ToString("yyyy-MM-dd");

    static PlayerSession Mine(Dictionary<string, string> settings = null, string phone = "13800000001", string password = "reader01")
    {
        var session = new PlayerSession(settings);
        session.LogIn(phone, password);
        session.Send("tap dikuang/item_3");
        session.WaitFor("UIMinePanel/Topbg/btnLogin");
        return session;
    }

    static JsonNode Me(PlayerSession session) => Me(session.State());

    /// <summary>
    /// First throws if account 101 is missing from the snapshot.
    /// </summary>
    static JsonNode Me(JsonNode state) => state["Accounts"].AsArray().First(a => (int)a["Id"] == 101);

    /// <summary>Waits (game time) until the server holds what the app sent.</summary>
    static JsonNode Until(PlayerSession session, Func<JsonNode, bool> done) => Me(session.StateWhen(state => done(Me(state))));

    [Fact]
    public void MineTabShowsTheSavedProfile()
    {
        using var session = Mine();
        string screen = session.Screen();
        Assert.Contains(Text("Topbg/btnLogin/text_name", "小明"), screen);
        Assert.Contains(Text("Topbg/btnLogin/Class", "三年级2班"), screen);
        Assert.Contains(Text("Topbg/btnLogin/SchoolName", "海淀实验小学"), screen);
    }

    [Fact]
    public void LoggedOutMineTabAsksToLogInForProfileAndMall()
    {
        using var session = Mine();
        session.Send("tap ContactInformation/btnSetUp");
        session.Send("tap btn_Logout/btn_AboutUs");
        // Waits at most 40 × 0.25 s = 10 s of game time for the settings window to close after
        // logout, and goes on even if it has not.
        for (int i = 0; i < 40 && session.Screen().Contains("UISetUpMainWindow"); i++)
        {
            session.Send("wait 0.25");
        }
        // The tab is opened again so that the header shows the logged-out label.
        session.Send("tap dikuang/item_3");
        session.WaitFor(Text("Topbg/btnLogin/text_name", "点击登录"));

        session.Send("tap Topbg/btnLogin");
        // A logged-out tap on the profile leads to login instead of the info window.
        Assert.DoesNotContain("UIMyInFoWindow", session.WaitFor("UILoginInterfaceWindow/Parent/BtnLogin"));
        session.Send("tap UILoginInterfaceWindow/top/btn_Back");
        session.Send("tap DistrictDetails/btnExchange");
        session.WaitFor("UILoginInterfaceWindow/Parent/BtnLogin");
        // The mall is gated by login as well, so no web view has been loaded yet.
        Assert.DoesNotContain("web view load", session.Log);

        // Only the password is typed; after login the app goes on to the mall that was asked for.
        session.Send("type Parent/Password reader01");
        session.Send("tap BtnLogin");
        session.WaitFor(Text("WebCommonPanel/Text", "星河商城"));
        // The mall URL carries stuid=101, the account that has just logged in.
        Assert.Contains("[device] web view load http://127.0.0.1:" + session.Port + "/h5/mall.html?stuid=101", session.Log);
    }

    [Fact]
    public void MyInfoEditsReachTheServer()
    {
        // A unique temp name keeps concurrent runs from sharing the image file.
        string photo = Path.Combine(Path.GetTempPath(), "readbook-face-" + Guid.NewGuid() + ".png");
        File.WriteAllBytes(photo, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR4nGM4kWKEFTEMLQkAVkZXgTy9n4kAAAAASUVORK5CYII="));
        try
        {
            // PHOTO_FILE hands the session the image written above for the avatar pick.
            using var session = Mine(new() { ["PHOTO_FILE"] = photo });
            session.Send("tap Topbg/btnLogin");
            session.WaitFor("UIMyInFoWindow/headPicture/headimg/btnhead");
            session.Send("tap btnhead");
            session.WaitFor("\"上传成功\"");
            session.Send("type upper/btnname/changename/inputName 明明");
            session.Send("tap btnGender_new");
            session.Send("tap Gender/SelectBtnGirl");
            session.Send("tap btnBirthday_new");
            session.Send("type Year_Picker 2016");
            session.Send("type Month_Picker 5");
            session.Send("type Day_Picker 20");
            session.Send("tap ChoiceTime/BG/CompleteBtn");

            // The birthday is the last edit, so once it has reached the server the name and sex
            // are also there; it is stored as year.month.day without zero padding.
            JsonNode me = Until(session, a => (string)a["BirthDay"] == "2016.5.20");
            Assert.Equal("明明", (string)me["Name"]);
            // Choosing the girl button stores Sex as "1".
            Assert.Equal("1", (string)me["Sex"]);
            string avatar = (string)me["Avatar"];
            Assert.StartsWith(session.Url("/upload/touxiang/"), avatar);
            // The avatar URL lies under the upload path and serves a non-empty file.
            Assert.NotEmpty(session.Http.GetByteArrayAsync(avatar).Result);

            session.Send("tap topTitle/btn_back");
            Assert.Contains(Text("Topbg/btnLogin/text_name", "明明"), session.WaitFor("UIMinePanel"));
        }
        finally
        {
            // The finally block removes the temp image even when an assert fails.
            File.Delete(photo);
        }
    }

    [Fact]
    public void AvatarWithoutCameraPermissionIsRefused()
    {
        // With camera permission denied, the nonexistent photo path is never read.
        using var session = Mine(new() { ["PERMISSION_CAMERA"] = "denied", ["PHOTO_FILE"] = "/nonexistent.png" });
        session.Send("tap Topbg/btnLogin");
        session.WaitFor("UIMyInFoWindow/headPicture/headimg/btnhead");
        session.Send("tap btnhead");
        session.WaitFor("\"当前没有相机权限,请设置\"");
        session.Send("wait 1");
        // The avatar stays at its seeded value "1".
        Assert.Equal("1", (string)Me(session)["Avatar"]);
    }

    [Fact]
    public void GradeAndClassAreSaved()
    {
        using var session = Mine();
        session.Send("tap Topbg/btnLogin");
        session.Send("tap DistrictDetails/btngrade");
        session.WaitFor("UIMyDetails/parent/AcceptSugessage");
        session.Send("tap btnGrade");
        session.Send("type ChoiceGrage/Grader 四年级");
        session.Send("tap parent/ChoiceGrage/BG/CompleteBtn");
        session.Send("tap btnClass");
        session.Send("type ChoiceAllClass/Class 5班");
        session.Send("tap ChoiceAllClass/BG/CompleteBtn");
        session.Send("tap AcceptSugessage");

        // Accepting closes the details window and shows grade and class joined as one label.
        Assert.DoesNotContain("UIMyDetails", session.WaitFor(Text("btngrade/textgrade", "四年级5班")));
        JsonNode me = Until(session, a => (string)a["BanName"] == "5班");
        // The grade is stored as the number 4.
        Assert.Equal(4, (int)me["Grade"]);
        // A later edit of another field saves neither the grade with its class nor an empty school.
        session.Send("type upper/btnname/changename/inputName 明明");
        session.WaitFor(Text("upper/btnname/textname", "明明"));
        session.Send("tap topTitle/btn_back");
        Assert.Contains(Text("Topbg/btnLogin/Class", "四年级5班"), session.WaitFor("UIMinePanel"));
        // After a restart the header is built from what the server holds, so it shows the later
        // name while the school stays as seeded.
        session.Restart();
        // The session stays logged in across the restart, so the main menu opens directly.
        session.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        session.Send("tap dikuang/item_3");
        Assert.Contains(Text("Topbg/btnLogin/SchoolName", "海淀实验小学"), session.WaitFor(Text("Topbg/btnLogin/text_name", "明明")));
    }

    [Fact]
    public void GradeWithoutClassKeepsTheWindowOpen()
    {
        using var session = Mine();
        session.Send("tap Topbg/btnLogin");
        session.Send("tap DistrictDetails/btngrade");
        session.Send("tap btnGrade");
        session.Send("type ChoiceGrage/Grader 四年级");
        session.Send("tap parent/ChoiceGrage/BG/CompleteBtn");
        // Accepting while the class still shows its placeholder leaves the window open.
        session.Send("tap AcceptSugessage");
        session.Send("wait 1");
        string screen = session.Screen();
        Assert.Contains(Text("btnClass/textSelect", "请选择"), screen);
        Assert.Contains("UIMyDetails/parent/AcceptSugessage", screen);
        Assert.Contains(Text("btngrade/textgrade", "三年级"), screen);
        // Nothing is saved while the class still shows the placeholder.
        JsonNode me = Me(session);
        // The server still holds the seeded grade 3 and class "2班".
        Assert.Equal((3, "2班"), ((int)me["Grade"], (string)me["BanName"]));
    }

    [Fact]
    public void SchoolIsPickedFromTheRegionsList()
    {
        using var session = Mine();
        session.Send("tap Topbg/btnLogin");
        session.Send("tap DistrictDetails/btnschool");
        session.Send("tap ChooseSchool/btnRegion");
        session.Send("tap Content/template(Clone)#1");  // 北京市
        session.Send("tap Content/template(Clone)#1");  // 北京市
        string districts = session.Screen();
        Assert.Contains(Text("template(Clone)/textright", "海淀区"), districts);
        // Picks the second district entry and confirms the region.
        session.Send("tap Content/template(Clone)#2");
        session.Send("tap bg/btnConfirm");

        string schools = session.WaitFor(Text("SysTemSchool(Clone)/SchoolName", "中关村第一小学"));
        // The region label joins province, city and district with no separator.
        Assert.Contains(Text("btnRegion/textSelect", "北京市北京市海淀区"), schools);
        session.Send("tap SysTemSchool(Clone)#2");
        session.Send("tap ChooseSchoolBG/NextStep");
        session.WaitFor("UIMyDetails/parent/AcceptSugessage");
        // Waits until the chosen second school's name has reached the server.
        Until(session, a => (string)a["School"] == "中关村第一小学");
    }

    [Fact]
    public void SchoolNeedsARegionAndIsTypedWhereTheRegionHasNone()
    {
        using var session = Mine();
        session.Send("tap Topbg/btnLogin");
        session.Send("tap DistrictDetails/btnschool");
        session.Send("tap ChooseSchoolBG/NextStep");
        // Next step without a region shows a toast and does not return to the details window.
        Assert.DoesNotContain("UIMyDetails", session.WaitFor("\"请选择班级！\""));

        session.Send("tap ChooseSchool/btnRegion");
        session.Send("tap Content/template(Clone)#2");  // 上海市
        session.Send("tap Content/template(Clone)#1");  // 上海市
        session.Send("tap Content/template(Clone)#1");  // 黄浦区
        session.Send("tap bg/btnConfirm");
        // A region with no school list asks for the name to be typed, and no school entries are
        // shown.
        session.WaitFor("\"此地区暂无学校数据,请手动输入！\"");
        Assert.DoesNotContain("SysTemSchool", session.Screen());
        session.Send("type ChooseSchool/btnSchool/changename/inputName 黄浦实验小学");
        // The typed school name is saved without any further tap.
        Until(session, a => (string)a["School"] == "黄浦实验小学");
    }

    [Fact]
    public void DailyTasksSignInShareInviteAndRules()
    {
        using var session = Mine();
        session.Send("tap middle/btnCheck");
        session.WaitFor(Text("ui_Center/Panel/Text", "本周已累计签到0天"));
        session.Send("tap present/Day1");
        // Signing in on day 1 gives 5 points and raises the week's count from 0 to 1.
        string reward = session.WaitFor(Text("Box/Title", "签到成功"));
        Assert.Contains(Text("Box/Points", "阅读币+5"), reward);
        Assert.Contains(Text("ui_Center/Panel/Text", "本周已累计签到1天"), reward);
        JsonNode me = Me(session);
        Assert.Contains(Today, me["SignDays"].AsArray().Select(d => (string)d));
        // Category 0 entries add points and every other category subtracts them: the seeded 37
        // plus the 5 just earned gives 42.
        Assert.Equal(42, me["Points"].AsArray().Sum(p => (int)p["Category"] == 0 ? (int)p["JiFen"] : -(int)p["JiFen"]));
        session.Send("tap Box/BtnClose");

        session.Send("tap ui_Center/top/Rulebtn");
        session.WaitFor("UIntegralDescriptionWindow/parent/top/btn_Back");
        session.Send("tap UIntegralDescriptionWindow/parent/top/btn_Back");
        session.Send("tap Share/GoTask");
        session.WaitFor("UIShareSDKWindow/parent/BgPanel/WechatFriends");
        session.Send("tap WechatFriends");
        session.Send("wait 0.5");
        // Sharing goes through the device share call and is logged in the Player's output.
        Assert.Contains("[device] share to WeChatMoments", session.Log);
        session.Send("tap Invite/GoTask");
        session.WaitFor("UIShareWindowTipe/Parent/BtnEvent/MoveEvent/WechatFriends");
    }

    [Fact]
    public void SigningInTwiceADayGivesPointsOnce()
    {
        using var session = Mine();
        session.Send("tap middle/btnCheck");
        session.WaitFor(Text("ui_Center/Panel/Text", "本周已累计签到0天"));
        session.Send("tap present/Day1");
        session.WaitFor(Text("Box/Title", "签到成功"));
        session.Send("tap Box/BtnClose");
        session.Send("tap present/Day1");
        // A second sign-in on the same day only shows the already-signed toast.
        session.WaitFor("\"今日已签到,明天记得继续哦!\"");
        session.Send("wait 0.5");
        // Exactly one points entry is dated today, so the second sign-in gave nothing.
        Assert.Single(Me(session)["Points"].AsArray(), p => ((string)p["AddTime"]).StartsWith(Today));
    }

    [Fact]
    public void PointsDetailsShowEarnedAndSpent()
    {
        using var session = Mine(null, "13800000002", "reader02");
        session.Send("tap Topbg/btnIntegral");
        // Account 102 has a balance of 47; the earned tab lists earned entries and no spending.
        string earned = session.WaitFor(Text("ui_Center/top/bg/title/number", "47"));
        Assert.Contains(Text("SystemNotification(Clone)/textMemo", "提交作业"), earned);
        Assert.DoesNotContain("兑换书签", earned);
        session.Send("tap Btnpanel/Deduction/Text");
        string spent = session.Screen();
        Assert.Contains(Text("SystemNotification(Clone)/textMemo", "兑换书签"), spent);
        // The deduction tab lists only spending, shown with a minus sign.
        Assert.Contains(Text("SystemNotification(Clone)/textJiFen", "-5"), spent);
        Assert.DoesNotContain("提交作业", spent);
        session.Send("tap ui_Center/top/Rulebtn");
        session.WaitFor("UIntegralDescriptionWindow/parent/top/btn_Back");
    }

    [Fact]
    public void EmptyPointsTabListsNothing()
    {
        using var session = Mine();
        session.Send("tap Topbg/btnIntegral");
        session.WaitFor(Text("SystemNotification(Clone)/textMemo", "新用户奖励"));
        session.Send("tap Btnpanel/Deduction/Text");
        string screen = session.Screen();
        // Account 101 has no spending, so the deduction tab shows no rows while both tab buttons
        // stay.
        Assert.DoesNotContain("SystemNotification", screen);
        Assert.Contains("Btnpanel/Detailed/Text [Button]", screen);
    }

    [Fact]
    public void PointsMallOpensInTheWebView()
    {
        using var session = Mine();
        session.Send("tap DistrictDetails/btnExchange");
        // The mall's top bar shows the seeded balance of 37.
        string mall = session.WaitFor(Text("btnIntegral/Image/Text", "37"));
        Assert.Contains(Text("WebCommonPanel/Text", "星河商城"), mall);
        Assert.Contains("[device] web view load http://127.0.0.1:" + session.Port + "/h5/mall.html?stuid=101", session.Log);
    }
}
