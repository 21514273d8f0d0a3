using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>Start-up, sign-in (phone, WeChat, QQ), the registration guide and the server's session codes.</summary>
public class AccountJobTests
{
    /// <summary>Sends a touch or typing, again while the app holds input off for a request in flight.</summary>
    static void Do(PlayerSession session, string command)
    {
        for (int i = 0; i < 40 && session.Send(command).StartsWith("! input off"); i++)
        {
            session.Send("wait 0.25");
        }
    }

    /// <summary>Lets game time pass until the server state satisfies the check.</summary>
    static JsonNode Until(PlayerSession session, Func<JsonNode, bool> check)
    {
        for (int i = 0; i < 40; i++)
        {
            JsonNode state = session.State();
            if (check(state))
            {
                return state;
            }
            session.Send("wait 0.5");
        }
        throw new Xunit.Sdk.XunitException("the server never reached the state; log:\n" + session.Log);
    }

    static JsonNode Account(JsonNode state, string phone) =>
        state["Accounts"].AsArray().FirstOrDefault(a => (string)a["Phone"] == phone);

    static int Tokens(JsonNode state, int accountId) =>
        state["Tokens"].AsArray().Count(t => (int)t["AccountId"] == accountId);

    static void TypePhone(PlayerSession session, string phone, string password)
    {
        Do(session, "type Parent/Phone " + phone);
        Do(session, "type Parent/Password " + password);
        Do(session, "tap BtnLogin");
    }

    [Fact]
    public void StartUpWithARememberedUserLogsItFetchesBannersAndAToken()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.Restart();
        // The remembered user goes straight to the Home tab, which lists the banner data's courses.
        string home = session.WaitFor("BookName [Text] \"阅读体验课\"");
        Assert.DoesNotContain("UILoginInterfaceWindow", home);
        JsonNode state = Until(session, s => Tokens(s, 101) == 2);
        Assert.Contains(state["Log"].AsArray(), line => ((string)line).Contains("login-log") && ((string)line).EndsWith("stuid=101"));
        // The token asked for at start speaks for the user: the Courses tab gets his courses.
        Do(session, "tap dikuang/item_1");
        session.WaitFor("CouresName [Text] \"名著精读·三年级\"");
    }

    [Fact]
    public void PhoneLoginRefusesAWrongPasswordAndRegistersANewPhone()
    {
        using var session = new PlayerSession();
        session.WaitFor("UILoginInterfaceWindow");
        Do(session, "tap Agreement/Toggle");
        TypePhone(session, "13800000001", "reader02");
        Assert.Contains("UILoginInterfaceWindow/Parent/BtnLogin", session.WaitFor("\"密码错误\""));
        Assert.Equal(0, Tokens(session.State(), 101));

        TypePhone(session, "13900000021", "newpass21");
        Assert.Contains("NextStep/ProgessTitle [Text] \"1/3\"", session.WaitFor("UIRegisterGuideWindow"));
        Assert.Equal("newpass21", (string)Account(session.State(), "13900000021")["Password"]);
        Do(session, "tap top/NoGuide");
        Assert.Contains("UIMainPanel", session.WaitFor("UIMainMenuTabWindow/dikuang/item_0"));
    }

    [Fact]
    public void WeChatEntersAKnownAccountAndQQBindsAPhoneFirst()
    {
        using (var wechat = new PlayerSession(new() { ["WECHAT_ACCOUNT"] = "wx-openid-xiaoming" }))
        {
            wechat.WaitFor("UILoginInterfaceWindow");
            Do(wechat, "tap Agreement/Toggle");
            Do(wechat, "tap BtnWeChat");
            wechat.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
            Do(wechat, "tap dikuang/item_3");
            Assert.Contains("text_name [Text] \"小明\"", wechat.WaitFor("UIMinePanel"));
        }

        using var qq = new PlayerSession(new() { ["QQ_ACCOUNT"] = "qq-openid-new" });
        qq.WaitFor("UILoginInterfaceWindow");
        Do(qq, "tap Agreement/Toggle");
        Do(qq, "tap BtnQQ");
        qq.WaitFor("UIBindWindow/Parent/BtnBind");
        Do(qq, "type UIBindWindow/Parent/Phone 1380000000");
        Do(qq, "tap BtnBind");
        Assert.Contains("UIBindWindow/Parent/BtnBind", qq.WaitFor("\"请输入11位手机号\""));
        Do(qq, "type UIBindWindow/Parent/Phone 13800000002");
        Do(qq, "tap BtnBind");
        qq.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        Assert.Equal("qq-openid-new", (string)Account(qq.State(), "13800000002")["OpenIds"]["2"]);
        Do(qq, "tap dikuang/item_3");
        Assert.Contains("text_name [Text] \"小红\"", qq.WaitFor("UIMinePanel"));
    }

    [Fact]
    public void RegistrationGuideSavesEachStepOnTheServer()
    {
        using var session = new PlayerSession();
        session.WaitFor("UILoginInterfaceWindow");
        Do(session, "tap Agreement/Toggle");
        TypePhone(session, "13900000031", "newpass31");
        session.WaitFor("UIRegisterGuideWindow/parent/NextStep");
        Do(session, "tap NextStep");
        session.WaitFor("\"请选择性别和填写姓名！\"");

        // Step 1: avatar, name, gender and birthday.
        Do(session, "tap middleTwo/DataGuide_girl3");
        Do(session, "type btnname/changename/inputName 小兰");
        Do(session, "tap btnGirl");
        Do(session, "tap btnBirthday");
        Do(session, "type Year_Picker 2016");
        Do(session, "type Month_Picker 5");
        Do(session, "type Day_Picker 20");
        Do(session, "tap ChoiceTime/BG/CompleteBtn");
        Do(session, "tap NextStep");
        // Step 2: province, city and district, then a school the server lists there.
        Do(session, "tap btnRegion");
        Do(session, "tap template(Clone)#1");
        Do(session, "tap template(Clone)#1");
        Do(session, "tap template(Clone)#2");
        Do(session, "tap btnConfirm");
        session.WaitFor("SchoolName [Text] \"中关村第一小学\"");
        Do(session, "tap SysTemSchool(Clone)#2");
        Do(session, "tap NextStep");
        // Step 3: grade and class.
        Do(session, "tap btnGrade");
        Do(session, "type Grader 四年级");
        Do(session, "tap ChoiceGrage/BG/CompleteBtn");
        Do(session, "tap btnClass");
        Do(session, "type Class 3班");
        Do(session, "tap ChoiceAllClass/BG/CompleteBtn");
        Do(session, "tap NextStep");

        session.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        JsonNode me = Account(Until(session, s => (int)Account(s, "13900000031")["Grade"] == 4), "13900000031");
        Assert.Equal(("小兰", "1", "2016.5.20", "4"), ((string)me["Name"], (string)me["Sex"], (string)me["BirthDay"], (string)me["Avatar"]));
        Assert.Equal(("中关村第一小学", "3班"), ((string)me["School"], (string)me["BanName"]));
        Do(session, "tap dikuang/item_3");
        string mine = session.WaitFor("UIMinePanel");
        Assert.Contains("Class [Text] \"四年级3班\"", mine);
        Assert.Contains("SchoolName [Text] \"中关村第一小学\"", mine);
    }

    [Fact]
    public void ServerCodesTellACourseIsHeldRenewTheTokenAndLogOut()
    {
        using var session = new PlayerSession();
        session.LogIn();
        // 40005: ordering the system course 小明 already holds.
        Do(session, "tap SellBookItem1(Clone)/BookBtn#2");
        session.WaitFor("WebDetailPanel/buy/btn_buy");
        Do(session, "tap btn_buy");
        session.WaitFor("\"您这个课程已经购买过了，请换一个\"");

        // 10003: the server forgot its tokens; confirming the dialog fetches a new one.
        session.Http.PostAsync(session.Url("/__test/tokens"), null).Result.EnsureSuccessStatusCode();
        Do(session, "tap dikuang/item_1");
        session.WaitFor("\"Token不存在，验证不通过,请重新获取\"");
        Do(session, "tap mConfirm");
        Until(session, s => Tokens(s, 101) == 1);

        // 10004: the account was frozen; confirming logs out to the login window.
        session.Http.PostAsync(session.Url("/__test/freeze?id=101"), null).Result.EnsureSuccessStatusCode();
        Do(session, "tap dikuang/item_3");
        Do(session, "tap btnIntegral");
        session.WaitFor("\"账号已冻结，请切换账号重新登录，如有疑问，请联系客服\"");
        Do(session, "tap mConfirm");
        session.WaitFor("UILoginInterfaceWindow/Parent/BtnLogin");
        Until(session, s => Tokens(s, 0) == 1);
    }
}
