// Stands in for the XNA Framework 3.1: the graphics device, sprites, models and effects.
// Nothing is rendered: 3D drawing, effects, buffers and render states accept their calls and do nothing;
// the text that sprite batches draw is printed at the end of each frame (see Game.cs, Screen).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SaveStateMode { None, SaveState }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Immediate, BackToFront }
    public enum SpriteEffects { None }
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum CullMode { None }
    public enum PrimitiveType { LineList, TriangleList }
    public enum BufferUsage { WriteOnly }
    public enum IndexElementSize { SixteenBits }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool DepthBufferEnable { get; set; }
        public CullMode CullMode { get; set; }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class GraphicsDevice
    {
        /// <summary>
        /// Only stream 0 exists, so any other index throws here; XNA's device has several vertex
        /// streams.
        /// </summary>
        private readonly VertexStream[] vertices = { new VertexStream() };

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height, MaxDepth = 1 };
            RenderState = new RenderState();
        }

        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStream[] Vertices { get { return vertices; } }
        public IndexBuffer Indices { get; set; }

        public void Clear(Color color) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) { }
    }

    public struct VertexElement { }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public static readonly int SizeInBytes = 20;
        /// <summary>
        /// Two empty elements that describe no format, unlike XNA's, which give the position and
        /// texture-coordinate offsets and types.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[2];
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) { }

        public void SetData<T>(T[] data) { }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize) { }

        public void SetData<T>(T[] data) { }
    }

    public class Texture2D
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class SpriteFont
    {
        private readonly int glyphWidth, lineSpacing;

        internal SpriteFont(int glyphWidth, int lineSpacing)
        {
            this.glyphWidth = glyphWidth;
            this.lineSpacing = lineSpacing;
        }

        /// <summary>
        /// Every character counts as glyphWidth wide here, unlike XNA, which sums each glyph's own
        /// width, spacing and kerning.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            int longest = 0;
            string[] lines = text.Split('\n');
            foreach (string line in lines)
                longest = System.Math.Max(longest, line.Length);
            return new Vector2(longest * glyphWidth, lines.Length * lineSpacing);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }

        public void End() { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }

        public void Draw(Texture2D texture, Vector2 position, Color color) { }

        /// <summary>
        /// Only the text reaches Screen.Text. The font, position, colour, rotation, origin, scale,
        /// effects and depth are dropped, whereas XNA draws the string with them.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Screen.Text(text);
        }
    }

    public class EffectParameter
    {
        /// <summary>The last value set, kept so that what reaches an effect can be seen.</summary>
        internal object Value;

        public void SetValue(float value) { Value = value; }
        public void SetValue(Vector2 value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture2D value) { Value = value; }
    }

    /// <summary>Answers any parameter name.</summary>
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name creates and keeps a new parameter here; XNA's indexer returns null for a
        /// name the effect lacks.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                    parameters[name] = parameter = new EffectParameter();
                return parameter;
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }

        public void End() { }
    }

    public class EffectTechnique
    {
        /// <summary>
        /// One pass for every technique, whatever the shader; in XNA the pass count comes from the
        /// compiled effect.
        /// </summary>
        private readonly EffectPass[] passes = { new EffectPass() };

        public EffectPass[] Passes { get { return passes; } }
    }

    /// <summary>Answers any technique name.</summary>
    public class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique technique;
                if (!techniques.TryGetValue(name, out technique))
                    techniques[name] = technique = new EffectTechnique();
                return technique;
            }
        }
    }

    public class EffectPool { }

    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
            // CurrentTechnique is a separate object, not one of Techniques; XNA starts it at the
            // effect's first technique.
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }

        public void Begin(SaveStateMode saveStateMode) { }

        public void End() { }

        public void Dispose() { }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect() { }

        public BasicEffect(GraphicsDevice device, EffectPool effectPool) { }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 EmissiveColor { get; set; }

        public void EnableDefaultLighting() { }
    }

    public class ModelBone
    {
        internal ModelBone Parent;
        internal Matrix Transform;
    }

    public class ModelMesh
    {
        internal ModelMesh(BoundingSphere boundingSphere, Effect[] effects)
        {
            BoundingSphere = boundingSphere;
            Effects = new ReadOnlyCollection<Effect>(effects);
        }

        public BoundingSphere BoundingSphere { get; private set; }
        public ReadOnlyCollection<Effect> Effects { get; private set; }

        public void Draw() { }
    }

    public class Model
    {
        internal Model(ModelBone[] bones, ModelMesh[] meshes, object tag)
        {
            Bones = new ReadOnlyCollection<ModelBone>(bones);
            Meshes = new ReadOnlyCollection<ModelMesh>(meshes);
            Tag = tag;
        }

        public ReadOnlyCollection<ModelBone> Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }
        public object Tag { get; set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                Matrix transform = Bones[i].Transform;
                for (ModelBone parent = Bones[i].Parent; parent != null; parent = parent.Parent)
                    transform = transform * parent.Transform;
                destinationBoneTransforms[i] = transform;
            }
        }
    }
}
