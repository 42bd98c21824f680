/*
 * A uGUI Graphic that draws nothing: each of its three mesh-building overrides only clears the
 * buffer it is given, so it adds no vertices.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace NorbeMex
{
    public class EmptyGraphic : Graphic
    {
        protected override void OnFillVBO(List<UIVertex> vbo)
        {
            vbo.Clear();
        }

        protected override void OnPopulateMesh(Mesh m)
        {
            m.Clear(false);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
