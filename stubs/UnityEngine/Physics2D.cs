// Stand-in for the Unity engine's Physics2D and Collision2D (UnityEngine): point queries, and the per-frame step that moves bodies and sends OnTriggerEnter2D/OnCollisionEnter2D when overlaps begin.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Collision2D {
        private readonly Collider2D m_Collider;

        internal Collision2D(Collider2D other) {
            m_Collider = other;
        }

        // The other object's side of the contact.
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider.attachedRigidbody; } }
        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Transform transform { get { return m_Collider.transform; } }
    }

    public static class Physics2D {
        private static HashSet<long> s_Contacts = new HashSet<long>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static Collider2D OverlapPoint(Vector2 point) {
            Collider2D[] hits = OverlapPointAll(point);
            return hits.Length > 0 ? hits[0] : null;
        }

        // Colliders whose shape holds the point (triggers included), nearest the camera (smaller z) first, then the later made first.
        public static Collider2D[] OverlapPointAll(Vector2 point) {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.enabledColliders) {
                if (c.InWorld() && c.Contains(point)) {
                    hits.Add(c);
                }
            }
            hits.Sort((a, b) => {
                int byZ = a.transform.position.z.CompareTo(b.transform.position.z);
                return byZ != 0 ? byZ : b.GetInstanceID().CompareTo(a.GetInstanceID());
            });
            return hits.ToArray();
        }

        // One frame of physics by the scaled frame time (none while time stands still): bodies move, then contacts that begin are sent.
        internal static void Step() {
            float dt = Time.deltaTime;
            if (dt <= 0f) {
                return;
            }
            foreach (Rigidbody2D body in Rigidbody2D.activeBodies.ToArray()) {
                if (!body.destroyed) {
                    body.Step(dt);
                }
            }
            List<Collider2D> colliders = new List<Collider2D>();
            List<Collider2D.Shape> shapes = new List<Collider2D.Shape>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in Collider2D.enabledColliders) {
                if (c.InWorld()) {
                    colliders.Add(c);
                    shapes.Add(c.WorldShape());
                    bodies.Add(c.attachedRigidbody);
                }
            }
            // As in the engine, a contact needs a body on one side; a collision (neither a trigger) needs a dynamic one.
            HashSet<long> now = new HashSet<long>();
            List<Collider2D> begun = new List<Collider2D>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Rigidbody2D a = bodies[i];
                    Rigidbody2D b = bodies[j];
                    if (ReferenceEquals(a, b)) {
                        continue;
                    }
                    bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
                    if (!trigger && !((object)a != null && a.IsDynamic) && !((object)b != null && b.IsDynamic)) {
                        continue;
                    }
                    if (!Collider2D.Overlap(shapes[i], shapes[j])) {
                        continue;
                    }
                    long key = Key(colliders[i], colliders[j]);
                    now.Add(key);
                    if (!s_Contacts.Contains(key)) {
                        begun.Add(colliders[i]);
                        begun.Add(colliders[j]);
                    }
                }
            }
            s_Contacts = now;
            for (int k = 0; k < begun.Count; k += 2) {
                Collider2D c1 = begun[k];
                Collider2D c2 = begun[k + 1];
                if (c1.isTrigger || c2.isTrigger) {
                    SendContact(c1, "OnTriggerEnter2D", c2);
                    SendContact(c2, "OnTriggerEnter2D", c1);
                } else {
                    SendContact(c1, "OnCollisionEnter2D", new Collision2D(c2));
                    SendContact(c2, "OnCollisionEnter2D", new Collision2D(c1));
                }
            }
        }

        private static long Key(Collider2D a, Collider2D b) {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        // To the collider's object and, when the body sits on another object, to the body's object too.
        private static void SendContact(Collider2D self, string message, object value) {
            if (self.destroyed || !self.m_GameObject.activeInHierarchy) {
                return;
            }
            Messages.SendToObject(self.m_GameObject, message, value);
            Rigidbody2D body = self.attachedRigidbody;
            if ((object)body != null && (object)body.m_GameObject != self.m_GameObject && body.m_GameObject.activeInHierarchy) {
                Messages.SendToObject(body.m_GameObject, message, value);
            }
        }

        internal static void ResetState() {
            s_Contacts = new HashSet<long>();
            gravity = new Vector2(0f, -9.81f);
            Collider2D.enabledColliders.Clear();
            Rigidbody2D.activeBodies.Clear();
        }
    }
}
