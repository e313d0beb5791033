/*
 * Shared PlayerPrefs key names, plus the standard ad play counts and reward amounts, all read
 * through static fields.
 */
using UnityEngine;

namespace SYVOLIX
{
    public class CommonKey : MonoBehaviour
    {
        public static readonly string AuthMethod = "AuthMethod";

        public static readonly string Volume = "Volume";

        public static readonly string VidAvtCount = "VidAvtCount";
        public static readonly string VidAvtRemainingTime = "VidAvtRemainingTime";
        public static readonly string GoldAdCount = "GoldAdCount";
        public static readonly string GoldAdRemainingTime = "GoldAdRemainingTime";
        public static readonly string GiftCount = "GiftCount";
        public static readonly string GiftRemainingTime = "GiftRemainingTime";

        public static readonly string SessionCount = "SessionCount";
        public static readonly string UnlockCount = "UnlockCount";
        public static readonly string DeathCount = "DeathCount";
        public static readonly string AdWatchedCount = "AdWatchedCount";
        public static readonly string GiftReceivedCount = "GiftReceivedCount";

        /// <summary>
        /// Counts AdManager restores when a cooldown ends or no saved count exists.
        /// </summary>
        public static readonly int StdGoldAdCount = 8;
        public static readonly int StdVideoAvatarAdCount = 4;
        public static readonly int StdGiftCount = 1;

        public static readonly int StdGoldAdReward = 25;
        public static readonly int StdGiftReward = 25;

        public static readonly string UnlockedTen = "UnlockedTen";
        public static readonly string FirstDeath = "FirstDeath";
        public static readonly string HundredDeath = "HundredDeath";
        public static readonly string DoubleSeven = "DoubleSeven";
        public static readonly string TenTimesWatched = "TenTimesWatched";
        public static readonly string TenTimesRcved = "TenTimesRcved";

        /// <summary>
        /// Declared after the keys it lists because static initialisers run in textual order. Its
        /// order must match AchvManager's achvs list, which is indexed alongside it.
        /// </summary>
        public static string[] Achvs = new string[] { UnlockedTen, FirstDeath, HundredDeath, DoubleSeven, TenTimesWatched, TenTimesRcved };
    }
}
