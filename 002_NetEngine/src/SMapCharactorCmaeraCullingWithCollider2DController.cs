/*
 * At Start, sizes a solid BoxCollider2D on this camera's object to the camera's visible world
 * area, and adds the collider if none exists.
 */
using UnityEngine;

public class SMapCharactorCmaeraCullingWithCollider2DController : MonoBehaviour {
    
    void Start()
    {
        var cam = GetComponent<Camera>();
        var visualField = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0)) - cam.ScreenToWorldPoint(Vector3.zero);
        var collider = gameObject.GetComponent<BoxCollider2D>();
        if (collider==null)
        {
            collider = gameObject.AddComponent<BoxCollider2D>();
        }
        collider.size = visualField;
        collider.isTrigger = false;
    }

}
