/*
 * Chooses scenery themes at random and announces them to the backgrounds and scenery. At game init
 * it picks one instantly and hides the world renderers. RandomizeWorld fires DropWorld so the
 * layers animate down, then fires ChangeWorld after a short delay, showing the renderers again if
 * they were hidden. Neither picker repeats the current theme when there are at least two.
 */
using UnityEngine;
using System.Collections;

namespace SYVOLIX.World
{
    public class WorldManager : Singleton<WorldManager>
    {
        #region Custom Events
        public delegate void WorldEvent (WorldData data);
        public static event WorldEvent ChangeWorld;
        public static event WorldEvent DropWorld;
        #endregion

        #region Private Members
        private WorldData[] worlds;
		/// <summary>
		/// Starts past any real index, so the first pick is never rejected as a repeat.
		/// </summary>
		private int curIdx = 9999;
        [SerializeField]
        private SpriteRenderer[] renderers;
        private bool isHidden;
        #endregion

        #region Unity Hooks
        private void Start() {
            // Read in Start, after the scene objects' Awake calls, when WorldContainer's instance
            // is already set.
            worlds = Singleton<WorldContainer>.instance.Worlds;
            GameManager.InitGame += InstantRandomizeWorld;
            GameManager.InitGame += HideWorld;
        }
        #endregion

        #region Custom Methods
        private void DisplayWorld () {
            for (int i = 0; i < renderers.Length; i++) {
                renderers [i].enabled = true;
            }
            isHidden = false;
        }

        private void HideWorld () {
            for (int i = 0; i < renderers.Length; i++) {
                renderers [i].enabled = false;
            }
            isHidden = true;
        }

        public void RandomizeWorld()
		{
            int newIdx = 0;
            do {
                // GetRandomItem returns a whole index as a float, and flooring turns it back into
                // an int.
                newIdx = Mathf.FloorToInt(Picker.GetRandomItem(worlds.Length));
                // With a single theme, the repeat is accepted; otherwise the loop would never end.
                if (worlds.Length == 1) {
                    break;
                }
                if (newIdx != curIdx) {
                    break;
                }
            } while (curIdx == newIdx);
            
            DropWorld (worlds [newIdx]);
            StartCoroutine (DelayedChange (newIdx));
            curIdx = newIdx;
        }

        private void InstantRandomizeWorld()
        {
            int newIdx = 0;
            do {
                newIdx = Mathf.FloorToInt(Picker.GetRandomItem(worlds.Length));
                if (worlds.Length == 1) {
                    break;
                }
                if (newIdx != curIdx) {
                    break;
                }
            } while (curIdx == newIdx);
            
            ChangeWorld (worlds [newIdx]);
            curIdx = newIdx;
        }

        private IEnumerator DelayedChange (int idx) {
            if (!isHidden) {
                // The 0.4 s wait outlasts the 0.25 s drop tweens, so the swap lands during the
                // return.
                yield return new WaitForSeconds(0.4f);
                ChangeWorld (worlds [idx]);
            } else {
                yield return new WaitForSeconds (0.1f);
                ChangeWorld (worlds [idx]);
                DisplayWorld ();
            }
        }
        #endregion
    }
}
