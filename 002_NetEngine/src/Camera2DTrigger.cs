using UnityEngine;

// A 2D camera should have a collider2D trigger fitting the camera's
// viewport exactly.
//
// This component sizes the collider to the camera's viewport at startup.
[RequireComponent(typeof(BoxCollider2D))]
public class Camera2DTrigger : MonoBehaviour
{
    void Start()
    {
        Camera cam = GetComponent <Camera>();
        // An orthographic view is 2*orthographicSize tall and aspect times that wide. For example,
        // size 5 at 16:9 gives 17.78 x 10. It is sized only once, so later resizes are not
        // tracked.
        GetComponent<BoxCollider2D>().size = new Vector2(cam.aspect * cam.orthographicSize * 2, cam.orthographicSize * 2);
    }
}
