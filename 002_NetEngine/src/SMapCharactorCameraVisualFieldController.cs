/*
 * Makes a camera follow its parent while keeping its view inside the map's outline as projected to
 * 2D. Start measures half the visible world extent plus the extra offsets, and projects the four
 * 3D map corners to pl, pt, pr and pb. Update calls MoveCamera only when the parent has moved.
 * MoveCamera tests each view corner against one map edge and moves the camera back by any
 * overshoot.
 */
using UnityEngine;

public class SMapCharactorCameraVisualFieldController : MonoBehaviour {

    public float camDepth = -1000;
    private int width;
    private int height;
    private float xOffset;
    private float yOffset;
    public float xExtraOffset;
    public float yExtraOffset;
    Vector2 pl;
    Vector2 pt;
    Vector2 pr;
    Vector2 pb;
    Vector3 lastCheckPosition;

    // Use this for initialization
    void Start () {
        SMapGenerater generater = SMapGenerater.Instance;
        width = generater.sizeX3D;
        height = generater.sizeZ3D;
        var cam = GetComponent<Camera>();
        // The world points under the top-right and bottom-left screen pixels differ by the visible
        // world width and height. Start needs a Camera on this object.
        var visualField = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0)) - cam.ScreenToWorldPoint(Vector3.zero);
        xOffset = visualField.x / 2 + xExtraOffset;
        yOffset = visualField.y / 2 + yExtraOffset;

        pl = (Vector2)SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(0, 0, 0));
        pt = (Vector2)SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(0, 0, height));
        pr = (Vector2)SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(width, 0, height));
        pb = (Vector2)SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(width, 0, 0));
    }

    // Update is called once per frame
    void Update () {
        if (lastCheckPosition!= transform.parent.position)
        {
            MoveCamera();
            lastCheckPosition = transform.parent.position;
        }
    }

    private void MoveCamera()
    {
        // The view box corners around the parent are top-left (ll), top-right (tt), bottom-right
        // (rr) and bottom-left (bb). Each is checked against the edge on its side: pl-pt, pt-pr,
        // pr-pb and pb-pl.
        var ll = (Vector2)(transform.parent.position + new Vector3(-xOffset, yOffset));
        var tt = (Vector2)(transform.parent.position + new Vector3(xOffset, yOffset));
        var rr = (Vector2)(transform.parent.position + new Vector3(xOffset, -yOffset));
        var bb = (Vector2)(transform.parent.position + new Vector3(-xOffset, -yOffset));

        var nl = ReverseOffset(ll, pl, pt);
        var nt = ReverseOffset(tt, pr, pt);
        var nr = ReverseOffset(rr, pr, pb);
        var nb = ReverseOffset(bb, pl, pb);

        var result = new Vector3(transform.parent.position.x, transform.parent.position.y, camDepth);
        // Where a corner lies beyond its edge, as the two sign tests show, the gap is subtracted
        // to pull the view back in. The x and y come from the parent, and z stays camDepth.
        if (nl.x > ll.x && nl.y < ll.y)
        {
            var lo = (Vector3)(ll - nl);
            result -= lo;
        }
        if (nt.x < tt.x && nt.y < tt.y)
        {
            var to = (Vector3)(tt - nt);
            result -= to;
        }
        if (nr.x < rr.x && nr.y > rr.y)
        {
            var ro = (Vector3)(rr - nr);
            result -= ro;
        }
        if (nb.x > bb.x && nb.y > bb.y)
        {
            var bo = (Vector3)(bb - nb);
            result -= bo;
        }
        transform.position = result;
    }

    /// <summary>
    /// Moves p along direction (b,-1) onto the line p0-p1, where b is that line's dx/dy. The
    /// resulting y is the mean of p.y and the line's y at p.x. Example: p0=(0,0), p1=(2,2) and
    /// p=(2,0) give b=1 and the point (1,1).
    /// </summary>
    static Vector2 ReverseOffset(Vector2 p, Vector2 p0, Vector2 p1)
    {
        var b = (p1.x - p0.x) / (p1.y - p0.y);
        var v = Vector2.zero;
        v.y = ((p.x - p0.x) / b + p0.y + p.y) / 2.0f;
        v.x = b * (p.y - v.y) + p.x;
        return v;
    }

    void OnDrawGizmos()
    {
    }
}
