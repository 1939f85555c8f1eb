// Stand-in for Unity's colliders (Unity is not available here): world bounds for the trigger
// events that EngineLoop sends; no physics simulation.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool m_enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        internal override bool IsEnabled { get { return m_enabled; } }

        // Axis-aligned bounds in world space.
        public abstract Bounds bounds { get; }

        /// <summary>
        /// These bounds are computed whether or not the collider is enabled or its object active,
        /// unlike Unity, which reports an empty box for a disabled collider or an inactive object.
        /// </summary>
        protected Bounds Around(params Vector3[] localPoints)
        {
            var world = new Bounds(transform.TransformPoint(localPoints[0]), Vector3.zero);
            foreach (var point in localPoints) world.Encapsulate(transform.TransformPoint(point));
            return world;
        }

        protected float MaxScale()
        {
            var s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var e = size * 0.5f;
                return Around(center + new Vector3(-e.x, -e.y, -e.z), center + new Vector3(e.x, -e.y, -e.z),
                    center + new Vector3(-e.x, e.y, -e.z), center + new Vector3(e.x, e.y, -e.z),
                    center + new Vector3(-e.x, -e.y, e.z), center + new Vector3(e.x, -e.y, e.z),
                    center + new Vector3(-e.x, e.y, e.z), center + new Vector3(e.x, e.y, e.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale())); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                var axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
                var half = Mathf.Max(0f, height * 0.5f - radius);
                var world = Around(center + axis * half, center - axis * half);
                world.extents += Vector3.one * (radius * MaxScale());
                return world;
            }
        }
    }

    /// <summary>
    /// Collider2D has no members in this stub, unlike Unity's, which has bounds, isTrigger, offset
    /// and more.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }
}
