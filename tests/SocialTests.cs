/*
 * Drives a Game through scripted text commands and checks its printed log, screen dumps and saved
 * preferences for the social features: Facebook sign-in, sign-out and sharing, Google Play sign-in
 * that reports best scores and opens leaderboards, and reporting after a race. Each test writes a
 * fresh prefs file, runs a script built from the shared prefixes with Then, and inspects the
 * output.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SocialTests
{
    static readonly string[] ToTitle = { "frames 60" };
    static readonly string[] ToSettings = { "frames 60", "click Settings", "frames 60" };

    /// <summary>A one-way race on place 1 that ends in a crash, then the results settle.</summary>
    static readonly string[] ToResults =
    {
        "frames 60", "click Start", "frames 60", "click Race", "frames 60", "tap oneway", "frames 60", "tap place1", "frames 5",
        "hold W 600", "hold D 20", "hold W 900", "hold D 20", "hold W 900", "frames 400",
    };

    /// <summary>
    /// Concat builds a new array, so the shared static scripts are never changed; for example,
    /// Then(ToTitle, "google-login") gives { "frames 60", "google-login" }.
    /// </summary>
    static string[] Then(string[] start, params string[] more) { return start.Concat(more).ToArray(); }

    static Game NewGame(string prefs)
    {
        var game = new Game();
        // Prefs are tab-separated key and value lines, and the isTipHelpShowed entry comes before
        // each test's own entries.
        File.WriteAllText(game.Prefs, "isTipHelpShowed\t1\n" + prefs);
        return game;
    }

    [Fact]
    public void FacebookSignInFromSettingsTurnsToSignOutWhichClearsItAndSaves()
    {
        using var game = NewGame("");
        string output = game.Run(Then(ToSettings, "click SIGN IN", "frames 2", "screen"));
        Assert.Contains("Facebook: signed in", output);
        Assert.Contains("Button \"SIGN OUT\"", Game.LastScreen(output));
        Assert.Equal("1", game.Saved("isFacebookEnabled"));

        // Runs again on the same game and prefs file, so SIGN OUT has to clear the sign-in that
        // the first run saved.
        output = game.Run(Then(ToSettings, "click SIGN OUT", "frames 2", "screen"));
        Assert.Contains("Button \"SIGN IN\"", Game.LastScreen(output));
        Assert.Equal("0", game.Saved("isFacebookEnabled"));
    }

    [Fact]
    public void FacebookSignInOnTheResultsTurnsToShareWhichPostsTheScore()
    {
        using var game = NewGame("");
        string output = game.Run(Then(ToResults, "screen", "click SIGN IN", "frames 2", "screen", "click SHARE", "frames 2"));
        // Cutting the output at the first sign-in message makes LastScreen return the dump taken
        // before SIGN IN, which is the results screen.
        string results = Game.LastScreen(output.Substring(0, output.IndexOf("Facebook: signed in")));
        // Takes the first quoted value, so a line `text scoreText "850"` gives 850.
        string score = results.Split('\n').First(l => l.StartsWith("text scoreText ")).Split('"')[1];
        Assert.Contains("Button \"SHARE\"", Game.LastScreen(output));
        Assert.Contains("Facebook: posted \"", output);
        Assert.Contains(" scored " + score + " points.", output);
    }

    [Fact]
    public void FirstGooglePlaySignInOnTheTitleReportsTheBestScoresAndOpensTheLeaderboard()
    {
        using var game = NewGame("Score1\t100\nScore2\t200\nScore3\t300\nScore4\t400\n");
        string output = game.Run(Then(ToTitle, "google-login", "frames 2", "google-login", "frames 2"));
        // Assert.Single requires each score to be reported exactly once, even though there are two
        // logins.
        foreach (string score in new[] { "100", "200", "300", "400" })
            Assert.Single(output.Split('\n'), l => l.StartsWith("Social: score " + score + " reported"));
        Assert.Single(output.Split('\n'), l => l == "Social: leaderboard shown");
        Assert.Equal("1", game.Saved("isSocialEnabled"));
    }

    [Fact]
    public void FirstGooglePlaySignInOnSettingsReportsTheBestScores()
    {
        using var game = NewGame("Score4\t400\n");
        string output = game.Run(Then(ToSettings, "google-login", "frames 2"));
        Assert.Contains("Social: score 400 reported to LEADERBOARD_ID_POLICE", output);
        // Sign-in on Settings reports the scores but opens no leaderboard.
        Assert.DoesNotContain("leaderboard shown", output);
    }

    [Fact]
    public void FirstGooglePlaySignInOnTheResultsOpensTheLeaderboardOfTheMode()
    {
        using var game = NewGame("");
        string output = game.Run(Then(ToResults, "google-login", "frames 2"));
        Assert.Contains("reported to LEADERBOARD_POLICE_ID", output);
        Assert.Contains("NerdGPG: leaderboard LEADERBOARD_ONE_WAY_ID shown", output);
    }

    [Fact]
    public void ARaceWhileSignedInCountsThePlayAndReportsANewBestScore()
    {
        // Prefs already mark the player as signed in, so the script needs no google-login step.
        using var game = NewGame("isSocialEnabled\t1\n");
        string output = game.Run(ToResults);
        Assert.Contains("NerdGPG: achievement ACHIEVEMENT_PLAY_COUNT_ID incremented by 1", output);
        Assert.Contains("reported to LEADERBOARD_ONE_WAY_ID", output);
    }
}
