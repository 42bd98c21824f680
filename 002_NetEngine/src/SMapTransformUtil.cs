/*
 * Converts points and vectors between world space, called 2D here, and the local space of
 * SMapGenerater.Instance.pathMesh, called 3D. It also raycasts from 2D positions to find ground
 * points and computes height ratios and depths. Plain conversions fall back to returning the input
 * when no generator exists. The ZeroHeight conversions drop a point or vector onto the plane of
 * pathMesh's local up axis.
 */
using UnityEngine;

public static class SMapTransformUtil
{
    static Plane _world3dPlane;

    private static Plane world3DPlane
    {
        get
        {
            // The plane is computed on first use and never recomputed, so later rotation of
            // pathMesh does not change it.
            if (!_isPlaneInited)
            {
                _isPlaneInited = true;
                // The plane normal is pathMesh's local up direction expressed in world space. The
                // plane passes through the world origin.
                Vector3 worldPlaneNormal = SMapGenerater.Instance.pathMesh.localToWorldMatrix.MultiplyVector(Vector3.up);
                _world3dPlane = new Plane(worldPlaneNormal, Vector3.zero);
            }
            return _world3dPlane;
        }
    }

    static bool _isPlaneInited = false;

    public static Vector3 ConvertWorld3DPointTo2D(Vector3 p)
    {
        var generator = SMapGenerater.Instance;
        if (generator != null)
        {
            // localToWorldMatrix turns pathMesh-local 3D coordinates into world 2D coordinates.
            // The next method does the reverse.
            return generator.pathMesh.localToWorldMatrix.MultiplyPoint3x4(p); 
        }
        return p;
    }

    public static Vector3 ConvertWorld2DPointTo3D(Vector3 p)
    {
        var generator = SMapGenerater.Instance;
        if (generator != null)
        {
            return generator.pathMesh.worldToLocalMatrix.MultiplyPoint3x4(p);
        }
        return p;
    }

    public static Vector3 ConvertWorld2DPointTo3DZeroHeight(Vector2 p)
    {
        float distance;
        // A plane with the cached normal, but passing through pathMesh's position, is cast along
        // +z from z = 0. Because the ray direction is a unit vector, the hit distance equals the
        // hit's z value. If the ray misses, Plane.Raycast returns false and the distance may be 0
        // or negative.
        new Plane(world3DPlane.normal, SMapGenerater.Instance.pathMesh.position).Raycast(new Ray(new Vector3(p.x, p.y, 0), Vector3.forward), out distance);
        // This point lies on a plane through pathMesh's origin that is normal to its local up
        // axis, so converting it gives a local y of about zero.
        var point3 = new Vector3(p.x, p.y, distance);
        return ConvertWorld2DPointTo3D(point3);
    }

    public static Vector3 ConvertWorld3DVectorTo2D(Vector3 vector)
    {
        return SMapGenerater.Instance.pathMesh.localToWorldMatrix.MultiplyVector(vector);
    }

    public static Vector3 ConvertWorld2DVectorTo3DZeroHeight(Vector2 vector)
    {
        float distance;
        // This uses the cached plane through the world origin, not through pathMesh.
        // MultiplyVector ignores translation, so the result is a direction with zero local height.
        world3DPlane.Raycast(new Ray(new Vector3(vector.x, vector.y, 0), Vector3.forward), out distance);
        return SMapGenerater.Instance.pathMesh.worldToLocalMatrix.MultiplyVector(new Vector3(vector.x, vector.y, distance));
    }

    /// <summary>
    /// convert from 2D position(mouse position or sprite base position) to 3D one;
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="target">Target.</param>
    public static bool RaycastWorld2DPointTo3D(Vector2 position, out Vector3 target)
    {
        // Up to six rays, nudged in y by the sequence 0, -2, +2, -4, +4, -6 so that a point in a
        // gap between colliders still finds ground. Integer division makes (i+1)/2 step as
        // 0,1,1,2,2,3.
        for (int i = 0; i < 6; i++)
        {
            Vector3 positionAboveObject = new Vector3(position.x, position.y + (i + 1) / 2 * (1 - i % 2 * 2) * 2, -1000);
            var ray = new Ray(positionAboveObject, new Vector3(0, 0, 1));
            RaycastHit hit;
            // Only the Default layer is hit (layer 0, mask 1). Each ray starts at z = -1000 and
            // reaches as far as z = 2000.
            if (Physics.Raycast(ray, out hit, 3000, 1 << (LayerMask.NameToLayer("Default"))))
            {
                target = SMapTransformUtil.ConvertWorld2DPointTo3D(hit.point);
                return true;
            }
        }
        // If all six rays miss, the result is false with a zero vector.
        target = Vector3.zero;
        return false;
    }

    public static bool RaycastWorld2DPointTo3DForNoBlur(Vector2 position, out Vector3 target)
    {
        // Same as the method above but with a single ray and no y nudging.
        Vector3 positionAboveObject = new Vector3(position.x, position.y, -1000);
        var ray = new Ray(positionAboveObject, new Vector3(0, 0, 1));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 3000, 1 << (LayerMask.NameToLayer("Default"))))
        {
            target = SMapTransformUtil.ConvertWorld2DPointTo3D(hit.point);
            return true;
        }
        else
        {
            target = Vector3.zero;
            return false;
        }
    }

    public static bool RaycastWorld2DPointToGetZ(Vector2 position, out Vector3 target)
    {
        Vector3 positionAboveObject = new Vector3(position.x, position.y, -3000);
        var ray = new Ray(positionAboveObject, new Vector3(0, 0, 1));
        RaycastHit hit;
        // This overload casts against all raycast layers, not just Default, and returns the world
        // hit point without converting it.
        if (Physics.Raycast(ray, out hit, 10000))
        {
            target = hit.point;
            return true;
        }
        else
        {
            target = Vector3.zero;
            return false;
        }
    }

    public static Vector3 RaycastWorld2DPointToGetZ(Vector2 position)
    {
        Vector3 positionAboveObject = new Vector3(position.x, position.y, -3000);
        var ray = new Ray(positionAboveObject, new Vector3(0, 0, 1));
        RaycastHit hit;
        // Unlike the out-parameter overload, this one is limited to the Default layer and logs an
        // error before returning zero on a miss.
        if (Physics.Raycast(ray, out hit, 10000, 1 << (LayerMask.NameToLayer("Default"))))
        {
            return hit.point;
        }
        else
        {
            Debug.LogError("GetRealPositionByXYERROR:" + position);
            return Vector3.zero;
        }
    }

    public static float heightMeter2DPerUnitBlock
    {
        get
        {
            var vec =  SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3(-1, 0, 1));   //格子边长（3D）
            // The result is the world-space y extent of the local vector (-1,0,1).
            return vec.y;
        }
    }

    public static float heightMeter3DTo2D
    {
        get
        {
            // The result is the world-space y extent of one local unit straight up.
            var vec = SMapTransformUtil.ConvertWorld3DVectorTo2D(new Vector3(0, 1, 0));   //1米换算成2D的距离
            return vec.y;
        }
    }

    public static float heightMeter3DPerUnitBlock
    {
        get
        {
            // This ratio says how many local up-units match one cell's world height. For example,
            // if the cell spans 0.8 and one unit up spans 0.4, the result is 2.
            return heightMeter2DPerUnitBlock / heightMeter3DTo2D;
        }
    }

    public static float CalculateDepthForItem(float x, float y, float baseLandline, float imageHeight, float worldHeight, int layer)
    {
        float z = -layer * 100;//暂时为了解决相机显示问题调整为*100
        // Worked example: y = 10, baseLandline = 0.2, imageHeight = 4, worldHeight = 1 and layer =
        // 1 give 10 - (0.3*4 + 3) - 100 = -94.2. A higher layer makes the result more negative.
        return y - ((0.5f - baseLandline) * imageHeight + worldHeight * 3) + z;
    }
}
