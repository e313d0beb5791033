/*
 * Pulses an avatar tile's image and its locked mask with DOTween. Each loop restarts itself
 * through OnComplete callbacks. The mask loop runs while the mask is enabled, and the body loop
 * runs only while the mask is disabled. When PanelCustom reports a change or purchase for this
 * tile's index, the body gives a single larger pulse and then resumes its loop. Once the sprite is
 * set, the body rect is resized to 1.75 times the sprite's size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace SYVOLIX.GUI
{
    /// <summary>
    /// 이미지의 반짝거리는 Mask에 대한 크기를 컨트롤하는 클래스 입니다.
    /// </summary>
    public class ImageBodySize : MonoBehaviour
    {
        private RectTransform bodyRect;
        private RectTransform maskRect;

        private Image maskImage;
        private Image bodyImage;

        private CustomElement element;

        /// <summary>
        /// Copied in Awake from the CustomElement found in the parents, so this component must sit
        /// under one.
        /// </summary>
        private int index;

        #region  Monobehaviour
        private void Awake()
        {
            DOTween.Init();
            bodyRect = GetComponent<RectTransform>();
            bodyImage = GetComponent<Image>();
            element = GetComponentInParent<CustomElement>();
            index = element.Index;

            maskRect = element.LockedMask.gameObject.GetComponent<RectTransform>();
            maskImage = element.LockedMask.gameObject.GetComponent<Image>();

            // Subscribed in Awake and removed in OnDestroy, so the tile still hears these events
            // while it is disabled.
            PanelCustom.AvatarChanged += ScaleBody;
            PanelCustom.AvatarPurchased += ScaleBody;
        }

        private void OnDestroy()
        {
            PanelCustom.AvatarChanged -= ScaleBody;
            PanelCustom.AvatarPurchased -= ScaleBody;
        }

        private void OnEnable()
        {
            // Both loops wait until their sprite is assigned before their first tween.
            StartCoroutine(DOScaleMask());
            StartCoroutine(DOScaleBody());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            bodyRect.DOKill();
            maskRect.DOKill();
        }

        private void Start()
        {
            StartCoroutine(ResizeRect());
        }

        #endregion

        /// <summary>
        /// Mask를 커졌다 작아졌다하게 만드는 처리
        /// </summary>
        private IEnumerator DOScaleMask()
        {
            yield return new WaitUntil(() => { return maskImage.sprite != null; });
            ScaleMask();
        }

        /// <summary>
        /// Mask를 커졌다 작아졌다하게 만드는 처리
        /// </summary>
        private void ScaleMask(bool value = true)
        {
            // The loop ends once the mask is disabled. Only OnEnable restarts it.
            if (maskImage.enabled == false)
            {
                maskRect.DOKill();
                return;
            }

            // The flag flips on every call. The default true becomes false, so the first tween
            // goes to 1, then 1.05, then 1, switching every 0.5 seconds.
            value = !value;
            if (value == true)
            {
                maskRect.DOScale(1.05f, .5f).OnComplete(delegate { ScaleMask(value); });
            }
            else
            {
                maskRect.DOScale(1, .5f).OnComplete(delegate { ScaleMask(value); });
            }
        }

        /// <summary>
        /// Body를 커졌다 작아졌다하게 만드는 처리
        /// </summary>
        private IEnumerator DOScaleBody()
        {
            yield return new WaitUntil(() => { return bodyImage.sprite != null; });
            ScaleBody();
        }

        /// <summary>
        /// Body를 커졌다 작아졌다하게 만드는 처리
        /// </summary>
        private void ScaleBody(int index)
        {
            // This int overload handles the panel events. It pulses only the matching tile up to
            // 1.05, then calls the bool overload with its default value, which returns the scale
            // to 1 and resumes the loop.
            if (this.index == index)
            {
                // Ends the running loop first, so the pulse and the loop it restarts are the only
                // chain on the rect.
                bodyRect.DOKill();
                bodyRect.DOScale(1.05f, .5f).OnComplete(delegate { ScaleBody(); });
            }
        }

        /// <summary>
        /// Body를 커졌다 작아졌다하게 만드는 처리
        /// </summary>
        private void ScaleBody(bool value = true)
        {
            // The body loop runs only while the mask is hidden, so the body and mask loops never
            // run together.
            if (maskImage.enabled == true)
            {
                bodyRect.DOKill();
                return;
            }

            value = !value;
            if (value == true)
            {
                bodyRect.DOScale(1.05f, .5f).OnComplete(delegate { ScaleBody(value); });
            }
            else
            {
                bodyRect.DOScale(1, .5f).OnComplete(delegate { ScaleBody(value); });
            }
        }


        /// <summary>
        /// Image크기에 맞추어 Rect크기를 조정합니다.
        /// </summary>
        private IEnumerator ResizeRect()
        {
            yield return new WaitUntil(() => { return bodyImage.sprite != null; });
            Vector2 imageSize = bodyImage.sprite.rect.size;
            // For example, a 100×80 pixel sprite gives a sizeDelta of 175×140.
            bodyRect.sizeDelta = imageSize * 1.75f;
        }
    }
}
