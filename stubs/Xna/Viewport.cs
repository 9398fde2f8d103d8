// Stands in for the XNA Framework 3.1: the viewport (screen area) and projection of 3D points onto it.
using N = System.Numerics;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        /// <summary>The inner 90% of the viewport, like a TV's title-safe area.</summary>
        public Rectangle TitleSafeArea
        {
            get
            {
                int marginX = Width / 20, marginY = Height / 20;
                return new Rectangle(X + marginX, Y + marginY, Width - 2 * marginX, Height - 2 * marginY);
            }
        }

        /// <summary>Projects a point from object space to screen pixels; Z is the depth mapped to MinDepth..MaxDepth.</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            N.Matrix4x4 m = world.ToNumerics() * view.ToNumerics() * projection.ToNumerics();
            N.Vector4 clip = N.Vector4.Transform(source.ToNumerics(), m);
            N.Vector3 ndc = new N.Vector3(clip.X, clip.Y, clip.Z) / clip.W;
            return new Vector3(
                X + (ndc.X + 1f) * 0.5f * Width,
                Y + (1f - ndc.Y) * 0.5f * Height,
                MinDepth + ndc.Z * (MaxDepth - MinDepth));
        }
    }
}
