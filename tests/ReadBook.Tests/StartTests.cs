global using Xunit;
namespace ReadBook.Tests;

public class StartTests
{
    [Fact]
    public void AppAssemblyLoads()
    {
        Assert.NotNull(typeof(StartTests).Assembly);
    }
}
