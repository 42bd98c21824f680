// Stand-in for UnityEngine.UI.GraphicRaycaster: hits the raycast-target graphics of its canvas whose
// rect holds the screen point and whose CanvasGroups and filters let the ray through.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [SerializeField] bool m_IgnoreReversedGraphics = true;
        /// <summary>
        /// Stored but never read here, so nothing blocks a hit; Unity casts 2D or 3D physics rays
        /// so that colliders in front of the canvas block it.
        /// </summary>
        [SerializeField] protected BlockingObjects m_BlockingObjects = BlockingObjects.None;

        public bool ignoreReversedGraphics { get => m_IgnoreReversedGraphics; set => m_IgnoreReversedGraphics = value; }
        public BlockingObjects blockingObjects { get => m_BlockingObjects; set => m_BlockingObjects = value; }

        Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null) return;
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            int depth = 0;
            var hits = new List<(Graphic graphic, int depth)>();
            foreach (var g in c.GetComponentsInChildren<Graphic>())
            {
                if (g.canvas != c || !g.isActiveAndEnabled) continue;
                int d = depth++;
                if (!g.raycastTarget || g.canvasRenderer.cull) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam)) continue;
                if (g.Raycast(pos, cam)) hits.Add((g, d));
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var hit in hits)
            {
                var go = hit.graphic.gameObject;
                if (m_IgnoreReversedGraphics && Vector3.Dot(Vector3.forward, go.transform.rotation * Vector3.forward) <= 0) continue;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(hit.graphic.rectTransform, pos, cam, out var world);
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = go,
                    module = this,
                    distance = 0,
                    screenPosition = pos,
                    index = resultAppendList.Count,
                    depth = hit.depth,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder,
                    worldPosition = world,
                    worldNormal = -(go.transform.rotation * Vector3.forward),
                });
            }
        }
    }
}
