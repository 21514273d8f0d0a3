using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>The settings and session jobs: eye protection, guardian mode, other settings,
/// log out, delete the account, quit.</summary>
public class SettingsJobTests
{
    // On the fast clock a wait's game time passes at once; the timed steps leave margins of minutes.
    static readonly Dictionary<string, string> Fast = new() { ["FAST_CLOCK"] = "1" };

    /// <summary>Waits for the text with real sleeps between polls, so that replies come in on the fast clock too.</summary>
    static string Until(PlayerSession session, string text, bool shown = true)
    {
        string screen = "";
        // 100 polls of a 100 ms sleep plus "wait 0.2" give about 10 seconds; with shown false the
        // loop waits for the text to disappear instead.
        for (int i = 0; i < 100; i++)
        {
            screen = session.Screen();
            if (screen.Contains(text) == shown)
            {
                return screen;
            }
            Thread.Sleep(100);
            session.Send("wait 0.2");
        }
        throw new Xunit.Sdk.XunitException("screen " + (shown ? "never showed" : "kept showing") + " '" + text + "':\n" + screen + "\nlog:\n" + session.Log);
    }

    /// <summary>Logs in, opens the Mine tab and its settings window.</summary>
    static PlayerSession Settings(Dictionary<string, string> settings = null, Action<PlayerSession> first = null)
    {
        var session = new PlayerSession(settings);
        // Runs before the login, so a test can put files into the data folder before the app first
        // looks at it.
        first?.Invoke(session);
        Until(session, "UILoginInterfaceWindow");
        session.Send("type Parent/Phone 13800000001");
        session.Send("type Parent/Password reader01");
        session.Send("tap Agreement/Toggle");
        session.Send("tap BtnLogin");
        Until(session, "UIMainMenuTabWindow/dikuang/item_0");
        session.Send("tap dikuang/item_3");
        Until(session, "ContactInformation/btnSetUp");
        session.Send("tap ContactInformation/btnSetUp");
        Until(session, "UISetUpMainWindow/Parent");
        return session;
    }

    /// <summary>
    /// Reads the prefs the Player wrote as JSON, with "strings" and "ints" sections as the tests
    /// use them.
    /// </summary>
    static JsonNode Prefs(PlayerSession session) => JsonNode.Parse(File.ReadAllText(Path.Combine(session.Folder, "data/PlayerPrefs.json")));

    static void Pin(PlayerSession session, string window, string digits)
    {
        // Each digit is tapped as a key named by the digit, then OK submits.
        foreach (char digit in digits)
        {
            session.Send("tap " + window + "/keyBoard_Parent/" + digit);
        }
        session.Send("tap " + window + "/keyBoard_Parent/OK");
    }

    [Fact]
    public void EyeProtectionRemindsAfter30MinutesAndCountsAgainAfterTheBreak()
    {
        using var session = Settings(Fast);
        session.Send("tap toggle_EyeProtection");
        // The toggle's starting state is not fixed, so a first tap that turned it off is followed
        // by a second that turns it on.
        if (!session.Screen().Contains(Text("btn_EyeProtection/text_main", "已开启")))
        {
            session.Send("tap toggle_EyeProtection");
        }
        string on = session.Screen();
        Assert.Contains(Text("btn_EyeProtection/text_main", "已开启"), on);
        Assert.Contains("UIEyeprotectionWindow/huyan", on);
        // Enabling also opened the eye-protection window; Escape closes it so the reminder below
        // is a new showing.
        session.Send("key Escape");
        session.Send("wait 0.1");
        Assert.DoesNotContain("UIEyeprotectionWindow", session.Screen());

        // 1650 s is 27.5 minutes with no reminder; another 250 s brings it to about 31.7 minutes,
        // past 30, and the reminder shows.
        session.Send("wait 1650");
        Assert.DoesNotContain("UIEyeprotectionWindow", session.Screen());
        session.Send("wait 250");
        Assert.Contains("UIEyeprotectionWindow/huyan", session.Screen());

        // 15 minutes of use shown in the window ask for a five-minute rest, during which use is not counted.
        session.Send("wait 850");
        string rest = session.Screen();
        Assert.Contains(Text("totaltime/textTotaltime", "15:00"), rest);
        Assert.DoesNotContain(Text("daojishi/TextTime", "05:00"), rest);
        session.Send("wait 350");
        string after = session.Screen();
        Assert.Contains(Text("daojishi/TextTime", "05:00"), after);
        Assert.DoesNotContain(Text("totaltime/textTotaltime", "15:00"), after);
    }

    [Fact]
    public void GuardianLocksAfterTwoHoursAndOnlyThePinUnlocks()
    {
        using var session = Settings(Fast);
        // Enabling guardian mode asks for confirmation, then a PIN entered twice.
        session.Send("tap toggle_Guardian");
        Until(session, "家长监护模式");
        session.Send("tap mConfirm");
        Until(session, "UISetGuardianPWDWindow/keyBoard_Parent");
        Pin(session, "UISetGuardianPWDWindow", "1234");
        Pin(session, "UISetGuardianPWDWindow", "1234");
        Assert.Contains("UIGuardianTimeWindow/keyBoard_Parent", session.Screen());
        // Right after the PIN is set, the stored toggle_Guardian string reads "False".
        Assert.Equal("False", (string)Prefs(session)["strings"]["toggle_Guardian"]);

        // "not shown" means the lock keypad is not on screen; it is still hidden after 7000 s and
        // shows once 7400 s, just over two hours, have passed.
        Assert.Contains("not shown", session.Send("tap UIGuardianTimeWindow/keyBoard_Parent/1"));
        session.Send("wait 7000");
        Assert.Contains("not shown", session.Send("tap UIGuardianTimeWindow/keyBoard_Parent/1"));
        session.Send("wait 400");
        Pin(session, "UIGuardianTimeWindow", "4321");
        // A wrong PIN changes the title and keeps the keypad usable, since the reply to a tap
        // holds no "!".
        Assert.Contains(Text("UIGuardianTimeWindow/text_Title", "输入错误，请重新输入"), session.Screen());
        Assert.DoesNotContain("!", session.Send("tap UIGuardianTimeWindow/keyBoard_Parent/1"));
        session.Send("tap UIGuardianTimeWindow/keyBoard_Parent/Wrong");
        Pin(session, "UIGuardianTimeWindow", "1234");
        // The right PIN changes the title, and the keypad is no longer shown.
        Assert.Contains(Text("UIGuardianTimeWindow/text_Title", "今日已学习2个小时了"), session.Screen());
        Assert.Contains("not shown", session.Send("tap UIGuardianTimeWindow/keyBoard_Parent/1"));
    }

    [Fact]
    public void GuardianPinEnteredDifferentlyTwiceIsNotSet()
    {
        using var session = Settings();
        session.Send("tap toggle_Guardian");
        Until(session, "家长监护模式");
        session.Send("tap mConfirm");
        Until(session, "UISetGuardianPWDWindow/keyBoard_Parent");
        Pin(session, "UISetGuardianPWDWindow", "1234");
        // The second entry differs from the first, so the PIN is not set.
        Pin(session, "UISetGuardianPWDWindow", "1243");
        string screen = session.Screen();
        Assert.Contains(Text("UISetGuardianPWDWindow/ReInput/Text", "两次输入不一致，请重新输入"), screen);
        Assert.DoesNotContain("UIGuardianTimeWindow", screen);
        // Neither the toggle nor a string under the pupil id is written.
        Assert.Null(Prefs(session)["strings"]["toggle_Guardian"]);
        // The unconfirmed first entry is not kept as the PIN of pupil 101.
        Assert.Null(Prefs(session)["strings"]["101"]);
    }

    static string CacheFile(PlayerSession session)
    {
        // 2 * 1024 * 1024 + 10 bytes: the settings window shows "2M" for it, so part of a megabyte
        // is dropped.
        string file = Path.Combine(session.Folder, "data/cache/big.bin");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, new byte[2 * 1024 * 1024 + 10]);
        return file;
    }

    [Fact]
    public void OtherSettingsMessagesCacheVersionAndAgreements()
    {
        string file = null;
        // The file is written before login, so the settings window sees it when it opens.
        using var session = Settings(null, s => file = CacheFile(s));
        string screen = session.Screen();
        Assert.Contains(Text("btn_ClearCache/text_Version", "2M"), screen);
        Assert.Contains(Text("btn_Version/text_Version", "v1.0.0"), screen);

        session.Send("tap toggle_MessageFree");
        // The expected label is chosen from the stored value after the tap, so the check holds
        // whichever state the toggle started in.
        string label = Prefs(session)["strings"]["toggle_MessageFree"].ToString() == "True" ? "已关闭" : "已开启";
        Assert.Contains(Text("btn_MessageFree/text_main", label), session.Screen());

        session.Send("tap btn_GoClearCache");
        Until(session, "是否清除本地缓存");
        session.Send("tap mConfirm");
        string cleared = Until(session, "清除成功");
        Assert.Contains(Text("btn_ClearCache/text_Version", "0M"), cleared);
        Assert.False(File.Exists(file));

        session.Send("tap btn_Version/btn_AboutUs");
        Assert.Contains(Text("AboutOurPage/btn_Version/text_Version/VersionTitle", "v1.0.0"), Until(session, "AboutOurPage"));
        session.Send("tap btnUserAgreement");
        Until(session, Text("WebCommonPanel/Text", "用户协议"));
        session.Send("tap btnPrivacy");
        Until(session, Text("WebCommonPanel/Text", "隐私条款"));
        // Web page loads are checked through the "[device]" lines in the Player's output.
        Assert.Contains("[device] web view load https://service.example/xieyi/fuwu.html", session.Log);
        Assert.Contains("[device] web view load https://service.example/xieyi/yinsi.html", session.Log);
    }

    [Fact]
    public void ClearCacheCancelledKeepsTheCache()
    {
        using var session = Settings();
        string file = CacheFile(session);
        session.Send("tap btn_GoClearCache");
        Until(session, "是否清除本地缓存");
        // Cancel closes the dialog and the file is kept.
        session.Send("tap mCancel");
        Until(session, "是否清除本地缓存", false);
        Assert.True(File.Exists(file));
        Assert.DoesNotContain("清除成功", session.Screen());
    }

    [Fact]
    public void LogOutClearsTheUserAndShowsHome()
    {
        using var session = Settings();
        // Logging out leaves settings for the home panel, sets StudentID to 0, and stores
        // lastUserId "0" inside the saved SystemPrefs string.
        session.Send("tap btn_Logout/btn_AboutUs");
        string home = Until(session, "UISetUpMainWindow", false);
        Assert.Contains("UIMainMenuTabWindow/PanelRoot/UIMainPanel", home);
        Assert.DoesNotContain("UIMinePanel", home);
        JsonNode prefs = Prefs(session);
        Assert.Equal(0, (int)prefs["ints"]["StudentID"]);
        Assert.Contains("\"lastUserId\":\"0\"", prefs["strings"]["ReadBook.SystemPrefs"].ToString());

        // The Mine tab then shows the login prompt instead of a user.
        session.Send("tap dikuang/item_3");
        Until(session, Text("Topbg/btnLogin/text_name", "点击登录"));
    }

    static void DeleteAccount(PlayerSession session, string password)
    {
        // Walks through the account window, the confirm window and the delete window, entering the
        // fixed phone with the given password.
        session.Send("tap btn_Account/btn_Account");
        Until(session, "UIAccountWindow/Parent/Btn_Destroy");
        session.Send("tap Btn_Destroy/btn_AboutUs");
        Until(session, "UIAccuntConfirmWindow/Parent/BtnLogin");
        session.Send("tap UIAccuntConfirmWindow/Parent/BtnLogin");
        Until(session, "UIMPDestryWindow/Parent/BtnDestroy");
        session.Send("type UIMPDestryWindow/Parent/Phone 13800000001");
        session.Send("type UIMPDestryWindow/Parent/Password " + password);
        session.Send("tap UIMPDestryWindow/Parent/BtnDestroy");
    }

    /// <summary>
    /// The logged-in pupil is 101, the StudentID the prefs hold before any log out.
    /// </summary>
    static bool HasAccount(PlayerSession session) => session.State()["Accounts"].AsArray().Any(a => (int)a["Id"] == 101);

    [Fact]
    public void DeletingTheAccountRemovesItAndLogsOut()
    {
        using var session = Settings();
        DeleteAccount(session, "reader01");
        Until(session, "注销成功");
        Until(session, "UIMPDestryWindow", false);
        Assert.False(HasAccount(session));
        session.Send("tap dikuang/item_3");
        Assert.DoesNotContain("UISetUpMainWindow", Until(session, Text("Topbg/btnLogin/text_name", "点击登录")));
        Assert.Equal(0, (int)Prefs(session)["ints"]["StudentID"]);
    }

    [Fact]
    public void DeletingTheAccountWithAWrongPasswordIsRefused()
    {
        using var session = Settings();
        DeleteAccount(session, "reader02");
        // A wrong password shows the error and leaves the delete window open; the account and
        // StudentID 101 stay.
        Assert.Contains("UIMPDestryWindow/Parent/BtnDestroy", Until(session, "账号或密码错误"));
        Assert.True(HasAccount(session));
        Assert.Equal(101, (int)Prefs(session)["ints"]["StudentID"]);
    }

    [Fact]
    public void BackOnTheMainMenuAsksToQuitAndConfirmQuits()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.Send("key Escape");
        Assert.Contains(Text("mLabelTitle", "退出应用？"), session.WaitFor("是否确定退出整本书阅读？"));
        session.Send("tap mConfirm");
        // Waits up to 50 × 100 ms for the quit line, since it arrives through the Player's output
        // rather than as a reply.
        for (int i = 0; i < 50 && !session.Log.Contains("[device] quit"); i++)
        {
            Thread.Sleep(100);
        }
        Assert.Contains("[device] quit", session.Log);
    }

    [Fact]
    public void SecondBackWhileTheQuitDialogIsOpenIsIgnored()
    {
        using var session = new PlayerSession();
        session.LogIn();
        session.Send("key Escape");
        session.WaitFor("退出应用？");
        // A second Escape while the dialog is open neither quits nor stacks another dialog: after
        // Cancel the main menu shows and no quit was logged.
        session.Send("key Escape");
        session.Send("wait 0.5");
        session.Send("tap mCancel");
        session.Send("wait 0.5");
        string screen = session.Screen();
        Assert.DoesNotContain("退出应用？", screen);
        Assert.Contains("UIMainMenuTabWindow/dikuang/item_0", screen);
        Assert.DoesNotContain("[device] quit", session.Log);
    }
}
