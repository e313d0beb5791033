/*
 * Plays a particle effect for duration seconds after each enable, then stops emission and
 * deactivates the object once the last particles are gone.
 */
using System.Collections;
using UnityEngine;

namespace SYVOLIX.Interaction
{
    public class TouchRipple : MonoBehaviour
    {
        [SerializeField]
        private GameObject player;
        [SerializeField]
        private float duration;
        ParticleSystem particle;

        private void Awake()
        {
            if (player == null)
                player = GameObject.FindGameObjectWithTag("Player");
            particle = GetComponent<ParticleSystem>();
        }
        private void OnEnable()
        {
            Invoke("Disabler", duration);
        }
        private void OnDisable()
        {
            // Ends a pending wait so it cannot switch the object off later.
            StopAllCoroutines();
        }

        private void Disabler()
        {
            particle.Stop();
            // Unity cannot start a coroutine on an inactive object, so the wait is only started
            // while active.
            if (gameObject != null && gameObject.activeInHierarchy)
                StartCoroutine(Deactivator());
        }

        private IEnumerator Deactivator()
        {
            // isStopped becomes true only after the stopped system's live particles have died.
            yield return new WaitUntil(() => particle.isStopped);
            gameObject.SetActive(false);
        }
    }
}
