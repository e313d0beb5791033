/*
 * Holds the player's persistent progress: gold, high score, owned avatars, video-unlock counters
 * and several lifetime counts. RaiseOnAuthDone starts a read of UserData and waits until its four
 * keys are present. It then raises OnAuthDone, whose Init handler loads everything, and only after
 * that does Initialized turn true. Game, shop, ad and gift events then adjust these values,
 * writing counters to PlayerPrefs and writing balances and avatars back into UserData.Data before
 * calling UserData.WriteData.
 */
using SYVOLIX.GUI;
using System;
using System.Collections;
using System.Collections.Generic;
using SYVOLIX.Player;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using SYVOLIX.IAP;
using DG.Tweening;

namespace SYVOLIX
{
    public class StatusManager : Singleton<StatusManager>
    {
        public delegate void StatusEvent();
        public static event StatusEvent GoldBalanceUpdated;
        public static event StatusEvent OnAuthDone;

        private bool initialized;

        public bool Initialized { get { return initialized; } }

        private int goldBalance;

        public int GoldBalance { 
            get { return goldBalance; }
            private set
            {
                goldBalance = value;
                // GoldBalanceUpdated is invoked without a null check, so at least one listener
                // must be subscribed before Init first sets the balance.
                GoldBalanceUpdated();
            }
        }

        private int highScore;

        public int HighScore { get { return highScore; } }

        private int playCount;
        public int PlayCount { get { return playCount; } }

        private int sessionCount;
        public int SessionCount { get { return sessionCount; } }

        private int deathCount;
        public int DeathCount { get { return deathCount; } }

        private int unlockCount;
        public int UnlockCount { get { return unlockCount; } }

        private int adWatchedCount;
        public int AdWatchedCount { get { return adWatchedCount; } }

        private int giftReceivedCount;
        public int GiftReceivedCount { get { return giftReceivedCount; } }

        /// <summary>
        /// Maps each avatar index to whether the player owns it; Init replaces the whole dictionary
        /// with the copy deserialized from UserData.
        /// </summary>
        private Dictionary<int, bool> posessionStatus = new Dictionary<int, bool>();

        public Dictionary<int, bool> PosessionStatus {
            get { return posessionStatus; }
        }

        /// <summary>
        /// Maps each avatar index to the number of video views still needed to unlock it.
        /// </summary>
        private Dictionary<int, int> videoAvatarDict = new Dictionary<int, int>();

        public Dictionary<int, int> VideoAvatarDict
        {
            get { return videoAvatarDict; }
        }

        private void OnEnable()
        {
            OnAuthDone += Init;
            PanelCustom.AvatarPurchased += PurchaseAvatar;
            GameManager.OnGameStarted += AddPlayCount;
            GameManager.OnGoldAcquired += GoldAcquired;
            GameManager.OnGameEnded += UpdateGameResult;
            ButtonGoldRewardAd.GoldAdFinished += WatchedGoldAd;
            Player.Player.GiftTouchDone += GiftTouchDone;
            IAPManager.PurchaseGold += GoldPurchaseDone;
        }        

        private void Init()
        {
            Singleton<GameInitializer>.Instance.DeactivateSplash();

            // 게임 세션카운트를 올린다
            sessionCount = PlayerPrefs.GetInt(CommonKey.SessionCount);
            // The incremented value is what gets stored; with no saved key, GetInt returns 0, so
            // the first session stores 1 and passes the check below.
            PlayerPrefs.SetInt(CommonKey.SessionCount, sessionCount += 1);
            PlayerPrefs.Save();
            sessionCount = PlayerPrefs.GetInt(CommonKey.SessionCount);

            // 첫 플레이 때만 튜토리얼 패널을 보여준다
            if (sessionCount <= 1)
            {
                Singleton<GUIManager>.Instance.OpenPage(Screens.INSTRUCTION);
            }            

            // 게임 오버된 횟수
            deathCount = PlayerPrefs.GetInt(CommonKey.DeathCount);

            // 캐릭터 잠금 해제한 수
            unlockCount = PlayerPrefs.GetInt(CommonKey.UnlockCount);

            // 광고를 본 횟수
            adWatchedCount = PlayerPrefs.GetInt(CommonKey.AdWatchedCount);

            // 선물을 받은 수
            giftReceivedCount = PlayerPrefs.GetInt(CommonKey.GiftReceivedCount);

            // Each value is read from the first four bytes of its stored array; IsReadDone has
            // already made sure these keys exist.
            GoldBalance = BitConverter.ToInt32(UserData.Data[UserKey.GoldBalance], 0);
            
            highScore = BitConverter.ToInt32(UserData.Data[UserKey.HighScore], 0);

            posessionStatus = BinarySerializer.Deserialize<Dictionary<int, bool>>(UserData.Data[UserKey.Avatars]);
            videoAvatarDict = BinarySerializer.Deserialize<Dictionary<int, int>>(UserData.Data[UserKey.VideoAvatarCount]);
        }

        private void AddPlayCount()
        {
            playCount += 1;        
        }

        private void UpdateGameResult()
        {
            // Every finished game counts as one death and stores the gold earned during play,
            // since GoldAcquired only changes the in-memory balance.
            PlayerPrefs.SetInt(CommonKey.DeathCount, deathCount += 1);
            PlayerPrefs.Save();

            UserData.Data[UserKey.GoldBalance] = BitConverter.GetBytes(goldBalance);
            
            if (GameManager.Instance.Score > highScore)
            {                
                // Updating highScore here lets GameManager's next InitGame pick up the new best
                // score.
                highScore = GameManager.Instance.Score;
                UserData.Data[UserKey.HighScore] = BitConverter.GetBytes(highScore);
                
                if (GPGSManager.Instance.Authenticated)
                {
                    Social.ReportScore(highScore, SocialId.ScoreBoard, success => { });
                }
            }
            
            // One write at the end persists both the gold balance and any new high score.
            UserData.WriteData();
        }

        public void IncrementAdWatchedCount()
        {
            PlayerPrefs.SetInt(CommonKey.AdWatchedCount, adWatchedCount += 1);
            PlayerPrefs.Save();
            // The equality check fires the achievement only when the count is exactly ten.
            if (adWatchedCount == 10)
            {
                Singleton<AchvManager>.Instance.AchvTenTimesWatched();
            }
            
        }

        private void GoldAcquired()
        {
            GoldBalance += 1;
        }

        private void SaveGoldBalance()
        {
            UserData.Data[UserKey.GoldBalance] = BitConverter.GetBytes(goldBalance);
            UserData.WriteData();
        }
        
        // 광고를 봤을 때
        private void WatchedGoldAd()
        {
            GoldBalance += CommonKey.StdGoldAdReward;
            SaveGoldBalance();
        }

        private void GiftTouchDone()
        {
            GoldBalance += CommonKey.StdGiftReward;
            PlayerPrefs.SetInt(CommonKey.GiftReceivedCount, giftReceivedCount += 1);
            PlayerPrefs.Save();
            if (giftReceivedCount == 10)
            {
                Singleton<AchvManager>.Instance.AchvTenTimesRcved();
            }
            SaveGoldBalance();
        }

        private void GoldPurchaseDone(int value)
        {
            GoldBalance += value;
            SaveGoldBalance();
        }

        private void PurchaseAvatar(int index)
        {
            // The avatar's price is looked up in AvatarContainer by the same index, and both
            // balance and ownership are written before the single WriteData.
            GoldBalance -= AvatarContainer.Instance.AvatarDict[index].RequiredValue;
            UserData.Data[UserKey.GoldBalance] = BitConverter.GetBytes(goldBalance);

            posessionStatus[index] = true;

            UserData.Data[UserKey.Avatars] = BinarySerializer.Serialize<Dictionary<int, bool>> (posessionStatus);
            UserData.WriteData();
            IncrementUnlockCount();
        }

        // 전면광고를 봤을 때
        public void WatchedVideoAvatar(int index)
        {
            // The index must already be a key; for example, a counter of 3 reaches 0 on the third
            // call and unlocks the avatar before the counters are saved.
            videoAvatarDict[index] -= 1;
            if (VideoAvatarDict[index] == 0)
            {
                UnlockedVideoAvatar(index);
            }
            UserData.Data[UserKey.VideoAvatarCount] = BinarySerializer.Serialize<Dictionary<int, int>>(videoAvatarDict);
            UserData.WriteData();
        }

        // 줄여서 0이 되었을 때
        private void UnlockedVideoAvatar(int index)
        {
            posessionStatus[index] = true;
            UserData.Data[UserKey.Avatars] = BinarySerializer.Serialize<Dictionary<int, bool>>(posessionStatus);
            UserData.WriteData();
            IncrementUnlockCount();
        }

        // 업적으로 해금 했을 때
        public void UnlockedAchvAvatar(int index)
        {
            // Unlike the gold and video unlocks, this path doesn't call IncrementUnlockCount, so
            // achievement unlocks don't add to the unlock count.
            posessionStatus[index] = true;
            UserData.Data[UserKey.Avatars] = BinarySerializer.Serialize<Dictionary<int, bool>>(posessionStatus);
            UserData.WriteData();
        }
        
        // 해금할 때마다 횟수를 기록한다
        private void IncrementUnlockCount()
        {
            PlayerPrefs.SetInt(CommonKey.UnlockCount, unlockCount += 1);
            PlayerPrefs.Save();
            // The new total is passed to AchvManager after it is saved.
            Singleton<AchvManager>.Instance.AchvUnlockCount(unlockCount);
        }

        public void RaiseOnAuthDone()
        {
            UserData.ReadData();
            StartCoroutine(DoRaiseOnAuthDone());
        }
        IEnumerator DoRaiseOnAuthDone()
        {            
            // WaitUntil checks the condition once per frame, so the coroutine resumes on the first
            // frame in which all four keys are loaded.
            yield return new WaitUntil(() => IsReadDone(UserData.Data));
            OnAuthDone();
            // Set after OnAuthDone, so GameManager.RaiseOnGameStarted stays blocked until Init has
            // loaded the saved data.
            initialized = true;
        }

        bool IsReadDone(Dictionary<UserKey, byte[]> data)
        {
            // These are the four keys that Init reads, so their presence keeps its lookups from
            // throwing.
            return data != null
                && data.ContainsKey(UserKey.GoldBalance)
                && data.ContainsKey(UserKey.HighScore)
                && data.ContainsKey(UserKey.Avatars)
                && data.ContainsKey(UserKey.VideoAvatarCount);
        }
    }
}
