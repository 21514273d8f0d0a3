/*
 * These tests drive the app through a PlayerSession with text commands (tap, type, wait). They
 * check the screen dumps that WaitFor returns, the Player's log, and the server state JSON. Every
 * test starts from MineTab, which logs the seeded account in and opens the Mine tab. WaitLog polls
 * game time for log lines, and Me picks account 101 out of the state. Each session is disposed by
 * its using declaration.
 */
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>Mine tab jobs: orders, ranking, invite poster, VIP card, feedback, contact, help.</summary>
public class MineServicesJobTests
{
    /// <summary>
    /// Path prefix of the Mine panel; MineTab uses it to confirm that the panel shows the logged-in
    /// name.
    /// </summary>
    const string Mine = "UIMainMenuTabWindow/PanelRoot/UIMinePanel/";

    /// <summary>Logs 小明 in and opens the Mine tab.</summary>
    static PlayerSession MineTab(Dictionary<string, string> settings = null)
    {
        // Tests pass settings to choose what the scanner reads (QR_TEXT) or what the picker
        // returns (PHOTO_FILE).
        var session = new PlayerSession(settings);
        session.WaitFor("BtnLogin");
        session.Send("type Phone 13800000001");
        session.Send("type Password reader01");
        session.Send("tap Agreement/Toggle");
        session.Send("tap BtnLogin");
        // Waiting for the tab bar first means the tap is not sent before the tab exists.
        session.WaitFor("dikuang/item_3");
        session.Send("tap dikuang/item_3");
        // This succeeds only once the name text shows the user, so every test begins logged in on
        // this tab.
        session.WaitFor(Mine + "Topbg/btnLogin/text_name [Text] \"小明\"");
        return session;
    }

    /// <summary>Lets game time pass until the Player's output holds the text.</summary>
    static void WaitLog(PlayerSession session, string text)
    {
        // At most 40 waits of half a second, about 20 seconds of game time; the Assert below then
        // fails if the text never appeared.
        for (int i = 0; i < 40 && !session.Log.Contains(text); i++)
        {
            session.Send("wait 0.5");
        }
        Assert.Contains(text, session.Log);
    }

    /// <summary>
    /// Account 101 is the logged-in one, as the stuid=101 URLs and the YQ101 invite code show;
    /// First throws if it is absent.
    /// </summary>
    static JsonNode Me(JsonNode state) => state["Accounts"].AsArray().First(a => a["Id"].ToString() == "101");

    [Fact]
    public void OrdersOpenTheOrderPageOfTheUser()
    {
        using var session = MineTab();
        session.Send("tap btnOrders");
        session.WaitFor("WebCommonPanel/Text [Text] \"订单与物流\"");
        // Url makes the address absolute on the test server, so it matches the logged load line
        // exactly.
        WaitLog(session, "[device] web view load " + session.Url("/h5/order.html?stuid=101"));
    }

    [Fact]
    public void OrdersAskALoggedOutUserToLogInFirst()
    {
        using var session = MineTab();
        // Settings, then the logout button, leave the app logged out.
        session.Send("tap btnSetUp");
        session.Send("tap btn_Logout/btn_AboutUs");
        session.WaitFor("BG/Close");
        session.Send("tap dikuang/item_3");
        session.WaitFor("\"点击登录\"");
        session.Send("tap btnOrders");
        // A logged-out tap on orders opens the login window instead of the order page.
        session.WaitFor("UILoginInterfaceWindow/Parent/Phone");
        Assert.DoesNotContain("order.html", session.Log);

        // Only the password is typed, so the login window must still hold the phone number.
        session.Send("type Password reader01");
        session.Send("tap BtnLogin");
        // After login, the order page opens without a second tap.
        session.WaitFor("WebCommonPanel/Text [Text] \"订单与物流\"");
        WaitLog(session, "[device] web view load " + session.Url("/h5/order.html?stuid=101"));
    }

    [Fact]
    public void RankingShowsTopThreeTheRestAndMyRowFromPoints()
    {
        using var session = MineTab();
        // A friend joins with 小明's invite code: 小明 gets the invite points (37 + 20).
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["username"] = "13900000009", ["password"] = "friend09", ["invitationcode"] = "YQ101",
        });
        // Registering through denglu with invitationcode credits the inviter; .Result blocks until
        // the server answers.
        Assert.True(session.Http.PostAsync(session.Url("/api/JieKouV2/denglu/"), form).Result.IsSuccessStatusCode);

        session.Send("tap btnMyRank");
        // With 57 points the user ranks first, ahead of the second row at 47.
        string screen = session.WaitFor("parent/myitem/textScore [Text] \"57\"");
        Assert.Contains("parent/myitem/textRank [Text] \"1\"", screen);
        Assert.Contains("Panel/item1/textName [Text] \"小明\"", screen);
        Assert.Contains("Panel/item2/textName [Text] \"小红\"", screen);
        Assert.Contains("Panel/item2/textScore [Text] \"47\"", screen);
        Assert.Contains("Panel/item3/textName [Text] \"小刚\"", screen);
        // Rows after the top three are clones of the template, starting at rank 4.
        Assert.Contains("Content/item_template(Clone)/textRank [Text] \"4\"", screen);
    }

    [Fact]
    public void InvitePosterCarriesMyQrCodeAndIsShared()
    {
        using var session = MineTab();
        session.Send("tap btnInvitation");
        session.WaitFor("UIShareWindowTipe/Parent/BtnEvent/MoveEvent/Wechat");
        // The QR sprite is set before sharing, and the server's Qr state holds the invite code.
        WaitLog(session, "mQRCodeImage.sprite");
        Assert.Contains("inviter=YQ101", session.State()["Qr"].ToJsonString());

        session.Send("tap MoveEvent/Wechat");
        WaitLog(session, "[device] share to WeChat");
        // The share line must name the poster file that was saved in the cache folder.
        Assert.Contains("haibao.png", session.Log.Split('\n').First(l => l.StartsWith("[device] share to WeChat")));
        Assert.True(File.Exists(Path.Combine(session.Folder, "data/cache/haibao.png")));
    }

    [Fact]
    public void ReadingCardFromTheServerMakesMeVip()
    {
        using var session = MineTab(new() { ["QR_TEXT"] = "RBVIP-2024-0002" });
        session.Send("tap btnReadCard");
        var now = DateTime.Now;
        session.WaitFor(Text("UILoginVipCardinfoWindow/textBindInfo", $"会员有效期至{now.Year + 1}年{now.Month}月{now.Day}号"));
        var state = session.State();
        // The scanned card is the second in the server's list and is now marked as used by account
        // 101.
        Assert.Equal("101", state["VipCards"][1]["UsedBy"].ToString());
        Assert.Equal("1", Me(state)["VipLevel"].ToString());
        Assert.Equal(DateTime.Now.AddDays(365).ToString("yyyy-MM-dd"), Me(state)["VipUntil"].ToString());

        // Scanning again sends the card, now used: the server's answer shows that it was sent.
        session.Send("tap UILoginVipCardinfoWindow/btn_close");
        session.Send("tap btnReadCard");
        // A used card gets the same error text as an unknown one.
        session.WaitFor(Text("UIQRCodeWindow/ErrorText", "二维码错误"));
    }

    [Fact]
    public void ReadingCardTheServerDoesNotHoldIsRefused()
    {
        using var session = MineTab(new() { ["QR_TEXT"] = "RBVIP-0000-9999" });
        session.Send("tap btnReadCard");
        session.WaitFor("UIQRCodeWindow/ErrorText [Text] \"二维码错误\"");
        // A refused card leaves the VIP level at 0.
        Assert.Equal("0", Me(session.State())["VipLevel"].ToString());
    }

    [Fact]
    public void FeedbackKeepsTheTextAndPictures()
    {
        // A unique temp name keeps separate runs from sharing the file.
        string photo = Path.Combine(Path.GetTempPath(), "mine2-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(photo, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        using var session = MineTab(new() { ["PHOTO_FILE"] = photo });
        session.Send("tap btnFeedback");
        // The counter starts at 200 characters left.
        string screen = session.WaitFor("Textremain [Text] \"可输200\"");
        // No send button until something is typed.
        Assert.DoesNotContain("SendSucess", screen);

        // The second pick starts while the first is still uploading: each lands in its own slot.
        session.Send("tap ImagePanel/pic1");
        session.Send("tap ImagePanel/pic3");
        // "RawImage 1x1" means the picked picture now shows in that slot.
        session.WaitFor("ImagePanel/pic1 [Button] [RawImage 1x1]");
        session.WaitFor("ImagePanel/pic3 [Button] [RawImage 1x1]");
        session.Send("type InputField_Suggestions 书很好看");
        // Four characters typed: 200 − 4 = 196.
        session.WaitFor("Textremain [Text] \"可输196\"");
        session.Send("tap Send/SendSucess");
        session.WaitFor("谢谢，我们已收到您宝贵的意见！");

        var feedback = session.State()["Feedback"][0];
        Assert.Equal("书很好看", feedback["Content"].ToString());
        Assert.Equal(2, feedback["Imgs"].AsArray().Count);
        // The stored image address serves bytes from the server.
        Assert.NotEmpty(session.Http.GetByteArrayAsync(feedback["Imgs"][1].ToString()).Result);

        session.Send("tap mConfirm");
        // Closed while a picture is still uploading: the upload ends without harm, and the next opening starts empty.
        session.Send("tap btnFeedback");
        session.Send("tap ImagePanel/pic2");
        // Backing out right after the pick closes the panel mid-upload; the wait lets that upload
        // finish.
        session.Send("tap top/btn_Back");
        session.Send("wait 1");
        Assert.DoesNotContain("IndexOutOfRange", session.Log);
        session.Send("tap btnFeedback");
        session.Send("type InputField_Suggestions 第二条");
        session.Send("tap Send/SendSucess");
        // StateWhen polls until the second entry exists.
        JsonNode second = session.StateWhen(s => s["Feedback"].AsArray().Count == 2)["Feedback"][1];
        Assert.Equal("第二条", (string)second["Content"]);
        // No pictures carry over from the closed panel.
        Assert.Empty(second["Imgs"].AsArray());
        File.Delete(photo);
    }

    [Fact]
    public void ContactUsDialsOnlyWhenConfirmed()
    {
        using var session = MineTab();
        session.Send("tap btnContactUs");
        session.WaitFor("400-123-4567");
        session.Send("tap mCancel");
        session.Send("wait 0.5");
        // Cancel leaves no dial line in the log.
        Assert.DoesNotContain("[device] dial", session.Log);

        session.Send("tap btnContactUs");
        session.WaitFor("400-123-4567");
        session.Send("tap mConfirm");
        // The dialled number has its dashes removed.
        WaitLog(session, "[device] dial 4001234567");
    }

    [Fact]
    public void HelpCentreAndHowToTakeClass()
    {
        using var session = MineTab();
        session.Send("tap btnHelpCenter");
        session.WaitFor("暂未开放，敬请期待！");
        session.Send("tap mConfirm");
        // GoLesson opens a web view titled with the lesson help page.
        session.Send("tap middle/GoLesson");
        session.WaitFor("WebCommonPanel/Text [Text] \"如何上课\"");
        WaitLog(session, "[device] web view load " + session.Url("/help/ruhexue.shtml"));
    }
}
