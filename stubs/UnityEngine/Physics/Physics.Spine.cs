// Stand-in for UnityEngine's 3D Rigidbody, Joint and Collider as a kinematic bone shadow holds them:
// nothing is simulated; a kinematic move places the transform.
namespace UnityEngine
{
    public sealed partial class Rigidbody : Component
    {
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public partial class Joint : Component
    {
        [SerializeField]
        Vector3 m_ConnectedAnchor;

        public Vector3 connectedAnchor { get => m_ConnectedAnchor; set => m_ConnectedAnchor = value; }
    }

    public partial class Collider : Component { }
}
