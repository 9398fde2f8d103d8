/*
 * Draws a flat, animated sea. LoadContent builds a Width x Height grid of vertices 1 unit apart,
 * and an index list of two triangles per cell. Update advances a wave clock. Draw runs only when
 * Active: it hands the ocean effect the world transform, GameCamera's static view and projection,
 * the clock, the normal map and every setting, then draws the grid once per pass. Width and Height
 * are read both when the buffers are built and at every draw, so they must not change after
 * LoadContent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JointStrikeFighter
{
    /// <summary>
    /// The sea under the level: a grid of Width x Height vertices drawn with the ocean shader
    /// (Ocean Shader - NVidia), which makes the waves, bumps and reflections from the settings below.
    /// </summary>
    public class Water : DrawableGameComponent
    {
        public bool Active;
        public Vector3 Position;
        public Vector3 Scale = Vector3.One;
        public Quaternion myRotation = Quaternion.Identity;
        /// <summary>
        /// Indices are 16-bit shorts, so Width * Height must stay at most 32768; the default 128 x
        /// 128 makes 16384 vertices.
        /// </summary>
        public int Width = 128;
        public int Height = 128;

        //ocean shader settings, set per level
        public float BumpHeight;
        public Vector2 TextureScale;
        public Vector2 BumpSpeed;
        public float FresnelBias;
        public float FresnelPower;
        public float HDRMultiplier;
        public Color DeepWaterColor;
        public Color ShallowWaterColor;
        public Color ReflectionColor;
        public float ReflectionAmount;
        public float WaterAmount;
        public float WaveAmplitude;
        public float WaveFrequency;

        Effect effect;
        Texture2D normalMap;
        VertexDeclaration vertexDeclaration;
        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        /// <summary>
        /// Seconds of game time summed by Update whether or not the sea is Active; the shader
        /// receives it as Time.
        /// </summary>
        float waveTime;

        public Water(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            effect = Game.Content.Load<Effect>("Shaders/Ocean");
            normalMap = Game.Content.Load<Texture2D>("Textures/WaterNormalMap");

            //one vertex per grid point, 1 unit apart; Scale sizes the grid
            VertexPositionTexture[] vertices = new VertexPositionTexture[Width * Height];
            for (int x = 0; x < Width; x++)
            {
                for (int z = 0; z < Height; z++)
                {
                    // Rows run along z: point (x, z) is stored at x + z * Width, so with Width 128
                    // the point (1, 2) is vertex 257; the index loops below rely on this layout.
                    vertices[x + z * Width].Position = new Vector3(x, 0, z);
                    // Dividing by Width - 1 and Height - 1 makes the coordinates run from exactly
                    // 0 at one edge of the grid to exactly 1 at the other.
                    vertices[x + z * Width].TextureCoordinate = new Vector2((float)x / (Width - 1), (float)z / (Height - 1));
                }
            }
            vertexBuffer = new VertexBuffer(Game.GraphicsDevice, VertexPositionTexture.SizeInBytes * vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionTexture>(vertices);

            //two triangles per grid cell
            short[] indices = new short[(Width - 1) * (Height - 1) * 6];
            int i = 0;
            for (int x = 0; x < Width - 1; x++)
            {
                for (int z = 0; z < Height - 1; z++)
                {
                    // The cell at corner (x, z) is split along its diagonal into
                    // (x,z),(x+1,z),(x+1,z+1) and (x,z),(x+1,z+1),(x,z+1); 127 x 127 cells give
                    // 96774 indices.
                    indices[i++] = (short)(x + z * Width);
                    indices[i++] = (short)(x + 1 + z * Width);
                    indices[i++] = (short)(x + 1 + (z + 1) * Width);
                    indices[i++] = (short)(x + z * Width);
                    indices[i++] = (short)(x + 1 + (z + 1) * Width);
                    indices[i++] = (short)(x + (z + 1) * Width);
                }
            }
            indexBuffer = new IndexBuffer(Game.GraphicsDevice, indices.Length * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            indexBuffer.SetData<short>(indices);

            // Kept for Draw, which sets it on the device each frame before drawing.
            vertexDeclaration = new VertexDeclaration(Game.GraphicsDevice, VertexPositionTexture.VertexElements);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            waveTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (Active)
            {
                // Row vectors apply left to right, so each grid point is scaled, then rotated,
                // then moved by Position. Position therefore places the grid's (0,0,0) corner, not
                // its centre, and a Scale.X of 10 stretches the 127-unit width to 1270.
                effect.Parameters["World"].SetValue(Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(myRotation) * Matrix.CreateTranslation(Position));
                // Read from GameCamera's static fields every frame, so the sea follows the
                // camera's scroll without holding a reference to it.
                effect.Parameters["View"].SetValue(GameClasses.GameCamera.myView);
                effect.Parameters["Projection"].SetValue(GameClasses.GameCamera.myProjection);
                effect.Parameters["Time"].SetValue(waveTime);
                effect.Parameters["NormalMap"].SetValue(normalMap);
                effect.Parameters["BumpHeight"].SetValue(BumpHeight);
                effect.Parameters["TextureScale"].SetValue(TextureScale);
                effect.Parameters["BumpSpeed"].SetValue(BumpSpeed);
                effect.Parameters["FresnelBias"].SetValue(FresnelBias);
                effect.Parameters["FresnelPower"].SetValue(FresnelPower);
                effect.Parameters["HDRMultiplier"].SetValue(HDRMultiplier);
                // Colours reach the shader as RGBA vectors with channels in 0..1.
                effect.Parameters["DeepColor"].SetValue(DeepWaterColor.ToVector4());
                effect.Parameters["ShallowColor"].SetValue(ShallowWaterColor.ToVector4());
                effect.Parameters["ReflectionColor"].SetValue(ReflectionColor.ToVector4());
                effect.Parameters["ReflectionAmount"].SetValue(ReflectionAmount);
                effect.Parameters["WaterAmount"].SetValue(WaterAmount);
                effect.Parameters["WaveAmp"].SetValue(WaveAmplitude);
                effect.Parameters["WaveFreq"].SetValue(WaveFrequency);

                // The declaration, vertex stream 0 and index buffer are bound before the effect
                // begins, so that every pass draws the grid built in LoadContent.
                Game.GraphicsDevice.VertexDeclaration = vertexDeclaration;
                Game.GraphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionTexture.SizeInBytes);
                Game.GraphicsDevice.Indices = indexBuffer;
                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    // Covers vertices 0..Width*Height-1 and (Width-1)*(Height-1)*2 triangles from
                    // index 0, which is 32258 at the default size: the whole index buffer.
                    Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, Width * Height, 0, (Width - 1) * (Height - 1) * 2);
                    pass.End();
                }
                effect.End();
            }
            base.Draw(gameTime);
        }
    }
}
