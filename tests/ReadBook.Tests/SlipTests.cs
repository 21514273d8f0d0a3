using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>Slips of issue 16 on the Mine and lesson jobs: E2, E3 (my info), E12 (feedback), E11 (VIP card), D8 (check-in share).</summary>
public class SlipTests
{
    static JsonNode Xiaohong(JsonNode state) => state["Accounts"].AsArray().First(a => (int)a["Id"] == 102);

    [Fact]
    public void MyInfoNameEditKeepsSchoolAndGradeWithItsClassOnce()
    {
        using var session = new PlayerSession();
        session.LogIn("13800000002", "reader02");
        session.Send("tap dikuang/item_3");
        session.Send("tap Topbg/btnLogin");
        session.Send("tap DistrictDetails/btngrade");
        session.WaitFor("UIMyDetails/parent/AcceptSugessage");
        session.Send("tap btnGrade");
        session.Send("type ChoiceGrage/Grader 五年级");
        session.Send("tap parent/ChoiceGrage/BG/CompleteBtn");
        session.Send("tap btnClass");
        session.Send("type ChoiceAllClass/Class 3班");
        session.Send("tap ChoiceAllClass/BG/CompleteBtn");
        session.Send("tap AcceptSugessage");
        session.StateWhen(s => (string)Xiaohong(s)["BanName"] == "3班");
        session.Send("type upper/btnname/changename/inputName 红红");
        session.WaitFor(Text("upper/btnname/textname", "红红"));
        session.Send("tap topTitle/btn_back");
        Assert.Contains(Text("Topbg/btnLogin/Class", "五年级3班"), session.WaitFor("UIMinePanel"));

        session.Restart();
        session.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        session.Send("tap dikuang/item_3");
        Assert.Contains(Text("Topbg/btnLogin/SchoolName", "海淀实验小学"), session.WaitFor(Text("Topbg/btnLogin/text_name", "红红")));
    }

    [Fact]
    public void SecondFeedbackCarriesNoPictureOfTheFirst()
    {
        using var session = new PlayerSession(new() { ["PHOTO_FILE"] = "{folder}/photo.png" });
        File.WriteAllBytes(Path.Combine(session.Folder, "photo.png"), Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        session.LogIn();
        session.Send("tap dikuang/item_3");
        session.Send("tap btnFeedback");
        session.Send("tap ImagePanel/pic1");
        session.WaitFor("ImagePanel/pic1 [Button] [RawImage 1x1]");
        session.Send("type InputField_Suggestions 第一条");
        session.Send("tap Send/SendSucess");
        session.WaitFor("谢谢，我们已收到您宝贵的意见！");
        session.Send("tap mConfirm");

        session.Send("tap btnFeedback");
        session.Send("type InputField_Suggestions 第二条");
        session.Send("tap Send/SendSucess");
        JsonNode second = session.StateWhen(s => s["Feedback"].AsArray().Count == 2)["Feedback"][1];
        Assert.Equal("第二条", (string)second["Content"]);
        Assert.Empty(second["Imgs"].AsArray());
    }

    [Fact]
    public void CardScannedAfterAnActivationIsSent()
    {
        using var session = new PlayerSession(new() { ["QR_TEXT"] = "RBVIP-2024-0002" });
        session.LogIn();
        session.Send("tap dikuang/item_3");
        session.Send("tap btnReadCard");
        session.WaitFor("UILoginVipCardinfoWindow/btn_close");
        session.Send("tap UILoginVipCardinfoWindow/btn_close");
        // The reader hands over the same card, now used: the server's answer shows that it was sent.
        session.Send("tap btnReadCard");
        session.WaitFor(Text("UIQRCodeWindow/ErrorText", "二维码错误"));
    }

    [Fact]
    public void CheckInShareCountsTheDaysSinceJoining()
    {
        using var session = new PlayerSession();
        session.LogIn("13800000002", "reader02");
        session.Send("tap dikuang/item_1");
        session.WaitFor("CourseItem(Clone)/ButtonEx");
        session.Send("tap CourseItem(Clone)/ButtonEx#1");
        session.WaitFor("BookItem(Clone)/bg");
        session.Send("tap BookItem(Clone)/bg#1");
        session.WaitFor("BookDes/Panel/ReadPlan");
        session.Send("tap BookDes/Panel/ReadPlan");
        session.WaitFor("middle/ShareBtn");
        session.Send("tap middle/ShareBtn");
        session.WaitFor("StartPageText [Text] \"1\"");
        session.Send("type endPage 30");
        session.Send("tap checkbtn");
        session.WaitFor("UIShareSDKWindow/parent/BgPanel/WechatCicleFriends");
        session.Send("tap BgPanel/WechatCicleFriends");
        session.Send("wait 0.5");

        string days = (DateTime.Now - DateTime.Parse("2024-08-20 09:00:00")).Days.ToString();
        string share = session.Log.Split('\n').First(l => l.StartsWith("[device] share to WeChat"));
        Assert.Contains("\"title\":\"阅读打卡小红累计在整本书阅读" + days + "天\"", share);
        Assert.Contains("&sday=" + days + "&", share);
    }
}
