/*
 * Eases the camera toward a followed ant plus an offset each physics step, after moving a camera
 * left at the origin to a default spot.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    public Transform ant;
    public float smoothing;
    public Vector3 offset;

    private void Start()
    {
        if ((transform.position.x == 0) && (transform.position.y == 0) && (transform.position.z == 0))
        {
            transform.position = new Vector3(-10.5f, 6, -10);
        }
    }

    private void FixedUpdate()
    {
        if (ant == null) { return; }

        transform.position = Vector3.Lerp(transform.position, ant.position + offset, smoothing);
    }
}
