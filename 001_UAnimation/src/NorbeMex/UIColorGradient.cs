/*
 * Recolors a UI graphic's mesh with a vertical, horizontal or two-way color gradient. As a mesh
 * effect, it receives the built vertices, rewrites each vertex color and rebuilds the triangle
 * stream. Whole mode interpolates by each vertex's position within the mesh's bounding box, while
 * Text mode colors each six-vertex quad by corner, so every glyph gets its own gradient. Every
 * property setter calls Refresh, which marks the Graphic's vertices dirty so the change shows on
 * the next rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorbeMex
{
    [AddComponentMenu("UI/Effects/UIColorGradient")]
    [RequireComponent(typeof(Graphic))]
    public class UIColorGradient : BaseMeshEffect
    {
        public enum GradientMeshType
        {
            Whole,
            Text,
        }
        public enum GradientDirection
        {
            Vertical,
            Horizontal,
            Both,
        }
        #region params
        [SerializeField]
        private GradientMeshType _meshType = GradientMeshType.Whole;
        [SerializeField]
        private GradientDirection _direction = GradientDirection.Vertical;
        [SerializeField]
        private Color _colorTop = Color.white;
        [SerializeField]
        private Color _colorBottom = Color.white;
        [SerializeField]
        private Color _colorLeft = Color.white;
        [SerializeField]
        private Color _colorRight = Color.white;
        /// <summary>
        /// Looked up and cached by Refresh on first use.
        /// </summary>
        private Graphic _graphic;
        #endregion

        #region PublicProperty
        public GradientMeshType meshType
        {
            get { return _meshType; }
            set
            {
                _meshType = value;
                Refresh();
            }
        }
        public GradientDirection direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                Refresh();
            }
        }
        public Color colorTop
        {
            get { return _colorTop; }
            set
            {
                _colorTop = value;
                Refresh();
            }
        }
        public Color colorBottom
        {
            get { return _colorBottom; }
            set
            {
                _colorBottom = value;
                Refresh();
            }
        }
        public Color colorLeft
        {
            get { return _colorLeft; }
            set
            {
                _colorLeft = value;
                Refresh();
            }
        }
        public Color colorRight
        {
            get { return _colorRight; }
            set
            {
                _colorRight = value;
                Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Reads the current geometry as a triangle list of six vertices per quad, recolors it,
        /// then clears the helper and re-adds the list. Text mode relies on that six-vertex
        /// grouping.
        /// </summary>
        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive())
                return;

            List<UIVertex> verts = new List<UIVertex>();
            vertexHelper.GetUIVertexStream(verts);

            ModifyVertices(ref verts);

            vertexHelper.Clear();
            vertexHelper.AddUIVertexTriangleStream(verts);
        }

        /// <summary>
        /// Colors are assigned, not blended, so the Graphic's own vertex color is replaced;
        /// multiplying by white leaves the gradient colors unchanged.
        /// </summary>
        public void ModifyVertices(ref List<UIVertex> verts)
        {
            if (!IsActive() || verts == null || verts.Count == 0)
                return;

            // Whole mode spreads one gradient over the entire mesh, so all the glyphs of a text
            // share a single gradient.
            if (_meshType == GradientMeshType.Whole)
            {
                // Finds the extent of all vertices; each normalized position below is measured
                // relative to this range.
                float minX = 0, maxX = 0, minY = 0, maxY = 0;

                foreach (UIVertex vert in verts)
                {
                    maxX = Mathf.Max(maxX, vert.position.x);
                    maxY = Mathf.Max(maxY, vert.position.y);
                    minX = Mathf.Min(minX, vert.position.x);
                    minY = Mathf.Min(minY, vert.position.y);
                }
                float dy = maxY - minY;
                float dx = maxX - minX;
                UIVertex vertex = verts[0];
                for (int i = 0; i < verts.Count; ++i)
                {
                    //渐变百分比
                    vertex = verts[i];
                    // Example: with minY at -50 and maxY at 50, a vertex at y 0 gives perY 0.5,
                    // halfway between the bottom and top colors. Color.Lerp clamps the fraction to
                    // the range 0 to 1.
                    float perY = (vertex.position.y - minY) / dy;
                    float perX = (vertex.position.x - minX) / dx;

                    Color multColor = Color.white;
                    Color verticalColor = Color.Lerp(_colorBottom, _colorTop, perY);
                    Color horizontalColor = Color.Lerp(_colorLeft, _colorRight, perX);

                    switch (_direction)
                    {
                        case GradientDirection.Both:
                            // Both multiplies the two gradients component-wise, so a white side
                            // leaves the other gradient unchanged.
                            vertex.color = multColor * verticalColor * horizontalColor;
                            break;
                        case GradientDirection.Vertical:
                            vertex.color = multColor * verticalColor;
                            break;
                        case GradientDirection.Horizontal:
                            vertex.color = multColor * horizontalColor;
                            break;
                        default:
                            break;
                    }
                    verts[i] = vertex;
                }
            }
            else if (_meshType == GradientMeshType.Text)
            {
                // Text mode ignores positions and takes each corner's color directly from the
                // chosen edge colors.
                int corner = 0;
                UIVertex vertex = verts[0];
                for (int i = 0; i < verts.Count; ++i)
                {
                    vertex = verts[i];
                    // Position within the quad's two triangles. The branches below treat 0 and 5
                    // as top-left, 1 as top-right, 2 and 3 as bottom-right, and 4 as bottom-left.
                    corner = i % 6;
                    Color multColor = Color.white;
                    switch (_direction)
                    {
                        case GradientDirection.Both:
                            if (corner == 0 || corner == 5)
                                vertex.color = multColor * _colorTop * _colorLeft;
                            else if (corner == 1)
                                vertex.color = multColor * _colorTop * _colorRight;
                            else if (corner == 2 || corner == 3)
                                vertex.color = multColor * _colorBottom * _colorRight;
                            else
                                vertex.color = multColor * _colorBottom * _colorLeft;
                            break;
                        case GradientDirection.Vertical:
                            if (corner == 0 || corner == 1 || corner == 5)
                                vertex.color = multColor * _colorTop;
                            else
                                vertex.color = multColor * _colorBottom;
                            break;
                        case GradientDirection.Horizontal:
                            if (corner == 0 || corner == 4 || corner == 5)
                                vertex.color = multColor * _colorLeft;
                            else
                                vertex.color = multColor * _colorRight;
                            break;
                        default:
                            break;
                    }
                    verts[i] = vertex;
                }
            }
        }
        /// <summary>
        /// Caches the Graphic and marks its vertices dirty so that ModifyMesh runs again; does
        /// nothing if no Graphic is found.
        /// </summary>
        public void Refresh()
        {
            if (_graphic == null)
                _graphic = GetComponent<Graphic>();
            if (_graphic != null)
                _graphic.SetVerticesDirty();
        }
    }
}
