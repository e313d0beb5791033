/*
 * Rotates its object around the Z axis by speed degrees every frame, unscaled by time.
 */
using UnityEngine;
public class ObjectRotator2D : MonoBehaviour {
    // Rotation speed
    [SerializeField]
    private float speed;
    Vector3 zAxis = new Vector3(0, 0, 1);

    void Update ()
    {
        transform.Rotate(zAxis * speed); // rotate on the Z axis

    }
}
