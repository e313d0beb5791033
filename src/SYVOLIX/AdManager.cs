/*
 * Owns the AdMob banner, interstitial and rewarded ads, along with the per-reward play counters
 * and their cooldown expiry times. Counters are read, or seeded, from PlayerPrefs when
 * StatusManager raises OnAuthDone. Each completed play decrements its counter, saves it, schedules
 * an expiry when the counter reaches zero and raises an event for the UI. Timer-finished events
 * from the UI restore the standard counts. Ads load on game init, and the banner also after each
 * game. Closed or failed ads reload themselves through their own handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYVOLIX.IAP;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using System.Text;
using SYVOLIX.GUI;
using SYVOLIX.Player;

namespace SYVOLIX
{
    public class AdManager : Singleton<AdManager>
    {
        // 광고 관련 공통 정적 변수 ---------------------------------------------
        // 광고 보상의 제공 ID
        // #1 앱 ID
        private const string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
        // #2 배너 광고
        private GoogleMobileAds.Api.BannerView banner;
        private const string bannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";
        // #3 전면 비디오 광고
        private InterstitialAd interstitialVideo;
        private const string interstitialVideoId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";
        // #4 보상형 광고
        private RewardBasedVideoAd rewardBasedVideo;
        private const string admobRewardedId = "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Set by OnAdRewarded; cleared by AdRewardReceived or by a new ShowRewardedVideo.
        /// </summary>
        private bool isAdFinished;  // 광고를 완전히 시청했음
        /// <summary>
        /// Set when the video closes before any reward was granted; callers may also clear it
        /// through the setter.
        /// </summary>
        private bool isAdCanceled;  // 광고 시청을 중간 취소했음

        // 광고 횟수 기반 보상
        private int vidAvtCount;
        /// <summary>
        /// Plays left before a cooldown. Each starts at its CommonKey standard value (4
        /// video-avatar, 8 gold, 1 gift) when no saved value exists.
        /// </summary>
        private int goldAdCount;
        private int giftCount;
        /// <summary>
        /// Moment the cooldown for the matching counter ends; the default DateTime means no
        /// cooldown is pending.
        /// </summary>
        private DateTime vidAvtRemainingTime;
        private DateTime goldAdRemainingTime;
        private DateTime giftRemainingTime;

        /// <summary>
        /// Cooldown lengths in hours, applied when a counter reaches zero.
        /// </summary>
        private int vidAvtResetTime = 12;
        private int goldAdResetTime = 24;
        private int giftResetTime = 6;

        public delegate void AdEvent();
        /// <summary>
        /// Raised after the counter is saved, so handlers already see the new count. Raised without
        /// a null check, so a listener must be attached before a play completes.
        /// </summary>
        public static event AdEvent AfterVidAvtPlayed;
        public static event AdEvent AfterGoldAdPlayed;
        public static event AdEvent AfterGiftEventDone;

        public bool IsAdFinished { get { return isAdFinished; } }
        public bool IsAdCanceled { get { return isAdCanceled; } set { isAdCanceled = value; } }
        public int VidAvtCount { get { return vidAvtCount; } }
        public int GoldAdCount { get { return goldAdCount; } }
        public int GiftAdCount { get { return giftCount; } }
        public DateTime VidAvtRemainingTime { get { return vidAvtRemainingTime; } }
        public DateTime GoldAdRemainingTime { get { return goldAdRemainingTime; } }
        public DateTime GiftAdRemainingTime { get { return giftRemainingTime; } }

        // ----------------------------------------
        protected override void Awake()
        {
            // MobileAds is initialised before any load, and the rewarded ad uses the SDK's single
            // shared instance.
            base.Awake();

            // GoogleMobileAds 초기화
            MobileAds.Initialize(appId);

            // 인스턴스 할당
            rewardBasedVideo = RewardBasedVideoAd.Instance;
        }

        // ----------------------------------------
        private void OnEnable()
        {
            // 인증 후에 데이터를 일괄 참조하도록
            StatusManager.OnAuthDone += FetchingRemainingCount;

            // 골드 광고가 성공했을 때 횟수 차감
            ButtonGoldRewardAd.GoldAdFinished += GoldAdPlayDone;
            // Both handlers run when a gold ad finishes: one spends a play and the other counts a
            // watched ad.
            ButtonGoldRewardAd.GoldAdFinished += AdRewardReceived;
            ButtonGoldRewardAd.OnTimerFinished += ResetGoldAdRemaining;

            // 선물 터치 후 광고가 성공했을 때 횟수 차감
            Player.Player.GiftTouchDone += GiftTouchDone;
            // Touching a gift spends a gift play, while a finished gift ad only counts a watched
            // ad.
            PanelGift.GiftAdFinished += AdRewardReceived;
            TextGiftTimer.OnTimerFinished += ResetGiftAdRemaining;

            // 게임 초기화 및 종료 시 광고 로드
            GameManager.InitGameWithArgs += LoadBanner;
            // The banner is rebuilt both when a game starts and when it ends; the interstitial and
            // rewarded ads load only at start.
            GameManager.AfterGameEndedWithArgs += LoadBanner;
            GameManager.InitGameWithArgs += LoadInterstitialVideo;
            GameManager.InitGameWithArgs += LoadRewardedVideo;

            // 리무브 광고 구매 시
            IAPManager.PurchaseRemoveAd += DestroyBanner;
        }

        /// <summary>
        /// Loads each count, or on first run seeds the standard count and saves it. Expiry times
        /// are restored only if they were saved; otherwise they keep their current value.
        /// </summary>
        private void FetchingRemainingCount()
        {
            // 광고 횟수 기반 보상 처리 -------------------------
            if (PlayerPrefs.HasKey(CommonKey.VidAvtCount))
                vidAvtCount = PlayerPrefs.GetInt(CommonKey.VidAvtCount);
            else
            {
                vidAvtCount = CommonKey.StdVideoAvatarAdCount;
                PlayerPrefs.SetInt(CommonKey.VidAvtCount, vidAvtCount);
                PlayerPrefs.Save();
            }

            if (PlayerPrefs.HasKey(CommonKey.GoldAdCount))
                goldAdCount = PlayerPrefs.GetInt(CommonKey.GoldAdCount);
            else
            {
                goldAdCount = CommonKey.StdGoldAdCount;
                PlayerPrefs.SetInt(CommonKey.GoldAdCount, goldAdCount);
                PlayerPrefs.Save();
            }

            if (PlayerPrefs.HasKey(CommonKey.GiftCount))
                giftCount = PlayerPrefs.GetInt(CommonKey.GiftCount);
            else
            {
                giftCount = CommonKey.StdGiftCount;
                PlayerPrefs.SetInt(CommonKey.GiftCount, giftCount);
                PlayerPrefs.Save();
            }

            // Remaining Time
            if (PlayerPrefs.HasKey(CommonKey.VidAvtRemainingTime))
            {
                // Stored as the string form of DateTime.ToBinary, which FromBinary turns back into
                // the same instant and kind.
                vidAvtRemainingTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(CommonKey.VidAvtRemainingTime)));
            }

            if (PlayerPrefs.HasKey(CommonKey.GoldAdRemainingTime))
            {
                goldAdRemainingTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(CommonKey.GoldAdRemainingTime)));
            }

            if (PlayerPrefs.HasKey(CommonKey.GiftRemainingTime))
            {
                giftRemainingTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(CommonKey.GiftRemainingTime)));
            }
            // 광고 횟수 기반 보상 처리 끝 ------------------
        }

        /// <summary>
        /// Public, unlike the gold and gift versions, which run off UI events.
        /// </summary>
        public void VidAvtPlayDone()
        {
            vidAvtCount--;
            PlayerPrefs.SetInt(CommonKey.VidAvtCount, vidAvtCount);
            PlayerPrefs.Save();

            // Only the play that lands exactly on zero starts the cooldown. For example, with the
            // standard 4 plays, the fourth play sets the expiry to now plus 12 hours.
            if (vidAvtCount == 0)
                vidAvtRemainingTime = ScheduleExpiryTime(CommonKey.VidAvtRemainingTime, vidAvtResetTime);

            AfterVidAvtPlayed();
        }

        private void GoldAdPlayDone()
        {
            goldAdCount--;

            PlayerPrefs.SetInt(CommonKey.GoldAdCount, goldAdCount);
            PlayerPrefs.Save();

            if (goldAdCount == 0)
                goldAdRemainingTime = ScheduleExpiryTime(CommonKey.GoldAdRemainingTime, goldAdResetTime);

            AfterGoldAdPlayed();
        }

        private void GiftTouchDone()
        {
            giftCount--;

            PlayerPrefs.SetInt(CommonKey.GiftCount, giftCount);
            PlayerPrefs.Save();

            if (giftCount == 0)
                giftRemainingTime = ScheduleExpiryTime(CommonKey.GiftRemainingTime, giftResetTime);

            AfterGiftEventDone();
        }

        /// <summary>
        /// Adds the given hours to local now and writes the result under the key as a ToBinary
        /// string; a gift cooldown, for example, ends at now plus 6 hours.
        /// </summary>
        private DateTime ScheduleExpiryTime(string key, int hour)
        {
            var expiryTime = DateTime.Now.AddHours(hour);
            PlayerPrefs.SetString(key, expiryTime.ToBinary().ToString());
            return expiryTime;
        }

        public void ResetVidAvtRemaining()
        {
            vidAvtCount = CommonKey.StdVideoAvatarAdCount;
            // new DateTime() is DateTime.MinValue, the same no-expiry value a fresh start has.
            vidAvtRemainingTime = new DateTime();
            // The key is deleted rather than overwritten, so the next FetchingRemainingCount
            // reseeds and saves the standard count.
            PlayerPrefs.DeleteKey(CommonKey.VidAvtCount);
        }

        private void ResetGoldAdRemaining()
        {
            goldAdCount = CommonKey.StdGoldAdCount;
            goldAdRemainingTime = new DateTime();
            PlayerPrefs.DeleteKey(CommonKey.GoldAdCount);
        }

        private void ResetGiftAdRemaining()
        {
            giftCount = CommonKey.StdGiftCount;
            giftRemainingTime = new DateTime();
            PlayerPrefs.DeleteKey(CommonKey.GiftCount);
        }

        // 배너 광고 스크립트
        private void LoadBanner(object sender, EventArgs args)
        {
            // 만약 배너가 로드된 상태면 intance Destroy
            if (banner != null)
            {
                // Handlers come off the old banner before it is destroyed, so it cannot show or
                // reload after being replaced.
                banner.OnAdLoaded -= ShowBanner;
                banner.OnAdClosed -= LoadBanner;
                banner.Destroy();
            }

            // 배너를 생성합니다.
            banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);

            // 배너 이벤트 핸들러를 등록합니다.
            banner.OnAdLoaded += ShowBanner;
            // A closed banner rebuilds itself through this same method.
            banner.OnAdClosed += LoadBanner;

            // 배너를 불러옵니다.
            AdRequest request = new AdRequest.Builder().Build();
            banner.LoadAd(request);
        }

        // 불러온 배너를 화면에 출력합니다.
        private void ShowBanner(object sender, EventArgs args)
        {
            // 만약 리무브 광고 옵션을 구매했으면 경우 배너 표시하지 않음
            if (IAPManager.instance.AdRemoved)
            {
                // A banner that finishes loading after the remove-ads purchase is destroyed here
                // instead of shown.
                if (banner != null)
                    banner.Destroy();

                return;
            }

            banner.Show();
        }

        // 배너를 소멸합니다.
        private void DestroyBanner()
        {
            if (banner != null)
                banner.Destroy();
        }

        // 전면 광고 스크립트
        private void LoadInterstitialVideo(object sender, EventArgs args)
        {
            // 만약 리소스가 로드 돼 있으면 intance Destroy
            if (interstitialVideo != null)
            {
                // The old ad is destroyed and unhooked so that its close or failure cannot start a
                // second reload.
                interstitialVideo.Destroy();
                interstitialVideo.OnAdClosed -= LoadInterstitialVideo;
                interstitialVideo.OnAdFailedToLoad -= LoadInterstitialVideo;
            }

            // 초기화
            interstitialVideo = new InterstitialAd(interstitialVideoId);
            // 이벤트 핸들러 등록
            interstitialVideo.OnAdClosed += LoadInterstitialVideo;
            // Closing and failing to load both request a fresh ad, so one is being prepared for
            // the next show.
            interstitialVideo.OnAdFailedToLoad += LoadInterstitialVideo;

            // 광고 요청 생성
            AdRequest request = new AdRequest.Builder().Build();

            // 전면 광고 로드
            interstitialVideo.LoadAd(request);
        }

        /// <summary>
        /// Shows an interstitial only from the third play on, and only if ads have not been
        /// removed.
        /// </summary>
        public void ShowInterstitialVideo()
        {
            // 게임 스타트 횟수가 3회 미만이면 재생하지 않음
            if (StatusManager.instance.PlayCount < 3)
                return;

            // 만약 로드 안 돼 있으면 재로드
            if (interstitialVideo == null)
                LoadInterstitialVideo(this, null);

            // Checked after the load, so a player who removed ads still has an ad requested if
            // none existed.
            if (IAPManager.instance.AdRemoved)
                return;

            StartCoroutine(PlayInterstitialVideo());
        }

        private IEnumerator PlayInterstitialVideo()
        {
            // Polls every frame until the ad is loaded, then shows it only if no game is running
            // by that time.
            yield return new WaitUntil(() => interstitialVideo.IsLoaded());

            if (GameManager.instance.GameState != GameState.Playing)
                interstitialVideo.Show();
        }

        // 보상형 광고 스크립트
        private void LoadRewardedVideo(object sender, EventArgs args)
        {
            // 리소스 프리
            rewardBasedVideo.OnAdRewarded -= AdHasFinished;
            // The shared SDK instance persists across loads, so handlers are removed before being
            // re-added; otherwise each reload would attach another copy.
            rewardBasedVideo.OnAdClosed -= LoadRewardedVideo;
            rewardBasedVideo.OnAdClosed -= AdHasCanceled;

            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, admobRewardedId);

            rewardBasedVideo.OnAdRewarded += AdHasFinished;
            rewardBasedVideo.OnAdClosed += LoadRewardedVideo;
            rewardBasedVideo.OnAdClosed += AdHasCanceled;
        }

        public void ShowRewardedVideo(object sender, EventArgs args)
        {
            if (rewardBasedVideo == null)
                LoadRewardedVideo(sender, args);

            // Both flags are cleared before each show so that a previous video's outcome does not
            // carry over.
            isAdCanceled = false;
            isAdFinished = false;

            StartCoroutine(PlayRewardedVideo());
        }

        private IEnumerator PlayRewardedVideo()
        {
            // Waits each frame until a video is loaded, so the show can come well after the call.
            yield return new WaitUntil(() => rewardBasedVideo.IsLoaded());
            rewardBasedVideo.Show();
        }

        /// <summary>
        /// On close, a video that never granted its reward counts as cancelled; a rewarded video
        /// leaves isAdCanceled false.
        /// </summary>
        private void AdHasCanceled(object sender, EventArgs args)
        {
            if (isAdFinished == false)
                isAdCanceled = true;
        }

        private void AdHasFinished(object sender, EventArgs args)
        {
            isAdFinished = true;
        }

        /// <summary>
        /// Runs when a gold or gift ad finishes; clearing isAdFinished makes the next rewarded
        /// check start from false.
        /// </summary>
        private void AdRewardReceived()
        {
            StatusManager.instance.IncrementAdWatchedCount();
            isAdFinished = false;
        }
    }
}
