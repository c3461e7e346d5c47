// Stand-in for Unity's 2D physics API: Rigidbody2D, Physics2D, Collision2D (Unity cannot be had here).
// No simulation: a body keeps what is set and forces change its velocity at once; the host reports
// contacts through Physics2D.Touch / Part (stand-in only), which send the messages Unity would.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public sealed class Rigidbody2D : Component
    {
        [field: System.NonSerialized] public Vector2 velocity { get; set; }
        [field: System.NonSerialized] public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 centerOfMass { get; set; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // Unity moves only simulated dynamic bodies by forces; frozen axes do not change.
        bool Free { get { return bodyType == RigidbodyType2D.Dynamic && simulated; } }

        bool Frozen(RigidbodyConstraints2D c) { return (constraints & c) != 0; }

        // Impulse at once; Force acts over one fixed step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!Free) return;
            Vector2 dv = force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
            if (Frozen(RigidbodyConstraints2D.FreezePositionX)) dv.x = 0;
            if (Frozen(RigidbodyConstraints2D.FreezePositionY)) dv.y = 0;
            velocity += dv;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(transform.rotation * (Vector3)relativeForce, mode);
        }

        // Over one fixed step. The shapes are unknown, so the inertia is taken as the mass;
        // angularVelocity is in degrees a second, as Unity's.
        public void AddTorque(float torque)
        {
            if (Free && !Frozen(RigidbodyConstraints2D.FreezeRotation))
                angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        // The object hit: the body's when the collider has one (so a hit wheel or panel reports its
        // vehicle), else the collider's.
        public GameObject gameObject { get { Rigidbody2D rb = rigidbody; return rb ? rb.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static readonly List<Overlap> s_Overlaps = new List<Overlap>();

        // Two colliders the host reported touching, and whether they are in contact now.
        sealed class Overlap
        {
            public Collider2D A, B;
            public bool Touching;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { s_Ignored.Add(Pair(collider1, collider2)); }

        static (int, int) Pair(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        // No contact for an ignored pair or a disabled / inactive collider; an Exit always goes
        // through (Unity sends it when a contact ends by disabling or ignoring too).
        static bool Contact(Collider2D a, Collider2D b, string phase)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return phase == "Exit" || a.isActiveAndEnabled && b.isActiveAndEnabled && !s_Ignored.Contains(Pair(a, b));
        }

        // Stand-in only: the host reports a trigger contact; phase is "Enter", "Stay" or "Exit".
        public static void Trigger(Collider2D trigger, Collider2D other, string phase)
        {
            if (!Contact(trigger, other, phase)) return;
            Send(trigger, "OnTrigger" + phase + "2D", other);
            Send(other, "OnTrigger" + phase + "2D", trigger);
        }

        // Stand-in only: the host reports a contact of two colliders; a's side gets b with
        // relativeVelocity, b's side the mirror. A pair with a trigger gets trigger messages.
        public static void Collide(Collider2D a, Collider2D b, string phase, Vector2 relativeVelocity)
        {
            if (!Contact(a, b, phase)) return;
            if (a.isTrigger || b.isTrigger) { Trigger(a, b, phase); return; }
            Send(a, "OnCollision" + phase + "2D", new Collision2D { collider = b, relativeVelocity = relativeVelocity });
            Send(b, "OnCollision" + phase + "2D", new Collision2D { collider = a, relativeVelocity = -relativeVelocity });
        }

        // Stand-in only: the host reports that two colliders start to touch: Enter at once, then
        // Stay every physics step.
        public static void Touch(Collider2D a, Collider2D b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null) || Find(a, b) != null) return;
            Overlap o = new Overlap { A = a, B = b };
            s_Overlaps.Add(o);
            Update(o);
        }

        // Stand-in only: the host reports that two colliders stop touching: Exit.
        public static void Part(Collider2D a, Collider2D b)
        {
            Overlap o = Find(a, b);
            if (o == null) return;
            s_Overlaps.Remove(o);
            if (o.Touching) Collide(o.A, o.B, "Exit", Velocity(o));
        }

        static Overlap Find(Collider2D a, Collider2D b)
        {
            return s_Overlaps.Find(o => o.A == a && o.B == b || o.A == b && o.B == a);
        }

        // Each physics step, after FixedUpdate: Stay while both colliders are live, active, enabled
        // and not ignored; as in Unity, a contact ends with Exit when one is destroyed, disabled,
        // deactivated or ignored, and begins again with Enter when it comes back.
        internal static void Step()
        {
            foreach (Overlap o in s_Overlaps.ToArray())
            {
                Update(o);
                if (!o.A || !o.B) s_Overlaps.Remove(o);
            }
        }

        static void Update(Overlap o)
        {
            bool touching = o.A && o.B && Contact(o.A, o.B, "Enter");
            if (touching || o.Touching) Collide(o.A, o.B, !touching ? "Exit" : o.Touching ? "Stay" : "Enter", Velocity(o));
            o.Touching = touching;
        }

        // a's velocity relative to b's.
        static Vector2 Velocity(Overlap o)
        {
            Rigidbody2D a = o.A.attachedRigidbody, b = o.B.attachedRigidbody;
            return (a ? a.velocity : Vector2.zero) - (b ? b.velocity : Vector2.zero);
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Send(Collider2D c, string message, object arg)
        {
            GameObject go = c.gameObject;
            Rigidbody2D rb = c.attachedRigidbody;
            go.SendMessage(message, arg);
            if (rb && rb.gameObject != go) rb.gameObject.SendMessage(message, arg);
        }
    }
}
