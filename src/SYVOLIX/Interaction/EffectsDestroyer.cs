/*
 * Switches its object off extTime seconds after every enable, one second by default.
 */
using UnityEngine;

namespace SYVOLIX.Interaction
{
    public class EffectsDestroyer : MonoBehaviour
    {
        [SerializeField]
        private float extTime = 1f;
        private void OnEnable()
        {
            Invoke("Deactivator", extTime);
        }
        private void Deactivator()
        {
            gameObject.SetActive(false);
        }
    }
}
