// Stand-in for the XNA Framework 3.0: the math types the game uses, computed for real.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Pads One to Four are 0 to 3.
    /// </summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public void Normalize()
        {
            float length = Length();
            X /= length;
            Y /= length;
        }

        public static Vector2 Lerp(Vector2 from, Vector2 to, float amount)
        {
            return from + (to - from) * amount;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2 operator *(Vector2 v, float scale)
        {
            return new Vector2(v.X * scale, v.Y * scale);
        }

        public static Vector2 operator *(float scale, Vector2 v)
        {
            return v * scale;
        }

        public static Vector2 operator /(Vector2 v, float divider)
        {
            return new Vector2(v.X / divider, v.Y / divider);
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float value) : this(value, value, value)
        {
        }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }
    }

    /// <summary>
    /// Packed 8-bit channels; float channels run 0 to 1 and are clamped.
    /// </summary>
    public struct Color
    {
        /// <summary>
        /// The channels are plain fields here, while XNA's Color exposes R, G, B and A as
        /// properties over one packed value, so code that passes them by ref builds only here.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1.0f)
        {
        }

        public Color(Vector3 rgb, float a) : this(rgb.X, rgb.Y, rgb.Z, a)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        static byte ToByte(float channel)
        {
            return (byte)Math.Round(MathHelper.Clamp(channel, 0.0f, 1.0f) * 255.0f);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255.0f, G / 255.0f, B / 255.0f);
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Magenta { get { return new Color(255, 0, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        /// <summary>
        /// Maps left..right and top..bottom to -1..1 and zNearPlane..zFarPlane to 0..1, for row
        /// vectors multiplied on the left.
        /// </summary>
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            Matrix m = new Matrix();
            m.M11 = 2.0f / (right - left);
            m.M22 = 2.0f / (top - bottom);
            m.M33 = 1.0f / (zNearPlane - zFarPlane);
            m.M41 = (left + right) / (left - right);
            m.M42 = (top + bottom) / (bottom - top);
            m.M43 = zNearPlane / (zNearPlane - zFarPlane);
            m.M44 = 1.0f;
            return m;
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// Holds only its two corners here; XNA's BoundingBox also offers Contains, Intersects and the
    /// other tests.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;
    }
}
