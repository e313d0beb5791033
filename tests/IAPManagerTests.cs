/*
 * Runs the game through its text commands after handing IAPManager a PayingStore, so every
 * purchase reaches ProcessPurchase as paid. Play builds the scene, loads the host, runs half a
 * second, passes the store to IAPManager.OnInitialized, then runs each command and prints the gold
 * label after it. The tests check those printed gold lines, the saved gold balance and the ad log
 * lines. Each test body runs through Isolated.Run inside the "isolated" collection.
 */
using SYVOLIX;
using SYVOLIX.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// A store that pays for every purchase. It exists only here: the store stand-in that the game
/// sets up answers unpaid.
/// </summary>
public sealed class PayingStore : IStoreController
{
    private readonly IStoreListener listener;

    /// <summary>
    /// Only the product whose id equals receipt gets a receipt string and all others get null, so
    /// the Receipt test can start the store with RemoveAd already bought; every product is declared
    /// Consumable.
    /// </summary>
    public PayingStore(IStoreListener listener, string receipt = null)
    {
        this.listener = listener;
        products = new ProductCollection(new[] { IAPManager.GoldA, IAPManager.GoldB, IAPManager.GoldC, IAPManager.RemoveAd }
            .Select(id => new Product(new ProductDefinition(id, ProductType.Consumable), id == receipt ? "receipt" : null)));
    }

    public ProductCollection products { get; }

    /// <summary>
    /// Calls the listener's ProcessPurchase right away, inside the purchase call, with no decline
    /// path.
    /// </summary>
    public void InitiatePurchase(string productId) => listener.ProcessPurchase(new PurchaseEventArgs(products.WithID(productId)));
}

/// <summary>IAPManager's processed purchases, through the shop's buttons on the scene as the start
/// program builds it.</summary>
[Collection("isolated")]
public class IAPManagerTests
{
    /// <summary>
    /// Console output is redirected and restored in the finally block even when an assertion fails;
    /// the result holds everything printed, including one "gold N" line per command.
    /// </summary>
    private static string Play(string receipt, params string[] commands)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            Scene.Build(false);
            Host.Load();
            Program.Run(0.5f);
            // The same IAPManager instance is both the store's listener and the one initialized,
            // so purchases loop straight back into it.
            IAPManager.instance.OnInitialized(new PayingStore(IAPManager.instance, receipt), null);
            foreach (var line in commands)
            {
                Assert.True(Program.Do(line));
                // Commands starting with "wait" get no extra time after them; every other command
                // is followed by half a second.
                Program.Run(line.StartsWith("wait") ? 0 : 0.5f);
                Console.WriteLine("gold " + Scene.Gold.text);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    [Fact]
    public void APaidGoldPackAddsItsGold() => Isolated.Run(typeof(IAPManagerTests), nameof(GoldPacks));

    private static void GoldPacks()
    {
        var output = Play(null, "back", "open iap", "buy gold-a", "buy gold-b", "buy gold-c");
        // The three packs add 100, 300 and 1000, so the label reads 100, then 400, then 1400.
        Assert.Contains("gold 100\ngold 400\ngold 1400\n", output);
        // The balance is stored as bytes and read back as an Int32 from offset 0.
        Assert.Equal(1400, BitConverter.ToInt32(UserData.Data[UserKey.GoldBalance], 0));
    }

    [Fact]
    public void PaidRemoveAdsTakesTheBannerAndTheInterstitialsAway() => Isolated.Run(typeof(IAPManagerTests), nameof(RemoveAds));

    private static void RemoveAds()
    {
        var round = new[] { "start", "land", "land", "wait 4", "retry" };
        var output = Play(null, new[] { "back", "open iap", "buy remove-ad", "back" }.Concat(round).Concat(round).Concat(round).ToArray());
        Assert.True(IAPManager.instance.AdRemoved);
        // Only output after the "banner removed" line is checked, so ads shown before the purchase
        // do not fail the test.
        var after = output.Substring(output.IndexOf("[ads] banner removed"));
        Assert.DoesNotContain("[ads] banner shown", after);
        Assert.DoesNotContain("[ads] interstitial shown", after);
    }

    [Fact]
    public void TheRemoveAdsReceiptComesBackWhenTheStoreStarts() => Isolated.Run(typeof(IAPManagerTests), nameof(Receipt));

    private static void Receipt()
    {
        var output = Play(IAPManager.RemoveAd, "back", "start", "land", "land", "wait 2");
        Assert.True(IAPManager.instance.AdRemoved);
        // Splitting on the marker and skipping the first piece leaves one piece per banner, so
        // exactly one banner appears in the whole run.
        Assert.Single(output.Split("[ads] banner shown").Skip(1));
    }
}
