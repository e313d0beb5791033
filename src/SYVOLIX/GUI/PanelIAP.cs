/*
 * Gives UI buttons four parameterless methods, each forwarding one purchase request, three gold
 * options or ad removal, to the IAPManager singleton.
 */
using UnityEngine;
using SYVOLIX.IAP;

namespace SYVOLIX.GUI
{
    public class PanelIAP : MonoBehaviour
    {
        public void BuyGoldA()
        {
            IAPManager.instance.BuyGoldA();
        }

        public void BuyGoldB()
        {
            IAPManager.instance.BuyGoldB();
        }

        public void BuyGoldC()
        {
            IAPManager.instance.BuyGoldC();
        }

        public void BuyRemoveAd()
        {
            IAPManager.instance.BuyRemoveAd();
        }
    }
}
