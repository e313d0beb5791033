/*
 * Shows and hides a full-screen alert image and its particle effect in response to static game and
 * canvas events. ShowAlert fades the image from transparent to opaque white in 0.1 seconds and
 * starts the particles. HideAlert fades it back out over 0.5 seconds and disables the image only
 * when that fade ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace SYVOLIX.GUI
{
    public class AlertElement : MonoBehaviour
    {
        private Image image;
        [SerializeField]
        private ParticleSystem effect;

        Color dColor = new Color32(255, 255, 255, 255);
        Color tColor = new Color32(255, 255, 255, 0);
        private void Awake()
        {
            DOTween.Init();
            image = GetComponent<Image>();
            // Starting fully transparent keeps the alert invisible until ShowAlert runs.
            image.color = tColor;
        }
        private void OnEnable()
        {
            GameManager.InitGame += HideAlert;
            GameManager.OnGameEnded += HideAlert;
            CanvasGame.EnableAlert += ShowAlert;
            CanvasGame.DisableAlert += HideAlert;
        }

        /// <summary>
        /// Unsubscribing mirrors OnEnable, so the static events stop calling an alert that is
        /// disabled or destroyed.
        /// </summary>
        private void OnDisable()
        {
            GameManager.InitGame -= HideAlert;
            GameManager.OnGameEnded -= HideAlert;
            CanvasGame.EnableAlert -= ShowAlert;
            CanvasGame.DisableAlert -= HideAlert;
        }

        void ShowAlert()
        {
            // Stops a fade-out still running, whose completion would hide the image again.
            image.DOKill();
            image.enabled = true;
            image.color = tColor;
            effect.Play();
            image.DOColor(dColor, 0.1f);
        }

        void HideAlert()
        {
            image.DOColor(tColor, 0.5f)
                .OnComplete(() =>
                image.enabled = false);
            
            effect.Stop();
        }
    }
}
