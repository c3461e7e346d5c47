// Stand-in for Unity's 2D colliders and joints (Unity cannot be had here): they keep their fields;
// colliders hit-test a world point by their shape, placed by their transform (for NGUI's picking).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // A disabled collider or an inactive object is not in the physics world.
        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }

        internal virtual bool Contains(Vector2 point) { return false; }

        // The point in the collider's own space (position, rotation, scale undone).
        internal Vector2 Local(Vector2 point) { return (Vector2)transform.InverseTransformPoint(point); }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector2 p = Local(point);
            return Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        // As Unity: a circle of radius times the larger scale of x and y.
        internal override bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            Vector2 centre = transform.position;
            return (point - centre).sqrMagnitude <= r * r;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        // Default here: the unit square.
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        // Even-odd rule.
        internal override bool Contains(Vector2 point)
        {
            Vector2 p = Local(point);
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public struct JointSuspension2D
    {
        public float dampingRatio { get; set; }
        public float frequency { get; set; }
        public float angle { get; set; }
    }

    public sealed class HingeJoint2D : Behaviour { }

    public sealed class WheelJoint2D : Behaviour
    {
        public JointSuspension2D suspension { get; set; } = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2, angle = 90 };
    }
}
