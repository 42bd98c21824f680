// Stand-in for the A* Pathfinding Project's RVOController: an agent that moves its object at the
// velocity asked for by Move (capped at maxSpeed) each Update, with the settings its Lua wrapper
// binds kept as they are set. There are no other agents to avoid.
using UnityEngine;

namespace Pathfinding.RVO
{
    [System.Flags]
    public enum RVOLayer
    {
        DefaultAgent = 1 << 0,
        DefaultObstacle = 1 << 1,
    }

    public class RVOController : MonoBehaviour
    {
        public float radius = 0.5f;
        public float maxSpeed = 10;
        public float height = 2;
        /// <summary>A locked agent does not move.</summary>
        public bool locked;
        public bool lockWhenNotMoving = true;
        public float agentTimeHorizon = 2;
        public float obstacleTimeHorizon = 2;
        public float neighbourDist = 10;
        public int maxNeighbours = 10;
        public LayerMask mask = -1;
        public RVOLayer layer = RVOLayer.DefaultAgent;
        public RVOLayer collidesWith = (RVOLayer)(-1);
        public float wallAvoidForce = 1;
        public float wallAvoidFalloff = 1;
        public Vector3 center;
        public bool enableRotation = true;
        public float rotationSpeed = 30;
        public bool debug;

        Vector3 _desiredVelocity;

        public Vector3 position
        {
            get
            {
                return transform.position + center;
            }
        }

        public Vector3 velocity { get; private set; }

        public void Awake()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
            _desiredVelocity = Vector3.zero;
            velocity = Vector3.zero;
        }

        /// <summary>Asks the agent to move at <paramref name="vel"/> from now on.</summary>
        public void Move(Vector3 vel)
        {
            _desiredVelocity = vel;
        }

        /// <summary>Puts the agent at <paramref name="pos"/> at once.</summary>
        public void Teleport(Vector3 pos)
        {
            transform.position = pos;
        }

        public void Update()
        {
            velocity = locked || (lockWhenNotMoving && _desiredVelocity.sqrMagnitude < 1e-6f) ? Vector3.zero : Vector3.ClampMagnitude(_desiredVelocity, maxSpeed);
            if (velocity != Vector3.zero)
            {
                transform.position += velocity * Time.deltaTime;
            }
        }

        public void OnDrawGizmos()
        {
        }
    }
}
