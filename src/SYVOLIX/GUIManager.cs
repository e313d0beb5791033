/*
 * Tracks which UI screens are open and switches their GameObjects on and off. Standing screens
 * (navigation and start) are shown when the game initializes and faded out when play starts. Main
 * screens are opened onto a stack, so GoBack closes them in reverse order and CurrentScreen
 * follows the top of that stack. Both screen dictionaries are built in Awake from inspector
 * fields, so the page methods depend on Awake having run.
 */
using SYVOLIX.GUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYVOLIX
{
    public enum Screens
    {
        NONE,
        BALANCE,
        NAVIGATION,
        START,
        CUSTOM,
        IAP,
        INSTRUCTION,
        CREDITS,
        GIFT,
        GAMEOVER
    }

    public class GUIManager : Singleton<GUIManager>
    {
        [SerializeField]
        private GameObject navigation;

        [SerializeField]
        private GameObject balance;

        [SerializeField]
        private GameObject start;

        [SerializeField]
        private GameObject custom;

        [SerializeField]
        private GameObject gift;

        [SerializeField]
        private GameObject iap;

        [SerializeField]
        private GameObject credits;

        [SerializeField]
        private GameObject instruction;

        [SerializeField]
        private GameObject gameOver;

        [SerializeField]
        private GameObject mainCanvas;

        private Dictionary<Screens, GameObject> standingScreens;

        private Dictionary<Screens, GameObject> mainScreens;

        /// <summary>
        /// Holds the main screens opened through OpenPage, newest on top; currentScreen is kept
        /// equal to its top, or NONE when it is empty.
        /// </summary>
        private Stack<Screens> currentlyOpenedScreens = new Stack<Screens>();

        private Screens currentScreen = Screens.NONE;

        public Screens CurrentScreen {
            get { return currentScreen; }
        }

        protected override void Awake()
        {
            base.Awake();
            DG.Tweening.DOTween.Init();
            standingScreens = new Dictionary<Screens, GameObject>()
            {
                { Screens.NAVIGATION,   navigation },
                { Screens.START,        start },
            };
            mainScreens = new Dictionary<Screens, GameObject>()
            {
                { Screens.CUSTOM,       custom },
                { Screens.GIFT,         gift },
                { Screens.IAP,          iap},
                { Screens.CREDITS,      credits },
                { Screens.INSTRUCTION,  instruction },
                { Screens.GAMEOVER,     gameOver }
            };            
        }


        private void OnEnable()
        {
            // InitGame brings the standing pages back and OnGameStarted fades them out, so these
            // screens follow the game state without direct calls.
            GameManager.InitGame += FadeInStandingPages;
            GameManager.OnGameStarted += FadeOutStandingPages;
        }

        public void Init()
        {
            FadeInStandingPages();         
            foreach (var screen in mainScreens)
            {
                screen.Value.SetActive(false);
            }          
        }

        public void FadeInStandingPages()
        {
            ClearPage();

            foreach (var screen in standingScreens)
            {
                if (screen.Key.Equals(Screens.BALANCE))
                    continue;

                screen.Value.SetActive(true);
            }
        }

        public void FadeOutStandingPages()
        {
            foreach (var screen in standingScreens)
            {
                if (screen.Key.Equals(Screens.BALANCE))
                    continue;

                // Each standing screen must carry a StandingPage component; otherwise GetComponent
                // returns null and this call throws.
                screen.Value.GetComponent<StandingPage>().DOFadeOut();
            }
        }

        public void OpenPage(Screens screen)
        {
            // Only reopening the screen on top is ignored; a screen deeper in the stack is pushed
            // again as a new entry.
            if (screen == currentScreen)
                return;
            
            GameObject page = null;
            mainScreens.TryGetValue(screen, out page);          

            // Screens outside mainScreens, such as NONE, NAVIGATION or START, leave page null and
            // are ignored.
            if (page == null)
                return;

            if (mainScreens.ContainsKey(screen) && page != null)
            {
                page.SetActive(true);
                currentlyOpenedScreens.Push(screen);
                currentScreen = screen;
            }
        }

        public bool CanGoBack()
        {
            return currentlyOpenedScreens != null
                && currentlyOpenedScreens.Count > 0;
        }
        
        public void GoBack()
        {
            if (CanGoBack())
            {
                // 만약 gift라면 게임을 초기화 해준다
                if (currentScreen == Screens.GIFT)
                {
                    mainScreens[currentlyOpenedScreens.Pop()].SetActive(false);
                    currentScreen = Screens.NONE;
                    // Raising InitGame also reaches FadeInStandingPages through the subscription
                    // in OnEnable, and its ClearPage closes any screens still stacked below the
                    // gift.
                    Singleton<GameManager>.Instance.RaiseInitGame();
                    Singleton<GUIManager>.Instance.FadeInStandingPages();

                    return;
                }

                mainScreens[currentlyOpenedScreens.Pop()].SetActive(false);
                // After the pop, the new top becomes current; for example, closing IAP opened over
                // CUSTOM leaves CUSTOM as the current screen.
                currentScreen = currentlyOpenedScreens.Count > 0 ? currentlyOpenedScreens.Peek() : Screens.NONE;
            }
        }

        public void ClearPage()
        {
            // When nothing is stacked, currentScreen is left as it is.
            if (CanGoBack()) {
                while (currentlyOpenedScreens.Count > 0)
                {
                    mainScreens[currentlyOpenedScreens.Pop()].SetActive(false);
                }
                currentScreen = Screens.NONE;
            }
        }        
    }
}
