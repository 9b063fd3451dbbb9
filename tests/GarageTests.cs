using Xunit;

public class GarageTests
{
    [Fact]
    public void StartLeadsThroughTheLoadingScreenToTheTitle()
    {
        using var game = new Game();
        string screen = Game.LastScreen(game.Run("frames 60", "screen"));
        Assert.StartsWith("state 0", screen);
        Assert.Contains("Button \"Start\"", screen);
        Assert.Contains("Button \"Settings\"", screen);
    }
}
