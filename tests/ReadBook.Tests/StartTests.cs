global using Xunit;

namespace ReadBook.Tests;

public class StartTests
{
    [Fact]
    public void PlayerStartsToTheLoginWindow()
    {
        using var session = new PlayerSession();
        string screen = session.WaitFor("UILoginInterfaceWindow");
        Assert.Contains("Phone [InputField]", screen);
        Assert.Contains("BtnLogin [Button]", screen);
    }
}
