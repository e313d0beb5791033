/*
 * Drives a round of the game command by command inside an isolated load context. Themes,
 * challenges, colour cycles, lane moves and static-event handler counts are then read through
 * reflection on private fields. Each Fact hands a private static body to Isolated.Run, which gives
 * it fresh static singletons such as GameManager.instance. The "isolated" collection keeps these
 * bodies from running in parallel.
 */
using System.Reflection;
using DG.Tweening;
using SYVOLIX;
using SYVOLIX.GUI;
using SYVOLIX.World;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>GameManager's scoring steps inside a round: world themes and challenges, the colour
/// cycles and lane moves of later rounds, and the scripts' handlers on the static events, on the
/// scene as the start program builds it.</summary>
[Collection("isolated")]
public class GameRules
{
    /// <summary>
    /// Reads a private instance field by name. A misspelt name makes GetField return null, and the
    /// call then throws.
    /// </summary>
    private static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    private static void Command(string line)
    {
        // Do returns false for a command it does not accept. Running half a second afterwards lets
        // the command take effect before the next assertion.
        Assert.True(Program.Do(line));
        Program.Run(0.5f);
    }

    private static void Begin()
    {
        Scene.Build(false);
        Host.Load();
        Program.Run(0.5f);
        // Leaves the game in a playing round, the state that every scoring body starts from.
        foreach (var line in new[] { "back", "start", "test" }) Command(line);
    }

    [Fact]
    public void ANewThemeDropsInOnTheFirstAndEveryTenthPoint() => Isolated.Run(typeof(GameRules), nameof(Themes));

    private static void Themes()
    {
        Begin();
        var tree = Get<SpriteRenderer[]>(WorldManager.instance, "renderers")[0];
        // The tree is hidden until the first point.
        Assert.False(tree.enabled);
        var themes = new List<string> { tree.sprite.name };
        for (int point = 1; point <= 10; point++)
        {
            Command("land");
            themes.Add(tree.sprite.name);
        }
        Assert.True(tree.enabled);
        Assert.NotEqual(themes[0], themes[1]);
        // Trace: themes[0] is the starting theme and themes[1] is the theme after point 1. Indexes
        // 2 to 9, after points 2 to 9, must equal themes[1]. After point 10, index 10 is back to
        // themes[0].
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
            // The extra 1.5 seconds let a challenge's effect take hold before it is read.
            Program.Run(1.5f);
            var running = Get<string>(game, "runningEventName");
            // Maps the running challenge name to its visible effect. Any other name, including
            // none, counts as off.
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
            // For example, at point 10 the expression is false, so the fifth challenge has
            // stopped. At point 15 a new challenge is on again.
            Assert.Equal(point >= 5 && point < 10 || point == 15, on);
            // Unlike the challenge itself, the alert keeps playing from point 5 onwards, including
            // through point 10.
            Assert.Equal(point >= 5, alert.isPlaying);
        }
    }

    /// <summary>
    /// Host keeps its scene roots in a private static list, and this copies it to an array.
    /// </summary>
    private static GameObject[] Roots() =>
        ((List<GameObject>)typeof(Host).GetField("Roots", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).ToArray();

    /// <summary>
    /// Returns the first component of type T under any root. It throws if there is none.
    /// </summary>
    private static T Find<T>() => Roots().SelectMany(r => r.GetComponentsInChildren<T>()).First();

    /// <summary>Plays on until a landing that is not upright ends the round, then retries.</summary>
    private static void EndAndRetry()
    {
        while (GameManager.instance.GameState == GameState.Playing) Command("land");
        // Four seconds pass before retry is sent.
        Program.Run(4f);
        Command("retry");
    }

    [Fact]
    public void ColourCyclesStopWithTheirRoundAndLaneMovesFinish() => Isolated.Run(typeof(GameRules), nameof(Cycles));

    private static void Cycles()
    {
        Begin();
        Command("test");
        EndAndRetry();
        var circle = Get<Image>(Find<PanelStart>(), "circle");
        var before = circle.color;
        Program.Run(2f);
        // On the start panel the circle colour keeps changing.
        Assert.NotEqual(before, circle.color);
        Command("start");
        Program.Run(1f);
        before = circle.color;
        Program.Run(2f);
        // Once a round is under way, the circle colour stays fixed.
        Assert.Equal(before, circle.color);

        Command("test");
        var sky = Find<BackgroundGradient>().GetComponent<SpriteRenderer>();
        for (int point = 1; point <= 6; point++)
        {
            before = sky.color;
            Command("land");
            Program.Run(1.5f);
            Assert.NotEqual(before, sky.color);
            // Within 2 seconds of each point, the lane move has reached 1.1 times the lane index,
            // to 3 decimal places, and has stopped.
            Assert.Equal(1.1f * Get<int>(Scene.Player, "curXPos"), Scene.Player.transform.localPosition.x, 3);
            Assert.False(Get<bool>(Scene.Player, "isXMoving"));
        }
        Command("test");
        while (GameManager.instance.GameState == GameState.Playing) Command("land");
        before = sky.color;
        Program.Run(1f);
        // After the round ends, the sky colour no longer changes.
        Assert.Equal(before, sky.color);
    }

    /// <summary>
    /// For each public static event in the game assembly, reads the private static field of the
    /// same name. Each invocation list is then flattened into single handlers, and an event with no
    /// subscribers adds none.
    /// </summary>
    private static List<Delegate> Handlers() => typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetEvents(BindingFlags.Static | BindingFlags.Public).Select(e => t.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic)))
        .SelectMany(f => ((Delegate)f.GetValue(null))?.GetInvocationList() ?? Array.Empty<Delegate>()).ToList();

    [Fact]
    public void ScriptsHiddenShownOrDestroyedLeaveNoExtraHandlers() => Isolated.Run(typeof(GameRules), nameof(HandlerCounts));

    private static void HandlerCounts()
    {
        Scene.Build(false);
        Host.Load();
        Program.Run(0.5f);
        foreach (var line in new[] { "back", "open custom", "avatar 1", "avatar 1", "avatar 1" }) Command(line);
        var body = Scene.Tiles.First(t => t.Index == 1).GetComponentsInChildren<ImageBodySize>()[0].transform;
        var running = (List<Tween>)typeof(DOTween).GetField("running", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Three taps on avatar 1 still leave exactly one running tween on its body image.
        Assert.Single(running, t => typeof(Tween).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t) == body);
        foreach (var line in new[] { "back", "open iap", "back" }) Command(line);
        // The baseline is taken after the iap panel has already been opened and closed once.
        int count = Handlers().Count;

        foreach (var line in new[] { "open iap", "back", "start" }) Command(line);
        EndAndRetry();
        // Turning these roots off and on again must not add handlers. Each script has to remove on
        // disable whatever it adds on enable.
        foreach (var root in Roots().Where(r => r.name is "Main Camera" or "Player" or "Gold" or "Game Canvas"))
        {
            root.SetActive(false);
            root.SetActive(true);
        }
        Assert.Equal(count, Handlers().Count);

        foreach (var root in Roots()) UnityEngine.Object.Destroy(root);
        // After every root is destroyed, none of these script types still has a handler on a
        // static event.
        Assert.DoesNotContain(Handlers(), h => h.Target is CustomElement or PanelCustom or PanelStart or TextGiftTimer);
    }
}
