using Xunit;

public class SaveTests
{
    [Fact]
    public void Placeholder() { Harness.Title(); Assert.NotNull(GameControl.control); }
}
