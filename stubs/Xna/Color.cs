// Stands in for the XNA Framework 3.1: Color (8 bits a channel), in Graphics as XNA 3.1 has it.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        /// <summary>
        /// R, G, B and A are plain byte fields in this stub, whereas XNA keeps them as properties
        /// over one packed uint (PackedValue), which this stub lacks.
        /// </summary>
        public byte R, G, B, A;

        public Color(int r, int g, int b)
        {
            R = Channel(r); G = Channel(g); B = Channel(b); A = 255;
        }

        /// <summary>From channels in 0..1 (clamped).</summary>
        public Color(Vector4 vector)
        {
            R = Channel(vector.X); G = Channel(vector.Y); B = Channel(vector.Z); A = Channel(vector.W);
        }

        public Vector3 ToVector3() => new Vector3(R / 255f, G / 255f, B / 255f);
        public Vector4 ToVector4() => new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);

        public static Color Red => new Color(255, 0, 0);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        static byte Channel(int value) => (byte)Math.Clamp(value, 0, 255);
        static byte Channel(float value) => (byte)MathF.Round(Math.Clamp(value, 0f, 1f) * 255f);
    }
}
