/*
 * Shows a particle effect that follows the player, then hides itself once its particles are gone.
 * Duration seconds after each enable it stops emitting, waits until the ParticleSystem reports
 * stopped, and deactivates the object. The player comes from the inspector or, if unset, is found
 * by the Player tag.
 */
using System.Collections;
using UnityEngine;

namespace SYVOLIX.Interaction
{
    public class TouchCircle : MonoBehaviour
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

        private void Update()
        {
            // Copies only x and y, so z is always 0.
            transform.position = new Vector3(player.transform.position.x, player.transform.position.y);
        }

        private void Disabler()
        {
            // Stop lets live particles fade out; isStopped turns true only after they are gone.
            particle.Stop();
            StartCoroutine(Deactivator());
        }

        private IEnumerator Deactivator()
        {
            yield return new WaitUntil(() => particle.isStopped);
            gameObject.SetActive(false);
        }
    }
}
