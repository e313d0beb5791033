/*
 * Bounces four scenery objects in a seesaw as the score changes, and drops them with the world
 * when a new theme is dropped during play. Objects 0 and 2 rise by delta on odd scores and sink on
 * even ones, while objects 1 and 3 do the reverse. Each pair therefore alternates between its
 * resting height and delta above it. A new game snaps every object back to its Awake position.
 */
using UnityEngine;
using DG.Tweening;

namespace SYVOLIX.World
{
    public class JumpCountInteractables : MonoBehaviour
    {
        #region Unity Editor Fields
        [SerializeField]
        private GameObject player;
        [SerializeField]
        private GameObject[] objects;
        [SerializeField]
        private float delta = 0.75f;
        [SerializeField]
        private float speed = 0.1f;
        #endregion

        #region Members
        /// <summary>
        /// World positions taken at Awake, index-matched to objects. Both the new-game snap and the
        /// post-drop return use them.
        /// </summary>
        private Vector3[] oriPoses;
        private bool isBouncing;
        /// <summary>
        /// True from a drop until the last object finishes returning; score bounces are ignored
        /// during that time.
        /// </summary>
        private bool spriteChanging;
        /// <summary>
        /// Set when a drop ends, because all objects are back at rest. oddReset makes objects 1 and
        /// 3 skip their next downward step, and evenReset does the same for objects 0 and 2.
        /// </summary>
        private bool oddReset;
        private bool evenReset;

        private float targetYPos = -5.0f;
        private float dropSpeed = 0.25f;
        private float revertingSpeed = 0.5f;
        #endregion
        
        #region Unity Hook
        private void Awake()
        {
            if (player == null) {
                player = GameObject.FindGameObjectWithTag ("Player");
            }
            DOTween.Init ();
            oriPoses = new Vector3[objects.Length];
            for (int i = 0; i < oriPoses.Length; i++) {
                oriPoses [i] = objects [i].transform.position;
            }
        }
        #endregion

        #region Custom Events
        private void OnEnable()
        {
            GameManager.InitGame += InitObjectPos;
            GameManager.OnScoreUpdated += MoveObjects;
            WorldManager.DropWorld += DoDrop;
        }

        private void OnDisable()
        {
            GameManager.InitGame -= InitObjectPos;
            GameManager.OnScoreUpdated -= MoveObjects;
            WorldManager.DropWorld -= DoDrop;
        }
        #endregion

        #region Custom Methods
        private void InitObjectPos() {
            for (int i = 0; i < oriPoses.Length; i++) {
                objects [i].transform.position = oriPoses [i];
            }
        }

        private void MoveObjects()
        {
            // Score parity picks the direction: a score of 4 moves objects 0 and 2 down and
            // objects 1 and 3 up.
            float score = Singleton<GameManager>.instance.Score;
            if (spriteChanging) {
                return;
            }
            if (!isBouncing) {
                isBouncing = true;
                // Only indices 0 to 3 have branches, so extra objects never bounce. evenReset is
                // read at index 0 before index 2 clears it, and oddReset is read at index 1 before
                // index 3 clears it, so object order matters.
                for (int i = 0; i < objects.Length; i++) {
                    if (i == 0) {
                        if (score % 2 == 0) {
                            // After a drop, object 0 is already at rest, so its even-score step
                            // down is skipped.
                            if (evenReset) {
                                continue;
                            }
                            objects [i].transform.DOLocalMoveY (objects [i].transform.position.y - delta, speed);
                        } else {
                            if (evenReset) {
                                objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                            } else {
                                objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                            }
                        }
                    } else if (i == 2) {
                        if (score % 2 == 0) {
                            if (evenReset) {
                                evenReset = false;
                            } else {
                                objects [i].transform.DOLocalMoveY (objects [i].transform.position.y - delta, speed);
                            }
                        } else {
                            if (evenReset) {
                                evenReset = false;
                                objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                            } else {
                                objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                            }
                        }
                    } else if (i == 1) {
                        if (score % 2 == 0) {
                            objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                        } else {
                            // At score 1, objects 1 and 3 are still at rest from the start, so
                            // they have nothing to sink from.
                            if (score == 1 || oddReset) {
                                continue;
                            }
                            objects [i].transform.DOLocalMoveY (objects [i].transform.position.y - delta, speed);
                        }
                    } else if (i == 3) {
                        if (score % 2 == 0) {
                            if (oddReset) {
                                oddReset = false;
                            }
                            objects [i].transform.DOLocalMoveY (objects [i].transform.position.y + delta, speed);
                        } else {
                            if (score == 1 || oddReset) {
                                oddReset = false;
                                continue;
                            }
                            objects [i].transform.DOLocalMoveY (objects [i].transform.position.y - delta, speed);
                        }
                    }
                }
                isBouncing = false;
            }
        }

        private void DoDrop(WorldData data) {
            if (Singleton<GameManager>.instance.GameState != GameState.Playing) {
                return;
            }

            // Drops happen only during play. spriteChanging halts score bounces until the last
            // object is back.
            spriteChanging = true;
            for (int i = 0; i < objects.Length; i++) {
                // The index is copied on each iteration so every completion callback gets its own
                // index rather than the loop's final value.
                int count = i;
                objects [i].transform.DOLocalMoveY (targetYPos, dropSpeed)
                    .OnComplete (
                        delegate {
                            RevertPosition (count);
                        }
                    );
            }
        }

        private void RevertPosition (int count) {
            // The last object's return marks the end of the whole drop. All objects use the same
            // durations, so they finish together.
            if (count == objects.Length - 1) {
                objects [count].transform.DOLocalMoveY (oriPoses [count].y, revertingSpeed)
                .OnComplete (
                    delegate {
                        spriteChanging = false;
                    }
                );
                // The flags are set as the return starts. A score update during the return is
                // already blocked by spriteChanging, so the flags wait for the first update after
                // it.
                evenReset = true;
                oddReset = true;
            } else {
                objects [count].transform.DOLocalMoveY (oriPoses [count].y, revertingSpeed);
            }
        }
        #endregion
    }
}
