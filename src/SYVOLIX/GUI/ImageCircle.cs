/*
 * Moves this UI element over the player every frame by converting the player's world position to
 * screen coordinates with the main camera. If no player is assigned, it finds the object tagged
 * Player.
 */
using UnityEngine;

namespace SYVOLIX.GUI
{
    public class ImageCircle : MonoBehaviour
    {
        [SerializeField]
        private GameObject player;
        private Camera cam;
        private RectTransform rect;

        private void Awake()
        {
            if(player==null)
            {
                player = GameObject.FindGameObjectWithTag("Player");
            }
            cam = Camera.main;
            rect = GetComponent<RectTransform>();
        }

        private void Update()
        {
            rect.position = cam.WorldToScreenPoint(player.transform.position);
        }
    }

}
