/*
 * Tests drive a player through PlayerSession, waiting for a named window to appear in a text dump
 * of the screen, sending tap commands, and asserting on the element lines in that dump.
 */
global using Xunit;
global using static ReadBook.Tests.PlayerSession;

namespace ReadBook.Tests;

public class StartTests
{
    [Fact]
    public void PlayerStartsToTheLoginWindow()
    {
        // Disposing the session at the end of each test keeps tests from sharing one player.
        using var session = new PlayerSession();
        string screen = session.WaitFor("UILoginInterfaceWindow");
        Assert.Contains("Phone [InputField]", screen);
        Assert.Contains("BtnLogin [Button]", screen);
    }
}

public class MainMenuTests
{
    [Fact]
    public void TabsSwitchBetweenHomeCoursesAndMine()
    {
        using var session = new PlayerSession();
        Assert.Contains("UIMainPanel", session.LogIn());
        session.Send("tap dikuang/item_1");
        Assert.Contains("UILessonDiscussPanel/Parent/MyPanel", session.WaitFor("UILessonDiscussPanel"));
        session.Send("tap dikuang/item_3");
        string mine = session.WaitFor("UIMinePanel");
        Assert.Contains("text_name [Text] \"小明\"", mine);
        // Checks that switching tabs replaces the previous panel rather than stacking on top of
        // it.
        Assert.DoesNotContain("UILessonDiscussPanel", mine);
    }
}
