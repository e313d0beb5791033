/*
 * Shows the game-over result with staggered fade-ins. When enabled after the game has exited, it
 * waits one second, makes every tier image transparent and plays the game-over sound. It then
 * fades tier1, tier2 and tier3 to white over 1, 1.75 and 2.5 seconds. The retry image ignores taps
 * until 1.5 seconds later, when an interstitial ad is requested. The gold text is updated from
 * OnGameEnded, independently of enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVOLIX.GUI
{
    public class PanelGameOver : MonoBehaviour
    {
        [SerializeField]
        private GameObject mook;
        [SerializeField]
        private Image[] tier1;
        [SerializeField]
        private Image[] tier2;
        [SerializeField]
        private Image[] tier3;
        [SerializeField]
        private Image retry;
        [SerializeField]
        private Text collectedGold;

        private Color32 dColor = new Color32(255, 255, 255, 255);
        private Color32 tColor = new Color32(255, 255, 255, 0);

        void Awake()
        {
            DOTween.Init();
            // Subscribed in Awake, so the collected gold is written even while this panel is
            // inactive.
            GameManager.OnGameEnded += UpdateCollectedGoldText;
        }

        void OnEnable()
        {
            if(GameManager.instance == null)
            {
                return;
            }

            if(GameManager.instance.GameState == GameState.Exited)
            {
                Invoke("EnablePanel", 1f);
            }
        }
        
        void OnDisable()
        {
            // Hiding mook on disable makes the next EnablePanel start from a hidden state.
            mook.SetActive(false);
        }

        private void EnablePanel()
        {
            mook.SetActive(true);
            for(int i=0; i<tier1.Length; i++)
            {
                tier1[i].color = tColor;
            }
            for (int i = 0; i < tier2.Length; i++)
            {
                tier2[i].color = tColor;
            }
            for (int i = 0; i < tier3.Length; i++)
            {
                tier3[i].color = tColor;
            }

            AudioManager.instance.PlaySFX(SFXType.GAMEOVER);

            for (int i=0; i<tier1.Length; ++i)
            {
                tier1[i].DOColor(dColor, 1f);
            }
            for (int i=0; i<tier2.Length; ++i)
            {
                tier2[i].DOColor(dColor, 1.75f);
            }
            for(int i=0; i<tier3.Length; ++i)
            {
                tier3[i].DOColor(dColor, 2.5f);
            }
            retry.raycastTarget = false;
            Invoke("AfterResultDisplayed", 1.5f);
        }

        private void UpdateCollectedGoldText()
        {
            collectedGold.text = GameManager.instance.CollectedGold.ToString();
        }

        private void AfterResultDisplayed()
        {
            AdManager.instance.ShowInterstitialVideo();
            retry.raycastTarget = true;
        }
    }
}
