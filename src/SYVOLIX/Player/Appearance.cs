/*
 * Sets the player's SpriteRenderer to the chosen avatar and swaps in a gift sprite around gift
 * events. Init runs after StatusManager's auth: it reads the saved avatar index under the BODY
 * key, falls back to index 1 when the key is missing or the index is not among AvatarContainer's
 * avatars, and marks the component initialized. Purchases and changes from PanelCustom show the
 * new avatar and save its index. Player.GiftTouchDone shows the gift sprite, and gift ad end, gift
 * panel close, game init and game start restore the avatar, but only after Init has run.
 */
using UnityEngine;
using SYVOLIX.GUI;

namespace SYVOLIX.Player
{
    public class Appearance : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer avatar;
        [SerializeField]
        private Sprite giftReward;
        /// <summary>
        /// Key into AvatarContainer.AvatarDict for the avatar shown outside gifts; index 1 must
        /// exist there, as it is the fallback.
        /// </summary>
        private int avatarIdx;
        private const string BODY = "BODY";
        /// <summary>
        /// Guards RevertSprite, which can be raised before auth, when avatarIdx has not yet been
        /// read or checked.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// True when the search found a match; with an empty Avatars array the loop leaves it at
        /// its previous value.
        /// </summary>
        private bool containsIdx;

        private void OnEnable()
        {
            StatusManager.OnAuthDone += Init;
            PanelCustom.AvatarPurchased += ChangeSprite;
            PanelCustom.AvatarChanged += ChangeSprite;
            Player.GiftTouchDone += GiftDone;
            PanelGift.GiftAdFinished += RevertSprite;
            PanelGift.GiftPanelClosed += RevertSprite;
            GameManager.InitGame += RevertSprite;
            GameManager.OnGameStarted += RevertSprite;
        }

        private void OnDisable()
        {
            StatusManager.OnAuthDone -= Init;
            PanelCustom.AvatarPurchased -= ChangeSprite;
            PanelCustom.AvatarChanged -= ChangeSprite;
            Player.GiftTouchDone -= GiftDone;
            PanelGift.GiftAdFinished -= RevertSprite;
            PanelGift.GiftPanelClosed -= RevertSprite;
            GameManager.InitGame -= RevertSprite;
            GameManager.OnGameStarted -= RevertSprite;
        }

        private void Init()
        {
            var avatars = AvatarContainer.instance.Avatars;

            // If nothing, set index 1 as default
            if (PlayerPrefs.HasKey(BODY))
            {
                avatarIdx = PlayerPrefs.GetInt(BODY);
            }
            else
            {
                avatarIdx = 1;
                PlayerPrefs.SetInt(BODY, avatarIdx);
                PlayerPrefs.Save();
            }

            // Verify this idx is in Available avatar group
            foreach (var avatarData in avatars)
            {
                if (avatarIdx == avatarData.Index)
                {
                    containsIdx = true;
                    break;
                }
                else
                    containsIdx = false;
            }
            if (containsIdx)
            {
                // Set idx
                avatar.sprite = AvatarContainer.instance.AvatarDict[avatarIdx].Sprite;
                // Opaque white so the sprite shows in its own colours.
                avatar.color = new Color32(255, 255, 255, 255);
            }
            else
            {
                // The fallback is not written back, so BODY keeps the unknown index and the check
                // repeats on the next Init.
                avatarIdx = 1;
                avatar.sprite = AvatarContainer.instance.AvatarDict[avatarIdx].Sprite;
                avatar.color = new Color32(255, 255, 255, 255);
            }
            initialized = true;
        }

        private void ChangeSprite(int index)
        {
            avatar.sprite = AvatarContainer.instance.AvatarDict[index].Sprite;
            avatarIdx = index;
            // Saved at once so the choice survives a restart.
            PlayerPrefs.SetInt(BODY, index);
            PlayerPrefs.Save();
        }

        private void GiftDone()
        {
            avatar.sprite = giftReward;
            avatar.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        private void RevertSprite()
        {
            if (!initialized)
                return;
            
            if(avatar != null)
            {
                avatar.sprite = AvatarContainer.instance.AvatarDict[avatarIdx].Sprite;
                avatar.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}
