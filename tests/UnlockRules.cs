/*
 * Checks that avatar 102 needs three videos, showing two left after the first, and that finishing
 * it adds one to UnlockCount.
 */
using Xunit;

/// <summary>StatusManager's and PanelCustom's video unlocks.</summary>
public class UnlockRules
{
    [Fact]
    public void EachVideoLowersTheCountAndTheLastOneCountsAsAnUnlock()
    {
        using var game = new Launch();
        var output = game.Play("back, open custom, avatar 102, look, avatar 102, avatar 102, avatar 202, look");
        var looks = output.Split("page=custom");
        Assert.Contains("avatar 102: locked 2", looks[2]);
        Assert.Contains("avatar 102: owned, selected", output);
        Assert.Equal(3, output.Split("[ads] rewarded video shown").Length - 1);
        // Avatar 202 shows "?" instead of a count.
        Assert.Contains("avatar 202: locked ?", looks[^2]);
        Assert.Equal("1", game.Prefs()["UnlockCount"]);
    }
}
