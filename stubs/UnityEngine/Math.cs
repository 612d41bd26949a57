// Stand-in for Unity's engine: Vector3, Quaternion and Matrix4x4, their maths handed on to System.Numerics.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Vector3 has no == operator here, unlike Unity's, which treats vectors within a tiny distance
    /// as equal; only the exact, field-by-field struct Equals is left.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        internal Numerics.Vector3 numerics => new Numerics.Vector3(x, y, z);

        internal static Vector3 From(Numerics.Vector3 vector)
        {
            return new Vector3(vector.X, vector.Y, vector.Z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return Numerics.Vector3.Distance(a.numerics, b.numerics);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return From(a.numerics - b.numerics);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    /// <summary>
    /// Likewise there is no == here, where Unity's compares rotations by dot product with a
    /// tolerance.
    /// </summary>
    public struct Quaternion
    {
        internal Numerics.Quaternion numerics;

        private Quaternion(Numerics.Quaternion numerics)
        {
            this.numerics = numerics;
        }

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        // Unity turns about Z, then X, then Y: roll, pitch, then yaw
        public static Quaternion Euler(float x, float y, float z)
        {
            const float radians = MathF.PI / 180f;
            return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(Numerics.Quaternion.Inverse(rotation.numerics));
        }

        // a * b turns by b first, then by a
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.numerics * b.numerics);
        }
    }

    public struct Matrix4x4
    {
        // System.Numerics acts on row vectors, Unity on column vectors
        private Numerics.Matrix4x4 numerics;

        private Matrix4x4(Numerics.Matrix4x4 numerics)
        {
            this.numerics = numerics;
        }

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return new Matrix4x4(Numerics.Matrix4x4.CreateScale(scale.numerics) * Numerics.Matrix4x4.CreateFromQuaternion(rotation.numerics) * Numerics.Matrix4x4.CreateTranslation(position.numerics));
        }

        // a * b applies b first, which System.Numerics writes as b * a
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4(b.numerics * a.numerics);
        }

        public Matrix4x4 inverse
        {
            get
            {
                Numerics.Matrix4x4.Invert(numerics, out Numerics.Matrix4x4 result);
                return new Matrix4x4(result);
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return Vector3.From(Numerics.Vector3.Transform(point.numerics, numerics));
        }
    }
}
