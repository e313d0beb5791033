/*
 * Runs a copy beside the player, on the left or right as set by onLeft. It deactivates itself on
 * load; each time it is enabled it snaps one unit beside the player, then Update keeps it two
 * units beside the player every frame while isDone is false. Each player collision turns it by 90,
 * 180 or -90 degrees, chosen with equal weight. Disappear, when passed false, switches the copy
 * off a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SYVOLIX.Player;

namespace SYVOLIX.Interaction
{
    public class PlayerClone : MonoBehaviour
    {
        [SerializeField]
        private bool onLeft;
        [SerializeField]
        private GameObject player;

        private bool isDone;
        /// <summary>
        /// Turn amounts in degrees, matched by position to the weights in rangeProbs.
        /// </summary>
        private float[] zRange = { 90, 180, -90 };
        private List<float> rangeProbs = new List<float>();

        private void Awake()
        {
            gameObject.SetActive(false);
            DOTween.Init();
            rangeProbs.Add(1);
            rangeProbs.Add(1);
            rangeProbs.Add(1);
        }

        private void OnEnable()
        {
            Player.Player.OnCollided += RandomizeRotation;
            var tempVec = player.transform.position;
            if (onLeft)
            {
                transform.position = new Vector3(tempVec.x - 1f, tempVec.y, tempVec.z);
            }
            else
            {
                transform.position = new Vector3(tempVec.x + 1f, tempVec.y, tempVec.z);
            }
        }

        private void OnDisable()
        {
            Player.Player.OnCollided -= RandomizeRotation;
        }

        private void Update()
        {
            if (!isDone)
            {
                var tempVec = player.transform.position;
                if (onLeft)
                {
                    transform.position = new Vector3(tempVec.x - 2f, tempVec.y, tempVec.z);
                }
                else
                {
                    transform.position = new Vector3(tempVec.x + 2f, tempVec.y, tempVec.z);
                }
            }
        }

        private void RandomizeRotation()
        {
            // Rotate is relative, so turns add up: two 90-degree picks leave it at 180 degrees
            // from where it started.
            transform.Rotate(new Vector3(0, 0, zRange[(int)GetRandomItem(rangeProbs)]));
        }

        /// <summary>
        /// Weighted pick returning an index: it subtracts each weight from a random point in [0,
        /// total] until the point falls inside one. With weights {1, 1, 1} and point 1.7, 1.7 is
        /// not below 1 and leaves 0.7, which is below the second weight, so index 1 (180 degrees)
        /// is returned.
        /// </summary>
        private float GetRandomItem(List<float> probs)
        {
            float total = 0;
            for (int i = 0; i < probs.Count; i++)
            {
                total += probs[i];
            }
            float randomPoint = Random.value * total;

            for (int i = 0; i < probs.Count; i++)
            {
                if (randomPoint < probs[i])
                {
                    return i;
                }
                else
                {
                    randomPoint -= probs[i];
                }
            }
            // Reached only when the point equals the total, since Random.value can return 1, so
            // the last index is used.
            return probs.Count - 1;
        }

        private void Disappear(bool value, GameManager.ChallengeEvent del)
        {
            if (!value)
            {
                isDone = false;
                Invoke("Deactivator", 1f);
            }
        }
        
        private void Deactivator()
        {
            gameObject.SetActive(false);
        }
    }
}
