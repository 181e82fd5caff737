// Stand-in for the Unity engine's 2D colliders (UnityEngine): Collider2D, BoxCollider2D and CircleCollider2D, shapes placed by the transform (position, lossyScale; rotation for boxes).
using System.Collections.Generic;

namespace UnityEngine {
    public abstract class Collider2D : Behaviour {
        // A collider's world shape for one physics query: its box, and for circles the centre and radius.
        internal struct Shape {
            internal Bounds box;
            internal bool circle;
            internal Vector2 center;
            internal float radius;
        }

        // Enabled colliders on active objects, in the order they were enabled.
        internal static readonly List<Collider2D> enabledColliders = new List<Collider2D>();

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Bounds bounds { get { return WorldShape().box; } }

        // The Rigidbody2D on this object or the nearest parent that has one.
        public Rigidbody2D attachedRigidbody {
            get {
                for (Transform t = transform; (object)t != null; t = t.m_Parent) {
                    Rigidbody2D body = t.m_GameObject.GetComponent<Rigidbody2D>();
                    if ((object)body != null) {
                        return body;
                    }
                }
                return null;
            }
        }

        public bool OverlapPoint(Vector2 point) {
            return isActiveAndEnabled && Contains(point);
        }

        internal abstract Shape WorldShape();

        internal abstract bool Contains(Vector2 point);

        // Part of the physics world: enabled, on an active object, and its body (if any) simulated.
        internal bool InWorld() {
            Rigidbody2D body = attachedRigidbody;
            return isActiveAndEnabled && ((object)body == null || body.simulated);
        }

        // Shapes overlap when they share some area; touching edges don't count.
        internal static bool Overlap(Shape a, Shape b) {
            Vector3 aMin = a.box.min, aMax = a.box.max, bMin = b.box.min, bMax = b.box.max;
            if (!(aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y)) {
                return false;
            }
            if (a.circle && b.circle) {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude < r * r;
            }
            if (a.circle || b.circle) {
                Shape c = a.circle ? a : b;
                Bounds box = a.circle ? b.box : a.box;
                Vector2 closest = new Vector2(Mathf.Clamp(c.center.x, box.min.x, box.max.x), Mathf.Clamp(c.center.y, box.min.y, box.max.y));
                return (closest - c.center).sqrMagnitude < c.radius * c.radius;
            }
            return true;
        }

        internal override void EngineOnEnable() {
            enabledColliders.Add(this);
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(enabledColliders, this);
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape WorldShape() {
            Shape s = new Shape();
            s.box = transform.WorldBox(offset, size * 0.5f);
            return s;
        }

        // Exact for rotated boxes: the point is taken into the box's local space.
        internal override bool Contains(Vector2 point) {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Vector2 half = size * 0.5f;
            return Mathf.Abs(local.x - offset.x) <= Mathf.Abs(half.x) && Mathf.Abs(local.y - offset.y) <= Mathf.Abs(half.y);
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;

        // The radius scales with the larger of the x and y scales, as in the engine.
        internal override Shape WorldShape() {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.TransformPoint(offset);
            Shape s = new Shape();
            s.circle = true;
            s.center = c;
            s.radius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            s.box = new Bounds(c, new Vector3(s.radius * 2f, s.radius * 2f, 0f));
            return s;
        }

        internal override bool Contains(Vector2 point) {
            Shape s = WorldShape();
            return (point - s.center).sqrMagnitude <= s.radius * s.radius;
        }
    }
}
