/*
 * Sinks the background to local Y -5 over 0.25 s whenever a world drop fires, then returns it over
 * 0.5 s to the Y read at Awake. Unlike the parallax layers, it drops in any game state.
 */
using UnityEngine;
using DG.Tweening;

namespace SYVOLIX.World
{
    public class FixedBackground : MonoBehaviour
    {
        #region Members
        private float yConst;
        private float targetYPos = -5.0f;
        private float dropSpeed = 0.25f;
        private float revertingSpeed = 0.5f;
        #endregion
        
        #region Unity Hook
        private void Awake()
        {
            DOTween.Init ();
            yConst = transform.position.y;
        }
        #endregion

        #region Custom Events
        private void OnEnable()
        {
            WorldManager.DropWorld += DoChange;
        }

        private void OnDisable()
        {
            WorldManager.DropWorld -= DoChange;
        }
        #endregion

        #region Custom Methods
        private void DoChange (WorldData data) {
            transform.DOLocalMoveY (targetYPos, dropSpeed)
                .OnComplete (
                    delegate {
                        RevertPosition ();
                    }
                );
        }

        /// <summary>
        /// Always returns to the Awake height, so a second drop in mid-animation still settles at
        /// the original position.
        /// </summary>
        private void RevertPosition() {
            transform.DOLocalMoveY (yConst, revertingSpeed);
        }
        #endregion
    }
}
