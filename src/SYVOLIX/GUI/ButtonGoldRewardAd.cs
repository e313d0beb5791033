using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using System.Collections;

namespace SYVOLIX.GUI
{
    /// <summary>
    /// 골드 리워드 광고 버튼에 대한 클래스 입니다.
    /// </summary>
    public class ButtonGoldRewardAd : MonoBehaviour
    {
        [SerializeField]
        private EventTrigger trigger;
        [SerializeField]
        private Text timer;

        /// <summary>
        /// 골드 리워드 광고 보상 시 발생하는 이벤트 입니다.
        /// </summary>
        public static event GoldAdEvent GoldAdFinished;
        public delegate void GoldAdEvent();
        /// <summary>
        /// 광고보기 버튼 비활성화 후 제한시간이 끝났을 때 발생하는 이벤트 입니다.
        /// </summary>
        public static event GoldAdEvent OnTimerFinished;

        private Button btn;
        private RectTransform rect;
        private bool isLimitTimeRemaining;
        private DateTime timeRemaining;
        private TimeSpan timeDiff;
        private bool adRequested = false;

        #region Monobehaviour

        /// <summary>
        /// Caches the Button and RectTransform that the timer and pulse code below drive; both must
        /// sit on this same object.
        /// </summary>
        private void Awake()
        {
            DOTween.Init();
            btn = GetComponent<Button>();
            rect = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            AdManager.AfterGoldAdPlayed += CheckVideoCount;
            InitTimer();
        }

        private void OnDisable()
        {
            AdManager.AfterGoldAdPlayed -= CheckVideoCount;
            StopAllCoroutines();
        }
        #endregion

        /// <summary>
        /// 광고보기 버튼 활성화시 타이머 상태에 따라 버튼 상태를 초기화 해줍니다.
        /// </summary>
        private void InitTimer()
        {
            // A stored expiry means the button was locked earlier; with no key it has never been
            // locked and starts usable.
            if (PlayerPrefs.HasKey(CommonKey.GoldAdRemainingTime) == true)
            {
                // The expiry is stored as the string form of DateTime.ToBinary, so it is parsed
                // back to a long before FromBinary.
                timeRemaining = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(CommonKey.GoldAdRemainingTime)));

                // The lock has already run out while the page was hidden, so the button is
                // restored and listeners are told at once instead of waiting for the countdown.
                if (DateTime.Now >= timeRemaining)
                {
                    btn.interactable = true;
                    trigger.enabled = true;
                    timer.text = string.Empty;
                    ScaleRect();
                    // This invocation has no null check, so it throws if nothing has subscribed to
                    // OnTimerFinished.
                    OnTimerFinished();
                }
                else
                {
                    btn.interactable = false;
                    trigger.enabled = false;
                    isLimitTimeRemaining = true;
                    StartCoroutine(CountDownTimer());
                }
            }
            else
            {
                btn.interactable = true;
                trigger.enabled = true;
                timer.text = string.Empty;
                ScaleRect();
            }
        }

        /// <summary>
        /// Button의 Rect를 확대할 수 있습니다.
        /// </summary>
        /// <param name="value">직전 트윈이 확대였는지 여부</param>
        private void ScaleRect(bool value = true)
        {
            // Ends a pulse chain that is already running, so only one drives the scale.
            rect.DOKill();
            value = !value;
            if (value == true)
            {
                rect.DOScale(1.035f, .75f).OnComplete(delegate { ScaleRect(value); });
            }
            else
            {
                rect.DOScale(1f, .75f).OnComplete(delegate { ScaleRect(value); });
            }
        }

        /// <summary>
        /// 광고 보기 후 보상받은 광고 보기 횟수에 따라 광고 버튼 UI를 처리합니다.
        /// </summary>
        private void CheckVideoCount()
        {
            // Zero or fewer rewarded views left locks the button until the expiry that AdManager
            // holds.
            if (AdManager.instance.GoldAdCount <= 0)
            {
                timeRemaining = AdManager.instance.GoldAdRemainingTime;
                btn.interactable = false;
                trigger.enabled = false;
                isLimitTimeRemaining = true;
                StartCoroutine(CountDownTimer());
            }
            else
            {
                btn.interactable = true;
                trigger.enabled = true;
                timer.text = string.Empty;
                ScaleRect();
            }
        }

        /// <summary>
        /// 광고 보기 대기 시간을 카운트다운 합니다.
        /// </summary>
        /// <returns></returns>
        private IEnumerator CountDownTimer()
        {
            while (isLimitTimeRemaining == true)
            {
                // The countdown re-reads the clock each tick, so time spent while the app was
                // paused is still taken off the wait.
                timeDiff = timeRemaining - DateTime.Now;

                if (timeDiff > TimeSpan.Zero)
                {
                    // Formats the span through a DateTime of the same ticks, so "HH" wraps at 24
                    // hours; a 25-hour wait shows as 01:00:00.
                    timer.text = new DateTime(timeDiff.Ticks).ToString("HH:mm:ss");
                }
                else
                {
                    isLimitTimeRemaining = false;
                }

                // The label updates once per second; the unlock can come up to one second after
                // the expiry.
                yield return new WaitForSeconds(1);
            }

            btn.interactable = true;
            trigger.enabled = true;
            timer.text = string.Empty;
            ScaleRect();
            OnTimerFinished();
        }

        /// <summary>
        /// 전면 광고 보기
        /// </summary>
        public void PlayRewardedVideo()
        {
            // The waiter is started before the ad is requested, so a finish that arrives right
            // away is still seen on a later frame.
            StartCoroutine(GetGoldReward());
            AdManager.instance.ShowRewardedVideo(this, null);
            adRequested = true;
        }

        /// <summary>
        /// 전면 광고가 끝나고 보상을 지급합니다.
        /// </summary>
        private IEnumerator GetGoldReward()
        {
            // Waits for both the ad's finish flag and this button's own request, so another ad
            // finishing does not pay gold through this button.
            yield return new WaitUntil(() => { return AdManager.instance.IsAdFinished == true && adRequested == true; });
            // The trigger is turned off until CheckVideoCount or the timer turns it back on, which
            // blocks a second claim in between.
            trigger.enabled = false;
            GoldAdFinished();
            adRequested = false;
        }
    }
}
