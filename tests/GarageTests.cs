/*
 * Drives the example program through its garage screens (title, settings, car select, paint,
 * wheels, upgrades, game mode and place) as a user would, then checks the printed screens and the
 * saved key/value data. Each test makes a Game and may seed its prefs file first. It then runs a
 * command list, usually ToCarSelect extended with Then, and splits the output into screens with
 * Screens. Assertions use screen indices in print order and Game.Saved values. Some tests run the
 * same Game twice, so the second run starts from what the first saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Sixty frames clear the loading screen to the title, Start is clicked, and sixty more frames
    /// land on car select.
    /// </summary>
    static readonly string[] ToCarSelect = { "frames 60", "click Start", "frames 60" };

    /// <summary>
    /// Builds a new array of start followed by more, so the shared ToCarSelect array is never
    /// changed by a test.
    /// </summary>
    static string[] Then(string[] start, params string[] more) { return start.Concat(more).ToArray(); }

    /// <summary>A game whose saved data starts as the given "key\tvalue" lines.</summary>
    static Game NewGame(string prefs)
    {
        var game = new Game();
        // Written before any Run, so the example's first start reads these values; the file goes
        // away with the Game's Dispose.
        File.WriteAllText(game.Prefs, prefs);
        return game;
    }

    /// <summary>Every screen that the output printed, in order.</summary>
    static string[] Screens(string output)
    {
        // The zero-width lookahead splits just before each line that begins "state ", so every
        // piece keeps its own state line; text printed before the first screen fails the
        // StartsWith filter and is dropped.
        return Regex.Split(output, "^(?=state )", RegexOptions.Multiline).Where(s => s.StartsWith("state ")).ToArray();
    }

    [Fact]
    public void StartLeadsThroughTheLoadingScreenToTheTitle()
    {
        using var game = new Game();
        // Sixty frames are enough for the loading screen to hand over to the title, state 0.
        string screen = Game.LastScreen(game.Run("frames 60", "screen"));
        Assert.StartsWith("state 0", screen);
        Assert.Contains("Button \"Start\"", screen);
        Assert.Contains("Button \"Settings\"", screen);
    }

    [Fact]
    public void SettingsFromTheTitleChangeEachChoiceAskBeforeHighGraphicsAndSaveOnFinish()
    {
        using var game = new Game();
        // "click ON" and "click 1.00" take the last such control: sound's first, then music's.
        string[] s = Screens(game.Run(Then(new[] { "frames 60", "click Settings", "frames 60",
            "click MANUEL", "click ON", "frames 1", "click ON", "click METER", "click 1.00", "frames 1", "click 1.00",
            "click NORMAL", "frames 1", "screen", "click Cancel", "frames 1", "screen",
            "click NORMAL", "frames 1", "click Continue", "frames 1", "screen",
            "click HIGH", "frames 1", "screen", "click Finish", "frames 60", "screen" }.Concat(RaceTests.To("oneway", "place1")).ToArray(), "screen")));
        // s[0] is the question asked by NORMAL: while the alert is open the settings controls,
        // MANUEL among them, are not drawn.
        Assert.Contains("Label \"Alert!\"", s[0]);
        Assert.Contains("Button \"Continue\"", s[0]);
        Assert.DoesNotContain("Button \"MANUEL\"", s[0]);
        Assert.Contains("Button \"NORMAL\"", s[1]);
        Assert.Contains("Button \"HIGH\"", s[2]);
        // s[3] follows a press on HIGH, which goes back to NORMAL without a dialog, after every
        // other choice was flipped.
        Assert.DoesNotContain("Window", s[3]);
        Assert.Contains("Button \"NORMAL\"", s[3]);
        // The two OFF buttons and the two sliders differ only in their y coordinate, 120 or 220,
        // so both rows are checked.
        foreach (string shown in new[] { "Button \"AUTO\"", "Button \"OFF\" [settingsButton] (425, 120", "Button \"OFF\" [settingsButton] (425, 220",
            "Button \"MILE\"", "HorizontalSlider \"0.50\" [horizontalslider] (505, 120", "HorizontalSlider \"0.50\" [horizontalslider] (505, 220" })
            Assert.Contains(shown, s[3]);
        Assert.StartsWith("state 0", s[4]);
        Assert.Contains("Button \"Start\"", s[4]);
        // s[5] is the race reached after Finish; with music turned off no in-game track plays.
        Assert.StartsWith("state 7", s[5]);
        Assert.DoesNotContain("ingamemusic", s[5]);
        // Values written by Finish: each flipped choice, both levels at the halved 0.5, and
        // quality back at 1 after HIGH was undone.
        foreach (var (key, value) in new[] { ("CurrentAcceMode", "1"), ("IsMusic", "0"), ("IsSound", "0"), ("metricType", "1"),
            ("MusicLevel", "0.5"), ("SoundLevel", "0.5"), ("CurrentGfxQuality", "1") })
            Assert.Equal(value, game.Saved(key));
    }

    [Fact]
    public void CarSelectStepsThroughTheCarsWithArrowsAndKeysShowingUpgradedStatsAndBackGoesToTheTitle()
    {
        // Only car 3's speed is upgraded; s[0] must show it added to that car's base bar.
        using var game = NewGame("acceUpgrade_3\t0.075\n");
        string[] s = Screens(game.Run(Then(ToCarSelect, "click rightArrowBtn", "key D", "key D", "frames 2", "screen",
            "key A", "click leftArrowBtn", "frames 2", "screen", "frames 12", "screen", "drag 400 150 200 10", "screen",
            "click Back", "frames 60", "screen")));
        // Right arrow, then D twice: index 0 to 1 to 3, shown as garageCar4 with its unbought
        // price.
        Assert.Contains("mesh garageCar4(Clone)/body _MainTex=car4Textures/red_car4", s[0]);
        Assert.Contains("Button \"15000\" [buyButton]", s[0]);
        // Car 3: speed 0.55 + 0.075, brake 0.42, maneuver 0.45 of a 155 wide bar.
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 400, 97, 15)", s[0]);
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 420, 65, 15)", s[0]);
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 440, 70, 15)", s[0]);
        // A, then the left arrow, step 3 to 2 to 1. The index of the car on the stand is saved
        // even though car 1 is not owned.
        Assert.Contains("mesh garageCar2(Clone)/body", s[1]);
        Assert.Contains("Button \"5000\" [buyButton]", s[1]);
        Assert.Equal("1", game.Saved("CURRENT_CAR_INDEX"));
        // The stand spins by itself; a drag over the same 12 frames turns it further.
        Assert.True(Turned(s[2], s[3]) > Turned(s[1], s[2]) + 10);
        Assert.StartsWith("state 0", s[4]);
        Assert.Contains("Button \"Start\"", s[4]);
    }

    /// <summary>Degrees the car stand turned between two screens, over its three angles.</summary>
    static float Turned(string from, string to)
    {
        // Example: a 350 to 10 change gives (10 - 350 + 540) % 360 - 180 = 20, so a wrap past 360
        // counts as 20 degrees, not 340; this holds while b - a stays above -540.
        float[] a = Stand(from), b = Stand(to);
        return Enumerable.Range(0, 3).Sum(i => System.Math.Abs((b[i] - a[i] + 540f) % 360f - 180f));
    }

    static float[] Stand(string screen)
    {
        // Takes the first "stand" line; Skip(1) drops the whole-match group, and invariant culture
        // parses the "." decimals on any machine locale.
        return Regex.Match(screen, @"(?m)^stand (\S+) (\S+) (\S+)").Groups.Cast<Group>().Skip(1)
            .Select(g => float.Parse(g.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void BuyingACarSpendsTheCreditUpToAllOfItElseSaysNotEnoughCredit()
    {
        // 5000 credit is exactly car 1's price, so the purchase must go through and leave 0.
        using var game = NewGame("EarnedCredit\t5000\n");
        string[] s = Screens(game.Run(Then(ToCarSelect, "screen", "click rightArrowBtn", "frames 2", "click 5000", "frames 2", "screen")));
        Assert.Contains("Button \"Wheels\"", s[0]); // car 0 is owned from the start
        Assert.DoesNotContain("[buyButton]", s[0]);
        Assert.Contains("Button \"Wheels\"", s[1]);
        Assert.Contains("Label \"0\" [label]", s[1]);
        Assert.Equal("1", game.Saved("isBuyed_1"));
        Assert.Equal("5000", game.Saved("UsedCredit")); // saved with the purchase, before the program ends
        // The second run reads the saved index 1, so the right arrow moves to car 2 at 10000,
        // which 0 credit cannot pay.
        s = Screens(game.Run(Then(ToCarSelect, "click rightArrowBtn", "frames 2", "click 10000", "frames 2", "screen", "click Continue", "frames 2", "screen")));
        Assert.Contains("Label \"Not Enough Credit!\"", s[0]);
        // s[1] follows Continue: the dialog is gone, the car is still for sale and nothing was
        // saved as bought.
        Assert.DoesNotContain("Not Enough Credit!", s[1]);
        Assert.Contains("Button \"10000\" [buyButton]", s[1]);
        Assert.Null(game.Saved("isBuyed_2"));
    }

    [Fact]
    public void BodyColourTogglePaintsTheCarSavesItAndFinishReturnsToCarSelect()
    {
        using var game = new Game();
        string[] s = Screens(game.Run(Then(ToCarSelect, "click Body Color", "frames 60", "click blueBtn", "frames 2", "screen",
            "click Finish", "frames 60", "screen")));
        // State 3 is the paint screen. The toggles act as a group, so blue on means red off, and
        // blueBtn is saved as index 2.
        Assert.StartsWith("state 3", s[0]);
        Assert.Contains("Toggle(on) \"\" [blueBtn]", s[0]);
        Assert.Contains("Toggle \"\" [redBtn]", s[0]);
        Assert.Contains("mesh garageCar1(Clone)/body _MainTex=car1Textures/blue_car1", s[0]);
        Assert.Equal("2", game.Saved("bodyColorIndex_0"));
        Assert.Contains("Label \"SELECT CAR\"", s[1]);
    }

    [Fact]
    public void WheelToggleChangesTheWheelTexturesSavesItAndFinishReturnsToCarSelect()
    {
        using var game = new Game();
        string[] s = Screens(game.Run(Then(ToCarSelect, "click Wheels", "frames 60", "click wheel4Btn", "frames 2", "screen",
            "click Finish", "frames 60", "screen")));
        // State 2 is the wheel screen; wheel4Btn is saved as index 3, and the wheel mesh takes all
        // three of wheel4's textures.
        Assert.StartsWith("state 2", s[0]);
        Assert.Contains("Toggle(on) \"\" [wheel4Btn]", s[0]);
        Assert.Contains("mesh garageCar1(Clone)/wheels _MainTex=wheels/wheel4 _BumpMap=wheels/wheel4_NORM _SpecMap=wheels/wheel4_SPEC", s[0]);
        Assert.Equal("3", game.Saved("wheelIndex_0"));
        Assert.Contains("Label \"SELECT CAR\"", s[1]);
    }

    [Fact]
    public void UpgradesSpendCreditStepByStepIgnoreAPressWithTooLittleAndFinishReturns()
    {
        using var game = NewGame("EarnedCredit\t1500\n");
        // The last "500" is maneuver's button; then brake's, which costs more than is left.
        string[] s = Screens(game.Run(Then(ToCarSelect, "click Upgrades", "frames 60", "click 500", "frames 1", "click 1000", "frames 1",
            "click 500", "frames 1", "screen", "click Finish", "frames 60", "screen")));
        // Trace: the first 500 and then 1000 are maneuver's first two steps and spend all 1500.
        // Brake's 500 then finds 0 and changes nothing, so its row at y 200 still offers 500,
        // while maneuver's row at y 250 offers its third step at 1500.
        Assert.Contains("Label \"0\" [label]", s[0]);
        Assert.Contains("Button \"1500\" [upgradeBtn] (355, 250", s[0]);
        Assert.Contains("Button \"500\" [upgradeBtn] (355, 200", s[0]);
        // Two maneuver steps of 0.025 each.
        Assert.Equal("0.05", game.Saved("maneuverUpgrade_0"));
        Assert.Equal("0", game.Saved("wheelbrakeUpgrade_0"));
        Assert.Equal("1500", game.Saved("UsedCredit"));
        Assert.StartsWith("state 1", s[1]);
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 440, 70, 15)", s[1]); // maneuver 0.4 + 0.05
    }

    [Fact]
    public void GameModeShowsTheBestScoresEachBoardOpensPlaceSelectAndBackReturns()
    {
        // One best score per board, in the order oneway, twoway, wrongway, onewayPolice, shown as
        // the four score texts on the game mode screen.
        using var game = NewGame("Score1\t111\nScore2\t222\nScore3\t333\nScore4\t444\n");
        string[] boards = { "oneway", "twoway", "wrongway", "onewayPolice" };
        // Each board is tapped and left with Back, giving s[1] to s[4] as place screens; the last
        // Back from game mode gives s[5].
        string[] s = Screens(game.Run(Then(ToCarSelect, new[] { "click Race", "frames 60", "screen" }
            .Concat(boards.SelectMany(b => new[] { "tap " + b, "frames 60", "screen", "click Back", "frames 60" }))
            .Concat(new[] { "click Back", "frames 60", "screen" }).ToArray())));
        foreach (string score in new[] { "oneWayScore \"111\"", "twoWayScore \"222\"", "wrongWayScore \"333\"", "policeScore \"444\"" })
            Assert.Contains("text " + score, s[0]);
        for (int i = 1; i <= 4; i++)
        {
            Assert.StartsWith("state 11", s[i]);
            Assert.Contains("Label \"LOCATIONS\"", s[i]);
        }
        Assert.StartsWith("state 1", s[5]);
        Assert.Contains("Label \"SELECT CAR\"", s[5]);
    }

    [Fact]
    public void PlaceShowsTheLoadingScreenWithATipAndStartsTheRaceThereAndBackReturns()
    {
        using var game = new Game();
        // Back from place select returns to game mode, s[0]. Tapping place2 shows the loading
        // screen, state 6, with a non-empty tip one frame later; sixty frames later the race,
        // state 7, uses place2's sky.
        string[] s = Screens(game.Run(Then(ToCarSelect, "click Race", "frames 60", "tap oneway", "frames 60", "click Back", "frames 60", "screen",
            "tap oneway", "frames 60", "tap place2", "frames 1", "screen", "frames 60", "screen")));
        Assert.Contains("Label \"GAME MODE\"", s[0]);
        Assert.StartsWith("state 6", s[1]);
        Assert.Contains("guitext tipTitleText \"TIP\"", s[1]);
        Assert.Matches("guitext tipText \"[^\"]+\"", s[1]);
        Assert.StartsWith("state 7", s[2]);
        Assert.Contains("text speedText ", s[2]);
        Assert.Contains("skybox skyboxes/Sunny2 Skybox", s[2]);
    }

    [Fact]
    public void ConfirmedCreditPurchasesAddTheirAmountsAndShowOnCarSelect()
    {
        using var game = new Game();
        // Points the in-process PlayerPrefs at the same file the example reads, so GameData's
        // writes here are what the later run shows.
        UnityEngine.PlayerPrefs.path = game.Prefs;
        var data = new UnityEngine.GameObject().AddComponent<GameData>();
        int[] amounts = { 25000, 60000, 100000, 150000 };
        int total = 0;
        // Product ids ending 1 to 4 add 25000, 60000, 100000 and 150000, checked as a running
        // total after each purchase.
        for (int i = 0; i < amounts.Length; i++)
        {
            data.setBuyedCredit("hwracer_credit_00" + (i + 1));
            total += amounts[i];
            Assert.Equal(total.ToString(), game.Saved("BuyedCredit"));
        }
        string screen = Game.LastScreen(game.Run(Then(ToCarSelect, "screen")));
        // With no earned or used credit, car select shows only the bought sum, 25000 + 60000 +
        // 100000 + 150000 = 335000.
        Assert.Contains("Label \"335000\" [label]", screen);
    }

    [Fact]
    public void AndroidBackKeyStepsBackFromEachGarageScreen()
    {
        using var game = new Game();
        string back = "key Escape";
        // Expected states: the title stays 0, Back from settings gives the title, and Back from
        // paint, wheels, upgrades and game mode gives car select, 1. Back from place select gives
        // game mode, 5, and from there car select again. With 0 credit, car 1's 5000 opens the
        // dialog; Back closes it and a further Back reaches the title.
        string[] s = Screens(game.Run("frames 60", "android", back, "frames 10", "screen",
            "click Settings", "frames 60", "click MANUEL", back, "frames 60", "screen",
            "click Start", "frames 60", "click Body Color", "frames 60", back, "frames 60", "screen",
            "click Wheels", "frames 60", back, "frames 60", "screen",
            "click Upgrades", "frames 60", back, "frames 60", "screen",
            "click Race", "frames 60", back, "frames 60", "screen",
            "click Race", "frames 60", "tap oneway", "frames 60", back, "frames 60", "screen",
            back, "frames 60", "screen",
            "click rightArrowBtn", "frames 2", "click 5000", "frames 2", "screen", back, "frames 2", "screen", back, "frames 60", "screen"));
        // Substring(6) cuts "state " from each screen's first line, leaving its number.
        Assert.Equal(new[] { "0", "0", "1", "1", "1", "1", "5", "1", "1", "1", "0" }, s.Select(x => x.Split('\n')[0].Substring(6)).ToArray());
        Assert.Equal("1", game.Saved("CurrentAcceMode")); // settings saved on the way back
        Assert.Contains("Not Enough Credit!", s[8]);
        Assert.Contains("Label \"SELECT CAR\"", s[9]); // the dialog closed, car select stays
        Assert.Contains("Button \"Start\"", s[10]);
    }

    [Fact]
    public void SavedDataIsThereAfterARestart()
    {
        // The first run flips settings, buys car 1 with 5000 of the 5500, paints it green, fits
        // wheel3 and spends the last 500 on maneuver; the second run starts fresh and must show
        // all of it.
        using var game = NewGame("EarnedCredit\t5500\nScore2\t222\nCurrentSteerMode\t0\n");
        game.Run("frames 60", "click Settings", "frames 60", "click MANUEL", "click ON", "frames 1", "click METER", "click 1.00",
            "click NORMAL", "frames 1", "click Continue", "frames 1", "click Finish", "frames 60", "click Start", "frames 60",
            "click rightArrowBtn", "frames 2", "click 5000", "frames 2", "click Body Color", "frames 60", "click greenBtn", "click Finish",
            "frames 60", "click Wheels", "frames 60", "click wheel3Btn", "click Finish", "frames 60", "click Upgrades", "frames 60",
            "click 500", "click Finish", "frames 60");
        string[] s = Screens(game.Run("frames 60", "click Settings", "frames 60", "screen", "click Finish", "frames 60",
            "click Start", "frames 60", "screen", "click Race", "frames 60", "screen"));
        // The single ON press in the first run turned off the row at y 220 and left the row at y
        // 120 on.
        foreach (string shown in new[] { "Button \"AUTO\"", "Button \"OFF\" [settingsButton] (425, 220", "Button \"ON\" [settingsButton] (425, 120",
            "Button \"HIGH\"", "Button \"MILE\"", "HorizontalSlider \"0.50\" [horizontalslider] (505, 220" })
            Assert.Contains(shown, s[0]);
        Assert.Contains("Label \"0\" [label]", s[1]);
        Assert.Contains("Button \"Wheels\"", s[1]);
        Assert.Contains("mesh garageCar2(Clone)/body _MainTex=car2Textures/green_car2", s[1]);
        Assert.Contains("mesh garageCar2(Clone)/wheels _MainTex=wheels/wheel3", s[1]);
        // Car 1's 0.42 plus one step of 0.025 gives 0.445 of 155, about 68.98, shown as 69.
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 440, 69, 15)", s[1]); // maneuver 0.42 + 0.025
        Assert.Contains("text twoWayScore \"222\"", s[2]);
        Assert.Equal("0", game.Saved("CurrentSteerMode"));   // the saved steering (tilt) is kept
    }

    [Fact]
    public void UpgradesCost500Then1000Then1500AndStopAtThreeStepsEvenWithTheLastCreditSpent()
    {
        // Three stats at 500 + 1000 + 1500 each come to 9000, exactly the credit held.
        using var game = NewGame("EarnedCredit\t9000\n");
        // Each price is pressed three times. After a row takes a step it shows its next price, so
        // the three 500 presses hit the three rows' first steps, then 1000 and 1500 the second and
        // third.
        string output = game.Run(Then(ToCarSelect, new[] { "click Upgrades", "frames 60" }
            .Concat(new[] { "500", "1000", "1500" }.SelectMany(p => Enumerable.Repeat(new[] { "click " + p, "frames 1" }, 3).SelectMany(c => c)))
            .Concat(new[] { "screen" }).ToArray()));
        string screen = Game.LastScreen(output);
        // The output never reports "no control", so every click found a matching button.
        Assert.DoesNotContain("no control", output);
        Assert.Contains("Label \"0\" [label]", screen);
        Assert.DoesNotContain("[upgradeBtn]", screen);
        foreach (string key in new[] { "acceUpgrade_0", "wheelbrakeUpgrade_0", "maneuverUpgrade_0" })
            Assert.Equal("0.075", game.Saved(key));
        Assert.Equal("9000", game.Saved("UsedCredit"));
    }

    [Fact]
    public void PaintWheelsAndUpgradesAreSavedForTheCarOnTheStandOnly()
    {
        // Car 1 is on the stand and owned, with 500 credit for one upgrade.
        using var game = NewGame("CURRENT_CAR_INDEX\t1\nisBuyed_1\t1\nEarnedCredit\t500\n");
        string[] s = Screens(game.Run(Then(ToCarSelect, "click Body Color", "frames 60", "click darkBtn", "click Finish", "frames 60",
            "click Wheels", "frames 60", "click wheel5Btn", "click Finish", "frames 60", "click Upgrades", "frames 60", "click 500",
            "click Finish", "frames 60", "screen", "click leftArrowBtn", "frames 2", "screen")));
        // darkBtn gives gunmetal, saved as index 3; wheel5Btn is saved as index 4.
        Assert.Contains("mesh garageCar2(Clone)/body _MainTex=car2Textures/gunmetal_car2", s[0]);
        Assert.Contains("mesh garageCar2(Clone)/wheels _MainTex=wheels/wheel5", s[0]);
        // After the left arrow, car 0 shows its defaults: red, wheel1 and maneuver 0.4 of 155, 62.
        Assert.Contains("mesh garageCar1(Clone)/body _MainTex=car1Textures/red_car1", s[1]);
        Assert.Contains("mesh garageCar1(Clone)/wheels _MainTex=wheels/wheel1", s[1]);
        Assert.Contains("DrawTexture \"procBarActive\" [] (340, 440, 62, 15)", s[1]); // car 0's maneuver, not upgraded
        // Nothing was written under car 0's keys, and the index follows the left arrow to 0.
        foreach (var (key, value) in new[] { ("bodyColorIndex_1", "3"), ("wheelIndex_1", "4"), ("maneuverUpgrade_1", "0.025"),
            ("bodyColorIndex_0", null), ("wheelIndex_0", null), ("maneuverUpgrade_0", null), ("CURRENT_CAR_INDEX", "0") })
            Assert.Equal(value, game.Saved(key));
    }

    [Fact]
    public void CreditIsEarnedPlusBoughtLessSpentAndOneShortOfAPriceBuysNothing()
    {
        // Credit is 3000 + 2500 - 501 = 4999, one short of car 1's 5000.
        using var game = NewGame("EarnedCredit\t3000\nBuyedCredit\t2500\nUsedCredit\t501\n");
        string[] s = Screens(game.Run(Then(ToCarSelect, "screen", "click rightArrowBtn", "frames 2", "click 5000", "frames 2", "click Continue",
            "frames 2", "click leftArrowBtn", "frames 2", "click Upgrades", "frames 60", "click 500", "frames 1", "screen")));
        Assert.Contains("Label \"4999\" [label]", s[0]);
        Assert.Null(game.Saved("isBuyed_1"));
        // Back on car 0, a 500 upgrade leaves 4499. Only UsedCredit grows, to 501 + 500 = 1001;
        // earned and bought credit stay as seeded.
        Assert.Contains("Label \"4499\" [label]", s[1]);
        foreach (var (key, value) in new[] { ("EarnedCredit", "3000"), ("BuyedCredit", "2500"), ("UsedCredit", "1001") })
            Assert.Equal(value, game.Saved(key));
    }
}
