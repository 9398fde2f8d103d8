/*
 * Keeps every live projectile, explosion, smoke puff, sparkle and power-up in static lists that
 * game code fills through the static Add methods. Each Update ages and moves them and spawns trail
 * particles, and Draw renders them as textured quads. Update empties eight per-technique lists and
 * refills them while walking the four master lists, so Draw only shows what the latest Update
 * sorted; power-ups are the exception and are drawn straight from their master list. Per-type
 * behaviour comes from the static tables indexed by PROJECTILE_TYPES values, and LoadContent must
 * run before Draw because it builds the shared quad, effect and textures.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameClasses
{
    public class ProjectileManager : DrawableGameComponent
    {
        /// <summary>
        /// These values are used as indices into every per-type table below, so the order of the
        /// members and of each table's entries must stay in step.
        /// </summary>
        public enum PROJECTILE_TYPES 
        {
            LASER = 0,
            BULLET = 1,
            ENERGY = 2,
            PLASMA = 3,
            ROCKET = 4,
            EXPLOSION = 5,
            SMOKE = 6,
            POWERUP = 7,
            SPARKLE = 8,
        };
        /// <summary>
        /// DrawProjectile picks a colour from this table by a projectile's SubType and passes it to
        /// the shader's Type parameter.
        /// </summary>
        public static Color[] projectileColors =
        { Color.Red,
            Color.Yellow,
          Color.Blue,
          new Color(0,255,0),
          Color.Gray,
          Color.Black,
          Color.Black,
          Color.Black
        };
 
        /// <summary>
        /// Per-type damage amounts, indexed by PROJECTILE_TYPES value.
        /// </summary>
        public static int[] damages = {12, 3, 8, 5,8, 0, 0, 0, 0 };
        /// <summary>
        /// speeds is how much Life and position advance per second for the player, explosion and
        /// power-up lists, and enemySpeeds is the same for the enemy list. A projectile is removed
        /// once Life passes projectileLifes for its type. A player bullet gains 2000 per second
        /// against a limit of 2000, so it lasts about one second; an enemy bullet at 800 lasts
        /// about 2.5 seconds.
        /// </summary>
        public static int[] speeds = { 6000, 2000, 1500, 1800,500, 50, 800, 25, 75 };
        public static int[] enemySpeeds = { 4000, 800, 500, 600, 200, 50, 400, 25, 75 };
        /// <summary>
        /// Per-type reload times, indexed by PROJECTILE_TYPES value; the effect types hold zero.
        /// </summary>
        public static float[] reloads = { 0.5f, 0.2f, 0.3f, 0.2f, 1f, 0f, 0f, 0f, 0f };
        public static int[] projectileLifes = { 1800, 2000, 1500,1500, 1500, 15, 100, 500, 10 };
        /// <summary>
        /// These master lists own the live objects: the static Add methods and trail spawning
        /// append to them, and UpdateProjectileList removes expired entries.
        /// </summary>
        public static List<Projectile> PlayerProjectiles;
        public static List<Projectile> EnemyProjectiles;
        public static List<Projectile> ExplosionProjectiles;
        public static List<Projectile> PowerUpProjectiles;
        /// <summary>
        /// Per-technique draw lists are rebuilt from the master lists on every Update and consumed
        /// by Draw, so an object sits in a master list and at most one of these at once.
        /// </summary>
        private static List<Projectile> PlasmaProjectiles;
        private static List<Projectile> LaserProjectiles;
        private static List<Projectile> EnergyProjectiles;
        private static List<Projectile> BulletProjectiles;
        private static List<Projectile> MissileProjectiles;
        private static List<Projectile> FireCircleProjectiles;
        private static List<Projectile> SparkleProjectiles;
        private static List<Projectile> SmokeProjectiles;
        /// <summary>
        /// The four corners of the quad shared by every projectile, built in LoadContent.
        /// </summary>
        private VertexPositionTexture[] myVertices;
        private Effect effect;
        private Texture2D energyTex;
        private Texture2D smokeTex;
        private Texture2D powerUpTex;
        private Texture2D missileTex;
        private VertexDeclaration vertexDeclaration;
        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;

        public const int MAX_POWER = 7;
        /// <summary>
        /// A shared generator for the random offsets of spawned smoke and sparkles.
        /// </summary>
        static Random rand = new Random();
        /// <summary>
        /// Creates all static lists and replaces any lists from an earlier instance. The static Add
        /// methods find null lists until this has run.
        /// </summary>
        public ProjectileManager(Game game)
            : base(game)
        {
            PlayerProjectiles = new List<Projectile>();
            EnemyProjectiles = new List<Projectile>();
            ExplosionProjectiles = new List<Projectile>();
            PowerUpProjectiles = new List<Projectile>();

            PlasmaProjectiles = new List<Projectile>();
            LaserProjectiles = new List<Projectile>();
            EnergyProjectiles = new List<Projectile>();
            BulletProjectiles = new List<Projectile>();
            MissileProjectiles = new List<Projectile>();
            FireCircleProjectiles = new List<Projectile>();
            SparkleProjectiles = new List<Projectile>();
            SmokeProjectiles = new List<Projectile>();

        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Draw looks up techniques and parameters by name, so they must exist in this shader.
            effect = Game.Content.Load<Effect>("Shaders/Projectile");
            energyTex = Game.Content.Load<Texture2D>("Textures/Energy");
            smokeTex = Game.Content.Load<Texture2D>("Textures/Smoke");
            powerUpTex = Game.Content.Load<Texture2D>("Textures/powerup");
            missileTex = Game.Content.Load<Texture2D>("Textures/MissileTex");
            myVertices = new VertexPositionTexture[4];

            // Builds a one-unit square in the XZ plane centred on the origin at height 0. Vertex
            // index is x + z * 2, position is (z - 0.5, 0, x - 0.5) and UV is (x, z). For example,
            // x = 1, z = 0 gives vertex 1 at (-0.5, 0, 0.5) with UV (1, 0).
            for (int x = 0; x < 2; x++)
            {
                for (int z = 0; z < 2; z++)
                {
                    myVertices[x + z * 2].Position = new Vector3(z-0.5f, 0, x-0.5f);

                    myVertices[x + z * 2].TextureCoordinate.X = x;
                    myVertices[x + z * 2].TextureCoordinate.Y = z;
                }
            }

            vertexBuffer = new VertexBuffer(Game.GraphicsDevice, VertexPositionTexture.SizeInBytes * myVertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionTexture>(myVertices);

            // A 2x2 vertex grid has one cell, which needs two triangles of three indices: 3 * 2 *
            // 1 = 6 entries.
            short[] myIndices = new short[3 * 2 * ((2 - 1) * (2 - 1))];

            for (short x = 0; x < 1; x++)
            {
                for (short z = 0; z < 1; z++)
                {
                    
                    // With x = z = 0 this writes 3, 1, 0 and then 3, 0, 2, two triangles that
                    // split the quad along the diagonal from vertex 3 to vertex 0.
                    myIndices[(x + z) * 6 + 0] = (short)((x + 1) + (z + 1) * 2);
                    myIndices[(x + z) * 6 + 1] = (short)((x + 1) + z * 2);
                    myIndices[(x + z) * 6 + 2] = (short)(x + z * 2);
                    myIndices[(x + z) * 6 + 3] = (short)((x + 1) + (z + 1) * 2);  
                    myIndices[(x + z) * 6 + 4] = (short)(x + z * 2);
                    myIndices[(x + z) * 6 + 5] = (short)(x + (z + 1) * 2); 
                }
            }

            // The buffer is then loaded onto a index buffer object.
            indexBuffer = new IndexBuffer(Game.GraphicsDevice, myIndices.Length * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            indexBuffer.SetData<short>(myIndices);

            // declare vertex format
            vertexDeclaration = new VertexDeclaration(Game.GraphicsDevice, VertexPositionTexture.VertexElements);
            
            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The draw lists are emptied first so each object is listed once per frame; Draw reads
            // them until the next Update.
            PlasmaProjectiles.Clear();
            LaserProjectiles.Clear();
            EnergyProjectiles.Clear();
            BulletProjectiles.Clear();
            MissileProjectiles.Clear();
            FireCircleProjectiles.Clear();
            SparkleProjectiles.Clear();
            SmokeProjectiles.Clear();

            // While playing, all four master lists advance. In the stats state only explosions and
            // smoke keep animating. In any other state the draw lists stay empty, so Draw shows
            // only power-ups.
            if (GameState.currentState == (int)GameState.STATES.PLAYING)
            {
                // Order matters here: trail smoke and sparkles spawned by player and enemy
                // projectiles are appended to ExplosionProjectiles before that list is walked, so
                // they are aged and listed for drawing in the same frame.
                UpdateProjectileList(PlayerProjectiles, gameTime, false, false);
                UpdateProjectileList(EnemyProjectiles, gameTime, false, true);
                UpdateProjectileList(ExplosionProjectiles, gameTime, false, false);
                // Passing true makes every power-up use the POWERUP behaviour and table entries,
                // whatever Type it was stored with.
                UpdateProjectileList(PowerUpProjectiles, gameTime, true, false);
                base.Update(gameTime);
           }
            else if (GameState.currentState == (int)GameState.STATES.STATS)
            {
                UpdateProjectileList(ExplosionProjectiles, gameTime, false, false);
            }
        }

        /// <summary>
        /// Advances one master list by one frame. For each entry it sorts it into its draw list and
        /// applies per-type growth or path motion. It then ages the entry by speed times elapsed
        /// seconds, moves it along Direction, and queues expired entries for removal and trail
        /// emitters for spawning. Removal and spawning wait until after the loop, because changing
        /// a list while foreach walks it throws, and ExplosionProjectiles is both walked and added
        /// to. A null isPowerUp acts like false.
        /// </summary>
        private void UpdateProjectileList(List<Projectile> pList, GameTime gameTime, bool? isPowerUp, bool isEnemyProjectiles)
        {
            List<Projectile> removeList = new List<Projectile>();
            List<Projectile> addSmall = new List<Projectile>();
            List<Projectile> add = new List<Projectile>();

            foreach (Projectile P in pList)
            {
                // type selects both the switch case and the table entries used for ageing. P.Type
                // is still what the rocket check and the spawn switch test.
                int type = isPowerUp == true ? (int)PROJECTILE_TYPES.POWERUP : P.Type;
                switch (type)
                {
                    case (int)PROJECTILE_TYPES.BULLET:
                        BulletProjectiles.Add(P);
                        break;
                    case (int)PROJECTILE_TYPES.SMOKE:
                        SmokeProjectiles.Add(P);
                        // Scale grows by a factor of (1 + 10 * dt) each frame; at 60 frames per
                        // second that is about 1.17 per frame.
                        P.Scale = P.Scale * (1 + 10f * (float)gameTime.ElapsedGameTime.TotalSeconds);
                        P.SmokeTrailCounter += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                        // The threshold uses integer division: 100 / 4 = 25. At 800 per second a
                        // puff with its emit flag set queues a child roughly every 31 ms, a few
                        // times within its 0.125 s life.
                        if (P.SmokeTrailCounter > ProjectileManager.projectileLifes[type]/4 && P.SmokeTrailEmitter)
                        {
                            P.SmokeTrailCounter = 0;
                            addSmall.Add(P);

                        }
                        break;
                    case (int)PROJECTILE_TYPES.EXPLOSION:
                        FireCircleProjectiles.Add(P);
                        // Scale grows by (1 + 12 * dt), about 1.2 per frame at 60 frames per
                        // second, over a life of 15 / 50 = 0.3 s.
                        P.Scale = P.Scale * (1 + 12f * (float)gameTime.ElapsedGameTime.TotalSeconds);
                        break;
                    case (int)PROJECTILE_TYPES.LASER:
                        LaserProjectiles.Add(P);
                        // Stretches the beam along Z by speeds[LASER] per second, which is the
                        // same rate a player laser's Life rises. Enemy lasers age at enemySpeeds
                        // but still stretch at this rate.
                        P.Scale.Z += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                        break;
                    case (int)PROJECTILE_TYPES.POWERUP:
                        // Turns Direction 0.05 rad about the Y axis on each call, without scaling
                        // by elapsed time. Combined with the move at 25 per second below, a
                        // unit-length Direction makes the power-up circle: at 60 calls per second
                        // that is about 3 rad/s, giving a radius of roughly 8 units and one lap
                        // every 2.1 s.
                        P.Direction = Vector3.Transform(P.Direction, Quaternion.CreateFromYawPitchRoll(0.05f, 0, 0));
                        break;
                    case (int)PROJECTILE_TYPES.ROCKET:
                        MissileProjectiles.Add(P);
                        // Rockets follow two paths sampled at the current Life value, before it
                        // advances this frame: pathXZ gives X, pathYZ gives Z, and Y stays 0. The
                        // Direction move below skips rockets.
                        P.Position = new Vector3(P.pathXZ.Evaluate(P.Life), 0f, P.pathYZ.Evaluate(P.Life));
                        P.SmokeTrailCounter += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                        // The threshold is 1500 / 50 = 30, so at 500 per second a rocket queues
                        // trail smoke about every 60 ms. The trail counters use speeds even in the
                        // enemy list.
                        if (P.SmokeTrailCounter > ProjectileManager.projectileLifes[type]/50 && P.SmokeTrailEmitter)
                        {
                            P.SmokeTrailCounter = 0;
                            addSmall.Add(P);
                        }
                        break;
                    case (int)PROJECTILE_TYPES.ENERGY:
                        EnergyProjectiles.Add(P);
                        P.SmokeTrailCounter += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                        // The threshold is 1500 / 40 = 37 after integer division, so at 1500 per
                        // second a sparkle is queued about every 25 ms.
                        if (P.SmokeTrailCounter > ProjectileManager.projectileLifes[type]/40 && P.SmokeTrailEmitter)
                        {
                            P.SmokeTrailCounter = 0;
                            add.Add(P);
                        }
                        break;
                    case (int)PROJECTILE_TYPES.PLASMA:
                        PlasmaProjectiles.Add(P);
                        P.SmokeTrailCounter += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                        // The threshold is 1500 / 10 = 150, so at 1800 per second a sparkle is
                        // queued about every 83 ms.
                        if (P.SmokeTrailCounter > ProjectileManager.projectileLifes[type]/10 && P.SmokeTrailEmitter)
                        {
                            P.SmokeTrailCounter = 0;
                            add.Add(P);
                        }
                        break;
                    case (int)PROJECTILE_TYPES.SPARKLE:
                        SparkleProjectiles.Add(P);
                        // Scale shrinks by (1 - 2 * dt), about 0.967 per frame at 60 frames per
                        // second; a frame longer than 0.5 s would make the factor zero or
                        // negative.
                        P.Scale = P.Scale * (1 -2f * (float)gameTime.ElapsedGameTime.TotalSeconds);
                        break;
                }
                // Life only counts up. Once it passes projectileLifes for the type, the entry is
                // queued for removal and not moved this frame.
                if (isEnemyProjectiles)
                {
                    P.Life += (float)(ProjectileManager.enemySpeeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                    if (P.Life > ProjectileManager.projectileLifes[type])
                        removeList.Add(P);
                    else if (!double.IsNaN(P.Direction.X) && P.Type != (int)PROJECTILE_TYPES.ROCKET)
                        P.Position += P.Direction * (float)(ProjectileManager.enemySpeeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    P.Life += (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                    if (P.Life > ProjectileManager.projectileLifes[type])
                        removeList.Add(P);
                    else if (!double.IsNaN(P.Direction.X) && P.Type != (int)PROJECTILE_TYPES.ROCKET)
                        P.Position += P.Direction * (float)(ProjectileManager.speeds[type] * gameTime.ElapsedGameTime.TotalSeconds);
                }
            }

            // Duplicates cannot occur here, since each entry is visited once by the loop.
            foreach (Projectile P in removeList)
            {
                pList.Remove(P);
            }
            foreach (Projectile P in addSmall)
            {
                // Each trail puff is size 20 at the emitter's position, shifted randomly by up to
                // 30 units either way along X, with zero Direction so it stays put while growing.
                // It passes false where AddPlayerProjectile passes its emit flag.
                ExplosionProjectiles.Add(new Projectile(P.Position + (Vector3.UnitX * (((float)rand.NextDouble() - .5f) * 60f)),
                                    Vector3.Zero,
                                    (int)ProjectileManager.PROJECTILE_TYPES.SMOKE, Vector3.One * 20f, 1, false, false));
            }
            foreach (Projectile P in add)
            {
                // Energy and plasma emitters shed a size-40 sparkle offset by up to 15 units along
                // X and 50 along Y, moving along the emitter's Direction at the sparkle speed. The
                // extra argument carries the emitter's type.
                switch (P.Type)
                {
                    case (int)ProjectileManager.PROJECTILE_TYPES.ENERGY:
                        ExplosionProjectiles.Add(new Projectile(P.Position + (Vector3.UnitX * (((float)rand.NextDouble() - .5f) * 30f))
                                                                            + (Vector3.UnitY * (((float)rand.NextDouble() - .5f) * 100f)), P.Direction,
                                                 (int)ProjectileManager.PROJECTILE_TYPES.SPARKLE, Vector3.One * 40f, 1, false, P.Type, false));
                        break;
                    case (int)ProjectileManager.PROJECTILE_TYPES.PLASMA:
                        ExplosionProjectiles.Add(new Projectile(P.Position + (Vector3.UnitX * (((float)rand.NextDouble() - .5f) * 30f))
                                                                            + (Vector3.UnitY * (((float)rand.NextDouble() - .5f) * 100f)), P.Direction,
                                                 (int)ProjectileManager.PROJECTILE_TYPES.SPARKLE, Vector3.One * 40f, 1, false, P.Type, false));
                        break; 
                }
            }


            removeList.Clear();
            addSmall.Clear();
            add.Clear();

        }

        /// <summary>
        /// Draws each non-empty draw list with its own technique, in a fixed order, on the shared
        /// quad with alpha blending on.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Standard alpha blending: output = source * alpha + destination * (1 - alpha).
            Game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Game.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Game.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            
            Game.GraphicsDevice.VertexDeclaration = vertexDeclaration;

            
            Game.GraphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionTexture.SizeInBytes);
            Game.GraphicsDevice.Indices = indexBuffer;

            
            // Uses real elapsed time rather than game time, so shader animation keeps running
            // whatever the game clock does.
            effect.Parameters["Timer"].SetValue((float)gameTime.TotalRealTime.TotalSeconds);
            effect.Parameters["View"].SetValue(GameCamera.myView);
            effect.Parameters["Projection"].SetValue(GameCamera.myProjection);
            effect.Parameters["EnergyTexture"].SetValue(energyTex);
            effect.Parameters["SmokeTexture"].SetValue(smokeTex);
            effect.Parameters["PowerUpTexture"].SetValue(powerUpTex);
            effect.Parameters["MissileTexture"].SetValue(missileTex);
            // A single counter spans all lists. The caps below therefore count bullets, energy,
            // lasers, plasma and missiles drawn earlier, but those lists are never cut short.
            int drawn = 0;
            if (BulletProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["BulletProjectile"];
                effect.Begin();
                foreach (Projectile P in BulletProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            if (EnergyProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["EnergyProjectile"];
                effect.Begin();
                foreach (Projectile P in EnergyProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            if (LaserProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["LaserProjectile"];
                effect.Begin();
                foreach (Projectile P in LaserProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            if (PlasmaProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["PlasmaProjectile"];
                effect.Begin();
                foreach (Projectile P in PlasmaProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            if (MissileProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["MissileProjectile"];
                effect.Begin();
                foreach (Projectile P in MissileProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            if (SmokeProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["SmokeProjectile"];
                effect.Begin();
                foreach (Projectile P in SmokeProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                    // Stops once more than 250 objects have been drawn in total. For example, with
                    // 200 already drawn, 51 smoke puffs are drawn before the break, and later
                    // capped lists draw one each.
                    if (drawn > 250)
                        break;
                }
                effect.End();
            }
            if (FireCircleProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["FireRingProjectile"];
                effect.Begin();
                foreach (Projectile P in FireCircleProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                    if (drawn > 250)
                        break;
                }
                effect.End();
            }
            if (SparkleProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["SparkleProjectile"];
                effect.Begin();
                foreach (Projectile P in SparkleProjectiles)
                {
                    drawn++;
                    DrawProjectile(P, effect);
                    if (drawn > 250)
                        break;
                }
                effect.End();
            }
            // Power-ups do not count toward the cap and come from their master list, so they are
            // drawn in every game state.
            if (PowerUpProjectiles.Count > 0)
            {
                effect.CurrentTechnique = effect.Techniques["PowerUpProjectile"];
                effect.Begin();
                foreach (Projectile P in PowerUpProjectiles)
                {
                    DrawProjectile(P, effect);
                }
                effect.End();
            }
            // Puts blending back to opaque (One, Zero) so components drawn afterwards are
            // unaffected.
            Game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            Game.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            Game.GraphicsDevice.RenderState.DestinationBlend = Blend.Zero;
            base.Draw(gameTime);
        }

        /// <summary>
        /// Sets the world matrix and colour and draws the quad once for each pass of the technique
        /// that Draw has already begun.
        /// </summary>
        private void DrawProjectile(Projectile P, Effect effect)
        {
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                // Matrices apply left to right: rotate, then scale, then move to Position. A
                // non-uniform Scale, such as a laser's stretched Z, therefore acts along world
                // axes after rotation.
                Matrix worldMatrix = P.Rotation * Matrix.CreateScale(P.Scale) *
                                  Matrix.CreateTranslation(P.Position);
                effect.Parameters["World"].SetValue(worldMatrix);
                effect.Parameters["Type"].SetValue(ProjectileManager.projectileColors[P.SubType].ToVector4());
                pass.Begin();
                // Four vertices and two triangles, matching the buffers built in LoadContent.
                Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
                pass.End();
            }
        }


        /// <summary>
        /// Adds a size-100 object with power 1 and Direction UnitX, which the update turns each
        /// frame. Its stored type can be anything, but the update treats it as POWERUP.
        /// </summary>
        public static void AddPowerUpProjectile(Vector3 pos, Vector3 dir, int type)
        {
            PowerUpProjectiles.Add(new Projectile(pos, Vector3.UnitX, type, Vector3.One * 100, 1, false, false));
        }

        /// <summary>
        /// Only plasma, bullet, energy and laser are accepted, and any other type adds nothing.
        /// Plasma and bullets get size 20, energy and lasers size 40, with power 1 and no trail
        /// emission.
        /// </summary>
        public static void AddEnemyProjectile(Vector3 pos, Vector3 dir, int type)
        {
            switch (type)
            {
                case (int)PROJECTILE_TYPES.PLASMA:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 20,
                                                                                   1, false, false));
                    break;
                case (int)PROJECTILE_TYPES.BULLET:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 20,
                                                                                   1, false, false));
                    break;
                case (int)PROJECTILE_TYPES.ENERGY:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 40,
                                                                                   1, false, false));
                    break;
                 case (int)PROJECTILE_TYPES.LASER:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 40,
                                                                                   1, false, false));
                    break;
            }
        }

        /// <summary>
        /// Same as the other overload, with the base size multiplied by scale; for example, energy
        /// at scale 0.5 becomes 20.
        /// </summary>
        public static void AddEnemyProjectile(Vector3 pos, Vector3 dir, int type, float scale)
        {
            switch (type)
            {
                case (int)PROJECTILE_TYPES.PLASMA:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 20 * scale,
                                                                                   1, false, false));
                    break;
                case (int)PROJECTILE_TYPES.BULLET:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 20 * scale,
                                                                                   1, false, false));
                    break;
                case (int)PROJECTILE_TYPES.ENERGY:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 40 * scale,
                                                                                   1, false, false));
                    break;
                case (int)PROJECTILE_TYPES.LASER:
                    EnemyProjectiles.Add(new Projectile(pos, dir, type, Vector3.One * 40 * scale,
                                                                                   1, false, false));
                    break;
            }
        }

        /// <summary>
        /// Adds a player projectile with trail emission off; the caller chooses size and power.
        /// </summary>
        public static void AddPlayerProjectile(Vector3 pos, Vector3 dir, int type, Vector3 scale, int power, bool isPlayer1)
        {
            PlayerProjectiles.Add(new Projectile(pos, dir, type, scale, power, false, isPlayer1));
        }

        /// <summary>
        /// This overload lets the caller turn trail emission on, which matters for energy, plasma,
        /// rocket and smoke types.
        /// </summary>
        public static void AddPlayerProjectile(Vector3 pos, Vector3 dir, int type, Vector3 scale, int power, bool emit, bool isPlayer1)
        {
            PlayerProjectiles.Add(new Projectile(pos, dir, type, scale, power, emit, isPlayer1));
        }

        /// <summary>
        /// Adds a growing fire ring of size 20 * expScale and eight size-20 smoke puffs with
        /// emission on. Each puff's Direction is one of the eight XZ compass steps plus dir.
        /// </summary>
        public static void AddExplosion(Vector3 expPos, Vector3 dir, float expScale)
        {
            int smokeScale = 20;
            Vector3 hitCenter = expPos;

            ExplosionProjectiles.Add(new Projectile(hitCenter,new Vector3(0,0,0),
                                                    (int)PROJECTILE_TYPES.EXPLOSION, Vector3.One * smokeScale * expScale,
                                                    1, true, false));
            // The directions are not normalised, so with dir zero a diagonal puff travels about
            // 1.41 times as far as an axis puff in the same 0.125 s life: about 141 units against
            // 100.
            ExplosionProjectiles.Add(new Projectile(hitCenter,new Vector3(1,0,0)+dir,
                                                    (int)PROJECTILE_TYPES.SMOKE,Vector3.One * smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(-1, 0, 0) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One*smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(0, 0, -1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One*smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(0, 0, 1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One*smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(1, 0, -1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One * smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(1, 0, 1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One * smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(-1, 0, 1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One*smokeScale,
                                                    1, true, false));
            ExplosionProjectiles.Add(new Projectile(hitCenter, new Vector3(-1, 0, -1) + dir,
                                                    (int)PROJECTILE_TYPES.SMOKE, Vector3.One * smokeScale,
                                                    1, true, false));
        }

       
    }
}
