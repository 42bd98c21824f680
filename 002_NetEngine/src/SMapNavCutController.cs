/*
 * Places the child NavmeshCut at the 3D point under the parent's 2D position, sizes it and forces
 * a tile update. Setting forceUpdate in the inspector reruns this once.
 */
using UnityEngine;

public class SMapNavCutController:MonoBehaviour
{
    public bool forceUpdate;
    public Vector2 unwalkableSize;
    public Vector2 center;
    private void Start()
    {
        this.UpdatePosition();
    }

    private void Update ()
    {
        if (forceUpdate)
        {
            this.UpdatePosition();
            forceUpdate = false;
        }
    }

    public void UpdatePosition()
    {
        Vector3 position;
        // On a raycast miss the cut, its position and the tiles are left as they were.
        if (SMapTransformUtil.RaycastWorld2DPointTo3D(transform.parent.position, out position))
        {
            // Scales 2D sizes for the cut. unwalkableSize (6, 6) gives a rectangle of (1.414,
            // 2.828): x is divided by 3 and by √2, y is divided by 3 and multiplied by √2. A
            // center of (3, 0) gives (0.707, 0, 0).
            transform.GetChild(0).GetComponent<Pathfinding.NavmeshCut>().center = new Vector3(center.x,  0f,  center.y) / 3f / Mathf.Sqrt(2f);
            transform.GetChild(0).GetComponent<Pathfinding.NavmeshCut>().rectangleSize = new Vector2(unwalkableSize.x / 3f / Mathf.Sqrt(2f), unwalkableSize.y / 3f * Mathf.Sqrt(2f));
            var tileHandler = SMapGenerater.Instance.tileHandler;
            this.transform.position = position;
            tileHandler.ForceUpdate();
        }
    }

    private void OnDrawGizmos ()
    {
        var tempColor = Color.green;
        tempColor.a = 0.5f;
        Gizmos.color = tempColor;

        var size3 = new Vector3(this.unwalkableSize.x, this.unwalkableSize.y, 10f);
        // The gizmo uses the unscaled 2D size and offset around the parent, with a depth of 10.
        var position = new Vector3(this.transform.parent.position.x + this.center.x, this.transform.parent.position.y + this.center.y, this.transform.parent.position.z);
        Gizmos.DrawCube(position, size3);
    }
}
