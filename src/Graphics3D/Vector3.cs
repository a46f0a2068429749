/*
 * A three-component float vector for points and directions that need no W, such as the normal and
 * point a Plane is built from. Its arithmetic returns new values, and only the instance Normalize
 * changes a vector in place. TransformPoint and TransformNormal both go through Vector4.Transform,
 * setting W to 1 or 0, so a translation kept in M41, M42 and M43 moves points but leaves
 * directions alone. Empty and Zero hold the same value.
 */
using System;

namespace BridaLor.Graphics3D
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public static readonly Vector3 Empty = new Vector3(0, 0, 0);
        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 UnitY = new Vector3(0, 1, 0);
        public static readonly Vector3 UnitZ = new Vector3(0, 0, 1);

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(Vector3 source)
        {
            X = source.X;
            Y = source.Y;
            Z = source.Z;
        }

        /// <summary>
        /// A zero-length vector divides by zero here and leaves all three components as NaN.
        /// </summary>
        public void Normalize()
        {
            float length = (float)Math.Sqrt(Dot(this, this));
            X /= length;
            Y /= length;
            Z /= length;
        }

        /// <summary>
        /// The struct is passed by value, so v is the caller's copy. Normalizing it leaves the
        /// argument as it was and returns the normalized copy.
        /// </summary>
        public static Vector3 Normalize(Vector3 v)
        {
            v.Normalize();
            return v;
        }

        /// <summary>
        /// Right-handed order: (1, 0, 0) crossed with (0, 1, 0) gives (0, 0, 1).
        /// </summary>
        public static Vector3 Cross(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
        }

        public static float Dot(Vector3 v1, Vector3 v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        public static Vector3 Scale(Vector3 v, float scale)
        {
            return new Vector3(v.X * scale, v.Y * scale, v.Z * scale);
        }

        /// <summary>
        /// Moves each component one place to the left: (x, y, z) becomes (y, z, x).
        /// </summary>
        public static Vector3 ShiftLeft(Vector3 v)
        {
            return new Vector3(v.Y, v.Z, v.X);
        }

        /// <summary>
        /// Transforms a point, so the matrix's translation applies (w = 1).
        /// </summary>
        public static Vector3 TransformPoint(Vector3 v, Matrix m)
        {
            Vector4 r = Vector4.Transform(new Vector4(v.X, v.Y, v.Z, 1), m);
            return new Vector3(r.X, r.Y, r.Z);
        }

        /// <summary>
        /// Transforms a direction, so the matrix's translation is left out (w = 0).
        /// </summary>
        public static Vector3 TransformNormal(Vector3 v, Matrix m)
        {
            Vector4 r = Vector4.Transform(new Vector4(v.X, v.Y, v.Z, 0), m);
            return new Vector3(r.X, r.Y, r.Z);
        }

        public static Vector3 operator +(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }

        public static Vector3 operator -(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        public static Vector3 operator -(Vector3 v)
        {
            return new Vector3(-v.X, -v.Y, -v.Z);
        }
    }
}
