/*
 * Runs the gift panel. When a gift touch is reported, the instructions give way to a back button
 * and, on the first touch of an opening, an ad button. Playing the rewarded video starts two
 * racing coroutines. A cancel leads back to the start pages, while a finished ad raises
 * GiftAdFinished and restores the instructions with both buttons hidden. Opening and closing are
 * announced through static events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SYVOLIX.Player;

namespace SYVOLIX.GUI
{
    public class PanelGift : MonoBehaviour
    {
        public delegate void GiftEvent();

        [SerializeField]
        private GameObject instText;
        [SerializeField]
        private GameObject backBtn;
        [SerializeField]
        private GameObject adBtn;

        private int tryCount = 0;
        private bool adRequested = false;

        private Coroutine checkAdCanceledRoutine;
        private Coroutine addTryCountRoutine;

        public static event GiftEvent GiftPanelOpened;
        public static event GiftEvent GiftPanelClosed;
        public static event GiftEvent GiftAdFinished;

        void Awake()
        {
            Player.Player.GiftTouchDone += EnableAdComponents;

            // The empty handler keeps both events non-null, so OnEnable and OnDisable can raise
            // them when no other subscriber exists.
            GiftPanelOpened += ExceptionCatcher;
            GiftPanelClosed += ExceptionCatcher;
        }

        void OnEnable()
        {
            instText.SetActive(true);
            backBtn.SetActive(true);
            adBtn.SetActive(false);

            GiftPanelOpened();
        }

        void OnDisable()
        {
            GiftPanelClosed();

            // Reset so the ad button is offered again on the next opening.
            tryCount = 0;
        }

        private void ExceptionCatcher()
        {

        }

        private void EnableAdComponents()
        {
            tryCount++;

            instText.SetActive(false);
            backBtn.SetActive(true);
            // Example: the first touch makes tryCount 1, which shows the button. A second touch
            // makes it 2, which leaves the ad button as it was.
            if(tryCount < 2)
            {
                adBtn.SetActive(true);
            }
        }

        private void DisableAdComponents()
        {
            instText.SetActive(true);
            backBtn.SetActive(false);
            adBtn.SetActive(false);
        }
        
        public void PlayRewardedVideo()
        {
            AdManager.instance.IsAdCanceled = false;
            checkAdCanceledRoutine = StartCoroutine(CheckAdCanceled());

            addTryCountRoutine = StartCoroutine(AddTryCount());
            AdManager.instance.ShowRewardedVideo(this, null);
            adRequested = true;
        }

        public void GoBack()
        {
            GameManager.instance.RaiseInitGame();
            GUIManager.instance.GoBack();
            GUIManager.instance.FadeInStandingPages();
        }

        IEnumerator CheckAdCanceled()
        {
            // Whichever of the two waiters resumes first stops the other one.
            yield return new WaitUntil(() => !AdManager.instance.IsAdFinished && AdManager.instance.IsAdCanceled);
            if (addTryCountRoutine != null)
            {
                StopCoroutine(addTryCountRoutine);
            }

            GameManager.instance.RaiseInitGame();
            GUIManager.instance.GoBack();
            GUIManager.instance.FadeInStandingPages();
        }

        IEnumerator AddTryCount()
        {
            yield return new WaitUntil(() => AdManager.instance.IsAdFinished && adRequested);
            if (checkAdCanceledRoutine != null)
            {
                StopCoroutine(checkAdCanceledRoutine);
            }

            GiftAdFinished();

            DisableAdComponents();
            adRequested = false;
        }
    }
}
