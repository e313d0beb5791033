/*
 * The start program: builds the scene, lets the engine stand-in load it, and plays it from typed
 * commands, one a line. After each command the clock runs on a little and a status line is shown.
 */
using System;
using System.Linq;
using SYVOLIX;
using SYVOLIX.GUI;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private const float Frame = 1f / 30f;
    private const string Commands = "start, tap, land, smash, retry, test, open custom|iap|credits|instruction, back, escape, gift, gift-ad, "
        + "gift-back, avatar N, gold-ad, buy gold-a|gold-b|gold-c|remove-ad, close-ad, leaderboard, achievements, rate, volume, reset, look, wait S, quit";

    public static void Main(string[] args)
    {
        Scene.Build(args.Contains("--reset-data"));
        Host.Load();
        Run(0.5f);
        Status();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = string.Join(" ", line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (line == "") continue;
            if (line == "quit") break;
            if (!Do(line))
            {
                Console.WriteLine($"unknown command '{line}'; commands: {Commands}");
                continue;
            }
            if (!line.StartsWith("wait ")) Run(0.5f);
            if (Host.QuitRequested) break;
            Status();
        }
        // As Unity does when the application quits.
        PlayerPrefs.Save();
        Console.WriteLine("quit");
    }

    public static bool Do(string line)
    {
        var words = line.Split(' ');
        switch (line)
        {
            case "start":
                Tap(Scene.Buttons["start"].activeInHierarchy ? Scene.Buttons["start"] : Scene.Buttons["start gift"]);
                return true;
            case "land":
                // The physics engine reports a ground contact only for a body that falls.
                if (Scene.Player.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic && Scene.Player.GetComponent<CircleCollider2D>().enabled)
                    Scene.Player.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
                return true;
            case "test":
                Scene.Player.ToggleTest();
                return true;
            case "escape":
                Host.PressKey(KeyCode.Escape);
                return true;
            case "close-ad":
                RewardBasedVideoAd.Instance.CloseNextEarly = true;
                return true;
            case "back":
                Tap(Scene.Buttons.TryGetValue("back " + GUIManager.instance.CurrentScreen, out var back) && back.activeInHierarchy
                    ? back : Scene.Buttons.Where(b => b.Key.StartsWith("back ")).Select(b => b.Value).FirstOrDefault(b => b.activeInHierarchy));
                return true;
            case "look":
                Look();
                return true;
        }
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out var seconds) && seconds >= 0)
        {
            Run(seconds);
            return true;
        }
        if (!Scene.Buttons.TryGetValue(line, out var button) || line.StartsWith("back ") || line == "start gift")
            return false;
        Tap(button);
        return true;
    }

    /// <summary>Taps a button as a finger would: nothing happens while its object is hidden, its
    /// Button is not interactable, its EventTrigger is disabled or its graphic takes no taps.</summary>
    private static void Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return;
        var button = go.GetComponent<Button>();
        var trigger = go.GetComponent<EventTrigger>();
        var graphic = button.targetGraphic ?? go.GetComponent<Graphic>();
        if (!button.enabled || !button.interactable || (trigger != null && !trigger.enabled) || (graphic != null && !graphic.raycastTarget))
            return;
        button.onClick.Invoke();
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds && !Host.QuitRequested; t += Frame)
            Host.Step(Frame);
    }

    private static void Status()
    {
        var screen = GUIManager.instance.CurrentScreen;
        Console.WriteLine($"page={(screen == Screens.NONE ? "main" : screen.ToString().ToLowerInvariant())} "
            + $"state={GameManager.instance.GameState} score={Scene.Score.text} best={Scene.Best.text} gold={Scene.Gold.text} "
            + $"heading={Math.Round(Scene.Player.transform.rotation.eulerAngles.z) % 360}");
    }

    private static void Look()
    {
        foreach (var text in new[] { Scene.Score, Scene.Gold }.SelectMany(t => t.transform.root.GetComponentsInChildren<Text>())
            .Where(t => t.enabled && t.text != "" && t.GetComponentInParent<CustomElement>() == null))
            Console.WriteLine($"  {text.transform.parent.name}/{text.name}: {text.text.Replace("\n", " ")}");
        foreach (var tile in Scene.Tiles.Where(t => t.gameObject.activeInHierarchy))
            Console.WriteLine($"  avatar {tile.Index}: {(tile.LockedMask.enabled ? "locked " + tile.PriceText.text : "owned")}"
                + (tile.SelectedFrame.enabled ? ", selected" : "")
                + (tile.GetComponent<Button>().interactable && tile.GetComponent<Button>().enabled ? "" : ", resting"));
    }
}
