// Stand-in for UnityEngine.Renderer's materials and visibility: the materials are kept, not drawn, and
// whether a camera sees the renderer is set from outside, as culling would.
namespace UnityEngine
{
    public partial class Renderer
    {
        [SerializeField]
        Material[] m_Materials = new Material[0];

        /// <summary>A copy of the materials array, as in Unity; assign a whole array to change it.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public bool isVisible { get; private set; }

        /// <summary>
        /// Whether any camera sees the renderer now (the stand-in's side of culling). A change sends
        /// OnBecameVisible or OnBecameInvisible to the scripts on its object.
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (isVisible == visible) return;
            isVisible = visible;
            gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
