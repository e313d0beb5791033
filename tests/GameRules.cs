using System.Reflection;
using SYVOLIX;
using SYVOLIX.World;
using UnityEngine;
using Xunit;

/// <summary>GameManager's scoring steps inside a round: world themes and challenges, on the scene
/// as the start program builds it.</summary>
[Collection("isolated")]
public class GameRules
{
    private static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    private static void Command(string line)
    {
        Assert.True(Program.Do(line));
        Program.Run(0.5f);
    }

    private static void Begin()
    {
        Scene.Build(false);
        Host.Load();
        Program.Run(0.5f);
        foreach (var line in new[] { "back", "start", "test" }) Command(line);
    }

    [Fact]
    public void ANewThemeDropsInOnTheFirstAndEveryTenthPoint() => Isolated.Run(typeof(GameRules), nameof(Themes));

    private static void Themes()
    {
        Begin();
        var tree = Get<SpriteRenderer[]>(WorldManager.instance, "renderers")[0];
        Assert.False(tree.enabled);
        var themes = new List<string> { tree.sprite.name };
        for (int point = 1; point <= 10; point++)
        {
            Command("land");
            themes.Add(tree.sprite.name);
        }
        Assert.True(tree.enabled);
        Assert.NotEqual(themes[0], themes[1]);
        Assert.All(themes.GetRange(2, 8), theme => Assert.Equal(themes[1], theme));
        Assert.Equal(themes[0], themes[10]);
    }

    [Fact]
    public void AChallengeStartsOnEveryFifthPointAndStopsFivePointsLater() => Isolated.Run(typeof(GameRules), nameof(Challenges));

    private static void Challenges()
    {
        Begin();
        var game = GameManager.instance;
        var player = Scene.Player;
        var alert = Get<AudioSource>(AudioManager.instance, "alertSFX");
        for (int point = 1; point <= 15; point++)
        {
            Command("land");
            Program.Run(1.5f);
            var running = Get<string>(game, "runningEventName");
            bool on = running switch
            {
                "UpscaleCharacter" => player.transform.localScale.x == 2f,
                "DownscaleCharacter" => player.transform.localScale.x == 0.5f,
                "FlickerCharacter" => Get<bool>(player, "flickerTurnedOn"),
                "UpscaleGravity" => player.GetComponent<Rigidbody2D>().gravityScale == 4.9f,
                "ReverseCamera" => Camera.main.transform.rotation.eulerAngles.z == 180f,
                "ReverseDirection" => Get<float>(player, "rotationDir") == -1f,
                _ => false
            };
            Assert.Equal(point >= 5 && point < 10 || point == 15, on);
            Assert.Equal(point >= 5, alert.isPlaying);
        }
    }
}
