/*
 * Shows an avatar-unlock notice. After OpenDelay seconds it shows mook, moves itself to the end of
 * its siblings so it draws on top, and displays the unlocked sprite from AchvManager. Two seconds
 * later every image and the text fade to transparent over 0.75 seconds. One second after that,
 * mook and this panel are deactivated, so each enable replays the whole sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVOLIX.GUI
{
    public class PanelNewAvatar : MonoBehaviour
    {
        public static float OpenDelay = 0f;

        [SerializeField]
        private GameObject mook;
        [SerializeField]
        private Image image;
        private Image[] imageComps;
        [SerializeField]
        private Text textComp;

        private Color32 dColor = new Color32(255, 255, 255, 255);
        private Color32 dColorBg = new Color32(0, 0, 0, 192);
        private Color32 dColorBeam = new Color32(229, 255, 68, 255);
        private Color32 tColor = new Color32(255, 255, 255, 0);

        void Awake()
        {
            DOTween.Init();
            imageComps = mook.transform.GetComponentsInChildren<Image>();
        }

        void OnEnable()
        {
            Invoke("EnablePanel", OpenDelay);
        }

        private void EnablePanel()
        {
            mook.SetActive(true);
            transform.SetAsLastSibling();

            // Colors are set by position in GetComponentsInChildren order: index 0 gets the
            // translucent black background, index 2 the beam color, and the rest opaque white.
            // This undoes the previous fade-out.
            for(int i=0; i<imageComps.Length; i++)
            {
                if(i == 0)
                {
                    imageComps[i].color = dColorBg;
                }
                else if(i == 2)
                {
                    imageComps[i].color = dColorBeam;
                }
                else
                {
                    imageComps[i].color = dColor;
                }
            }
            textComp.color = dColor;
            image.sprite = AchvManager.instance.UnlockedSprite;
            Vector2 spriteRect = image.sprite.rect.size;
            // Sets the image to twice the sprite's pixel size; for example, 64x64 becomes 128x128.
            image.GetComponent<RectTransform>().sizeDelta = spriteRect * 2f;

            Invoke("TweenColor", 2f);
        }

        private void TweenColor()
        {
            for(int i=0; i<imageComps.Length; i++)
            {
                imageComps[i].DOColor(tColor, 0.75f);
            }

            textComp.DOColor(tColor, 0.75f);

            Invoke("Deactivator", 1f);
        }

        private void Deactivator()
        {
            mook.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
