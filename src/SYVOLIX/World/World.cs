/*
 * Reskins one scenery set with the chosen theme whenever a world change fires. Every tree and
 * cloud renderer gets the single tree or cloud sprite. The sun, mountain and lighthouse renderers
 * each take their own sprite and must be assigned.
 */
using UnityEngine;

namespace SYVOLIX.World
{
    public class World : MonoBehaviour
    {
        #region Unity Editor Fields
        [SerializeField]
        private SpriteRenderer[] trees;
        [SerializeField]
        private SpriteRenderer sun;
        [SerializeField]
        private SpriteRenderer mountain;
        [SerializeField]
        private SpriteRenderer[] clouds;
        [SerializeField]
        private SpriteRenderer lighthouse;
        #endregion

        #region Custom Events
        private void OnEnable()
        {
            WorldManager.ChangeWorld += ChangeWorld;
        }

        private void OnDisable()
        {
            WorldManager.ChangeWorld -= ChangeWorld;
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// Fired both at game init for the instant pick and after the delay that follows a drop.
        /// </summary>
        private void ChangeWorld (WorldData data) {
            for (int i = 0; i < trees.Length; i++) {
                trees [i].sprite = data.Tree;
            }
            sun.sprite = data.Sun;
            mountain.sprite = data.Mountain;
            for (int i = 0; i < clouds.Length; i++) {
                clouds [i].sprite = data.Cloud;
            }
            lighthouse.sprite = data.Lighthouse;
        }
        #endregion
    }
}
