/*
 * Turns button presses into static events for the rest of the game. OnButtonClick raises OnTouched
 * at most once per re-arm: it clears touchable before raising, and only Player.Touchable sets it
 * again. ButtonClickOnGift raises OnTouchedGift on every press with no such gate; both are ignored
 * unless GameManager reports the Playing state. The gift button is shown when the gift panel opens
 * or its ad finishes, and hidden on game init, gift touch done or panel close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using SYVOLIX.GUI;

namespace SYVOLIX.Interaction
{
    public class TouchButton : MonoBehaviour
    {
        [SerializeField]
        GameObject giftTouchButton;
        public delegate void TouchEvent();
        public static event TouchEvent OnTouched;
        public static event TouchEvent OnTouchedGift;
        /// <summary>
        /// Starts true so the first press is accepted.
        /// </summary>
        private bool touchable = true;

        private void OnEnable()
        {
            Player.Player.Touchable += SetTouchable;
            GameManager.InitGame += DisableGiftButton;
            SYVOLIX.Player.Player.GiftTouchDone += DisableGiftButton;
            PanelGift.GiftPanelClosed += DisableGiftButton;
            PanelGift.GiftPanelOpened += EnableGiftButton;
            PanelGift.GiftAdFinished += EnableGiftButton;
        }

        private void OnDisable()
        {
            Player.Player.Touchable -= SetTouchable;
            GameManager.InitGame -= DisableGiftButton;
            SYVOLIX.Player.Player.GiftTouchDone -= DisableGiftButton;
            PanelGift.GiftPanelClosed -= DisableGiftButton;
            PanelGift.GiftPanelOpened -= EnableGiftButton;
            PanelGift.GiftAdFinished -= EnableGiftButton;
        }

        public void OnButtonClick()
        {
            if (GameManager.instance.GameState != GameState.Playing)
                return;
            if (touchable) {
                // Cleared before raising so a handler can re-arm it during the call without being
                // overwritten afterwards.
                touchable = false;
                OnTouched();
            }
        }

        private void SetTouchable(bool value)
        {
            touchable = value;
        }

        public void ButtonClickOnGift()
        {
            if (GameManager.instance.GameState != GameState.Playing)
                return;
            OnTouchedGift();
        }
        
        private void EnableGiftButton()
        {
            // The gift button is optional; without one these handlers do nothing.
            if (giftTouchButton != null)
            {
                giftTouchButton.SetActive(true);
            }
        }

        private void DisableGiftButton(){
            if (giftTouchButton != null)
            {
                giftTouchButton.SetActive(false);
            }
        }
    }

}
