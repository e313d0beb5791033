/*
 * Moves a background layer with the player for parallax, and plays a drop-and-return animation
 * when a world drop fires during play. Each frame the layer sits at its Awake position, offset by
 * the player's position scaled by xDelta and yDelta. While isChanging is set, Update stops doing
 * this so it does not overwrite the tweens.
 */
using UnityEngine;
using DG.Tweening;

namespace SYVOLIX.World {
    public class FlexibleBackground : MonoBehaviour {
		#region Unity Editor Fields
		[SerializeField]
		private GameObject player;
		[SerializeField]
        private bool fixedX;
        [SerializeField]
        private float xDelta;
        [SerializeField]
        private float yDelta;
		#endregion

        #region Members
        private float xConst;
        private float yConst;
        private bool isChanging;

        private float targetYPos = -10.0f;
        private float dropSpeed = 0.25f;
        private float revertingSpeed = 0.5f;
        #endregion

		#region Unity Hook
		private void Awake ()
		{
			if (player == null) {
				// Falls back to the object tagged Player when none is assigned in the editor.
				player = GameObject.FindGameObjectWithTag ("Player");
			}
			DOTween.Init ();
			xConst = transform.position.x;
            yConst = transform.position.y;
		}
		#endregion

		#region Custom Events
		private void OnEnable ()
		{
            WorldManager.DropWorld += DoDrop;
		}

		private void OnDisable ()
        {
            WorldManager.DropWorld -= DoDrop;
        }
		#endregion

		#region Unity Hooks
		private void Update ()
        {
            if (isChanging) {
                return;
            }
			Vector3 playerPos = player.transform.position;
            if (fixedX) {
				// The two-argument Vector3 constructor sets Z to 0.
				transform.position = new Vector3 (xConst, yConst + (playerPos.y * yDelta));
				return;
            }
			// The X offset is inverted: with xDelta 0.1 and the player at x = 5, the layer sits at
			// xConst - 0.5.
			transform.position = new Vector3 (xConst + (-playerPos.x * xDelta), yConst + (playerPos.y * yDelta));
		}
        #endregion

        #region Custom Methods
        private void DoDrop(WorldData data)
        {
            // Outside Playing, the layer keeps tracking the player instead of dropping.
            if (Singleton<GameManager>.instance.GameState != GameState.Playing) {
                return;
            }

            isChanging = true;
            transform.DOLocalMoveY (targetYPos, dropSpeed)
                .OnComplete (
                    delegate {
                        RevertPosition ();
                    }
                );
        }

        private void RevertPosition ()
        {
            transform.DOLocalMoveY (yConst, revertingSpeed)
                .OnComplete (
                    delegate {
                        // Tracking resumes only after the return tween completes.
                        isChanging = false;
                    }
                );
        }
        #endregion
    }
}
