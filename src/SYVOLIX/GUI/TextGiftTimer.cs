/*
 * Gates a gift button behind a cooldown and shows the time left on a Text. On each enable
 * InitTimer reads the end time saved in PlayerPrefs: if the key is absent or the time has passed,
 * the button and its EventTrigger are enabled, otherwise both stay disabled while CountDownTimer
 * ticks. After a gift ad, AdManager.AfterGiftEventDone runs CheckVideoCount, which either
 * re-enables at once while gifts remain or starts the countdown from AdManager's end time. When a
 * countdown ends the controls are re-enabled and the static OnTimerFinished event is raised.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVOLIX.GUI;

namespace SYVOLIX.GUI
{
    public class TextGiftTimer : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private UnityEngine.EventSystems.EventTrigger trigger;

        public delegate void GiftTimerEvent();
        /// <summary>
        /// Raised when the cooldown is over: from InitTimer when the saved end time has already
        /// passed (only if it has subscribers) and from CountDownTimer when it finishes.
        /// </summary>
        public static event GiftTimerEvent OnTimerFinished;
        [SerializeField]
        private Text timer;
        /// <summary>
        /// Keeps CountDownTimer looping; cleared once the remaining span reaches zero.
        /// </summary>
        private bool isLimitTimeRemaining;
        private System.DateTime timeRemaining;
        private System.TimeSpan timeDiff;
        private bool adRequested;

        /// <summary>
        /// Starts locked so nothing is clickable before InitTimer has checked the saved time.
        /// </summary>
        private void Awake()
        {
            button.interactable = false;
            trigger.enabled = false;
        }

        private void OnEnable()
        {
            // The handler stays while the page is hidden during the gift, whose end raises the
            // event; removing it first keeps one across enables.
            AdManager.AfterGiftEventDone -= CheckVideoCount;
            AdManager.AfterGiftEventDone += CheckVideoCount;
            InitTimer();
        }

        private void OnDestroy()
        {
            AdManager.AfterGiftEventDone -= CheckVideoCount;
        }
    
        private void InitTimer()
        {
            if (PlayerPrefs.HasKey(CommonKey.GiftRemainingTime))
            {
                // The key holds DateTime.ToBinary output as a string, so it is parsed to a long
                // and turned back into a DateTime.
                timeRemaining = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(CommonKey.GiftRemainingTime)));
                if (System.DateTime.Now >= timeRemaining) {
                    button.interactable = true;
                    trigger.enabled = true;
                    timer.text = string.Empty;
                    if (OnTimerFinished != null &&  OnTimerFinished.GetInvocationList() != null)
                        OnTimerFinished();
                }
                else
                {
                    button.interactable = false;
                    trigger.enabled = false;
                    isLimitTimeRemaining = true;
                    StartCoroutine(CountDownTimer());
                }

            }
            else
            {
                button.interactable = true;
                trigger.enabled = true;
                timer.text = string.Empty;
            }
        }

        private void CheckVideoCount()
        {
            // While gifts remain, the button is re-enabled straight away and no countdown
            // starts.
            if (AdManager.instance.GiftAdCount > 0)
            {
                button.interactable = true;
                trigger.enabled = true;
                timer.text = string.Empty;
                return;
            }
            // No gifts left, so the cooldown end comes from AdManager rather than from
            // PlayerPrefs.
            timeRemaining = AdManager.instance.GiftAdRemainingTime;
            button.interactable = false;
            trigger.enabled = false;
            isLimitTimeRemaining = true;
            StartCoroutine(CountDownTimer());
        }
    
        private IEnumerator CountDownTimer()
        {
            while (isLimitTimeRemaining)
            {
                // Measured against the clock on each tick rather than counted down, so slow frames
                // don't make the display drift.
                timeDiff = timeRemaining - System.DateTime.Now;
                if (timeDiff > System.TimeSpan.Zero)
                {
                    // The span's ticks become a DateTime so it can be formatted as a clock: 1 h 2
                    // min 3 s shows as 01:02:03, and only the part within one day appears.
                    timer.text = new System.DateTime(timeDiff.Ticks).ToString("HH:mm:ss");
                }
                else {
                    isLimitTimeRemaining = false;
                }
                // The wait also runs once after the flag clears, so the controls come back up to a
                // second after the end time.
                yield return new WaitForSeconds(1f);
            }
            button.interactable = true;
            trigger.enabled = true;
            timer.text = string.Empty;
            OnTimerFinished();
        }
    }
}
