/*
 * Checks that Back closes the top page before the ones under it, that Escape does nothing during a
 * round, and how AuthManager acts at launch given a seeded AuthMethod preference or a refused
 * sign-in. Seed writes preference values between launches.
 */
using Xunit;
using static Launch;

/// <summary>GUIManager's page stack, Escape during a round, and AuthManager's branches at launch
/// and at sign-in.</summary>
public class PageAndAuthRules
{
    [Fact]
    public void BackClosesTheTopPageFirst()
    {
        using var game = new Launch();
        var output = game.Play("open custom, back, look, back, look");
        // Custom was opened on top of instruction, so the first Back leaves the instruction page.
        Assert.Equal("instruction", Field(Status(output)[2], "page"));
        var looks = output.Split("page=");
        Assert.Contains("Instruction/Text: How to Play", looks[3]);
        Assert.DoesNotContain("Custom/Title", looks[3]);
        Assert.DoesNotContain("Instruction/Text", looks[5]);
    }

    [Fact]
    public void EscapeIsIgnoredDuringARound()
    {
        using var game = new Launch();
        var s = Status(game.Play("back, start, escape, look"));
        // Escape still prints a status line, but the round stays Playing.
        Assert.Equal(5, s.Length);
        Assert.Equal("Playing", Field(s[3], "state"));
    }

    [Fact]
    public void ASavedNoSignInNeverLoadsTheData()
    {
        using var game = new Launch();
        game.Play("look");
        // With AuthMethod 0 the next launch never loads, so start does nothing and SessionCount
        // stays at 1.
        game.Seed(("AuthMethod", 0));
        Assert.Equal("Waiting", Field(Status(game.Play("back, start")).Last(), "state"));
        Assert.Equal("1", game.Prefs()["SessionCount"]);
    }

    [Fact]
    public void ARefusedSignInAtLaunchStillLoadsTheGame()
    {
        using var game = new Launch();
        game.Play("look");
        game.Seed(("AuthMethod", 2));
        // With AuthMethod 2 a refused sign-in at launch still loads the game and counts the
        // session.
        var output = game.Play("start", signIn: "refuse");
        Assert.Contains("[play games] sign-in refused", output);
        Assert.Equal("Playing", Field(Status(output).Last(), "state"));
        Assert.Equal("2", game.Prefs()["SessionCount"]);
    }

    [Fact]
    public void ARefusedSignInOnlyHidesTheLoadingPanel()
    {
        using var game = new Launch();
        // A refused sign-in from the buttons shows no Loading panel, reports nothing and leaves
        // AuthMethod at 1.
        var output = game.Play("back, leaderboard, look, achievements, look", signIn: "refuse");
        Assert.DoesNotContain("Loading", output);
        Assert.DoesNotContain("[play games] leaderboard", output);
        Assert.DoesNotContain("[play games] achievements", output);
        Assert.Equal("1", game.Prefs()["AuthMethod"]);
    }
}
