/*
 * Turns the camera view upside down and back. GameManager.ReverseCamera(true) sets the roll to 180
 * degrees at once, and ReverseCamera(false) or InitGame restores the upright rotation.
 * DoZoomAndFix tweens the orthographic size in to 2.4 or, on false, back out to 5.4 while moving
 * the camera to (0, 0, -10), each over 1.5 s.
 */
using UnityEngine;
using DG.Tweening;

namespace SYVOLIX.Interaction
{
    public class MainCamera : MonoBehaviour
    {
        [SerializeField]
        private GameObject player;

        private Camera cam;
        private Quaternion oriQuat;
        private Quaternion revQuat;

        private void Awake()
        {
            oriQuat = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            // A 180-degree roll about z flips the picture both horizontally and vertically.
            revQuat = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            transform.rotation = oriQuat;
            DOTween.Init();
            cam = GetComponent<Camera>();
        }

        private void OnEnable()
        {
            GameManager.ReverseCamera += ReverseCamera;
            GameManager.InitGame += InitCamera;
        }

        private void OnDisable()
        {
            GameManager.ReverseCamera -= ReverseCamera;
            GameManager.InitGame -= InitCamera;
        }

        private void DoZoomAndFix(bool value, GameManager.ChallengeEvent del)
        {
            if (value)
            {
                cam.DOOrthoSize(2.4f, 1.5f);
            }
            else
            {
                transform.DOLocalMove(new Vector3(0f, 0f, -10f), 1.5f);
                cam.DOOrthoSize(5.4f, 1.5f);
            }
        }
        private void InitCamera()
        {
            ReverseCamera(false, null);
        }
        private void ReverseCamera(bool value, string eventName)
        {
            if (value)
            {
                // Set directly rather than tweened, so the flip happens within a single frame.
                transform.rotation = revQuat;
            }else
                transform.rotation = oriQuat;
        }
    }
}
