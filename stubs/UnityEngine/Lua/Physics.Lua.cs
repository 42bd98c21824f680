// Stand-in for UnityEngine's collider and collision types, as far as LuaMonoBehaviour's messages name them.
namespace UnityEngine
{
    public partial class Collider : Component
    {
    }

    public partial class Collider2D : Behaviour
    {
    }

    public partial class Collision
    {
    }

    public partial class Collision2D
    {
    }
}
