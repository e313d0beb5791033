/*
 * Swings this object between preset angles like a metronome. Every player collision tweens the z
 * rotation to the next entry of rotations over duration seconds, wrapping to the first entry after
 * the last.
 */
using UnityEngine;
using DG.Tweening;
using SYVOLIX.Player;

namespace SYVOLIX.Interaction
{
    public class Metronome2D : MonoBehaviour
    {
        [SerializeField]
        private float[] rotations;
        [SerializeField]
        private float duration;
        private int count;
        private int maxCount;

        private void Awake()
        {
            DOTween.Init();
            // Last valid index; with an empty array it is -1 and RotateTowards does nothing.
            maxCount = rotations.Length - 1;
        }
        private void OnEnable()
        {
            Player.Player.OnCollided += RotateTowards;
        }
        private void OnDisable()
        {
            Player.Player.OnCollided -= RotateTowards;
        }

        private void RotateTowards()
        {
            if (count <= rotations.Length - 1)
            {
                // Angles are absolute, not added: with rotations {30, -30} successive hits go to
                // 30, -30, 30 and so on.
                transform.DORotate(new Vector3(0, 0, rotations[count++]), duration);
                if (count > maxCount)
                    count = 0;
            }
        }
    }
}
