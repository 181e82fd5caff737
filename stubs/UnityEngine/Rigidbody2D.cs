// Stand-in for the Unity engine's Rigidbody2D (UnityEngine): a body moved each frame by its velocity, gravity and added forces within its constraints; there is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    [Flags]
    public enum RigidbodyConstraints2D {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D {
        Force = 0,
        Impulse = 1
    }

    public sealed class Rigidbody2D : Component {
        // Bodies on active objects, in the order they became active.
        internal static readonly List<Rigidbody2D> activeBodies = new List<Rigidbody2D>();

        // Velocity change from the forces added since the last step.
        private Vector2 m_AddedVelocity;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }

        internal bool IsDynamic { get { return simulated && !isKinematic; } }

        public void AddForce(Vector2 force) {
            AddForce(force, ForceMode2D.Force);
        }

        // As in the engine, a force acts over one physics step (Time.fixedDeltaTime), an impulse at once; kinematic bodies ignore both.
        public void AddForce(Vector2 force, ForceMode2D mode) {
            if (!IsDynamic) {
                return;
            }
            float m = Mathf.Max(mass, 0.0001f);
            m_AddedVelocity += mode == ForceMode2D.Impulse ? force / m : force * (Time.fixedDeltaTime / m);
        }

        internal void Step(float dt) {
            if (!IsDynamic) {
                m_AddedVelocity = Vector2.zero;
                return;
            }
            Vector2 v = velocity + Physics2D.gravity * (gravityScale * dt) + m_AddedVelocity;
            m_AddedVelocity = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) {
                v.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) {
                v.y = 0f;
            }
            velocity = v;
            Transform t = transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) {
                angularVelocity = 0f;
            } else if (angularVelocity != 0f) {
                t.Rotate(0f, 0f, angularVelocity * dt, Space.World);
            }
        }

        internal override void EngineOnEnable() {
            activeBodies.Add(this);
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(activeBodies, this);
        }

        internal override void ResetForClone() {
            base.ResetForClone();
            m_AddedVelocity = Vector2.zero;
        }
    }
}
