/*
 * Shakes the camera through DOTween at two strengths. Each player collision adds a brief 0.2 s
 * shake, but only while no long shake is running. GameManager.ShakeCamera(true) starts a 10 s
 * shake and sets eventTriggered, and ShakeCamera(false) or InitGame kills the camera's tweens and
 * glides it back to (0, 0, -10) over one second.
 */
using DG.Tweening;
using UnityEngine;
using SYVOLIX.Player;

namespace SYVOLIX.Interaction
{
    public class CameraShaker : MonoBehaviour
    {
        private Camera cam;
        /// <summary>
        /// True while the long shake runs; it suppresses collision shakes so they don't stack on
        /// top of it.
        /// </summary>
        private bool eventTriggered;

        private void Awake()
        {
            DOTween.Init();
            cam = GetComponent<Camera>();
        }

        private void OnEnable()
        {
            Player.Player.OnCollided += QuiverCamera;
            GameManager.ShakeCamera += ShakeCamera;
            GameManager.InitGame += InitCamera;
        }

        private void OnDisable()
        {
            Player.Player.OnCollided -= QuiverCamera;
            GameManager.ShakeCamera -= ShakeCamera;
            GameManager.InitGame -= InitCamera;
        }

        private void QuiverCamera()
        {
            if (!eventTriggered)
                cam.DOShakePosition(0.2f, 0.1f, 1, 45, true);
        }

        private void InitCamera()
        {
            ShakeCamera(false, null);
        }

        private void ShakeCamera(bool value, string eventName)
        {
            if (value)
            {
                eventTriggered = true;
                cam.DOShakePosition(10f, 0.25f, 15, 45, false);
            }
            else
            {
                eventTriggered = false;
                // Killing the camera's tweens first keeps the running shake from fighting the move
                // back.
                cam.DOKill();
                transform.DOMove(new Vector3(0f, 0f, -10f), 1f);
            }
        }
    }
}
