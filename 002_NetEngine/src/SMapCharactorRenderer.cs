/*
 * Sets this object's z from its y and the ground height under its parent, so depth follows map
 * position, also in edit mode. ChangeZ runs at Start, whenever the position changes, and when
 * UpdateHeightOffset is called. RealPosition returns the same z without heightOffset and does not
 * move the object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SMapCharactorRenderer : MonoBehaviour {

    public float _mapTop;
    public float _mapBottom;
    public float height;
    public float heightOffset;
    public float baseLine;
	public int layer;

    /// <summary>
    /// Divisor that turns the 3D ground height found under the parent into the height used for z.
    /// </summary>
    private const float MAP_TO3D_MAGIC_NUM = 0.8148f;
    private Vector3 _lastPos = Vector3.zero;

    /// <summary>
    /// Read lazily from SMapGenerater, where 0 means not loaded yet, so a real size of 0 is read
    /// again on every access. clear resets both values to force a new read.
    /// </summary>
    private float mapTop
    {
        get
        {
            if (_mapTop==0)
            {
                SMapGenerater smg = SMapGenerater.Instance;
                if (smg != null)
                {
                    _mapTop = smg.sizeX3D;
                }
            }
            return _mapTop;
        }
    }

    private float mapBottom
    {
        get
        {
            if (_mapBottom ==0)
            {
                SMapGenerater smg = SMapGenerater.Instance;
                if (smg != null)
                {
                    _mapBottom = -smg.sizeZ3D;
                }
            }
            return _mapBottom;
        }
    }

    // Use this for initialization
    void Start () {
        ChangeZ();
        clear();
    }

    void ChangeZ()
    {
        // The raycast result replaces the plain conversion when ground is hit. Example: y=5,
        // height=2 and heightOffset=0 give z=5-6=-1, and a larger heightOffset gives a smaller z.
        height = SMapTransformUtil.ConvertWorld2DPointTo3D(transform.parent.position).y / MAP_TO3D_MAGIC_NUM;
        Vector3 point;
        if (SMapTransformUtil.RaycastWorld2DPointTo3D((Vector2)transform.parent.position,out point))
        {
            height = point.y / MAP_TO3D_MAGIC_NUM;
        }

        var pos = new Vector3(transform.position.x, transform.position.y, transform.position.y - (height + heightOffset) * 3);
        transform.position = pos;
        // Storing the new position, z included, stops Update from running ChangeZ again on the
        // next frame.
        _lastPos = transform.position;
    }

    public Vector3 RealPosition()
    {
        height = SMapTransformUtil.ConvertWorld2DPointTo3D(transform.parent.position).y / MAP_TO3D_MAGIC_NUM;
        Vector3 point;
        if (SMapTransformUtil.RaycastWorld2DPointTo3D((Vector2)transform.parent.position, out point))
        {
            height = point.y / MAP_TO3D_MAGIC_NUM;
        }
        return new Vector3(transform.position.x, transform.position.y, transform.position.y - height * 3);
    }

    public void UpdateHeightOffset(float heightOffset)
    {
        this.heightOffset = heightOffset;
        ChangeZ();
    }

    // Update is called once per frame
    void Update () {
        if (_lastPos!= transform.position)
        {
            ChangeZ();
        }
    }

    public void clear()
    {
        _mapTop = 0;
        _mapBottom = 0;
    }


}
