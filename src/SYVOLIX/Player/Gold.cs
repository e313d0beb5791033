/*
 * Shows a gold pickup sprite above the player each time GameManager raises OnGoldAcquired.
 * PlayEffect moves the object 2 units above the player, shows the sprite and plays the sound when
 * audio is unmuted. It then tweens the object to local y 0.5 over one second and hides the sprite
 * when the tween completes. The handler is subscribed only while the component is enabled.
 */
using SYVOLIX;
using DG.Tweening;
using UnityEngine;

namespace SYVOLIX.Player
{
    public class Gold : MonoBehaviour
    {
        [SerializeField]
        private GameObject player;
        [SerializeField]
        private AudioSource sfx;

        private SpriteRenderer sprite;
        
        private void Awake()
        {
            if (player == null)
            {
                player = GameObject.FindGameObjectWithTag("Player");
            }

            DOTween.Init();

            sprite = GetComponent<SpriteRenderer>();
            // Hidden until the first pickup.
            sprite.enabled = false;
        }

        private void OnEnable()
        {
            GameManager.OnGoldAcquired += PlayEffect;
        }

        private void OnDisable()
        {
            GameManager.OnGoldAcquired -= PlayEffect;
        }

        void PlayEffect()
        {
            Vector3 playerPos = player.transform.position;
            transform.position = new Vector3(playerPos.x, playerPos.y + 2f, playerPos.z);

            sprite.enabled = true;
            // Plays only when the volume is Unmute, unlike Player.PlayTouchSfx, which plays for
            // anything but Mute.
            if (AudioSettings.Volume == Volume.Unmute)
            {
                sfx.Play();
            }
            // 0.5 is a target local height, not an offset, so the end point does not depend on
            // where the player stands.
            transform.DOLocalMoveY(0.5f, 1f).OnComplete(
                () => {
                    sprite.enabled = false;
                }
            );
        }
    }
}
