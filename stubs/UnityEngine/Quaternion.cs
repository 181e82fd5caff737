// Stand-in for the Unity engine's Quaternion (UnityEngine): rotations, with the engine's Z-X-Y Euler convention.
using System;

namespace UnityEngine {
    public struct Quaternion : IEquatable<Quaternion> {
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public Vector3 eulerAngles {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f) {
                return identity;
            }
            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        // The engine applies z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion Inverse(Quaternion rotation) {
            float n = Dot(rotation, rotation);
            if (n < Mathf.Epsilon) {
                return rotation;
            }
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b) {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            float x2 = q.x * 2f;
            float y2 = q.y * 2f;
            float z2 = q.z * 2f;
            float xx = q.x * x2;
            float yy = q.y * y2;
            float zz = q.z * z2;
            float xy = q.x * y2;
            float xz = q.x * z2;
            float yz = q.y * z2;
            float wx = q.w * x2;
            float wy = q.w * y2;
            float wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        // Like the engine: equal when the rotations are (nearly) the same.
        public static bool operator ==(Quaternion a, Quaternion b) {
            return Dot(a, b) > 1f - kEpsilon;
        }

        public static bool operator !=(Quaternion a, Quaternion b) {
            return !(a == b);
        }

        private static Vector3 ToEuler(Quaternion q) {
            double m12 = 2.0 * (q.y * q.z - q.w * q.x);
            double sinX = -m12;
            double ex;
            double ey;
            double ez;
            if (sinX >= 0.99999) {
                ex = Math.PI / 2;
                ey = Math.Atan2(-(2.0 * (q.x * q.z - q.w * q.y)), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                ez = 0.0;
            } else if (sinX <= -0.99999) {
                ex = -Math.PI / 2;
                ey = Math.Atan2(-(2.0 * (q.x * q.z - q.w * q.y)), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                ez = 0.0;
            } else {
                ex = Math.Asin(sinX);
                ey = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                ez = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians) {
            double d = radians * 180.0 / Math.PI;
            d = d % 360.0;
            if (d < 0) {
                d += 360.0;
            }
            if (d >= 359.9999 || d == 0.0) {
                d = 0.0;
            }
            return (float)d;
        }

        public bool Equals(Quaternion other) {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other) {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode() {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString() {
            return "(" + Format.F(x, "F1") + ", " + Format.F(y, "F1") + ", " + Format.F(z, "F1") + ", " + Format.F(w, "F1") + ")";
        }
    }
}
