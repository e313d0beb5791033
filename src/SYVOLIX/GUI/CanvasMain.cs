/*
 * Main-menu canvas that builds on BaseGame. It keeps the base subscriptions and adds one that
 * opens the game-over page once a game ends. Each frame it checks for Escape. In the waiting
 * state, Escape steps back through GUIManager's page history, or quits when there is nothing to go
 * back to. The button methods play the button sound and then open a page or a Google Play Games
 * window.
 */
using SYVOLIX.Player;
using UnityEngine;

namespace SYVOLIX.GUI
{
    public class CanvasMain : BaseGame
    {
        #region Monobehaviour
        protected override void OnEnable()
        {
            // The base call comes first so BaseGame's own subscriptions stay in place alongside
            // this one.
            base.OnEnable();
            GameManager.AfterGameEnded += ShowGameResult;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GameManager.AfterGameEnded -= ShowGameResult;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // gameState is inherited from BaseGame. Escape is ignored in every state except
                // Waiting.
                switch (gameState)
                {
                    case GameState.Waiting:
                        if (GUIManager.instance.CanGoBack() == true)
                        {
                            GUIManager.instance.GoBack();
                        }
                        else
                        {
                            Application.Quit();
                        }
                        break;
                    case GameState.Playing:
                        break;
                    case GameState.Ended:
                        break;
                    case GameState.Exited:
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region 버튼
        /// <summary>
        /// 선물하기 화면을 로드합니다.
        /// </summary>
        public void LoadGift()
        {
            AudioManager.instance.PlaySFX(SFXType.BUTTON);
            // Standing pages are faded out before the gift page opens, so the two do not overlap.
            GUIManager.instance.FadeOutStandingPages();
            GUIManager.instance.OpenPage(Screens.GIFT);
        }

        /// <summary>
        /// 구글 플레이 서비스 리더보드 창을 불러옵니다.
        /// </summary>
        public void LoadLeaderboard()
        {
            AudioManager.instance.PlaySFX(SFXType.BUTTON);
            GPGSManager.instance.LoadLeaderboard(SocialId.ScoreBoard);
        }

        /// <summary>
        /// 구글 플레이 서비스 업적 창을 불러옵니다.
        /// </summary>
        public void LoadAchievements()
        {
            AudioManager.instance.PlaySFX(SFXType.BUTTON);
            GPGSManager.instance.LoadAchievements();
        }

        /// <summary>
        /// 플레이스토어 앱 페이지로 연결시켜줍니다.
        /// </summary>
        public void LinkToRateUs()
        {
            // Unlike the other buttons, this one plays no button sound.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.melrolio.syvolix");
        }
        #endregion
        #region 이벤트 전달
        /// <summary>
        /// 게임 결과 화면을 표시합니다.
        /// </summary>
        private void ShowGameResult()
        {
            GUIManager.instance.OpenPage(Screens.GAMEOVER);
        }
        #endregion
    }
}
