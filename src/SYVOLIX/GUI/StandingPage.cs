/*
 * Fades a page's child images in when the game is initialised and out on request. Fade-in skips
 * the image on the exception object, and fade-out deactivates the page once a fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVOLIX.GUI
{
    public class StandingPage : MonoBehaviour
    {
        [SerializeField]
        private GameObject exception;

        private Image[] images;

        void Awake()
        {
            GameManager.InitGame += DOFadeIn;

            images = GetComponentsInChildren<Image>();
            DOTween.Init();
        }

        public void DOFadeIn()
        {
            for(int i=0; i<images.Length; i++)
            {
                if (exception != null)
                {
                    if(images[i].gameObject != exception)
                    {
                        images[i].DOFade(1f, 0.25f);
                    }
                }
                else
                {
                    images[i].DOFade(1f, 0.25f);
                }
            }
        }

        public void DOFadeOut()
        {
            for(int i=0; i<images.Length; i++)
            {
                // Every image's tween deactivates the page on completion; all share the 0.25 s
                // duration, so they end together.
                images[i].DOFade(0f, 0.25f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
        }
    }
}
