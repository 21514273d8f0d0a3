/*
 * Drives the game through a PlayerSession using text commands such as tap, type and wait. Each
 * test checks two things: the screen text returned by WaitFor and Screen, and the server's JSON
 * state returned by State and StateWhen. Every test builds its own session and disposes of it with
 * using. A session that does not call LogIn starts at the login window and taps the agreement
 * toggle before signing in. Constructor settings such as WECHAT_ACCOUNT and QQ_ACCOUNT supply the
 * third-party identity used at sign-in. Test-only server endpoints under /__test change server
 * state partway through a test to provoke the session codes.
 */
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>Start-up, sign-in (phone, WeChat, QQ), the registration guide and the server's session codes.</summary>
public class AccountJobTests
{
    /// <summary>
    /// Returns null through FirstOrDefault when no account has that phone. Callers that index the
    /// result straight away, as at 227 and 256, then fail with an exception rather than an
    /// assertion.
    /// </summary>
    static JsonNode Account(JsonNode state, string phone) =>
        state["Accounts"].AsArray().FirstOrDefault(a => (string)a["Phone"] == phone);

    /// <summary>
    /// Counts the token records held for an account, so tests can see each new token fetch as the
    /// count rises. Account id 0 is counted at 351 after a logout.
    /// </summary>
    static int Tokens(JsonNode state, int accountId) =>
        state["Tokens"].AsArray().Count(t => (int)t["AccountId"] == accountId);

    /// <summary>
    /// Fills in the phone and password and taps login, but leaves the agreement toggle alone, so
    /// every caller taps Agreement/Toggle first (220, 266).
    /// </summary>
    static void TypePhone(PlayerSession session, string phone, string password)
    {
        session.Send("type Parent/Phone " + phone);
        session.Send("type Parent/Password " + password);
        session.Send("tap BtnLogin");
    }

    [Fact]
    public void StartUpWithARememberedUserLogsItFetchesBannersAndAToken()
    {
        using var session = new PlayerSession();
        session.LogIn();
        // Restarting after LogIn is what sends the next start-up down the remembered-user path
        // instead of the login window.
        session.Restart();
        // The remembered user goes straight to the Home tab, which lists the banner data's courses.
        string home = session.WaitFor("BookName [Text] \"阅读体验课\"");
        Assert.DoesNotContain("UILoginInterfaceWindow", home);
        // Two tokens are expected for account 101: one from LogIn and one fetched at start-up.
        // StateWhen is handed the wanted count because the start-up request may still be arriving
        // after the Home tab is drawn.
        JsonNode state = session.StateWhen(s => Tokens(s, 101) == 2);
        Assert.Contains(state["Log"].AsArray(), line => ((string)line).Contains("login-log") && ((string)line).EndsWith("stuid=101"));
        // The token asked for at start speaks for the user: the Courses tab gets his courses.
        session.Send("tap dikuang/item_1");
        session.WaitFor("CouresName [Text] \"名著精读·三年级\"");
    }

    [Fact]
    public void PhoneLoginRefusesAWrongPasswordAndRegistersANewPhone()
    {
        using var session = new PlayerSession();
        session.WaitFor("UILoginInterfaceWindow");
        session.Send("tap Agreement/Toggle");
        TypePhone(session, "13800000001", "reader02");
        // The phone belongs to account 101, whose password elsewhere is reader01, so this password
        // is refused. The login button stays on screen next to the error.
        Assert.Contains("UILoginInterfaceWindow/Parent/BtnLogin", session.WaitFor("\"密码错误\""));
        // No token for account 101 proves the refused login never reached a session.
        Assert.Equal(0, Tokens(session.State(), 101));

        // An unknown phone is not refused. It registers a new account and opens the registration
        // guide at step 1 of 3.
        TypePhone(session, "13900000021", "newpass21");
        Assert.Contains("NextStep/ProgessTitle [Text] \"1/3\"", session.WaitFor("UIRegisterGuideWindow"));
        Assert.Equal("newpass21", (string)Account(session.State(), "13900000021")["Password"]);
        // NoGuide skips the rest of the guide and goes straight to the main menu.
        session.Send("tap top/NoGuide");
        Assert.Contains("UIMainPanel", session.WaitFor("UIMainMenuTabWindow/dikuang/item_0"));
    }

    [Fact]
    public void WeChatEntersAKnownAccountAndQQBindsAPhoneFirst()
    {
        // The WeChat openid here belongs to an existing account, so the sign-in opens the main
        // menu without a bind step.
        using (var wechat = new PlayerSession(new() { ["WECHAT_ACCOUNT"] = "wx-openid-xiaoming" }))
        {
            wechat.WaitFor("UILoginInterfaceWindow");
            wechat.Send("tap Agreement/Toggle");
            wechat.Send("tap BtnWeChat");
            wechat.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
            wechat.Send("tap dikuang/item_3");
            Assert.Contains("text_name [Text] \"小明\"", wechat.WaitFor("UIMinePanel"));
        }

        // An openid the server does not know leads to the bind window, where a phone number must
        // be attached first.
        using var qq = new PlayerSession(new() { ["QQ_ACCOUNT"] = "qq-openid-new" });
        qq.WaitFor("UILoginInterfaceWindow");
        qq.Send("tap Agreement/Toggle");
        qq.Send("tap BtnQQ");
        qq.WaitFor("UIBindWindow/Parent/BtnBind");
        // Ten digits are refused on the client, before binding, with the 11-digit prompt.
        qq.Send("type UIBindWindow/Parent/Phone 1380000000");
        qq.Send("tap BtnBind");
        Assert.Contains("UIBindWindow/Parent/BtnBind", qq.WaitFor("\"请输入11位手机号\""));
        qq.Send("type UIBindWindow/Parent/Phone 13800000002");
        qq.Send("tap BtnBind");
        qq.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        // The QQ openid is stored on the bound phone's account under key "2" of OpenIds.
        Assert.Equal("qq-openid-new", (string)Account(qq.State(), "13800000002")["OpenIds"]["2"]);
        qq.Send("tap dikuang/item_3");
        Assert.Contains("text_name [Text] \"小红\"", qq.WaitFor("UIMinePanel"));
    }

    [Fact]
    public void RegistrationGuideSavesEachStepOnTheServer()
    {
        using var session = new PlayerSession();
        session.WaitFor("UILoginInterfaceWindow");
        session.Send("tap Agreement/Toggle");
        TypePhone(session, "13900000031", "newpass31");
        session.WaitFor("UIRegisterGuideWindow/parent/NextStep");
        // Tapping NextStep before filling step 1 must show the prompt, not advance.
        session.Send("tap NextStep");
        session.WaitFor("\"请选择性别和填写姓名！\"");

        // Step 1: avatar, name, gender and birthday.
        session.Send("tap middleTwo/DataGuide_girl3");
        session.Send("type btnname/changename/inputName 小兰");
        session.Send("tap btnGirl");
        session.Send("tap btnBirthday");
        session.Send("type Year_Picker 2016");
        session.Send("type Month_Picker 5");
        session.Send("type Day_Picker 20");
        session.Send("tap ChoiceTime/BG/CompleteBtn");
        session.Send("tap NextStep");
        // Step 2: a typed school needs a region; province, city and district, then a school the server lists there.
        session.Send("type ChooseSchool/btnSchool/changename/inputName 实验小学");
        session.Send("tap NextStep");
        session.WaitFor("\"请学校和所在地\"");
        session.Send("tap btnRegion");
        session.Send("tap template(Clone)#1");
        session.Send("tap template(Clone)#1");
        session.Send("tap template(Clone)#2");
        session.Send("tap btnConfirm");
        session.WaitFor("SchoolName [Text] \"中关村第一小学\"");
        session.Send("tap SysTemSchool(Clone)#2");
        session.Send("tap NextStep");
        // Step 3: grade and class, which 完成 asks for.
        session.Send("tap NextStep");
        session.WaitFor("\"请选择班级\"");
        session.Send("tap btnGrade");
        session.Send("type Grader 四年级");
        session.Send("tap ChoiceGrage/BG/CompleteBtn");
        session.Send("tap btnClass");
        session.Send("type Class 3班");
        session.Send("tap ChoiceAllClass/BG/CompleteBtn");
        session.Send("tap NextStep");

        session.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        // The last step's save may land after the main menu appears, so the test waits for the
        // stored Grade to become 4 before reading the account.
        JsonNode me = Account(session.StateWhen(s => (int)Account(s, "13900000031")["Grade"] == 4), "13900000031");
        // These fields are the server's stored forms of the choices made above, including the
        // birthday 2016, 5 and 20 joined by dots.
        Assert.Equal(("小兰", "1", "2016.5.20", "4"), ((string)me["Name"], (string)me["Sex"], (string)me["BirthDay"], (string)me["Avatar"]));
        Assert.Equal(("中关村第一小学", "3班"), ((string)me["School"], (string)me["BanName"]));
        session.Send("tap dikuang/item_3");
        string mine = session.WaitFor("UIMinePanel");
        Assert.Contains("Class [Text] \"四年级3班\"", mine);
        Assert.Contains("SchoolName [Text] \"中关村第一小学\"", mine);
    }

    [Fact]
    public void ServerCodesTellACourseIsHeldRenewTheTokenAndLogOut()
    {
        using var session = new PlayerSession();
        // 10004 at the start: the frozen account's dialog logs out to the login window, and a login there opens the main menu.
        session.WaitFor("UILoginInterfaceWindow");
        // This phone's account is frozen, so code 10004 arrives at login itself, not later in the
        // session.
        session.Send("type Parent/Phone 13800000003");
        session.Send("type Parent/Password reader03");
        session.Send("tap Agreement/Toggle");
        session.Send("tap BtnLogin");
        session.WaitFor("\"账号已冻结，请切换账号重新登录，如有疑问，请联系客服\"");
        session.Send("tap mConfirm");
        session.Send("type Parent/Phone 13800000001");
        session.Send("type Parent/Password reader01");
        session.Send("tap BtnLogin");
        session.WaitFor("UIMainMenuTabWindow/dikuang/item_0");
        // 40005: ordering the system course 小明 already holds.
        session.Send("tap SellBookItem1(Clone)/BookBtn#2");
        session.WaitFor("WebDetailPanel/buy/btn_buy");
        session.Send("tap btn_buy");
        session.WaitFor("\"您这个课程已经购买过了，请换一个\"");

        // 10003: the server forgot its tokens; confirming the dialog fetches a new one.
        session.Http.PostAsync(session.Url("/__test/tokens"), null).Result.EnsureSuccessStatusCode();
        session.Send("tap dikuang/item_1");
        session.WaitFor("\"Token不存在，验证不通过,请重新获取\"");
        session.Send("tap mConfirm");
        // Exactly one token afterwards shows that the wipe removed the old ones and that
        // confirming the dialog fetched one new token.
        session.StateWhen(s => Tokens(s, 101) == 1);

        // 10004: the account was frozen; confirming logs out to the login window.
        session.Http.PostAsync(session.Url("/__test/freeze?id=101"), null).Result.EnsureSuccessStatusCode();
        session.Send("tap dikuang/item_3");
        // The integral button is tapped only to send a request the frozen account will be refused
        // on.
        session.Send("tap btnIntegral");
        session.WaitFor("\"账号已冻结，请切换账号重新登录，如有疑问，请联系客服\"");
        session.Send("tap mConfirm");
        session.WaitFor("UILoginInterfaceWindow/Parent/BtnLogin");
        // After the logout, a token for account id 0 appears, checked here as a count of one.
        session.StateWhen(s => Tokens(s, 0) == 1);
    }
}
