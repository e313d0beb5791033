/*
 * Checks the ad and gift cooldowns and rewarded ads that are closed early. Each case seeds a count
 * of zero and an expiry time in prefs, then reads the printed status lines, the timer text or the
 * saved prefs. Expiry(-1) sets a cooldown that ended an hour ago, and a positive argument sets one
 * still running.
 */
using Xunit;
using static Launch;

/// <summary>AdManager's counters and cooldowns, and rewarded ads closed before their reward.</summary>
public class AdManagerRules
{
    [Fact]
    public void AnEndedGoldAdCooldownRefillsTheCount()
    {
        using var game = new Launch();
        game.Play("look");
        game.Seed(("GoldAdCount", 0), ("GoldAdRemainingTime", Expiry(-1)));
        // With the count at zero but the cooldown over, the gold ad still pays. Gold reads 25
        // afterwards, and the saved count reads 7 rather than staying at zero.
        Assert.Equal("25", Field(Status(game.Play("back, open iap, gold-ad")).Last(), "gold"));
        Assert.Equal("7", game.Prefs()["GoldAdCount"]);
    }

    [Fact]
    public void ARunningGoldAdCooldownKeepsTheButtonOff()
    {
        using var game = new Launch();
        game.Play("look");
        game.Seed(("GoldAdCount", 0), ("GoldAdRemainingTime", Expiry(2)));
        var output = game.Play("back, open iap, gold-ad, look");
        Assert.Equal("0", Field(Status(output).Last(), "gold"));
        // The seeded expiry is two hours ahead, and some time passes while the program runs, so
        // the timer shows 01:59 and some seconds.
        Assert.Contains("Gold Ad/Timer: 01:59:", output);
    }

    [Fact]
    public void TheGiftButtonWaitsForItsCooldownAndOpensOnceItHasEnded()
    {
        using var game = new Launch();
        game.Play("look");
        game.Seed(("GiftCount", 0), ("GiftRemainingTime", Expiry(1)));
        var output = game.Play("back, gift, look");
        Assert.Equal("main", Field(Status(output).Last(), "page"));
        // The page stays on main because the gift cooldown of one hour is still running.
        Assert.Contains("Gift/Timer: 00:59:", output);

        // Moving the expiry into the past is enough for the same gift command to open the gift
        // page.
        game.Seed(("GiftRemainingTime", Expiry(-1)));
        Assert.Equal("gift", Field(Status(game.Play("back, gift")).Last(), "page"));
    }

    [Fact]
    public void VideoAvatarsRestUntilTheirCooldownEnds()
    {
        using var game = new Launch();
        game.Play("look");
        game.Seed(("VidAvtCount", 0), ("VidAvtRemainingTime", Expiry(1)));
        var resting = game.Play("back, open custom, avatar 101, look");
        // The video avatar needs 2 more views, but while it rests the tap shows no rewarded video.
        Assert.Contains("avatar 101: locked 2, resting", resting);
        Assert.DoesNotContain("[ads] rewarded video shown", resting);

        game.Seed(("VidAvtRemainingTime", Expiry(-1)));
        var rested = game.Play("back, open custom, avatar 101, look");
        Assert.Contains("[ads] rewarded video shown", rested);
        // The newline rules out "locked 1, resting", so the avatar is no longer resting after the
        // view.
        Assert.Contains("avatar 101: locked 1\n", rested);
    }

    [Fact]
    public void ClosingARewardedAdEarlyGrantsNothing()
    {
        using var game = new Launch();
        // close-ad comes before each ad command, so that ad is closed before it grants its reward.
        var gift = Status(game.Play("back, gift, start, " + Times(11, "smash") + ", close-ad, gift-ad"));
        Assert.StartsWith("page=main state=Waiting", gift.Last());
        Assert.Equal("25", Field(gift.Last(), "gold"));

        Assert.Equal("25", Field(Status(game.Play("back, open iap, close-ad, gold-ad")).Last(), "gold"));
        // Neither closed ad counts as watched.
        Assert.Equal("0", game.Prefs()["AdWatchedCount"]);
    }
}
