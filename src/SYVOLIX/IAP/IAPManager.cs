using UnityEngine;
using UnityEngine.Purchasing;

namespace SYVOLIX.IAP
{
    /// <summary>
    /// Sets up the store with the three gold packs and remove-ads, starts the shop's purchases and
    /// grants what the store reports as processed. A failed purchase grants nothing.
    /// </summary>
    public class IAPManager : Singleton<IAPManager>, IStoreListener
    {
        public const string GoldA = "gold_a";
        public const string GoldB = "gold_b";
        public const string GoldC = "gold_c";
        public const string RemoveAd = "remove_ad";

        public const int GoldAAmount = 100;
        public const int GoldBAmount = 300;
        public const int GoldCAmount = 1000;

        public delegate void PurchaseEvent();
        public static event PurchaseEvent PurchaseRemoveAd;
        public delegate void GoldEvent(int value);
        public static event GoldEvent PurchaseGold;

        private IStoreController controller;
        private bool adRemoved;

        public bool AdRemoved { get { return adRemoved; } }

        private void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(GoldA, ProductType.Consumable);
            builder.AddProduct(GoldB, ProductType.Consumable);
            builder.AddProduct(GoldC, ProductType.Consumable);
            builder.AddProduct(RemoveAd, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyGoldA() { Buy(GoldA); }

        public void BuyGoldB() { Buy(GoldB); }

        public void BuyGoldC() { Buy(GoldC); }

        public void BuyRemoveAd() { Buy(RemoveAd); }

        private void Buy(string id)
        {
            // Until the store has answered there is nothing to buy from.
            if (controller != null)
                controller.InitiatePurchase(id);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            // Remove-ads is non-consumable, so its receipt comes back on every start.
            Product removeAd = controller.products.WithID(RemoveAd);
            adRemoved = removeAd != null && removeAd.hasReceipt;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            switch (e.purchasedProduct.definition.id)
            {
                case GoldA:
                    PurchaseGold(GoldAAmount);
                    break;
                case GoldB:
                    PurchaseGold(GoldBAmount);
                    break;
                case GoldC:
                    PurchaseGold(GoldCAmount);
                    break;
                case RemoveAd:
                    adRemoved = true;
                    PurchaseRemoveAd();
                    break;
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
        }
    }
}
