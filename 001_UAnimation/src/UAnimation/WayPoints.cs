/*
 * Defines a path through serialized points and samples it in world space. The beziers property
 * builds, once and then caches, one curve per consecutive pair of points from the start point's
 * position and rightTargent and the end point's position and leftTargent; Eval samples that list
 * and maps the result through the object's local-to-world matrix.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UAnimation
{
    public class WayPoints:MonoBehaviour
    {

        public BezierList beziers
        {
            get{
                // Built on first use only, so edits to the points made afterwards are not picked
                // up.
                if(_bezierList==null)
                {
                    List<Bezier> beziers = new List<Bezier>();
                    if(_positions.Count>0)
                    {
                        for (int i = 0; i < _positions.Count-1; i++)
                        {
                            Point st = _positions[i];
                            Point ed = _positions[i+1];
                            Bezier bezier = new Bezier(st.position, st.rightTargent, ed.position, ed.leftTargent); 
                            beziers.Add(bezier);
                        }

                    }
                    _bezierList = new BezierList(beziers);
                }
                return _bezierList;
            }
        }
        BezierList _bezierList;

        [System.Serializable]
        public class Point
        {
            public Vector3 position;
            public Vector3 leftTargent = Vector3.left;
            public Vector3 rightTargent = Vector3.right;
        }


        [SerializeField]
        List<Point> _positions = new List<Point>();
        

        public Vector3 Eval( float t )
        {
            if(_positions.Count==0)
            {
                return Vector3.zero;
            }
            // A single point yields no segments, so its stored position is returned directly.
            if(beziers.Count==0)
            {
                return _positions[0].position;
            }
            Vector3 v = beziers.Eval(t);
            return transform.localToWorldMatrix.MultiplyPoint3x4(v);
        }
    }
}
