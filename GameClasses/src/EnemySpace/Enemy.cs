/*
 * Represents one enemy: its setup data is serialized, and it also keeps the runtime state it needs
 * during play. Each Update it moves along two offset curves keyed by how far the camera has
 * advanced, tests player projectiles against itself, and counts down to fire. Projectiles are hit,
 * absorbed or bounced back, and a kill is credited through HitMe and DestroyMe. The static
 * terrain, sound manager, player, effect and random references are shared by every enemy and are
 * used without null checks, so they must be assigned first. Initialize must run before Update so
 * the runtime counters start from the serialized timers, and clone builds a fresh enemy from a
 * template.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameClasses;
using TerrainSpace;
using PlayerSpace;
namespace EnemySpace
{
    /// <summary>
    /// Fields tagged ContentSerializerIgnore are left out of XNA content serialization, so they
    /// carry runtime state or shared references rather than level data.
    /// </summary>
    [Serializable]
    public class Enemy
    {
        [ContentSerializerIgnore]
        public static int MAX_CONCURRENT_SHOTS = 10;

        [ContentSerializerIgnore]
        public static int MAX_SHOT_TYPE = 5;

        /// <summary>
        /// deltaZ = UPDATE_DISTANCE + camera Z - Position.Z acts both as the range test and as the
        /// curve parameter; with camera Z 0 and Position.Z 500, deltaZ is 300, so the enemy is
        /// active and the curves are read at 300.
        /// </summary>
        [ContentSerializerIgnore]
        private static int UPDATE_DISTANCE = 800;
        
 #region Fields and Properties
        public float Size = 1.0f;
        /// <summary>
        /// Measured in Update calls, not seconds, because ShootCountdown drops by one per frame.
        /// </summary>
        public float ShootTimer;

        public Vector3 Position = Vector3.Zero;
        public Matrix Orientation = Matrix.Identity;
        public string ModelName = String.Empty;
        /// <summary>
        /// Evaluated at deltaZ to give the X offset from Position; PathYZ supplies the Z offset the
        /// same way.
        /// </summary>
        public Curve PathXZ = new Curve();
        public Curve PathYZ = new Curve();

        public bool Stationary = true;
        /// <summary>
        /// When false and the enemy moves, Update snaps MobilePos to the terrain height plus 10 and
        /// tilts Orientation.Up to the terrain normal.
        /// </summary>
        public bool Airborne = true;
        /// <summary>
        /// When true, Update skips both projectile collision and shooting for this enemy.
        /// </summary>
        public bool PropBool;
        /// <summary>
        /// When false, Draw turns the model about Y to face along its path.
        /// </summary>
        public bool PointForward;
        public bool AimForward = true;

        /// <summary>
        /// Destruction needs Life to go below zero, so a Life of 1 survives a hit that does exactly
        /// 1 damage.
        /// </summary>
        public int Life = 1;
        public int ConcurrentShots = 1;
        public int ShotType;
        /// <summary>
        /// Set to 1 on a full-damage hit and reduced by elapsed seconds; Draw uses it as a fading
        /// damage tint.
        /// </summary>
        [ContentSerializerIgnore]
        private float DamagedTimer;
        public int Speed = 10;
        /// <summary>
        /// Indexes ProjectileManager.projectileColors and damages matching; projectiles of this
        /// Type do full damage.
        /// </summary>
        public int Affinity = 1;
        /// <summary>
        /// Counts down once per shot attempt; it stays non-negative while a burst fires, then runs
        /// negative through the pause until it reaches -PulseCeaseFireCounter.
        /// </summary>
        [ContentSerializerIgnore]
        private int FireCounter;
        public int PulseFireCounter;
        public int PulseCeaseFireCounter;
        [ContentSerializerIgnore]
        private float ShootCountdown;

        public bool ExpellPowerUp; 
#endregion
        /// <summary>
        /// The position actually drawn and collided; Position is only the origin that the path
        /// offsets are added to.
        /// </summary>
        [ContentSerializerIgnore]
        public Vector3 MobilePos;

        [ContentSerializerIgnore]
        public Model Mesh;

        [ContentSerializerIgnore]
        public bool Selected = false;

        [ContentSerializerIgnore]
        public static Terrain terrain;

        [ContentSerializerIgnore]
        public static Effect EnemyEffect;

        [ContentSerializerIgnore]
        public static SoundManager soundManager;

        [ContentSerializerIgnore]
        public static Player player1, player2;

        /// <summary>
        /// Shared by all enemies and replaced on every Initialize call.
        /// </summary>
        [ContentSerializerIgnore]
        public static Random rand = new Random();
        /// <summary>
        /// Without this call ShootCountdown starts at 0, so the first Update would fire at once
        /// instead of waiting ShootTimer frames.
        /// </summary>
        public void Initialize()
        {
            ShootCountdown = ShootTimer;
            FireCounter = PulseFireCounter;
            MobilePos = Position;
            rand = new Random();
        }

        protected void LoadContent() { }

        protected void UnloadContent() { }

        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(GameTime gameTime)
        {
            if (GameState.currentState == (int)GameState.STATES.PLAYING)
            {
                float deltaZ = UPDATE_DISTANCE + GameCamera.CameraPos.Z - Position.Z;
               
                // A positive value means the enemy is less than UPDATE_DISTANCE ahead of the
                // camera along Z.
                if (deltaZ > 0)
                {
                     if (DamagedTimer > 0)
                        DamagedTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (!Stationary)
                    {
                        // Because deltaZ grows as the camera advances, the enemy travels its path
                        // in step with camera progress rather than with time.
                        MobilePos = Position + new Vector3(PathXZ.Evaluate(deltaZ), 0, PathYZ.Evaluate(deltaZ));
                        if (!Airborne)
                        {
                            Vector3 up = Vector3.Zero;
                            // The height is written straight into MobilePos.Y, then raised 10
                            // units so the model sits above the ground.
                            terrain.heightMapInfo.GetHeightAndNormal(MobilePos, out MobilePos.Y, out up);
                            MobilePos.Y += 10;
                            // This overwrites the stored Orientation, so the tilt persists into
                            // Draw and later frames.
                            Orientation.Up = up;
                        }
                    }
                    else
                    {
                        MobilePos = Position;
                    }
                    if (!PropBool)
                    {
                        // Projectiles are collected here and removed after the loop, because
                        // removing from PlayerProjectiles inside the foreach would break the
                        // enumeration.
                        List<Projectile> projectilesToRemove = new List<Projectile>(), projectilesToHit = new List<Projectile>();
                        foreach (Projectile P in ProjectileManager.PlayerProjectiles)
                        {
                            Vector2 XZ1 = new Vector2(P.Position.X - MobilePos.X, P.Position.Z - MobilePos.Z);
                            // Horizontal distance minus half the projectile's XY size; at 30 units
                            // with Scale (10,10), this is 30 - 14.14/2 ≈ 22.93.
                            float collisionfactor = XZ1.Length() - new Vector2(P.Scale.X, P.Scale.Y).Length() / 2;
                            Vector3 scale, translation;
                            Quaternion rotation;
                            Orientation.Decompose(out scale, out rotation, out translation);
                            // The hit radius is the first mesh's bounding radius scaled by the
                            // orientation's scale length over 2.5; a radius of 50 at unit scale
                            // (length ≈ 1.732) gives about 34.6.
                            if (collisionfactor < Mesh.Meshes[0].BoundingSphere.Radius * scale.Length() / 2.5f)
                            {
                                // A Type 0 projectile is never removed or bounced, so it passes on
                                // through the enemy.
                                if (HitMe(P))
                                {
                                    DamagedTimer = 1;
                                    if (P.Type != 0)
                                        projectilesToRemove.Add(P);
                                }
                                else
                                {
                                    if (P.Type != 0)
                                        projectilesToHit.Add(P);
                                }
                            }
                        }
                        ShootCountdown--;
                        if (ShootCountdown < 0)
                            Shoot();
                        foreach (Projectile P in projectilesToRemove)
                            ProjectileManager.PlayerProjectiles.Remove(P);

                        foreach (Projectile P in projectilesToHit)
                        {
                            // The projectile is re-added heading away from the enemy's centre,
                            // with Y zeroed so the bounce stays horizontal, and the original is
                            // then dropped.
                            ProjectileManager.AddPlayerProjectile(P.Position, (P.Position - MobilePos) * new Vector3(1, 0, 1), P.Type, P.Scale, P.Power, P.player1Projectile);
                            ProjectileManager.PlayerProjectiles.Remove(P);
                        }

                        projectilesToRemove.Clear();
                        projectilesToHit.Clear();
                    }
                }
                else
                {
                    if (deltaZ > 1600) 
                        Position = Vector3.Zero;
                    else
                        MobilePos = Position;
                }
            }
        }

        public void Draw(Matrix viewMatrix, Matrix projectionMatrix, Matrix? newOrientation)
        {
            if (newOrientation == null)
            {
                newOrientation = Orientation;
            }
            Matrix newerOrientation = Matrix.Identity;
            if (!PointForward)
            {
                float deltaZ = UPDATE_DISTANCE + GameCamera.CameraPos.Z - Position.Z;
                // The path direction is the curve change over one unit of deltaZ, with X change in
                // X and Z change in Y.
                Vector2 prev2D = new Vector2(PathXZ.Evaluate(deltaZ + 1) - PathXZ.Evaluate(deltaZ), PathYZ.Evaluate(deltaZ + 1) - PathYZ.Evaluate(deltaZ));
                prev2D.Normalize();
                // Acos of the Z component gives the angle from +Z, and the X sign picks its side;
                // for direction (1,0), acos(0) = π/2 and asin(1) > 0, so the rotation is +π/2.
                float angle = (float)Math.Acos(prev2D.Y);
                if (Math.Asin(prev2D.X) < 0)
                    angle *= -1;
                // A zero-length step, where both curves are flat, normalizes to NaN, so the model
                // falls back to no path rotation.
                if (Double.IsNaN(angle))
                    newerOrientation = Matrix.Identity;
                else
                    newerOrientation = Matrix.CreateRotationY(angle);
            }
            else
            {
                newerOrientation = Matrix.Identity;
            }
            foreach (ModelMesh mesh in Mesh.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    BasicEffect effect = currentEffect as BasicEffect;
                    if (effect != null)
                    {
                        effect.EnableDefaultLighting();
                        if (Selected)
                            effect.AmbientLightColor = Vector3.One;
                        else
                            effect.AmbientLightColor = new Vector3(0.053f, 0.098f, 0.18f);
                        // The red emissive level equals the remaining DamagedTimer, so a hit glows
                        // fully red and fades over about a second.
                        if(DamagedTimer > 0)
                        effect.EmissiveColor = new Vector3(DamagedTimer, 0, 0);
                        else
                            effect.EmissiveColor = Vector3.Zero;
                        effect.EnableDefaultLighting();
                        // The transforms combine in this order: path-facing rotation, then the
                        // stored orientation, then translation to MobilePos.
                        effect.World = newerOrientation * newOrientation.Value * Matrix.CreateTranslation(MobilePos);
                        effect.View = GameCamera.myView;
                        effect.Projection = GameCamera.myProjection;
                    }
                    else
                    {
                        // The non-BasicEffect shader must declare every parameter name set here.
                        currentEffect.Parameters["EnemyAffinity"].SetValue(ProjectileManager.projectileColors[Affinity].ToVector3());
                        if (Selected)
                        {
                            currentEffect.Parameters["AmbientLightColor"].SetValue(Vector4.One * .75f);
                        }
                        else
                        {
                            currentEffect.Parameters["AmbientLightColor"].SetValue(terrain.ambientLightColor);
                        }
                        // At DamagedTimer 0.5 the light is the affinity colour at half strength;
                        // once the timer is spent, the light returns to white.
                        if (DamagedTimer > 0)
                            currentEffect.Parameters["LightColor"].SetValue(ProjectileManager.projectileColors[Affinity].ToVector4() * DamagedTimer);
                        else
                            currentEffect.Parameters["LightColor"].SetValue(Vector4.One);
                        currentEffect.Parameters["World"].SetValue(newerOrientation * newOrientation.Value * Matrix.CreateTranslation(MobilePos));
                        currentEffect.Parameters["View"].SetValue(GameCamera.myView);
                        currentEffect.Parameters["Projection"].SetValue(GameCamera.myProjection);
                        currentEffect.Parameters["LightPosition"].SetValue(terrain.lightPosition);
                        currentEffect.Parameters["Shininess"].SetValue(.1f);
                        currentEffect.Parameters["SpecularPower"].SetValue(.1f);
                    }
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// A grounded enemy takes the terrain height at its X/Z as Position.Y, and an airborne one
        /// goes back to Y 0.
        /// </summary>
        public void ToggleHeight()
        {
            if (Airborne)
            {
                Airborne = false;
                Position.Y = terrain.GetHeight(Position.X, Position.Z);
            }
            else
            {
                Airborne = true;
                Position.Y = 0;
            }
        }
        //Clone the Enemy;
        public Enemy clone()
        {
            // Both Position and MobilePos come from the source's MobilePos, so a clone appears
            // where the original is currently shown. Runtime counters are not copied, so the clone
            // still needs Initialize.
            Enemy newEnemy = new Enemy();
            newEnemy.Position = newEnemy.MobilePos = MobilePos;
            newEnemy.Mesh = Mesh;
            newEnemy.ModelName = ModelName;
            newEnemy.Orientation = Orientation;
            newEnemy.ShootTimer = ShootTimer;
            newEnemy.Size = Size;
            newEnemy.PathXZ = PathXZ.Clone();
            newEnemy.PathYZ = PathYZ.Clone();
            // An empty curve gets one key at (0,0), so Evaluate and the last-key lookups in
            // DrawPath have a key to use.
            if (newEnemy.PathYZ.Keys.Count == 0)
                newEnemy.PathYZ.Keys.Add(new CurveKey(0, 0));
            if (newEnemy.PathXZ.Keys.Count == 0)
                newEnemy.PathXZ.Keys.Add(new CurveKey(0, 0));
            // A Constant post-loop holds the last key's value past the end, so the enemy stops at
            // its final point; linear tangents make straight segments between keys.
            newEnemy.PathXZ.PostLoop = CurveLoopType.Constant;
            newEnemy.PathYZ.PostLoop = CurveLoopType.Constant;
            newEnemy.PathXZ.ComputeTangents(CurveTangent.Linear);
            newEnemy.PathYZ.ComputeTangents(CurveTangent.Linear);
            newEnemy.Life = Life;
            newEnemy.Speed = Speed;
            newEnemy.ShotType = ShotType;
            newEnemy.ConcurrentShots = ConcurrentShots;
            newEnemy.PointForward = PointForward;
            newEnemy.Affinity = Affinity;
            newEnemy.AimForward = AimForward;
            newEnemy.Airborne = Airborne;
            newEnemy.ExpellPowerUp = ExpellPowerUp;
            newEnemy.PropBool = PropBool;
            newEnemy.PulseCeaseFireCounter = PulseCeaseFireCounter;
            newEnemy.PulseFireCounter = PulseFireCounter;
            newEnemy.ShootTimer = ShootTimer;
            newEnemy.Stationary = Stationary;
            return newEnemy;
        }
        /// <summary>
        /// Draws the path as red screen-space lines: the orthographic projection maps pixels, with
        /// Y pointing down. Each sample is added twice, so vertices pair into consecutive segments.
        /// That gives 1 + 200 + 1 = 202 vertices and 101 lines.
        /// </summary>
        public void DrawPath(GraphicsDevice device, VertexDeclaration vertexDeclaration)
        {
            int granularity = 100;
            // The samples span from 0 to PathXZ's last key position; a last key at 1000 gives a
            // step of 10, and PathYZ is read at the same parameters.
            float xstep = PathXZ.Keys[PathXZ.Keys.Count - 1].Position / granularity;
            List<VertexPositionColor> points = new List<VertexPositionColor>();
            device.VertexDeclaration = vertexDeclaration;
            BasicEffect lineEffect = new BasicEffect(device, null);
            lineEffect.Projection = Matrix.CreateOrthographicOffCenter(0, device.Viewport.Width, device.Viewport.Height, 0, 0, 1);
            Vector3 projection = device.Viewport.Project(Position, GameCamera.myProjection, GameCamera.myView, Matrix.Identity);
            // Depth is flattened to 0 so every vertex lies inside the 0..1 orthographic depth
            // range.
            projection.Z = 0;
            points.Add(new VertexPositionColor(projection, Color.Red));
            for (int i = 0; i < granularity; i++)
            {
                Vector3 point = new Vector3(PathXZ.Evaluate(xstep * i) + Position.X, 0, PathYZ.Evaluate(xstep * i) + Position.Z);
                projection = device.Viewport.Project(point, GameCamera.myProjection, GameCamera.myView, Matrix.Identity);
                projection.Z = 0;
                points.Add(new VertexPositionColor(projection, Color.Red));
                points.Add(new VertexPositionColor(projection, Color.Red));
            }
            // The closing vertex uses each curve's last key value, because the loop stops one step
            // short of the end.
            projection = device.Viewport.Project(new Vector3(PathXZ.Keys[PathXZ.Keys.Count - 1].Value + Position.X, 0,
                PathYZ.Keys[PathYZ.Keys.Count - 1].Value + Position.Z), GameCamera.myProjection,
                GameCamera.myView, Matrix.Identity);
            projection.Z = 0;
            points.Add(new VertexPositionColor(projection, Color.Red));
            lineEffect.Begin();
            lineEffect.CurrentTechnique.Passes[0].Begin();
            device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, points.ToArray(), 0, points.Count / 2);
            lineEffect.CurrentTechnique.Passes[0].End();
            lineEffect.End();
            lineEffect.Dispose();
        }
        /// <summary>
        /// Projects each key's offset point at Y 0 to the screen and returns the index of the key
        /// nearest the pixel (x, y), or 0 when there are no keys. PathYZ needs at least as many
        /// keys as PathXZ, since both are read with the same index.
        /// </summary>
        public int GetClosestKey(int x, int y, Matrix viewMatrix, Matrix projectionMatrix, GraphicsDevice graphics)
        {
            int closest = 0;
            float closestDistance = float.MaxValue;
            for (int i = 0; i < PathXZ.Keys.Count; i++)
            {
                Vector3 projection = new Vector3(PathXZ.Keys[i].Value + Position.X, 0, PathYZ.Keys[i].Value + Position.Z);
                projection = graphics.Viewport.Project(projection, projectionMatrix, viewMatrix, Matrix.Identity);
                float distance = Vector2.Distance(new Vector2(x, y), new Vector2(projection.X, projection.Y));
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = i;
                }
            }
            return closest;
        }

        /// <summary>
        /// Full damage comes from Type 4 projectiles, from any projectile on affinity 4 or 6, or
        /// from a matching type; those hits make an explosion and sound and return true. Any other
        /// type does half damage by integer division (3 becomes 1) and returns false, so Update
        /// bounces that projectile. Only full-damage hits can reach DestroyMe.
        /// </summary>
        private bool HitMe(Projectile P)
        {
            if (P.Type == 4 || Affinity == 6 || Affinity == 4)
            {
                // The explosion sits 20 units below the projectile and faces back along its
                // flight.
                ProjectileManager.AddExplosion(P.Position - Vector3.UnitY * 20, -P.Direction, .3f);
                soundManager.AddHitSound(MobilePos, -Vector3.UnitZ, P.Type);
                Life -= ProjectileManager.damages[P.Type];
            }
            else if (P.Type == Affinity)
            {
                ProjectileManager.AddExplosion(P.Position - Vector3.UnitY * 20, -P.Direction, .3f);
                soundManager.AddHitSound(MobilePos, -Vector3.UnitZ, P.Type);
                Life -= ProjectileManager.damages[P.Type];
            }
            else
            {
                Life -= ProjectileManager.damages[P.Type] / 2;
                return false;
            }
            if (Life < 0)
                DestroyMe(P.player1Projectile);
            return true;
        }
        private void DestroyMe(bool wasPlayer1)
        {
            // This is the same deltaZ as in Update, rearranged, so dir is the path's current
            // heading.
            float deltaZ = UPDATE_DISTANCE - (Position.Z - GameCamera.CameraPos.Z);
            Vector3 dir = (new Vector3(PathXZ.Evaluate(deltaZ + 1), 0, PathYZ.Evaluate(deltaZ + 1))) - (new Vector3(PathXZ.Evaluate(deltaZ), 0, PathYZ.Evaluate(deltaZ)));
            dir.Normalize();
            // A stationary enemy explodes at Position with no direction, while a moving one
            // explodes at MobilePos along its heading.
            if (!Stationary)
                ProjectileManager.AddExplosion(MobilePos, dir, 2);
            else
                ProjectileManager.AddExplosion(Position, Vector3.Zero, 2);
            if (ExpellPowerUp)
                ProjectileManager.AddPowerUpProjectile(MobilePos + Vector3.UnitY, dir, Affinity);
            // The kill goes to whichever player fired the projectile, counted for both the game
            // and the level.
            if (wasPlayer1)
            {
                player1.gameEnemiesKilled++;
                player1.levelEnemiesKilled++;
            }
            else
            {
                player2.gameEnemiesKilled++;
                player2.levelEnemiesKilled++;
            }
            Position = Vector3.Zero;
            soundManager.AddExplosionSound(MobilePos, -Vector3.UnitZ, false);
        }
        /// <summary>
        /// Called when ShootCountdown goes negative, and restarts it every time. With
        /// PulseFireCounter 3 and PulseCeaseFireCounter 2, FireCounter runs 2, 1, 0 (three shots),
        /// then -1 and -2 (no shots, with the reset at -2), so the cycle is three firing attempts
        /// and then two silent ones.
        /// </summary>
        private void Shoot()
        {
            ShootCountdown = ShootTimer;
            if (--FireCounter >= 0)
            {
                if (AimForward)
                {
                    // Shots are spread 25 units apart in X, with integer halving and a 20-unit
                    // shift for odd counts; three shots give offsets -30, -5 and 20, and two give
                    // -25 and 0.
                    int gap = 25;
                    for (int i = ConcurrentShots; i > 0; i--)
                    {
                        Vector3 direction = MobilePos;
                        direction.X -= gap * (i - ConcurrentShots / 2);
                        if (ConcurrentShots % 2 != 0)
                            direction.X += gap - 5;
                        ProjectileManager.AddEnemyProjectile(direction, Vector3.Forward, ShotType);
                    }
                    soundManager.AddGunSound(MobilePos * 2, Vector3.Forward, ShotType);
                }
                else
                {
                    // Half the time the shot targets player 1 if active; otherwise player 2 if
                    // active, else player 1. The gun sound always points toward player 1.
                    if (rand.NextDouble() > .5f && player1.active)
                        ProjectileManager.AddEnemyProjectile(MobilePos, Player.player1Position - MobilePos, ShotType);
                    else
                        if (player2.active)
                            ProjectileManager.AddEnemyProjectile(MobilePos, Player.player2Position - MobilePos, ShotType);
                        else
                            ProjectileManager.AddEnemyProjectile(MobilePos, Player.player1Position - MobilePos, ShotType);
                    soundManager.AddGunSound(MobilePos * 2, Player.player1Position - MobilePos, ShotType);
                }
            }
            else if (FireCounter <= -PulseCeaseFireCounter)
            {
                FireCounter = PulseFireCounter;
            }
        }
    }
}
