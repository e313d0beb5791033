/*
 * Wraps Google Play Games sign-in for the game and opens its leaderboard and achievement screens.
 * Init activates Play Games as the active Social platform, and every sign-in path calls it before
 * Social.localUser.Authenticate. A successful sign-in stores Google as the sign-in method in
 * PlayerPrefs. The leaderboard and achievement methods sign in first when needed, sync
 * achievements, then open the native screen, with a loading panel covering the wait.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using System;

namespace SYVOLIX {
    public class GPGSManager : Singleton<GPGSManager> {
        [SerializeField] GameObject loadingPanel;
        /// <summary>
        /// Reads the active Social platform, so it reflects Play Games only after Init has
        /// activated it.
        /// </summary>
        public bool Authenticated {
            get {
                return Social.Active.localUser.authenticated;
            }
        }

        public void Init()
        {
            // Uses a default configuration with no extra options, then makes Play Games the
            // platform behind Social so the later Social calls go to it.
            var config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = false;
            PlayGamesPlatform.Activate();
        }

        public void Authenticate(System.Action<bool> callback = null)
        {
            Init();
            // Authentication is asynchronous, so the lambda runs later; the callback argument is
            // not passed on to it.
            Social.localUser.Authenticate((bool success) => {
                
                if (!success)
                {
                }
                else
                {
                    // Stores Google as the sign-in method after a successful sign-in; failures
                    // leave the stored value unchanged.
                    PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Google);
                    PlayerPrefs.Save();
                    
                }

                // Raised after both success and failure, so listeners learn that the attempt ended
                // whatever its result.
                StatusManager.instance.RaiseOnAuthDone();
            });
        }

        public void LoadLeaderboard(string id = null)
        {
            // The panel stays up until sign-in ends; each exit path below turns it off again.
            loadingPanel.SetActive(true);
            if (!Authenticated)
            {
                Init();
                Social.localUser.Authenticate((bool success) => {
                    if (!success)
                    {
                        loadingPanel.SetActive(false);
                        // On failed sign-in the panel is hidden and no leaderboard opens.
                        return;
                    }
                    PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Google);
                    PlayerPrefs.Save();
                    AchvManager.instance.RaiseSyncAchv();


                    loadingPanel.SetActive(false);
                    // The report result is ignored and the leaderboard opens without waiting for
                    // it, so it may not yet show the newest high score.
                    Social.ReportScore(StatusManager.instance.HighScore, SocialId.ScoreBoard, ok => { });
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
                });
            }
            else
            {
                AchvManager.instance.RaiseSyncAchv();
                loadingPanel.SetActive(false);
                Social.ReportScore(StatusManager.instance.HighScore, SocialId.ScoreBoard, ok => { });
                PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
            }
            
        }

        public void LoadAchievements()
        {
            // Follows the same sign-in, sync and panel steps as LoadLeaderboard, but reports no
            // score before showing the achievements screen.
            loadingPanel.SetActive(true);
            if (!Authenticated)
            {
                Init();
                Social.localUser.Authenticate((bool success) => {
                    if (!success)
                    {
                        loadingPanel.SetActive(false);
                        return;
                    }
                    PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Google);
                    PlayerPrefs.Save();
                    AchvManager.instance.RaiseSyncAchv();
                    loadingPanel.SetActive(false);

                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                });

            }
            else
            {
                AchvManager.instance.RaiseSyncAchv();
                loadingPanel.SetActive(false);
                PlayGamesPlatform.Instance.ShowAchievementsUI();
            }
        }
    }

    /// <summary>
    /// Holds the Play Games ids: ScoreBoard receives the high score, and the Achv fields name
    /// achievements.
    /// </summary>
    public class SocialId
    {
        public static string ScoreBoard = "YOUR_LEADERBOARD_ID";

        public static string AchvFirstDeath = "YOUR_ACHIEVEMENT_FIRST_DEATH_ID";
        public static string AchvHundredDeath = "YOUR_ACHIEVEMENT_HUNDRED_DEATH_ID";

        public static string AchvUnlockedTen = "YOUR_ACHIEVEMENT_UNLOCKED_TEN_ID";
        public static string AchvDoubleSeven = "YOUR_ACHIEVEMENT_DOUBLE_SEVEN_ID";
        public static string AchvAdTenTimes = "YOUR_ACHIEVEMENT_AD_TEN_TIMES_ID";
        public static string AchvRcvGiftTenTimes = "YOUR_ACHIEVEMENT_GIFT_TEN_TIMES_ID";
    }
}
