/*
 * Detects six achievements, unlocks the matching avatar, shows the unlock panel and reports each
 * one to Google Play Games through Social.ReportProgress. The death-count and score checks run on
 * GameManager.AfterGameEnded, while the unlock, ad and gift checks are public and called from
 * elsewhere. Each check that passes sets UnlockedSprite for the panel, reports at once if signed
 * in, and writes a PlayerPrefs flag. Every Sync method is also attached to the static SyncAchv
 * event, so RaiseSyncAchv re-reports each achievement whose threshold is already met.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYVOLIX.Player;
using SYVOLIX.GUI;

namespace SYVOLIX
{
    public class AchvManager : Singleton<AchvManager>
    {
        [SerializeField]
        private GameObject unlockedPanel;

        public delegate void AchvEvent();
        /// <summary>
        /// Static, and filled only in Awake with all six Sync methods, so RaiseSyncAchv must come
        /// after Awake because invoking an event with no subscriber throws.
        /// </summary>
        public static event AchvEvent SyncAchv;

        private Sprite unlockedSprite;
        /// <summary>
        /// Sprite of the most recently unlocked achievement avatar, set just before unlockedPanel
        /// is activated so the panel can read it.
        /// </summary>
        public Sprite UnlockedSprite { get { return unlockedSprite; } }

        // 업적 ID 번호
        private int firstDeathIndex = 201;
        /// <summary>
        /// Each index is both the AvatarContainer.AvatarDict key of the reward avatar and the value
        /// passed to StatusManager.UnlockedAchvAvatar.
        /// </summary>
        private int hundredDeathIndex = 202;
        private int unlockedTenIndex = 203;
        private int doubleSevenIndex = 204;
        private int tenTimesWatchedIndex = 205;
        private int tenTimesRcvedIndex = 206;

        // 업적 도달 여부
        private bool unlockedTen;
        private bool firstDeath;
        private bool hundredDeath;
        private bool doubleSeven;
        private bool tenTimesWatched;
        private bool tenTimesRcved;

        /// <summary>
        /// Filled in the same order as CommonKey.Achvs, so entry i and key i refer to the same
        /// achievement.
        /// </summary>
        private List<bool> achvs = new List<bool>();

        protected override void Awake()
        {
            base.Awake();

            achvs.Add(unlockedTen);
            achvs.Add(firstDeath);
            achvs.Add(hundredDeath);
            achvs.Add(doubleSeven);
            achvs.Add(tenTimesWatched);
            achvs.Add(tenTimesRcved);

            // 첫 생성 초기화
            for (int i = 0; i < achvs.Count; i++)
            {
                // An achievement counts as reached as soon as its flag key exists; the stored
                // value is not read.
                if (PlayerPrefs.HasKey(CommonKey.Achvs[i]))
                    achvs[i] = true;
            }

            // 게임 종료 후 체크
            GameManager.AfterGameEnded += AchvFirstDeath;
            GameManager.AfterGameEnded += AchvHundredDeath;
            GameManager.AfterGameEnded += AchvDoubleSeven;

            // 업적 클리어 사실을 저장했다가 다시 온라인에 연결됐을 때
            // 서버에 못보낸 업적이 있으면 동기화
            SyncAchv += SyncAchvFirstDeath;
            SyncAchv += SyncAchvHundredDeath;
            SyncAchv += SyncAchvTenTimesRcved;
            SyncAchv += SyncAchvTenTimesWatched;
            SyncAchv += SyncAchvDoubleSeven;
            SyncAchv += SyncAchvUnlockedTen;
        }

        public void RaiseSyncAchv()
        {
            // Runs all six Sync methods. Each one re-checks its own threshold and the sign-in
            // state, so repeated calls only re-send 100% progress.
            SyncAchv();
        }

        public void AchvUnlockCount(int count)
        {
            // Equality rather than >=, so the unlock fires only on the call where UnlockCount is
            // exactly 10 and does nothing on later calls.
            if (StatusManager.instance.UnlockCount == 10)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[unlockedTenIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(unlockedTenIndex);
                // Zero delay shows the panel at once, unlike the death achievements, which wait
                // for the game-over screen.
                PanelNewAvatar.OpenDelay = 0f;
                unlockedPanel.SetActive(true);

                // Reports before the flag is written; UnlockCount is 10 here, so the >= test
                // inside passes.
                SyncAchvUnlockedTen();

                PlayerPrefs.SetInt(CommonKey.UnlockedTen, 1);
                PlayerPrefs.Save();
            }
        }

        private void SyncAchvUnlockedTen()
        {
            // Every sync past the threshold reports again, so an unlock made while signed out is
            // sent at a later sign-in.
            if (StatusManager.instance.UnlockCount >= 10)
            {
                if (GPGSManager.instance.Authenticated)
                    Social.ReportProgress(SocialId.AchvUnlockedTen, 100, (bool success) => { });
            }
        }

        // 업적 달성 파트
        private void AchvFirstDeath()
        {
            // Only the game that ends with DeathCount at exactly 1 triggers this, while the sync
            // test uses >= so it keeps reporting afterwards.
            if (StatusManager.instance.DeathCount == 1)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[firstDeathIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(firstDeathIndex);
                // The panel is opened from a coroutine so that it appears on the game-over screen
                // rather than during the game's ending.
                StartCoroutine(WaitUntilGameOverPanelEnabled());

                SyncAchvFirstDeath();

                PlayerPrefs.SetInt(CommonKey.FirstDeath, 1);
                PlayerPrefs.Save();
            }
        }

        private void SyncAchvFirstDeath()
        {
            if (StatusManager.instance.DeathCount >= 1)
            {
                if (GPGSManager.instance.Authenticated)
                    Social.ReportProgress(SocialId.AchvFirstDeath, 100, (bool success) => { });
            }
        }

        private IEnumerator WaitUntilGameOverPanelEnabled()
        {
            // Polls every frame until GUIManager reports the GAMEOVER screen, then opens the panel
            // with a one-second delay.
            yield return new WaitUntil(() => GUIManager.instance.CurrentScreen == Screens.GAMEOVER);
            PanelNewAvatar.OpenDelay = 1f;
            unlockedPanel.SetActive(true);
        }

        private void AchvHundredDeath()
        {
            // DeathCount must be exactly 100, so 99 and 101 both skip the unlock, while
            // SyncAchvHundredDeath still reports at 101.
            if (StatusManager.instance.DeathCount == 100)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[hundredDeathIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(hundredDeathIndex);
                StartCoroutine(WaitUntilGameOverPanelEnabled());

                SyncAchvHundredDeath();

                PlayerPrefs.SetInt(CommonKey.HundredDeath, 1);
                PlayerPrefs.Save();
            }
        }

        private void SyncAchvHundredDeath()
        {
            if (StatusManager.instance.DeathCount >= 100)
            {
                if (GPGSManager.instance.Authenticated)
                    Social.ReportProgress(SocialId.AchvHundredDeath, 100, (bool success) => { });
            }
        }

        private void AchvDoubleSeven()
        {
            // The score test below is >=, so without this flag every later game scoring 77 or more
            // would unlock the avatar and show the panel again.
            if (PlayerPrefs.HasKey(CommonKey.DoubleSeven))
                return;

            // Uses this game's score, while SyncAchvDoubleSeven checks StatusManager.HighScore, so
            // a best score of 77 from an earlier game still syncs.
            if (GameManager.instance.Score >= 77)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[doubleSevenIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(doubleSevenIndex);
                // One-second delay, without waiting for the game-over screen.
                PanelNewAvatar.OpenDelay = 1f;
                unlockedPanel.SetActive(true);

                SyncAchvDoubleSeven();

                PlayerPrefs.SetInt(CommonKey.DoubleSeven, 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Reports once the best score has reached 77, so one reached while signed out is sent at
        /// a later sign-in.
        /// </summary>
        public void SyncAchvDoubleSeven()
        {
            if (StatusManager.instance.HighScore < 77)
                return;

            if (GPGSManager.instance.Authenticated)
                Social.ReportProgress(SocialId.AchvDoubleSeven, 100, (bool success) => { });
        }

        public void AchvTenTimesWatched()
        {
            // Exactly ten, so the unlock fires only on the call where the count is exactly 10.
            if (StatusManager.instance.AdWatchedCount == 10)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[tenTimesWatchedIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(tenTimesWatchedIndex);
                PanelNewAvatar.OpenDelay = 0f;
                unlockedPanel.SetActive(true);

                SyncAchvTenTimesWatched();

                PlayerPrefs.SetInt(CommonKey.TenTimesWatched, 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Reports once ten ads were watched, so the tenth watched while signed out is sent at a
        /// later sign-in.
        /// </summary>
        public void SyncAchvTenTimesWatched()
        {
            if (StatusManager.instance.AdWatchedCount < 10)
                return;

            if (GPGSManager.instance.Authenticated)
                Social.ReportProgress(SocialId.AchvAdTenTimes, 100, (bool success) => { });
        }

        public void AchvTenTimesRcved()
        {
            // Same exactly-ten rule as the ad achievement, applied to received gifts.
            if (StatusManager.instance.GiftReceivedCount == 10)
            {
                unlockedSprite = AvatarContainer.instance.AvatarDict[tenTimesRcvedIndex].Sprite;
                StatusManager.instance.UnlockedAchvAvatar(tenTimesRcvedIndex);
                PanelNewAvatar.OpenDelay = 0f;
                unlockedPanel.SetActive(true);

                SyncAchvTenTimesRcved();

                PlayerPrefs.SetInt(CommonKey.TenTimesRcved, 1);
                PlayerPrefs.Save();
            }
        }

        private void SyncAchvTenTimesRcved()
        {
            if (StatusManager.instance.GiftReceivedCount < 10)
                return;

            if (GPGSManager.instance.Authenticated)
                Social.ReportProgress(SocialId.AchvRcvGiftTenTimes, 100, (bool success) => { });
        }
    }
}
