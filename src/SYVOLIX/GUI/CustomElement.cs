/*
 * One selectable tile in the avatar customization panel. In Start it loads the sprite and price
 * label from AvatarContainer, using its index. A click forwards that index to
 * PanelCustom.ChangeAvatar. When PanelCustom reports an unlock for the same index, the tile shows
 * a pooled beam effect behind its contents and hides it three seconds later. The read-only
 * properties expose the tile's serialized parts to other scripts; ImageBodySize, for example,
 * reads Index and LockedMask.
 */
using SYVOLIX.Interaction;
using SYVOLIX.Player;
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLIX.GUI
{
    public class CustomElement : MonoBehaviour
    {
        [SerializeField]
        private PanelCustom menu;
        /// <summary>
        /// Key into AvatarContainer.instance.AvatarDict, and the value compared against the index
        /// carried by AvatarUnlocked events.
        /// </summary>
        [SerializeField]
        private int index;
        [SerializeField]
        private Image imageComponent;
        [SerializeField]
        private Image selectedFrame;
        [SerializeField]
        private Image lockedMask;
        [SerializeField]
        private GameObject pricePanel;
        [SerializeField]
        private Text priceText;

        /// <summary>
        /// Kept so that Disabler can hide the beam after the delay.
        /// </summary>
        private GameObject beam;

        public int Index
        {
            get
            {
                return index;
            }
        }

        public Image ImageComponent
        {
            get
            {
                return imageComponent;
            }
        }

        public Image SelectedFrame
        {
            get
            {
                return selectedFrame;
            }
        }

        public Image LockedMask
        {
            get
            {
                return lockedMask;
            }
        }

        public GameObject PricePanel
        {
            get
            {
                return pricePanel;
            }
        }

        public Text PriceText
        {
            get
            {
                return priceText;
            }
        }

        #region Monobehaviour
        private void Awake()
        {
            // Subscribed in Awake, so a hidden tile still follows unlocks; removed when the tile
            // is destroyed.
            PanelCustom.AvatarUnlocked += this.OnUnlocked;
        }

        private void OnDestroy()
        {
            PanelCustom.AvatarUnlocked -= this.OnUnlocked;
        }

        private void Start()
        {
            AvatarData data = AvatarContainer.instance.AvatarDict[index];
            imageComponent.sprite = data.Sprite;
            switch (data.Type)
            {
                case AcqType.Purchase:
                    priceText.text = data.RequiredValue.ToString();
                    break;
                case AcqType.Video:
                    // Video avatars show the value StatusManager stores for data.Index instead of
                    // a price.
                    priceText.text = StatusManager.instance.VideoAvatarDict[data.Index].ToString();
                    break;
                case AcqType.Achievement:
                    // Achievement avatars show "?" instead of a price.
                    priceText.text = "?";
                    break;
            }
        }
        #endregion
        /// <summary>
        /// 구매를 처리합니다.
        /// </summary>
        public void ChangeAvatar()
        {
            menu.ChangeAvatar(index);
        }

        private void OnUnlocked(int index)
        {
            if (this.index == index)
            {
                beam = EffectsPool.instance.GetBeamEffect();
                // The beam is parented to the tile and centered on its anchor. Making it the first
                // sibling draws it behind the tile's images.
                beam.transform.SetParent(transform);
                beam.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                beam.transform.SetAsFirstSibling();
                beam.SetActive(true);
                // Invoke looks up the method by its name string, so renaming Disabler would
                // silently stop the beam from being hidden.
                this.Invoke("Disabler", 3.0f);
            }
        }

        private void Disabler()
        {
            beam.SetActive(false);
        }
    }
}
