/*
 * Checks that each achievement counter and the best score unlock their avatar only once they pass
 * their threshold. Each counter is seeded just below its limit, so that a single play step pushes
 * it over.
 */
using Xunit;
using static Launch;

/// <summary>The achievement thresholds, each met by the step that crosses it.</summary>
public class AchievementRules
{
    [Theory]
    [InlineData("DeathCount", 99, "start, land, land, wait 4, retry", 202)]
    [InlineData("UnlockCount", 9, "open custom, avatar 101, avatar 101, back", 203)]
    [InlineData("AdWatchedCount", 9, "open iap, gold-ad, back", 205)]
    [InlineData("GiftReceivedCount", 9, "gift, start, smash, smash, smash, smash, smash, smash, smash, smash, smash, smash, smash, gift-back", 206)]
    public void TheCountThatReachesItsThresholdUnlocksItsAvatar(string count, int before, string step, int avatar)
    {
        using var game = new Launch();
        // A first run creates the prefs file, which Seed reads and rewrites. Without it, Seed
        // throws.
        game.Play("look");
        game.Seed((count, before));
        var output = game.Play("back, " + step + ", open custom, look");
        Assert.Contains($"avatar {avatar}: owned", output);
        // Avatar 201 staying locked shows that only the avatar tied to the crossed counter was
        // unlocked.
        Assert.Contains("avatar 201: locked", output);
    }

    [Theory]
    [InlineData(76, "avatar 204: locked")]
    [InlineData(77, "avatar 204: owned")]
    public void AScoreOf77UnlocksItsAvatar(int points, string tile)
    {
        using var game = new Launch();
        var output = game.Play("back, start, test, " + Times(points, "land") + ", test, land, wait 4, retry, open custom, look");
        Assert.Contains(tile, output);
    }
}
