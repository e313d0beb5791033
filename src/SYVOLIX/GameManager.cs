/*
 * Runs one game session's state and scoring, and drives timed challenges. Other classes start and
 * end the game through the Raise methods, which update GameState and raise static events. InitGame
 * resets the session, and each OnScored call from the player advances the score, the gold, the
 * world randomizing and the challenge cycle. A challenge picks one of six static events at random
 * and raises it with true, then later raises the same event with false to end it.
 */
using SYVOLIX.Player;
using SYVOLIX.World;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYVOLIX
{
    public class GameManager : Singleton<GameManager>
    {
        public delegate void ChallengeEvent(bool value, string eventName);      
        public static event ChallengeEvent UpscaleCharacter;      
        public static event ChallengeEvent DownscaleCharacter;        
        public static event ChallengeEvent FlickerCharacter;       
        public static event ChallengeEvent UpscaleGravity;        
        public static event ChallengeEvent ScatterFireworks;       
        public static event ChallengeEvent ReverseCamera;
        public static event ChallengeEvent ShakeCamera;
        public static event ChallengeEvent ReverseDirection;
        /// <summary>
        /// events and eventNames are parallel lists: the name at an index is passed with the event
        /// at that same index, so both must be filled in the same order.
        /// </summary>
        private List<ChallengeEvent> events = new List<ChallengeEvent>();
        private List<string> eventNames = new List<string>();

        public delegate void GameEvent();
        public static event GameEvent OnStateChanged;        
        public static event GameEvent OnGameStarted;        
        public static event GameEvent OnGameEnded;        
        public static event GameEvent AfterGameEnded;        
        public static event GameEvent InitGame;        
        public static event GameEvent OnScoreUpdated;        
        public static event GameEvent OnGoldAcquired;        
        public static event GameEvent UpdateHighScoreText;

        public static event GameEventWithArgs AfterGameEndedWithArgs;
        public delegate void GameEventWithArgs(object sender, EventArgs args);
        public static event GameEventWithArgs InitGameWithArgs;
        
        private GameMode gameMode;

        public GameMode GameMode { get { return gameMode; } }

        private GameState gameState;

        public GameState GameState {
            get { return gameState; }
            private set {
                gameState = value;
                // OnStateChanged is invoked without a null check; ExceptionCatcher, subscribed in
                // OnEnable, keeps it from being null.
                OnStateChanged();
            }
        }

        private string runningEventName;
        private bool isChallenging;
        private int count;

        public event ChallengeEvent RunningChallenge;

        private void OnEnable()
        {
            // Each entry reads its static event when it is raised, so handlers subscribed after
            // this point are reached too, and an event with no subscribers does nothing.
            events.Add((value, eventName) => UpscaleCharacter?.Invoke(value, eventName));
            events.Add((value, eventName) => DownscaleCharacter?.Invoke(value, eventName));
            events.Add((value, eventName) => FlickerCharacter?.Invoke(value, eventName));
            events.Add((value, eventName) => UpscaleGravity?.Invoke(value, eventName));
            events.Add((value, eventName) => ReverseCamera?.Invoke(value, eventName));
            events.Add((value, eventName) => ReverseDirection?.Invoke(value, eventName));
            
            eventNames.Add("UpscaleCharacter");
            eventNames.Add("DownscaleCharacter");
            eventNames.Add("FlickerCharacter");
            eventNames.Add("UpscaleGravity");
            eventNames.Add("ReverseCamera");
            eventNames.Add("ReverseDirection");

            StatusManager.OnAuthDone += InitHighScoreOnLaunch;
            InitGame += OnGameInitialized;
            OnStateChanged += ExceptionCatcher;
            Player.Player.OnScored += OnScored;
        }

        private void Start()
        {
            // InitGame has at least OnGameInitialized subscribed from OnEnable, so this first
            // reset runs through the same path as later ones.
            InitGame();
            InitGameWithArgs(this, null);
        }

        private void ExceptionCatcher()
        {
        }

        private void OnGameInitialized()
        {
            if (RunningChallenge != null 
            && RunningChallenge.GetInvocationList() != null 
            && RunningChallenge.GetInvocationList().Length > 0)
            {
                // A challenge still running when the game resets is first ended with false, before
                // RunningChallenge is cleared below.
                RunningChallenge(value: false, runningEventName);
            }
            
            highScore = StatusManager.Instance.HighScore;
            gameMode = GameMode.NORMAL;
            GameState = GameState.Waiting;
            RunningChallenge = null;
            isChallenging = false;
            count = 0;
            score = 0;
            collectedGold = 0;
        }

        private void InitHighScoreOnLaunch()
        {
            highScore = StatusManager.Instance.HighScore;
        }

        private int score;

        public int Score {
            get { return score; }
        }

        private int collectedGold;

        public int CollectedGold {
            get { return collectedGold; }
        }

        private int highScore;
        private void OnScored()
        {
            score++;
            OnScoreUpdated();

            if (score > highScore)
            {
                // highScore is refreshed only on InitGame or after auth, so once a run passes it,
                // this event is raised on every further point.
                UpdateHighScoreText();
            }

            // The world is randomized at score 1 and then on every tenth point, such as 10, 20 and
            // 30.
            if (score == 1)
            {
                WorldManager.Instance.RandomizeWorld();
            }
            
            if (score % 10 == 0)
            {
                WorldManager.Instance.RandomizeWorld();
            }

            if (score % 5 == 0)
            {
                // Every fifth point raises OnGoldAcquired, which StatusManager uses to add one to
                // its balance, and then counts the gold for this run.
                OnGoldAcquired();
                collectedGold += 1;
            }
            DoChallenging();
        }

        /// <summary>
        /// A challenge starts on a multiple of five when none is running, and it ends on the fifth
        /// point after that. If it starts at 5, points 6 to 9 raise count to 4 and point 10 makes
        /// it 5, which ends it. Because point 10 is handled in the running branch, the next
        /// challenge starts at 15, so challenges begin at 5, 15, 25 and so on.
        /// </summary>
        private void DoChallenging()
        {
            if (!isChallenging)
            {
                if (score % 5 == 0)
                {
                    isChallenging = true;
                    count = 0;
                    // The picked value is floored and used as the index into both parallel lists.
                    var index = (int)Mathf.Floor(Picker.GetRandomItem(events.Count));
                    AudioManager.Instance.PlaySFX(SFXType.ALERT);
                    events[index](value: true, eventNames[index]);
                    RunningChallenge = events[index];
                    runningEventName = eventNames[index];
                }
            }
            else
            {
                count += 1;
                if (count > 4)
                {
                    isChallenging = false;
                    count = 0;
                    RunningChallenge(value : false, runningEventName);
                }
            }
        }

        public void RaiseOnGameStarted()
        {
            // Starting is ignored until StatusManager has finished loading at auth time, because
            // Initialized is set only after the OnAuthDone handlers run.
            if (StatusManager.Instance.Initialized) {
                GameState = GameState.Playing;
                OnGameStarted();
            }
        }
        
        public void RaiseOnGameEnded()
        {
            // GameState is set before the event is raised, so OnGameEnded handlers already see
            // Ended.
            GameState = GameState.Ended;
            OnGameEnded();
        }

        public void RaiseAfterGameEnded()
        {
            GameState = GameState.Exited;
            AfterGameEnded();
            AfterGameEndedWithArgs(this, null);
        }
        
        public void RaiseInitGame()
        {
            InitGame();
        }
    }
}
