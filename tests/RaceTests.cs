using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The race, pause and results, and the race's part of settings and the back key, reached
/// through the garage as a user does. The random generator is seeded, so the same commands drive
/// the same race.
/// </summary>
public class RaceTests
{
    // ---- the way there

    /// <summary>Title, car select, game mode and place, as a user taps through them.</summary>
    internal static string[] To(string mode, string place)
    {
        return new[] { "frames 60", "click Start", "frames 60", "click Race", "frames 60", "tap " + mode, "frames 60", "tap " + place, "frames 5" };
    }

    /// <summary>The first race stops at 0.1 km for a one-time tip.</summary>
    static readonly string[] PastTheTip = { "hold W 300", "click Continue" };

    static string[] Repeat(int n, params string[] commands)
    {
        return Enumerable.Repeat(commands, n).SelectMany(c => c).ToArray();
    }

    static string[] Commands(params object[] parts)
    {
        return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
    }

    /// <summary>A saved-data file that has seen the tip already.</summary>
    static Game TipSeen()
    {
        var game = new Game();
        File.WriteAllText(game.Prefs, "isTipHelpShowed\t1\n");
        return game;
    }

    // ---- reading the screens

    static List<string> Screens(string output)
    {
        return Regex.Split(output, "(?m)^(?=state )").Where(s => s.StartsWith("state ")).ToList();
    }

    static int State(string screen) { return int.Parse(Regex.Match(screen, @"^state (\d+)").Groups[1].Value); }

    /// <summary>The text of the text mesh NAME, or null when none shows.</summary>
    static string Text(string screen, string name)
    {
        Match m = Regex.Match(screen, "(?m)^text " + Regex.Escape(name) + " \"(.*)\"$");
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>The number that a text begins with ("201 km/h", "1.90 km", "1135").</summary>
    static float Number(string screen, string name)
    {
        return float.Parse(Regex.Match(Text(screen, name), @"^-?[\d.]+").Value, CultureInfo.InvariantCulture);
    }

    static int Score(string screen) { return (int)Number(screen, "scoreText"); }
    static float Speed(string screen) { return Number(screen, "speedText"); }
    static int Combo(string screen) { return Text(screen, "comboText") == null ? 0 : int.Parse(Text(screen, "comboText")); }

    static List<string> Popups(string screen)
    {
        return Regex.Matches(screen, "(?m)^text flyingScoreText\\(Clone\\) \"(.*)\"$").Select(m => m.Groups[1].Value).ToList();
    }

    static bool Shows(string screen, string line) { return Regex.IsMatch(screen, "(?m)^" + Regex.Escape(line)); }

    const string Police = "mesh policeCar(Clone)/carBody";

    /// <summary>The points that close overtakes gave between two screens, from the combo shown:
    /// 100 times each combo reached. Null where it cannot be told (the combo lapsed or is at 10).</summary>
    static int? OvertakePoints(string before, string after)
    {
        int c1 = Combo(before), c2 = Combo(after);
        if (c2 < c1 || c2 >= 10) return null;
        return Enumerable.Range(c1 + 1, c2 - c1).Sum(k => 100 * k);
    }

    /// <summary>The earned credit for a distance shown with two decimals: rate per km, cut down.</summary>
    static void AssertEarned(int earned, float shownKm, int rate)
    {
        Assert.InRange(earned, (int)((shownKm - 0.005f) * rate), (int)((shownKm + 0.005f) * rate));
    }

    /// <summary>The results rows: counts, earned credit at 20 an overtake, 10 a km at high speed and
    /// (the last row) 20 a km in the opposite direction or 50 a police car; the total is their sum.</summary>
    static int AssertResults(string results, bool police)
    {
        Assert.Equal("CLOSE OVERTAKES", Text(results, "closeOverTakeTitleText"));
        Assert.Equal("DISTANCE IN HIGH SPEED", Text(results, "highSpeedTitleText"));
        int overtakes = (int)Number(results, "closeOverTakeText"), a = (int)Number(results, "closeOverTakeEarnedText");
        Assert.Equal(20 * overtakes, a);
        int b = (int)Number(results, "highSpeedEarnedText");
        AssertEarned(b, Number(results, "highSpeedText"), 10);
        int c = (int)Number(results, "oppositeEarnedText");
        if (police)
        {
            Assert.Equal("POLICE ELIMINATED", Text(results, "oppositeTitleText"));
            Assert.Equal(50 * (int)Number(results, "oppositeText"), c);
        }
        else
        {
            Assert.Equal("OPPOSITE DIRECTION", Text(results, "oppositeTitleText"));
            AssertEarned(c, Number(results, "oppositeText"), 20);
        }
        Assert.Equal(a + b + c, (int)Number(results, "totalText"));
        return a + b + c;
    }

    // ---- the race

    [Fact]
    public void OneWayRaceShowsTheHudDrivesAndKeepsTrafficComing()
    {
        using var game = new Game();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), "screen", "frames 30", "screen", "hold W 300", "screen", "click Continue",
            "hold W 300", "screen", "hold S 40", "screen", Repeat(26, "hold W 100", "screen"))));

        Assert.Equal(7, State(s[0]));
        Assert.Equal(("Speed", "0 km/h"), (Text(s[0], "speedTitleText"), Text(s[0], "speedText")));
        Assert.Equal(("Distance", "0.00 km"), (Text(s[0], "distanceTitleText"), Text(s[0], "distanceText")));
        Assert.Equal(("Score", "0"), (Text(s[0], "scoreTitleText"), Text(s[0], "scoreText")));
        Assert.True(Shows(s[0], "skybox skyboxes/Sunny1 Skybox") && !Shows(s[0], "particles rain") && !Shows(s[0], "guitexture wrongWayIcon"));
        // MUSIC is on at first: the place's tap picks track 1, played at half the music level.
        Assert.True(Shows(s[0], "audio Main Camera sounds/ingamemusic1 0.50"));

        // Until a driving key is pressed, the touch controls drive: with no touch, MANUEL goes on.
        Assert.True(Speed(s[1]) > 0);

        // W drives on until the one-time tip holds the race at 0.1 km; Continue lets it go on.
        Assert.Contains("gui Button \"Continue\"", s[2]);
        Assert.Equal("0.10 km", Text(s[2], "distanceText"));
        Assert.True(Speed(s[2]) > 50);
        Assert.True(Speed(s[3]) >= 150 && Shows(s[3], "guitexture highSpeedIcon"));
        Assert.True(Score(s[3]) > 0);
        Assert.True(Speed(s[4]) < Speed(s[3]) - 20);   // S brakes

        // Long after the first three road pieces are behind, the road and the traffic still come:
        // close overtakes go on beyond 8 km.
        List<string> late = s.Skip(5).ToList();
        Assert.All(late, x => Assert.Equal(7, State(x)));
        Assert.True(Number(late.Last(), "distanceText") > 9);
        Assert.Contains(late, x => Number(x, "distanceText") > 8 && Popups(x).Any(p => p.StartsWith("+")));
    }

    [Fact]
    public void CameraButtonCyclesTheCameraAndTheChoiceIsSaved()
    {
        using var game = new Game();
        string[] race = Commands(To("oneway", "place1"), "frames 30", "screen", "tap cameraBtn", "frames 5", "screen");
        List<string> s = Screens(game.Run(race));
        Assert.Contains("\"Touch To Change Camera Angle\"", s[0]);
        Assert.DoesNotContain("\"Touch To Change Camera Angle\"", s[1]);
        Assert.Equal("2", game.Saved("CAMERA_TYPE"));   // it starts at 1
        game.Run(race);
        Assert.Equal("0", game.Saved("CAMERA_TYPE"));   // after the last of three, the first
        game.Run(race);
        Assert.Equal("1", game.Saved("CAMERA_TYPE"));
    }

    [Fact]
    public void TwoWayWrongSideShowsTheSignAndCountsOppositeDistance()
    {
        using var game = new Game();
        List<string> s = Screens(game.Run(Commands(To("twoway", "place2"), PastTheTip, "hold W 300", "screen", "hold A 20", "hold W 60", "screen",
            Repeat(20, "hold W 30"), "frames 300", "screen")));
        Assert.True(Shows(s[0], "skybox skyboxes/Sunny2 Skybox") && !Shows(s[0], "particles rain"));
        Assert.False(Shows(s[0], "guitexture wrongWayIcon"));
        Assert.True(Shows(s[1], "guitexture wrongWayIcon"));   // A took the car to the left side
        Assert.Equal(12, State(s[2]));
        AssertResults(s[2], false);
        Assert.True(Number(s[2], "oppositeText") > 0.3f);
    }

    [Fact]
    public void WrongWayModeInPlace3RainsAndCountsOppositeDistanceInMiles()
    {
        using var game = new Game();
        File.WriteAllText(game.Prefs, "metricType\t1\n");
        List<string> s = Screens(game.Run(Commands(To("wrongway", "place3"), "hold W 300", "screen", "click Continue", "hold W 300", "screen",
            "hold D 20", "hold W 900", "screen")));
        Assert.True(Shows(s[0], "particles rain") && Shows(s[0], "skybox skyboxes/Overcast1 Skybox"));
        Assert.True(Shows(s[0], "guitexture wrongWayIcon"));
        Assert.Matches(@"^\d+ mph$", Text(s[1], "speedText"));
        Assert.Matches(@"^\d+\.\d\d mi$", Text(s[1], "distanceText"));
        Assert.Equal(12, State(s[2]));
        Assert.EndsWith(" mi", Text(s[2], "highSpeedText"));
        Assert.EndsWith(" mi", Text(s[2], "oppositeText"));
        Assert.True(Number(s[2], "oppositeText") > 0.2f);
        Assert.True(Number(s[2], "oppositeEarnedText") > 0);
    }

    // ---- police

    [Fact]
    public void PoliceChasesAndRammingItEliminatesIt()
    {
        using var game = new Game();
        List<string> s = Screens(game.Run(Commands(To("onewayPolice", "place1"), "screen", PastTheTip, "hold W 520", "screen", "hold D 12",
            Repeat(4, "hold W 15", "screen"), "hold W 600", "frames 300", "screen")));
        Assert.True(Shows(s[0], "guitexture mirrorBg"));
        Assert.False(Shows(s[0], Police));
        Assert.True(Shows(s[1], Police));
        // Only the player's own travel counts: the chasing car's adds nothing.
        Assert.True(Number(s[3], "distanceText") - Number(s[2], "distanceText") <= Speed(s[3]) * 0.25f / 1000 + 0.011f);
        string rammed = s.Skip(2).First(x => Popups(x).Contains("Police Eliminated"));
        Assert.Contains("+1000", Popups(rammed));
        Assert.True(Score(rammed) - Score(s[1]) >= 1000);
        string results = s.Last();
        Assert.Equal(12, State(results));
        Assert.Equal("1", Text(results, "oppositeText"));
        AssertResults(results, true);
    }

    [Fact]
    public void StoppingBesideThePoliceIsBusted()
    {
        using var game = new Game();
        List<string> s = Screens(game.Run(Commands(To("onewayPolice", "place1"), PastTheTip, "hold W 500", "screen", "hold S 200",
            Repeat(10, "frames 60", "screen"))));
        Assert.True(Shows(s[0], Police));
        int busted = s.FindIndex(x => Popups(x).Contains("* BUSTED *"));
        Assert.True(busted > 0);
        Assert.Equal(9, State(s[busted]));
        Assert.All(s.Take(busted), x => Assert.Equal(7, State(x)));
        Assert.Equal(12, State(s.Last()));
        Assert.Equal("0", Text(s.Last(), "oppositeText"));
    }

    // ---- a crash ends the race

    [Fact]
    public void CrashAtSpeedEndsTheRaceInSlowMotionThenShowsTheResults()
    {
        using var game = new Game();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), PastTheTip, "hold W 600", "hold D 20",
            Repeat(200, "frames 5", "screen"))));
        int crash = s.FindIndex(x => State(x) == 9);
        Assert.True(crash > 0);
        int score = Score(s[crash - 1]);
        Assert.True(Speed(s[crash - 1]) >= 150);
        int results = s.FindIndex(x => State(x) == 12);
        Assert.True(results - crash > 30);   // slow motion, then two seconds more
        Assert.All(s.Skip(crash).Take(results - crash), x => Assert.Equal(9, State(x)));

        // The score counts up to the race's score.
        List<int> shown = s.Skip(results).Select(Score).ToList();
        Assert.Equal(0, shown[0]);
        Assert.Equal(score, shown.Last());
        Assert.Contains(shown, x => x > 0 && x < score);
        Assert.Equal(shown.OrderBy(x => x), shown);

        int total = AssertResults(s.Last(), false);
        Assert.True(total > 0);
        Assert.Equal(total.ToString(), game.Saved("EarnedCredit"));
        Assert.Equal(score.ToString(), game.Saved("Score1"));
        Assert.Equal("BEST SCORE", Text(s.Last(), "highScoreText"));
    }

    // ---- pause

    [Fact]
    public void PauseResumeCountsDownWhileFrozenAndLeadsBackToTheGarage()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), "hold W 150", "screen", "tap pauseBtn", "frames 60", "screen",
            "click Settings", "frames 60", "screen", "click NORMAL", "frames 5", "screen", "click Finish", "frames 60", "screen",
            "click Resume", Repeat(26, "frames 5", "screen"), "hold W 60", "screen",
            "tap pauseBtn", "frames 60", "click Main Menu", "frames 60", "screen")));
        float distance = Number(s[0], "distanceText");
        Assert.Equal(13, State(s[1]));
        Assert.Contains("gui Label \"PAUSED\"", s[1]);
        Assert.All(new[] { "Resume", "Settings", "Main Menu" }, b => Assert.Contains("gui Button \"" + b + "\"", s[1]));

        // Settings opened from pause: the GFX quality is refused (no question, no change).
        Assert.Equal(10, State(s[2]));
        Assert.Contains("gui Button \"NORMAL\"", s[3]);
        Assert.DoesNotContain("Alert!", s[3]);
        Assert.Equal(13, State(s[4]));

        // Resume counts 3, 2, 1, 0, half a second each, with the race held still; then play goes on.
        List<string> count = s.Skip(5).TakeWhile(x => State(x) == 8).ToList();
        List<string> numbers = count.Select(x => Text(x, "countText")).ToList();
        Assert.Equal(new[] { "3", "2", "1", "0" }, numbers.Distinct());
        Assert.All(new[] { "2", "1" }, n => Assert.InRange(numbers.Count(x => x == n), 5, 7));
        Assert.InRange(count.Count, 22, 26);
        List<string> after = s.Skip(5 + count.Count).Take(s.Count - 6 - count.Count).ToList();
        Assert.All(after, x => Assert.Equal(7, State(x)));
        string back = after.First(x => Text(x, "distanceText") != null);
        Assert.InRange(Number(back, "distanceText"), distance, distance + 0.02f);
        Assert.True(Number(after.Last(), "distanceText") > distance + 0.05f);

        Assert.Equal(1, State(s.Last()));
        Assert.Contains("gui Label \"SELECT CAR\"", s.Last());
    }

    // ---- the results

    [Fact]
    public void ResultsLeadToSettingsRestartAndTheGarage()
    {
        using var game = TipSeen();
        string[] crash = Commands(To("wrongway", "place3"), "hold W 400", "hold D 20", "hold W 600", "frames 200", "screen");
        List<string> s = Screens(game.Run(Commands(crash, "click Settings", "frames 60", "screen", "click NORMAL", "frames 5", "screen",
            "click Cancel", "frames 5", "click Finish", "frames 60", "screen", "click Restart", "frames 60", "screen")));
        Assert.Equal(12, State(s[0]));
        int total = AssertResults(s[0], false);

        // Settings opened from the results may change the GFX quality: it asks first.
        Assert.Equal(10, State(s[1]));
        Assert.Contains("Alert!", s[2]);
        Assert.Equal(12, State(s[3]));
        Assert.Equal(total.ToString(), Text(s[3], "totalText"));
        Assert.Equal(total.ToString(), game.Saved("EarnedCredit"));   // counted once

        // Restart: a new race in the same mode and place.
        Assert.Equal(7, State(s[4]));
        Assert.Equal("0.00 km", Text(s[4], "distanceText"));
        Assert.True(Shows(s[4], "guitexture wrongWayIcon") && Shows(s[4], "particles rain"));

        s = Screens(game.Run(Commands(crash, "click Main Menu", "frames 60", "screen")));
        int credit = int.Parse(game.Saved("EarnedCredit"));
        Assert.True(credit > total);
        Assert.Equal(1, State(s.Last()));
        Assert.Contains("gui Label \"SELECT CAR\"", s.Last());
        Assert.Contains("gui Label \"" + credit + "\"", s.Last());
    }

    // ---- Android's back key

    [Fact]
    public void AndroidBackKeyPausesResumesAndLeavesTheResults()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands("android", To("oneway", "place1"), "hold W 60", "key Escape", "frames 30", "screen",
            "key Escape", "frames 10", "screen", "frames 120", "screen", "hold W 540", "hold D 20", "hold W 900", "screen",
            "key Escape", "frames 60", "screen")));
        Assert.Equal(new[] { 13, 8, 7, 12, 1 }, s.Select(State));
    }

    // ---- the rules the race rests on

    [Fact]
    public void TimeScoreIsTwentyFiveFrom150TenFrom70AndNothingBelow()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), Repeat(30, "hold W 30", "screen"),
            "hold S 90", Repeat(12, "frames 30", "screen"), "hold S 35", Repeat(12, "frames 30", "screen"))));
        var ticks = new Dictionary<int, List<int>> { { 25, new List<int>() }, { 10, new List<int>() }, { 0, new List<int>() } };
        for (int i = 1; i < s.Count; i++)
        {
            float v1 = Speed(s[i - 1]), v2 = Speed(s[i]);
            int band = v1 >= 165 && v2 >= 165 ? 25 : v1 >= 75 && v2 >= 75 && v1 <= 140 && v2 <= 140 ? 10 : v1 < 65 && v2 < 65 ? 0 : -1;
            int? overtakes = OvertakePoints(s[i - 1], s[i]);
            if (band >= 0 && overtakes != null) ticks[band].Add(Score(s[i]) - Score(s[i - 1]) - overtakes.Value);
        }
        foreach (KeyValuePair<int, List<int>> band in ticks)
        {
            Assert.True(band.Value.Count >= 8, "half-second steps at " + band.Key);
            Assert.All(band.Value, d => Assert.True(d == 0 || d == band.Key, "step of " + d + " in the band of " + band.Key));
        }
        Assert.Contains(25, ticks[25]);
        Assert.Contains(10, ticks[10]);
    }

    [Fact]
    public void AHitBelow150SlowsTheCarButTheRaceGoesOn()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), "hold W 270", "hold D 4", "frames 600", "screen",
            Repeat(8, "frames 60", "screen"))));
        Assert.InRange(Speed(s[0]), 110, 145);
        Assert.All(s, x => Assert.Equal(7, State(x)));
        // With no key held the car keeps its speed until it runs into the slower car ahead, which
        // takes more than 7.5 off its speed: a crash at 150 or more.
        Assert.True(Speed(s.Last()) < Speed(s[0]) - 40);
    }

    [Fact]
    public void OvertakesScoreHundredTimesTheComboUpToTenAndTheComboLapses()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands(To("oneway", "place1"), Repeat(90, "hold W 20", "screen"),
            Repeat(5, "hold S 15", "screen"), Repeat(16, "frames 15", "screen"), Repeat(15, "hold W 20", "screen"))));
        List<int> combos = s.Select(Combo).ToList();
        Assert.True(combos.Max() == 10);
        int capped = 0;
        for (int i = 1; i < 90; i++)
        {
            int diff = Score(s[i]) - Score(s[i - 1]);
            int? overtakes = OvertakePoints(s[i - 1], s[i]);
            if (overtakes != null) Assert.Contains(diff - overtakes.Value, new[] { 0, 10, 25 });   // and the time score
            else if (combos[i - 1] == 10 && combos[i] == 10)
            {
                Assert.Contains(diff % 1000, new[] { 0, 10, 25 });
                if (diff >= 1000) capped++;
            }
        }
        Assert.True(capped >= 2, "overtakes at a combo of 10 give 1000");
        Assert.All(s.SelectMany(Popups).Where(p => p.StartsWith("+")), p => Assert.Contains(p, Enumerable.Range(1, 10).Select(k => "+" + 100 * k)));

        // Slowed below 150, the combo lapses 3 s after the last overtake; the next one gives 100.
        int last = Enumerable.Range(90, 21).Last(i => Score(s[i]) - Score(s[i - 1]) >= 100);
        int lapsed = Enumerable.Range(last, 21).First(i => combos[i] == 0);
        Assert.InRange(lapsed - last, 11, 13);   // screens a quarter of a second apart
        int again = Enumerable.Range(lapsed, s.Count - lapsed).First(i => combos[i] > 0);
        Assert.Equal(1, combos[again]);
        Assert.Contains("+100", Popups(s[again]));
    }

    [Fact]
    public void PoliceComesOnlyAfterSixTenthsOfASecondAbove150()
    {
        using var game = TipSeen();
        List<string> s = Screens(game.Run(Commands(To("onewayPolice", "place1"), "hold W 270", Repeat(6, "frames 60", "screen"),
            Repeat(30, "hold W 6", "screen"))));
        Assert.InRange(Speed(s[0]), 110, 145);
        // Screens a tenth of a second apart; the speed shown trails the car's by one or two.
        int fast = s.FindIndex(x => Speed(x) >= 150);
        Assert.All(s.Take(fast + 4), x => Assert.False(Shows(x, Police)));
        Assert.True(Shows(s[fast + 6], Police));
    }

    [Fact]
    public void BestScoreIsKeptOnATieWhileCreditIsAddedEachRace()
    {
        using var game = TipSeen();
        string[] race = Commands(To("twoway", "place1"), "hold W 400", "hold A 20", "hold W 900", "frames 300", "screen");
        string first = Game.LastScreen(game.Run(race));
        Assert.Equal(12, State(first));
        int total = AssertResults(first, false), score = Score(first);
        Assert.Equal("BEST SCORE", Text(first, "highScoreText"));
        Assert.Equal(score.ToString(), game.Saved("Score2"));

        string again = Game.LastScreen(game.Run(race));
        Assert.Equal(score, Score(again));
        Assert.Null(Text(again, "highScoreText"));
        Assert.Equal(score.ToString(), game.Saved("Score2"));
        Assert.Equal((2 * total).ToString(), game.Saved("EarnedCredit"));
    }
}
