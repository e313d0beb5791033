/*
 * Plays whole sessions through Launch, which runs the game from a comma-separated command list and
 * returns what it prints, then checks status lines, saved preferences and the binary data file.
 * The tests index Status's lines in command order, with the first line printed before any command,
 * and read single values with Field. Times repeats one command into the list. One Launch keeps its
 * data between Play calls, so a second Play acts as a later launch.
 */
using SYVOLIX;
using Xunit;
using static Launch;

/// <summary>One test a job, played through the start program as a player types it.</summary>
public class JobTests
{
    /// <summary>
    /// Reads the file "d" under DataPath as a Dictionary of UserKey to bytes and turns the key's
    /// bytes into an Int32; a missing key throws from the dictionary indexer.
    /// </summary>
    private static int SavedInt(Launch game, UserKey key) =>
        BitConverter.ToInt32(BinarySerializer.Deserialize<Dictionary<UserKey, byte[]>>(File.ReadAllBytes(game.DataPath + "d"))[key], 0);

    [Fact]
    public void FirstLaunchMakesDataAndALaterLaunchReadsItBack()
    {
        using var game = new Launch();
        // Five test-mode landings plus one more give the best of 5 seen at the next launch, and
        // five points give the one gold that launch shows.
        var first = game.Play("look, back, start, test, " + Times(5, "land") + ", test, land, wait 4", lang: "ko_KR.UTF-8");
        // A first launch opens on the instruction page.
        Assert.StartsWith("page=instruction state=Waiting score=000 best=000 gold=0 ", Status(first)[0]);
        Assert.Contains("눌러서 시작하기", first);
        Assert.Equal("1", game.Prefs()["SessionCount"]);
        Assert.Equal("1", game.Prefs()["AuthMethod"]);

        var second = game.Play("look, open custom, look");
        // A later launch opens on the main page and, without the Korean locale, shows English
        // text.
        Assert.StartsWith("page=main state=Waiting score=000 best=005 gold=1 ", Status(second)[0]);
        Assert.Contains("Tap to Start", second);
        Assert.Contains("avatar 201: owned", second);
        Assert.Equal("2", game.Prefs()["SessionCount"]);
    }

    [Fact]
    public void UprightLandingsScoreTapsTurnAndATiltedLandingEndsTheRound()
    {
        using var game = new Launch();
        var s = Status(game.Play("back, start, land, tap, tap, tap, tap, land, wait 4, retry, test, start, land, land"));
        Assert.Equal("Playing", Field(s[2], "state"));
        Assert.Equal("001", Field(s[3], "score"));
        int heading = int.Parse(Field(s[3], "heading"));
        // A nonzero heading means the four taps bring the body back to that same tilt, so the
        // landing after them is tilted and ends the round.
        Assert.NotEqual(0, heading);
        for (int taps = 1; taps <= 4; taps++)
            Assert.Equal(((heading - 90 * taps) % 360 + 360) % 360, int.Parse(Field(s[3 + taps], "heading")));
        Assert.Equal("Ended", Field(s[8], "state"));
        Assert.StartsWith("page=gameover state=Exited score=001 best=001", s[9]);
        Assert.StartsWith("page=main state=Waiting score=000 best=001", s[10]);
        // In test mode both landings of the second round score, reaching 002.
        Assert.Equal("002", Field(s[14], "score"));
        Assert.Equal("1", game.Prefs()["DeathCount"]);
        Assert.Equal(1, SavedInt(game, UserKey.HighScore));
    }

    [Fact]
    public void EveryFifthPointGivesOneGold()
    {
        using var game = new Launch();
        var s = Status(game.Play("back, start, test, " + Times(10, "land")));
        // After the fourth landing the score is 004 with no gold; the fifth landing gives 1 gold
        // and the tenth gives 2.
        Assert.Equal("004", Field(s[7], "score"));
        Assert.Equal("0", Field(s[7], "gold"));
        Assert.Equal("1", Field(s[8], "gold"));
        Assert.Equal("2", Field(s[13], "gold"));
    }

    [Fact]
    public void AvatarsArePutOnBoughtWithGoldOrUnlockedByAdsThenRest()
    {
        using var game = new Launch();
        var output = game.Play("back, gift, start, " + Times(11, "smash") + ", gift-back, open custom, avatar 3, avatar 2, "
            + "avatar 101, avatar 101, avatar 102, avatar 102, look");
        var s = Status(output);
        // Eleven smashes pay 25 gold; avatar 3 costs 50, so it stays locked, while avatar 2 takes
        // all 25.
        Assert.Equal("25", Field(s[17], "gold"));
        Assert.Equal("0", Field(s[18], "gold"));
        Assert.Contains("avatar 2: owned\n", output);
        Assert.Contains("avatar 3: locked 50\n", output);
        // Avatar 101 is owned after two presses, while 102 still needs one more video after two
        // and is "resting".
        Assert.Contains("avatar 101: owned, selected", output);
        Assert.Contains("avatar 102: locked 1, resting", output);
        Assert.Equal("101", game.Prefs()["BODY"]);
        // The selected avatar is kept in the BODY preference and is still selected at a later
        // launch.
        Assert.Contains("avatar 101: owned, selected", game.Play("back, open custom, look"));
    }

    [Fact]
    public void TheFirstDeathUnlocksItsAvatarAndIsReportedAtALaterSignIn()
    {
        using var game = new Launch();
        var output = game.Play("back, start, land, land, wait 2, look, wait 2, retry, open custom, look, back, leaderboard");
        // Dying for the first time unlocks avatar 201, and the achievement is reported only once
        // the leaderboard button signs in.
        Assert.Contains("Content/Label: NEW FRIEND!", output);
        Assert.Contains("avatar 201: owned", output);
        Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_FIRST_DEATH_ID at 100%", output);
    }

    [Fact]
    public void SmashingTheGiftGivesGoldAndAnAdGivesAnotherGo()
    {
        using var game = new Launch();
        var output = game.Play("back, gift, start, " + Times(11, "smash") + ", look, gift-ad, " + Times(11, "smash") + ", gift-back, gift, look");
        var s = Status(output);
        Assert.Equal("0", Field(s[13], "gold"));
        // The gold arrives on the eleventh smash, not before.
        Assert.Equal("25", Field(s[14], "gold"));
        Assert.Contains("More/Label: MORE!", output);
        Assert.Contains("[ads] rewarded video shown", output);
        // The ad grants one more run of eleven smashes, worth another 25 gold, for 50 in all.
        Assert.Equal("50", Field(s[27], "gold"));
        Assert.StartsWith("page=main state=Waiting", s[28]);
        Assert.StartsWith("page=main", s[29]);
        // After that, "gift" stays on the main page and shows a timer just under six hours.
        Assert.Contains("Gift/Timer: 05:59:", output);
    }

    [Fact]
    public void TheGoldAdPaysEightTimesThenCountsDownADay()
    {
        using var game = new Launch();
        var output = game.Play("back, open iap, " + Times(9, "gold-ad") + ", look");
        var s = Status(output);
        // Each gold ad pays 25, so eight give 200; the ninth shows no video and pays nothing, and
        // the button starts a timer just under a day.
        Assert.Equal("200", Field(s[10], "gold"));
        Assert.Equal("200", Field(s[11], "gold"));
        Assert.Equal(8, output.Split("[ads] rewarded video shown").Length - 1);
        Assert.Contains("Gold Ad/Timer: 23:59:", output);
    }

    [Fact]
    public void TheShopGoesToTheStoreWhichAnswersUnpaid()
    {
        using var game = new Launch();
        var output = game.Play("back, open iap, buy gold-a, buy gold-b, buy gold-c, buy remove-ad");
        foreach (var product in new[] { "gold_a", "gold_b", "gold_c", "remove_ad" })
            Assert.Contains($"[store] purchase of {product}: payment declined", output);
        Assert.Equal("0", Field(Status(output).Last(), "gold"));
    }

    [Fact]
    public void BannersAtSetUpAndEndAndAnInterstitialFromTheThirdPlay()
    {
        using var game = new Launch();
        var output = game.Play("back, " + Times(3, "start, land, land, wait 4, retry"));
        // Four banners: one at set-up and one at the end of each of the three rounds.
        Assert.Equal(4, output.Split("[ads] banner shown").Length - 1);
        var third = output.LastIndexOf("state=Ended");
        // Interstitials appear only after the last round ends, so the first two rounds show none.
        Assert.DoesNotContain("[ads] interstitial shown", output.Substring(0, third));
        Assert.Contains("[ads] interstitial shown", output.Substring(third));
    }

    [Fact]
    public void PlayGamesSignsInReportsAndSignsInByItselfLater()
    {
        using var game = new Launch();
        var output = game.Play("back, leaderboard, achievements, start, land, land, wait 2");
        Assert.Contains("[play games] signed in", output);
        Assert.Contains("[play games] score 0 reported to YOUR_LEADERBOARD_ID", output);
        Assert.Contains("[play games] leaderboard YOUR_LEADERBOARD_ID: best 0", output);
        Assert.Contains("[play games] achievements: none", output);
        Assert.Contains("[play games] score 1 reported to YOUR_LEADERBOARD_ID", output);
        // After a sign-in from a button, AuthMethod becomes 2, and the next launch signs in
        // without any command.
        Assert.Equal("2", game.Prefs()["AuthMethod"]);
        Assert.StartsWith("[play games] signed in", game.Play("look"));
    }

    [Fact]
    public void TheVolumeButtonMutesAndUnmutesAndIsKept()
    {
        using var game = new Launch();
        game.Play("volume");
        // Each "volume" flips the preference, and it is still there at the next launch.
        Assert.Equal("Mute", game.Prefs()["Volume"]);
        game.Play("volume");
        Assert.Equal("Unmute", game.Prefs()["Volume"]);
    }

    [Fact]
    public void PagesOpenAndCloseAndEscapeQuitsOnTheMainPage()
    {
        using var game = new Launch();
        var s = Status(game.Play("back, open custom, back, open iap, back, open credits, escape, open instruction, back, start, open iap, escape"));
        string[] pages = { "main", "custom", "main", "iap", "main", "credits", "main", "instruction", "main", "main", "main", "main" };
        // Escape closes the credits page like Back, and during a round "open iap" and Escape both
        // leave the main page in place.
        Assert.Equal(pages, s.Skip(1).Select(l => Field(l, "page")));
        Assert.Equal("Playing", Field(s[12], "state"));

        var output = game.Play("gift, start, gift-back, escape, look");
        Assert.StartsWith("page=main state=Waiting", Status(output)[3]);
        // Escape on the main page quits, so "look" never runs and only four status lines are
        // printed.
        Assert.Equal(4, Status(output).Length);
        Assert.EndsWith("quit\n", output);
    }

    [Fact]
    public void ResetWipesTheDataAndQuitsAsTheResetOptionDoesAtLaunch()
    {
        using var game = new Launch();
        var output = game.Play("back, gift, start, " + Times(11, "smash") + ", gift-back, reset, look");
        // Reset prints no status line; the sixteen lines are the start line plus one for each of
        // the fifteen commands before it.
        Assert.Equal(16, Status(output).Length);
        Assert.Equal("25", Field(Status(output)[15], "gold"));
        Assert.EndsWith("quit\n", output);
        Assert.Empty(game.Prefs());
        Assert.Equal(0, SavedInt(game, UserKey.GoldBalance));
        // After a reset the next launch is a first launch again, and new gold is saved as before.
        Assert.StartsWith("page=instruction state=Waiting score=000 best=000 gold=0", Status(game.Play("back, gift, start, " + Times(11, "smash")))[0]);
        Assert.Equal(25, SavedInt(game, UserKey.GoldBalance));

        // The --reset-data argument wipes the saved gold at launch, just as the reset command
        // does.
        Assert.StartsWith("page=instruction state=Waiting score=000 best=000 gold=0", Status(game.Play("look", args: "--reset-data"))[0]);
        Assert.Equal(0, SavedInt(game, UserKey.GoldBalance));
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        using var game = new Launch();
        // The rate command prints a line saying the app's store page was opened.
        Assert.Contains("[link] opened https://play.google.com/store/apps/details?id=", game.Play("rate"));
    }
}
