/*
 * Drives the in-game HUD. It shows the score padded to three digits, and in Challenge mode it
 * shows an alert image for whichever gameplay effect GameManager announces. Subscriptions are
 * added in OnEnable and removed in OnDisable, so a disabled canvas receives no score or effect
 * updates. SetAlertImage is the one handler for all eight effect events: it picks the sprite from
 * the event name and then raises EnableAlert, or raises DisableAlert when the effect is switched
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLIX.GUI
{
    public class CanvasGame : MonoBehaviour
    {
        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private GameObject alertObject;
        /// <summary>
        /// Taken from alertObject in Awake, so alertObject must carry an Image before any alert
        /// event arrives.
        /// </summary>
        private Image alertImage;
        [SerializeField]
        private Sprite upscaleCharacter;
        [SerializeField]
        private Sprite downscaleCharcter;
        [SerializeField]
        private Sprite flickerCharacter;
        [SerializeField]
        private Sprite upscaleGravity;
        [SerializeField]
        private Sprite scatterFireworks;
        [SerializeField]
        private Sprite reverseCamera;
        [SerializeField]
        private Sprite shakeCamera;
        [SerializeField]
        private Sprite reverseDirection;

        /// <summary>
        /// Holds the last value read from GameManager.instance.Score; it is used only to build the
        /// padded text.
        /// </summary>
        private int score = 0;

        /// <summary>
        /// Static events, so listeners subscribe once for the class rather than per canvas
        /// instance.
        /// </summary>
        public static event CanvasEvent EnableAlert;
        public static event CanvasEvent DisableAlert;
        public delegate void CanvasEvent();

        #region Monobehaviour
        private void Awake()
        {
            alertImage = alertObject.GetComponent<Image>();
        }

        private void OnEnable()
        {
            GameManager.OnScoreUpdated += UpdateScore;
            GameManager.InitGame += InitScore;

            // All eight effect events share one handler; the eventName argument tells them apart.
            GameManager.UpscaleCharacter += SetAlertImage;
            GameManager.DownscaleCharacter += SetAlertImage;
            GameManager.FlickerCharacter += SetAlertImage;
            GameManager.UpscaleGravity += SetAlertImage;
            GameManager.ScatterFireworks += SetAlertImage;
            GameManager.ReverseCamera += SetAlertImage;
            GameManager.ShakeCamera += SetAlertImage;
            GameManager.ReverseDirection += SetAlertImage;
        }

        private void OnDisable()
        {
            GameManager.OnScoreUpdated -= UpdateScore;
            GameManager.InitGame -= InitScore;

            GameManager.UpscaleCharacter -= SetAlertImage;
            GameManager.DownscaleCharacter -= SetAlertImage;
            GameManager.FlickerCharacter -= SetAlertImage;
            GameManager.UpscaleGravity -= SetAlertImage;
            GameManager.ScatterFireworks -= SetAlertImage;
            GameManager.ReverseCamera -= SetAlertImage;
            GameManager.ShakeCamera -= SetAlertImage;
            GameManager.ReverseDirection -= SetAlertImage;
        }
        #endregion

        /// <summary>
        /// 점수 초기화를 처리합니다.
        /// </summary>
        private void InitScore()
        {
            // Matches the three-digit width that UpdateScore produces.
            scoreText.text = "000";
        }

        /// <summary>
        /// 점수 갱신을 처리합니다.
        /// </summary>
        private void UpdateScore()
        {
            score = GameManager.instance.Score;

            // Pads to three digits: 7 becomes "007", 42 becomes "042", and 100 or more is shown as
            // is, so 1234 becomes "1234".
            if (score < 10)
            {
                scoreText.text = "00" + score.ToString();
            }
            else if (score >= 10 && score < 100)
            {
                scoreText.text = "0" + score.ToString();
            }
            else
            {
                scoreText.text = score.ToString();
            }
        }

        /// <summary>
        /// A true value shows the alert for eventName and a false value hides it; outside Challenge
        /// mode both cases are ignored.
        /// </summary>
        private void SetAlertImage(bool value, string eventName)
        {
            if (GameManager.instance.GameMode == GameMode.Challenge)
            {
                if (value == true)
                {
                    // activeInHierarchy is also false when a parent is inactive, so this switches
                    // on only the object itself.
                    if (alertObject.activeInHierarchy == false)
                    {
                        alertObject.SetActive(true);
                    }

                    // eventName must match one of these exact strings. For any other name the
                    // previous sprite stays, but EnableAlert is still raised.
                    switch (eventName)
                    {
                        case "UpscaleCharacter":
                            alertImage.sprite = upscaleCharacter;
                            break;
                        case "DownscaleCharacter":
                            alertImage.sprite = downscaleCharcter;
                            break;
                        case "FlickerCharacter":
                            alertImage.sprite = flickerCharacter;
                            break;
                        case "UpscaleGravity":
                            alertImage.sprite = upscaleGravity;
                            break;
                        case "ScatterFireworks":
                            alertImage.sprite = scatterFireworks;
                            break;
                        case "ReverseCamera":
                            alertImage.sprite = reverseCamera;
                            break;
                        case "ShakeCamera":
                            alertImage.sprite = shakeCamera;
                            break;
                        case "ReverseDirection":
                            alertImage.sprite = reverseDirection;
                            break;
                    }
                    EnableAlert();
                }
                else
                {
                    DisableAlert();
                }
            }
        }
    }
}
