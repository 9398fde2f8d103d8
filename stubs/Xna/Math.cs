// Stands in for the XNA Framework 3.1: the math types the game uses, handing the work on to System.Numerics.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = MathF.PI;
        public const float PiOver4 = MathF.PI / 4f;

        public static float Lerp(float value1, float value2, float amount) => value1 + (value2 - value1) * amount;
    }

    public struct Vector2 : IEquatable<Vector2>
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
        internal Vector2(N.Vector2 v) { X = v.X; Y = v.Y; }
        internal N.Vector2 ToNumerics() => new N.Vector2(X, Y);

        public static Vector2 Zero => default;
        public static Vector2 One => new Vector2(1, 1);
        public static Vector2 UnitY => new Vector2(0, 1);

        // Length and Normalize work in double precision, as XNA's x87 code did, so that the tiny vectors
        // of a ship's decaying momentum keep their direction instead of turning into NaN.
        public float Length() => (float)Length64();
        public void Normalize() { double length = Length64(); X = (float)(X / length); Y = (float)(Y / length); }
        private double Length64() => Math.Sqrt((double)X * X + (double)Y * Y);

        public static float Distance(Vector2 value1, Vector2 value2) => N.Vector2.Distance(value1.ToNumerics(), value2.ToNumerics());
        public static Vector2 Max(Vector2 value1, Vector2 value2) => new Vector2(N.Vector2.Max(value1.ToNumerics(), value2.ToNumerics()));

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.X * s, a.Y * s);
        public static Vector2 operator /(Vector2 a, float s) => new Vector2(a.X / s, a.Y / s);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public bool Equals(Vector2 other) => this == other;
        public override bool Equals(object obj) => obj is Vector2 v && this == v;
        /// <summary>
        /// HashCode.Combine is seeded per process, so these hashes change from run to run, unlike
        /// XNA's, which depend on the components alone.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(X, Y);
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = Y = Z = value; }
        internal Vector3(N.Vector3 v) { X = v.X; Y = v.Y; Z = v.Z; }
        internal N.Vector3 ToNumerics() => new N.Vector3(X, Y, Z);

        public static Vector3 Zero => default;
        public static Vector3 One => new Vector3(1, 1, 1);
        public static Vector3 UnitX => new Vector3(1, 0, 0);
        public static Vector3 UnitY => new Vector3(0, 1, 0);
        public static Vector3 UnitZ => new Vector3(0, 0, 1);
        public static Vector3 Up => new Vector3(0, 1, 0);
        public static Vector3 Forward => new Vector3(0, 0, -1);
        public static Vector3 Backward => new Vector3(0, 0, 1);

        public float Length() => (float)Length64();
        public void Normalize() { double length = Length64(); X = (float)(X / length); Y = (float)(Y / length); Z = (float)(Z / length); }
        private double Length64() => Math.Sqrt((double)X * X + (double)Y * Y + (double)Z * Z);

        public static void Distance(ref Vector3 value1, ref Vector3 value2, out float result)
            => result = N.Vector3.Distance(value1.ToNumerics(), value2.ToNumerics());
        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount)
            => new Vector3(N.Vector3.Lerp(value1.ToNumerics(), value2.ToNumerics(), amount));
        public static Vector3 Transform(Vector3 value, Quaternion rotation)
            => new Vector3(N.Vector3.Transform(value.ToNumerics(), rotation.ToNumerics()));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.X / s, a.Y / s, a.Z / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
    }

    public struct Vector4 : IEquatable<Vector4>
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 One => new Vector4(1, 1, 1, 1);

        public static Vector4 operator *(Vector4 a, float s) => new Vector4(a.X * s, a.Y * s, a.Z * s, a.W * s);
        public static bool operator ==(Vector4 a, Vector4 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);

        public bool Equals(Vector4 other) => this == other;
        public override bool Equals(object obj) => obj is Vector4 v && this == v;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        internal Quaternion(N.Quaternion q) { X = q.X; Y = q.Y; Z = q.Z; W = q.W; }
        internal N.Quaternion ToNumerics() => new N.Quaternion(X, Y, Z, W);

        public static Quaternion Identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
            => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll));

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
            => new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle));
    }

    /// <summary>Row vectors, right-handed, translation in M41..M43 (as System.Numerics.Matrix4x4).</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        internal Matrix(N.Matrix4x4 m) : this(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                                             m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44) { }

        internal N.Matrix4x4 ToNumerics() => new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                                                             M31, M32, M33, M34, M41, M42, M43, M44);

        public static Matrix Identity => new Matrix(N.Matrix4x4.Identity);

        public Vector3 Up
        {
            get => new Vector3(M21, M22, M23);
            set { M21 = value.X; M22 = value.Y; M23 = value.Z; }
        }

        public static Matrix CreateTranslation(Vector3 position) => new Matrix(N.Matrix4x4.CreateTranslation(position.ToNumerics()));
        public static Matrix CreateScale(float scale) => new Matrix(N.Matrix4x4.CreateScale(scale));
        public static Matrix CreateScale(Vector3 scales) => new Matrix(N.Matrix4x4.CreateScale(scales.ToNumerics()));
        public static Matrix CreateRotationY(float radians) => new Matrix(N.Matrix4x4.CreateRotationY(radians));
        public static Matrix CreateRotationZ(float radians) => new Matrix(N.Matrix4x4.CreateRotationZ(radians));
        public static Matrix CreateFromQuaternion(Quaternion quaternion) => new Matrix(N.Matrix4x4.CreateFromQuaternion(quaternion.ToNumerics()));

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
            => new Matrix(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
            => new Matrix(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
            => new Matrix(N.Matrix4x4.CreateOrthographicOffCenter(left, right, bottom, top, zNearPlane, zFarPlane));

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            bool ok = N.Matrix4x4.Decompose(ToNumerics(), out N.Vector3 s, out N.Quaternion r, out N.Vector3 t);
            scale = new Vector3(s); rotation = new Quaternion(r); translation = new Vector3(t);
            return ok;
        }

        public static Matrix operator *(Matrix a, Matrix b) => new Matrix(a.ToNumerics() * b.ToNumerics());
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left => X;
        public int Right => X + Width;
        public int Top => Y;
        public int Bottom => Y + Height;
    }
}
