/*
 * Plays the player's death animation when a round ends and clears it before the next one. Awake
 * caches the bar and body SpriteRenderers and subscribes to GameManager. OnGameEnded runs
 * EnableEffects, which puts a bar under the player's x and a body copy on the player, then fades
 * the bar in as it drops and fades the body out as it rises. InitGame runs InitEffects, which
 * kills those tweens, hides both sprites and returns them to the origin. isEnabled stops a
 * repeated game-end event from restarting the animation until InitEffects clears it.
 */
using SYVOLIX;
using DG.Tweening;
using UnityEngine;

namespace SYVOLIX.Player
{
    public class DeathEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject player;
        [SerializeField]
        private GameObject bar;
        [SerializeField]
        private GameObject body;
        
        private SpriteRenderer barSprite;
        private SpriteRenderer bodySprite;        
        /// <summary>
        /// Each tp colour equals its default colour with alpha 0, so DOColor between the two
        /// changes only opacity.
        /// </summary>
        private Color32 defBarColor = new Color32(214, 130, 191, 255);
        private Color32 tpBarColor = new Color32(214, 130, 191, 0);
        private Color32 defBodyColor = new Color32(255, 255, 255, 255);
        private Color32 tpBodyColor = new Color32(255, 255, 255, 0);

        private bool isEnabled;

        private void Awake()
        {
            if (player == null)
            {
                // Falls back to the tagged object only when none was assigned in the Inspector.
                player = GameObject.FindGameObjectWithTag("Player");
            }

            DOTween.Init();

            // bar and body have no fallback lookup, so both must be set in the Inspector before
            // Awake runs.
            barSprite = bar.GetComponent<SpriteRenderer>();
            bodySprite = body.GetComponent<SpriteRenderer>();

            GameManager.InitGame += InitEffects;
            GameManager.OnGameEnded += EnableEffects;
        }

        /// <summary>
        /// Removes the handlers from the static events so a destroyed object is not called on later
        /// rounds.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.InitGame -= InitEffects;
            GameManager.OnGameEnded -= EnableEffects;
        }

        void InitEffects()
        {
            isEnabled = false;

            // Stops the last round's tweens, which run for up to 3 seconds after the game ends.
            bar.transform.DOKill();
            body.transform.DOKill();
            barSprite.DOKill();
            bodySprite.DOKill();

            barSprite.enabled = false;
            bodySprite.enabled = false;

            bar.transform.position = Vector3.zero;
            body.transform.position = Vector3.zero;
        }

        void EnableEffects()
        {
            if (!isEnabled)
            {
                isEnabled = true;
                Vector3 playerPos = player.transform.position;

                // The bar starts at y 0 and drops to local y -3 over 2 s, while its alpha rises
                // from 0 to 255 in the first 0.5 s.
                bar.transform.position = new Vector3(playerPos.x, 0f, 0f);
                barSprite.color = tpBarColor;
                barSprite.enabled = true;
                barSprite.DOColor(defBarColor, 0.5f);
                bar.transform.DOLocalMoveY(-3f, 2f);

                // The body starts fully opaque on the player and rises to local y 3 while fading
                // out, both over 3 s.
                body.transform.position = new Vector3(playerPos.x, playerPos.y, 0f);
                bodySprite.color = defBodyColor;
                bodySprite.enabled = true;
                bodySprite.DOColor(tpBodyColor, 3f);
                body.transform.DOLocalMoveY(3f, 3f);
            }
        }
    }
}
