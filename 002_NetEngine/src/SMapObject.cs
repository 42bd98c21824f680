/*
 * Asset that pairs an id with a GameObject, a center and a size, which defaults to 10 by 10.
 */
using UnityEngine;

public class SMapObject : ScriptableObject {

    public string id;
    public GameObject gameObject;
    public Vector2 center;
    public Vector2 size = new Vector2(10, 10);
}
