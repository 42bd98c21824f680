/*
 * Splits a simple polygon into triangles by ear clipping. The points are first ordered
 * counter-clockwise using the sign of the shoelace area. The algorithm repeatedly cuts off a
 * convex corner that contains no other remaining point, then removes that corner from the working
 * index list. It returns indices into the original point array, three per triangle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多边型的三角面化
/// </summary>
public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }

    /// <summary>
    /// 三角面化多边型
    /// </summary>
    /// <returns></returns>
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;

        // Fewer than three points give an empty index array.
        if (n < 3)
        {
            return indices.ToArray();
        }

        int[] V = new int[n];
        //将多边型的点按顺时针/逆时针方式排序
        if (Area() > 0)
        {
            // V maps working positions to original point indices. A positive area means
            // counter-clockwise order, which is kept. A negative or zero area makes the order
            // reversed.
            for (int v = 0; v < n; v++)
            {
                V[v] = v;
            }
        }
        else
        {
            for (int v = 0; v < n; v++)
            {
                V[v] = (n - 1) - v;
            }
        }

        int nv = n;

        //三角化多边型
        int count = 2 * nv;
        // The guard count is reset to 2*nv after each cut. If it runs out without a cut, the
        // points are not a valid polygon, and the triangles found so far are returned.
        int m = 0;
        for (int v = nv - 1; nv > 2;)
        {
            //如果陷入无限循环，说明不是有效的多边型
            if ((count--) <= 0)
            {
                return indices.ToArray();
            }

            // u, v and w are three consecutive working positions that wrap around at nv. v
            // advances by one each pass.
            int u = v;
            if (nv <= u)
            {
                u = 0;
            }

            v = u + 1;
            if (nv <= v)
            {
                v = 0;
            }

            int w = v + 1;
            if (nv <= w)
            {
                w = 0;
            }

            // Worked example for the unit square (0,0), (1,0), (1,1), (0,1): the first cut is
            // 3,0,1, then 1,2,3. The final reverse gives 3,2,1,1,0,3.
            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;

                a = V[u];
                b = V[v];
                c = V[w];

                indices.Add(a);
                indices.Add(b);
                indices.Add(c);

                m++;

                // Removes the clipped corner v by shifting the later entries down one slot.
                for (s = v, t = v + 1; t < nv; s++, t++)
                {
                    V[s] = V[t];
                }

                nv--;

                count = 2 * nv;
            }
        }

        // The list length is a multiple of three, so reversing it turns each triangle a,b,c into
        // c,b,a. This flips the winding from counter-clockwise to clockwise.
        indices.Reverse();
        return indices.ToArray();
    }

    /// <summary>
    /// 计算多边型面积
    /// </summary>
    /// <returns></returns>
    private float Area()
    {
        int n = m_points.Count;

        float A = 0.0f;
        // Shoelace sum over each edge from p to q. For the unit square (0,0), (1,0), (1,1), (0,1)
        // the sum is 2, so the area is 1 and positive.
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return A * 0.5f;
    }

    /// <summary>
    /// 从多边型中截取一个第V[w]点组成的三角型，
    /// 该三角型中不包括多边型其他点
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

        // The cross product of AB and AC must be positive. A reflex corner or three collinear
        // points (zero or negative value) is not cut.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
        {
            return false;
        }

        for (p = 0; p < n; p++)
        {
            // The triangle's own corners are skipped. All other remaining points are tested, even
            // ones far away.
            if ((p == u) || (p == v) || (p == w))
            {
                continue;
            }

            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 判断点P是否在三角型内
    /// </summary>
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // For counter-clockwise A, B, C, all three edge cross products are non-negative exactly
        // when P is inside. A point on an edge or corner also counts as inside and blocks the cut.
        return (aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f);
    }
}
