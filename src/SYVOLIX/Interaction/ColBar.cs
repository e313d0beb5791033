/*
 * Plays a row of bar effects in sequence and then switches itself off. Each enable activates
 * childrenBars one at a time, interval seconds apart, then waits until the last bar's
 * ParticleSystem has stopped before deactivating every bar and this object. With 3 bars and
 * interval 0.1, the bars appear at 0.1, 0.2 and 0.3 s.
 */
using UnityEngine;
using System.Collections;

namespace SYVOLIX.Interaction
{
    public class ColBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] childrenBars;
        [SerializeField]
        private float interval;
        /// <summary>
        /// Index of the next bar to show; reset on disable so a reused object starts again from the
        /// first bar.
        /// </summary>
        private int count;

        private void OnEnable()
        {
            StartCoroutine(EnableChildren());
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            count = 0;
        }

        private IEnumerator EnableChildren()
        {
            while (childrenBars.Length > count)
            {
                yield return new WaitForSeconds(interval);
                childrenBars[count].SetActive(true);
                count++;
            }
            count = 0;
            StartCoroutine(Deactivator());
        }

        private IEnumerator Deactivator()
        {
            // Only the last bar's ParticleSystem is watched, so it must have one; the other bars
            // are switched off when it stops, whatever their own state.
            yield return new WaitUntil(() => childrenBars[childrenBars.Length - 1].GetComponent<ParticleSystem>().isStopped);
            for (var i = 0; i < childrenBars.Length; i++)
            {
                childrenBars[i].SetActive(false);
            }
            gameObject.SetActive(false);
        }
    }
}
