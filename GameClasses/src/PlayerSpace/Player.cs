/*
 * Drives one of two player ships. It reads that player's gamepad, turns the input into a decaying
 * momentum that moves a position held inside bounds around the camera, fires weapons through
 * ProjectileManager, handles hits from enemy shots, airborne enemies and power-ups, and draws the
 * model with a tilt and a damage tint. Update works only while the player is active and the
 * respawn delay has run out; in the PLAYING state it calls UpdateInput, UpdatePosition and
 * UpdateCollisions in that order, and collisions use the position copied before this frame's move.
 * Positions, the enemy list, the sound manager and the bound distances are static, so both
 * instances share them, and each instance writes only its own slot, chosen by isPlayerOne.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameClasses;

namespace PlayerSpace
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class Player : DrawableGameComponent
    {
        /// <summary>
        /// Each frame the previous speed is multiplied by this factor before the new input is
        /// added, so with no input the speed shrinks geometrically (14, 11.2, 8.96, ...).
        /// </summary>
        private const float MOMENTUM_FALLOFF=0.8f;
        /// <summary>
        /// Upper limit on the per-frame movement distance; it also scales the banking angle in
        /// Draw, so full speed gives a tilt of up to one radian.
        /// </summary>
        private const float MOMENTUM_MAXAMP=14.0f;
        /// <summary>
        /// Input weight; it is halved where used, so each frame of full input adds 3 units to the
        /// speed. With steady input v = 0.8v + 3 settles at 15, which the 14 cap cuts down.
        /// </summary>
        private const float THUMBSTICK_SCALAR = 6.0f;
        /// <summary>
        /// Life lost by the player on touching an airborne enemy. The enemy loses a fixed 30.
        /// </summary>
        private const int ENEMY_COLLISION_DAMAGE = 15;

        private Model planeModel;
        private Matrix orientation;
        /// <summary>
        /// Static and public so other classes can read where the ships are; the instance whose
        /// isPlayerOne is true writes this one, and the other instance writes player2Position.
        /// </summary>
        public static Vector3 player1Position;
        public static Vector3 player2Position;
        /// <summary>
        /// Static and shared by both players. It must be assigned before play, because collisions,
        /// shooting and DestroyMe call it with no null check.
        /// </summary>
        public static SoundManager soundManager;
        
        public int gunType;
        /// <summary>
        /// Power level per weapon, indexed by gun type 0 to 3, with index 4 holding the rocket
        /// count. It starts at 1 for every gun and 0 for rockets.
        /// </summary>
        public int[] gunPower;
        public float life;
        /// <summary>
        /// Starts at 0 and is only set to a playable value by PlayerStart. DestroyMe decrements it
        /// and goes to the continue or game-over branch once it reaches 0.
        /// </summary>
        public int lives;
        public int continues;
        /// <summary>
        /// While false, Draw and the per-frame logic in Update are skipped. DestroyMe clears it
        /// when no lives or continues remain.
        /// </summary>
        public bool active;
        public int levelEnemiesKilled;
        public int gameEnemiesKilled;

        /// <summary>
        /// After each UpdatePosition this is a unit direction (or zero), and momentumAmp holds its
        /// length. The two are multiplied back together the next frame to rebuild the previous
        /// velocity.
        /// </summary>
        private Vector2 momentumVec;
        private float momentumAmp;

        /// <summary>
        /// Respawn delay in seconds. While it is positive the ship is not drawn, does not move and
        /// cannot be hit, and it counts down at the start of Update whatever the game state.
        /// </summary>
        private float resetTimer;
        private bool isPlayerOne;
        private float sizeScalar;

        /// <summary>
        /// Static, so SetEnemyList on either instance replaces the list both players test against.
        /// It has to be set before PLAYING updates run, because UpdateCollisions loops over it with
        /// no null check.
        /// </summary>
        private static List<EnemySpace.Enemy> levelEnemies;

        /// <summary>
        /// Counts down in UpdateInput. Shoot sets it to 0, and the next Update sees it at or below
        /// 0 and reloads it from ProjectileManager.reloads for the current gun, which sets the
        /// firing interval.
        /// </summary>
        private float reloadTimer;
        /// <summary>
        /// Invulnerability time after a hit. It also drives the blue tint in Draw and counts down
        /// only in PLAYING frames once resetTimer has run out.
        /// </summary>
        private float damageTimer;
        private float rocketTimer;

        /// <summary>
        /// Movement bounds as offsets from the camera position, used by UpdatePosition. They are
        /// static, so every constructor call sets them again for both players.
        /// </summary>
        private static float xMaxDist;
        private static float zMaxDist;
        private static float xMinDist;
        private static float zMinDist;

        public Player(Game game, bool isPlayer1)
            : base(game)
        {
            // X may range 1000 units either side of the camera and Z 600 units either side.
            xMaxDist = 1000;
            xMinDist = 1000;
            zMaxDist = 600;
            zMinDist = 600;

            //player's aesthetics
            orientation = Matrix.Identity;
            // Both shared positions are zeroed here, whichever player is being built.
            player1Position = player2Position = Vector3.Zero;
            momentumVec = Vector2.Zero;
            momentumAmp = 0;
            isPlayerOne = isPlayer1;
            // This factor is put into orientation at the end of the constructor. UpdateCollisions
            // gets it back from that matrix to size its hit radii.
            sizeScalar = 10;

            //player's stats
            life = 100;
            lives = 0;
            continues = 1;
            resetTimer = 0.0f;
            damageTimer = 0.0f;
            rocketTimer = 0.0f;    

            active = false;            

            //player starts out with basic gun
            gunType = 1;
            // Indexes 0 to 3 are the guns chosen with the face buttons and index 4 is the rocket
            // count read by FireRocket. Rockets start at 0, so FireRocket adds no projectiles
            // until a type 4 power-up is collected.
            gunPower = new int[] { 1, 1, 1, 1, 0 };
            // Sets the starting reload time from gun type 1's entry.
            reloadTimer = ProjectileManager.reloads[gunType];

            //size the collision scalar matrices
            orientation *= Matrix.CreateScale(sizeScalar);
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
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Both instances load the same model and tell the players apart only by the
            // EnemyAffinity colour in Draw.
            planeModel = Game.Content.Load<Model>(@"Models\Player1Model");
            base.LoadContent();
        }

        /// <summary>
        /// Releases the resources used by the component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Allows the game component to draw your model. This method is called once per frame.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The ship is hidden while respawning, so it vanishes for the 3 seconds that DestroyMe
            // sets.
            if (active && resetTimer <= 0.0f)
            {
                foreach (ModelMesh mesh in planeModel.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        // Meshes may use BasicEffect or a custom effect with named parameters, and
                        // each kind is configured in its own branch.
                        BasicEffect basicEffect = currentEffect as BasicEffect;
                        if (basicEffect != null)
                        {
                            basicEffect.EnableDefaultLighting();
                            if (isPlayerOne)
                            {
                                // Scale, then bank around Z by -X * speed / 14, then move to
                                // position. Example: full speed 14 toward +X gives a tilt of -1
                                // radian, and at rest there is no tilt.
                                basicEffect.World = orientation * Matrix.CreateRotationZ(-momentumVec.X * momentumAmp / MOMENTUM_MAXAMP) * Matrix.CreateTranslation(player1Position);

                            }
                            else
                            {
                                basicEffect.World = orientation * Matrix.CreateRotationZ(-momentumVec.X * momentumAmp / MOMENTUM_MAXAMP) * Matrix.CreateTranslation(player2Position);
                            }
                            if (resetTimer > 0.0f || damageTimer > 0.0f)
                            {
                                // Tints the ship blue with a strength equal to the remaining timer
                                // total, so a fresh 0.5 second hit starts at half strength and
                                // fades to zero.
                                basicEffect.EmissiveColor = new Vector3(0.0f, 0.0f, resetTimer + damageTimer);
                            }
                            else
                            {
                                basicEffect.EmissiveColor = Vector3.One / 2.0f;
                            }
                            
                            basicEffect.AmbientLightColor = new Vector3(0.053f, 0.098f, 0.18f);
                            basicEffect.EnableDefaultLighting();

                            basicEffect.View = GameCamera.myView;
                            basicEffect.Projection = GameCamera.myProjection;
                        }
                        else
                        {
                            // A custom effect needs every named parameter set here, and setting
                            // fails if the shader has no parameter of that name.
                            currentEffect.Parameters["AmbientLightColor"].SetValue(new Vector4(0.53f, 0.58f, 0.58f, 1.0f));
                            if (resetTimer > 0.0f || damageTimer > 0.0f)
                            {
                                currentEffect.Parameters["LightColor"].SetValue(new Vector4(0.0f, 0.0f, resetTimer + damageTimer, 1.0f));
                            }
                            else
                            {
                                currentEffect.Parameters["LightColor"].SetValue(Vector4.One);
                            }

                            if (isPlayerOne)
                            {
                                // Player one is sent red and player two blue through
                                // EnemyAffinity.
                                currentEffect.Parameters["EnemyAffinity"].SetValue(Color.Red.ToVector3());
                                currentEffect.Parameters["World"].SetValue(orientation * Matrix.CreateRotationZ(-momentumVec.X * momentumAmp / MOMENTUM_MAXAMP) * Matrix.CreateTranslation(player1Position));
                            }
                            else
                            {
                                currentEffect.Parameters["EnemyAffinity"].SetValue(Color.Blue.ToVector3());
                                currentEffect.Parameters["World"].SetValue(orientation * Matrix.CreateRotationZ(-momentumVec.X * momentumAmp / MOMENTUM_MAXAMP) * Matrix.CreateTranslation(player2Position));
                            }
                            
                            currentEffect.Parameters["View"].SetValue(GameCamera.myView);
                            currentEffect.Parameters["Projection"].SetValue(GameCamera.myProjection);
                            currentEffect.Parameters["LightPosition"].SetValue(Vector3.One);

                            currentEffect.Parameters["Shininess"].SetValue(0.1f);
                            currentEffect.Parameters["SpecularPower"].SetValue(0.1f);
                        }
                    }

                    mesh.Draw();
                }
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // This runs before the active check, so the respawn delay keeps counting down even
            // when the game state is not PLAYING.
            if (resetTimer > 0.0f)
            {
                resetTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (active && resetTimer <= 0.0f)
            {
                // playerPos is a copy taken before UpdatePosition moves the ship, so
                // UpdateCollisions this frame tests the position from the start of the frame.
                Vector3 playerPos;
                GamePadState gamepadState, previousGamepadState;
                if (isPlayerOne)
                {
                    playerPos = player1Position;
                    gamepadState = PlayerInput.gamePadState1;
                    previousGamepadState = PlayerInput.previousGamePadState1;
                }
                else
                {
                    playerPos = player2Position;
                    gamepadState = PlayerInput.gamePadState2;
                    previousGamepadState = PlayerInput.previousGamePadState2;
                }
                switch (GameState.currentState)
                {
                    
                    case (int)GameState.STATES.PLAYING:
                        if (damageTimer > 0.0f)
                        {
                            damageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        }
                        if (rocketTimer >= 0.0f)
                        {
                            rocketTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        }
                        // Reloads the timer after Shoot has zeroed it or after it has counted
                        // down, which sets how long until the next held-trigger shot.
                        if (reloadTimer <= 0.0)
                        {
                            reloadTimer = ProjectileManager.reloads[gunType];
                        }
                        // Input runs before movement, so shots spawn at the position from before
                        // this frame's move.
                        UpdateInput(playerPos, gamepadState, previousGamepadState, gameTime);
                        UpdatePosition(gamepadState, gameTime);
                        UpdateCollisions(playerPos);                        
                        break;



                }
            }  

            base.Update(gameTime);
        }

        /// <summary>
        /// Update the position of the player. Can be changed to have the player fly around as opposed to stay locked in to the same location unless the scene is updated.
        /// </summary>
        /// <param name="gamePadState"></param>
        /// <param name="gameTime"></param>
        private void UpdatePosition(GamePadState gamePadState, GameTime gameTime)
        {
            // Get thumbstick state.

            if (gamePadState.ThumbSticks.Left == Vector2.Zero)
            {
                //player is not using the thumbstick
                float x=0, z=0;
                // D-pad up and down change Z, and left gives +X while right gives -X, the same
                // sign convention as the negated thumbstick X below.
                if (gamePadState.DPad.Up == ButtonState.Pressed)
                    z+=1;
                if (gamePadState.DPad.Down == ButtonState.Pressed)
                    z-=1;
                if (gamePadState.DPad.Left == ButtonState.Pressed)
                    x+=1;
                if (gamePadState.DPad.Right == ButtonState.Pressed)
                    x-=1;

                // Rebuilds last frame's velocity from its unit direction times speed, decays it by
                // 0.8 and adds the input times 3. Example from rest with up held: (0,3), then
                // (0,1)*3*0.8+(0,3) = (0,5.4), so the speed is 5.4.
                momentumVec = Vector2.Max(momentumVec * momentumAmp * MOMENTUM_FALLOFF + new Vector2(x, z) * THUMBSTICK_SCALAR / 2.0f, new Vector2(float.MinValue, float.MinValue));
                momentumAmp = Math.Min(momentumVec.Length(), MOMENTUM_MAXAMP);
            }
            else
            {
                //player is using the thumbstick
                momentumVec = Vector2.Max(momentumVec * momentumAmp * MOMENTUM_FALLOFF + new Vector2(-gamePadState.ThumbSticks.Left.X, gamePadState.ThumbSticks.Left.Y) * THUMBSTICK_SCALAR / 2.0f, new Vector2(float.MinValue, float.MinValue));
            }
            // Speed is capped at 14 but the vector is normalized next, so the cap takes effect
            // through momentumAmp alone.
            momentumAmp = Math.Min(momentumVec.Length(), MOMENTUM_MAXAMP);
            if (momentumVec.X == double.NaN)
                momentumVec = Vector2.Zero;
            // A zero vector is skipped because normalizing it would divide by zero.
            if (momentumVec != Vector2.Zero)
                momentumVec.Normalize();
            //move player if she is supposed to
            if (momentumAmp != 0.0f)
            {
                if (isPlayerOne)
                {
                    player1Position += new Vector3(momentumVec.X, 0, momentumVec.Y) * momentumAmp;
                    // Keeps X within 1000 units of the camera on either side, and the next line
                    // keeps Z within 600. These bounds apply only on frames where the ship moved.
                    player1Position.X = Math.Max(Math.Min(GameCamera.CameraPos.X + xMaxDist, player1Position.X), GameCamera.CameraPos.X - xMinDist);
                    player1Position.Z = Math.Max(Math.Min(GameCamera.CameraPos.Z + zMaxDist, player1Position.Z), GameCamera.CameraPos.Z - zMinDist);

                }
                else
                {
                    player2Position += new Vector3(momentumVec.X, 0, momentumVec.Y) * momentumAmp;
                    player2Position.X = Math.Max(Math.Min(GameCamera.CameraPos.X + xMaxDist, player2Position.X), GameCamera.CameraPos.X - xMinDist);
                    player2Position.Z = Math.Max(Math.Min(GameCamera.CameraPos.Z + zMaxDist, player2Position.Z), GameCamera.CameraPos.Z - zMinDist);

                }
            }
            
            // The camera scroll is added after the bounds check, so the ship travels forward with
            // the camera at cameraSpeed units per second.
            if (GameCamera.moving && GameState.currentState == (int)GameState.STATES.PLAYING)
            {
                if (isPlayerOne)
                    player1Position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * GameCamera.cameraSpeed;
                else
                    player2Position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * GameCamera.cameraSpeed;
            }
        }

        /// <summary>
        /// Handles collisions with enemy projectiles as well as weapon power ups.
        /// Player is invincible for 3 seconds after respawn and 1/2 second after each damaging bullet encounter.
        /// </summary>
        /// <param name="pos"></param>
        private void UpdateCollisions(Vector3 pos)
        {
            // orientation is a transformation matrix to deal with rotations and scaling
            Vector3 scale;
            Quaternion rotation;
            Vector3 translation;

            // Gets the size factor back from orientation. With a uniform scale of 10 the scale
            // vector's length is about 17.32, and that multiplies every hit radius below.
            orientation.Decompose(out scale, out rotation, out translation);

            // Hits are gathered here and removed after each loop, because removing from a list
            // while a foreach runs over it throws.
            List<Projectile> toRemove = new List<Projectile>();
            float dist;

            //Enemy Projectiles collision detection
            foreach (Projectile p in ProjectileManager.EnemyProjectiles)
            {
                // Distance in the XZ plane only, measured from the projectile position shifted by
                // half its size, so height is ignored.
                dist = new Vector2(p.Position.X - pos.X - p.Scale.X / 2.0f,
                               p.Position.Z - pos.Z - p.Scale.Z / 2.0f).Length();

                // Enemy shots use a third of the mesh radius, which is a tighter box than the full
                // radius used for enemies and power-ups. A hit counts only while neither the
                // respawn timer nor the damage timer is running.
                if (dist < planeModel.Meshes[0].BoundingSphere.Radius / 3.0f * scale.Length() && resetTimer <= 0.0f && damageTimer <= 0.0f)
                {
                    life -= ProjectileManager.damages[p.Type];
                    damageTimer=0.5f;
                    soundManager.AddHitSound(pos, Vector3.UnitZ, p.Type);
                    // Death needs life strictly below zero, so exactly 0 survives. DestroyMe sets
                    // resetTimer, which blocks any more hits in the same pass.
                    if (life < 0.0f)
                    {
                        DestroyMe();
                    }
                    // Type 0 shots are not removed after hitting, so they stay in the list and can
                    // hit again after the 0.5 second invulnerability.
                    if (p.Type != 0)
                    {
                        toRemove.Add(p);
                    }
                }
            }

            foreach (Projectile p in toRemove)
            {
                ProjectileManager.EnemyProjectiles.Remove(p);
            }
            toRemove.Clear();

            //Enemy Airborne collision detection
            float dist2;
            foreach (EnemySpace.Enemy e in levelEnemies)
            {
                if (e.Airborne)
                {
                    dist2 = new Vector2(e.MobilePos.X - pos.X, e.MobilePos.Z - pos.Z).Length();

                    if (dist2 < planeModel.Meshes[0].BoundingSphere.Radius * scale.Length() && resetTimer <= 0.0f && damageTimer <= 0.0f)
                    {
                        soundManager.AddEnemyCollisionSound(pos, Vector3.UnitZ);
                        life -= ENEMY_COLLISION_DAMAGE;
                        // Touching an enemy gives a full second of invulnerability, twice what a
                        // projectile hit gives.
                        damageTimer = 1f;
                        if (life < 0.0f)
                        {
                            DestroyMe();
                        }
                        e.Life -= 30;
                    }
                }
            }

            //Power Up Collision detection
            float dist3;
            foreach (Projectile pp in ProjectileManager.PowerUpProjectiles)
            {
                dist3 = new Vector2(pp.Position.X - pos.X - pp.Scale.X / 2.0f,
                               pp.Position.Z - pos.Z - pp.Scale.Z / 2.0f).Length();

                // Power-ups ignore both timers, so they can be collected while invulnerable.
                if (dist3 < planeModel.Meshes[0].BoundingSphere.Radius * scale.Length())
                {
                    soundManager.AddPowerUpSound(pos, Vector3.UnitZ);
                    // The pickup type is used directly as the gunPower index, so types run 0 to 4.
                    // Rockets (type 4) stop at 3 and guns at ProjectileManager.MAX_POWER.
                    if (pp.Type != 4)
                        gunPower[pp.Type] = Math.Min(gunPower[pp.Type] + 1, ProjectileManager.MAX_POWER);
                    else
                        gunPower[pp.Type] = Math.Min(gunPower[pp.Type] + 1, 3);
                    toRemove.Add(pp);
                }
            }

            foreach (Projectile pp in toRemove)
            {
                ProjectileManager.PowerUpProjectiles.Remove(pp);
            }
            toRemove.Clear();
        }

        /// <summary>
        /// Handles user input such as shooting weapons and changing the players weapon type.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="gamePadState"></param>
        /// <param name="previousGamePadState"></param>
        /// <param name="gameTime"></param>
        private void UpdateInput(Vector3 pos, GamePadState gamePadState, GamePadState previousGamePadState, GameTime gameTime)
        {
            // Returns at once outside PLAYING, so neither the reload countdown nor any firing
            // happens then.
            if (GameState.currentState != (int)GameState.STATES.PLAYING)
            {
                return;
            }
            // Decrement weapon reload timer.
            reloadTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            //GUN PLAYER SHOOTING

            // Fire if RT was just pressed, or if reload time has elapsed

            // Check the trigger.
            if ((gamePadState.Triggers.Right > 0.1f &&
                 reloadTimer <= 0.0f) ||
                (previousGamePadState.Triggers.Right < 0.1f &&
                 gamePadState.Triggers.Right >= 0.1f &&
                 reloadTimer <= 0.2f))
            {
                Shoot(pos);
            }

            //ROCKET-FIRING
            if (gamePadState.Triggers.Right > 0.1f && rocketTimer<= 0.0)
            {
                FireRocket(pos);
            }

            // Checked in else-if order, so with several buttons held A wins, then B, Y and X.
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                gunType = 3;
            }
            else if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                gunType = 0;
            }
            else if (gamePadState.Buttons.Y == ButtonState.Pressed)
            {
                gunType = 1;
            }
            else if (gamePadState.Buttons.X == ButtonState.Pressed)
            {
                gunType = 2;
            }

        }

        /// <summary>
        /// Human Player Destruction sequence. Includes explosion by player and respawning at last checkpoint. Gun Weapons are at partial power after respawning. Game over if no lives remaining.
        /// </summary>
        private void DestroyMe()
        {
            if (isPlayerOne)
            {
                soundManager.AddExplosionSound(player1Position, Vector3.UnitZ, true);
                ProjectileManager.AddExplosion(player1Position, Vector3.Zero, 3.0f);
                // Respawns 100 units behind the camera on the camera's X, after the explosion is
                // placed at the old position.
                player1Position = new Vector3(GameCamera.CameraPos.X, 0, GameCamera.CameraPos.Z - 100.0f);

            }
            else
            {
                soundManager.AddExplosionSound(player2Position, Vector3.UnitZ, true);
                ProjectileManager.AddExplosion(player2Position, Vector3.Zero, 3.0f);
                player2Position = new Vector3(GameCamera.CameraPos.X, 0, GameCamera.CameraPos.Z - 100.0f);
            }            
            momentumAmp = 0;
            momentumVec = Vector2.Zero;
            life = 100.0f;
            for (int i = 0; i < gunPower.Length; i++)
            {
                // Halves each power and rounds up: 5 becomes 3, 4 becomes 2, 1 stays 1 and 0 stays
                // 0, so a weapon that had power keeps at least 1.
                gunPower[i] = (int)Math.Ceiling(gunPower[i] / 2.0f);
            }

            lives--;
            // With lives used up and a continue left, the game goes to the CONTINUE state with a
            // 10 second timeout. With no continues the player is deactivated, and lives is set to
            // 1.
            if (lives <= 0 && continues>=1)
            {
                GameState.currentState = (int)GameState.STATES.CONTINUE;
                GameState.currentStateTimeOut = 10.0f;
            }
            else if (lives <= 0 && continues <= 0)
            {
                active = false;
                lives = 1;
            }
            // damageTimer counts down only after resetTimer has run out, so 3 hidden seconds are
            // followed by up to 3 seconds of tinted invulnerability.
            resetTimer = 3.0f;
            damageTimer = 3.0f;
        }

        #region SHOOTING

        /// <summary>
        /// Handles Standard Player Shooting
        /// </summary>
        /// <param name="pos"></param>
        private void Shoot(Vector3 pos)
        {
            // Reload Weapon
            reloadTimer = 0;
            switch (gunType)
            {
                // Spread gun. Power 1 fires one shot straight ahead, power 2 or more adds two
                // shots 15 units to each side, and each level from 3 up adds a mirrored pair
                // angled at level times 7.5 degrees, so power p fires 3 + 2(p-2) shots.
                case 1:
                    const int spreadGap = 5;
                    const double angle = 2 * Math.PI / 48;

                    ProjectileManager.AddPlayerProjectile(pos, Vector3.UnitZ, gunType, Vector3.One * 15, 0, isPlayerOne);
                    if (gunPower[gunType] > 1)
                    {
                        ProjectileManager.AddPlayerProjectile(pos + Vector3.UnitX * 15, Vector3.UnitZ, gunType, Vector3.One * 15, 0, isPlayerOne);
                        ProjectileManager.AddPlayerProjectile(pos + Vector3.UnitX * -15, Vector3.UnitZ, gunType, Vector3.One * 15, 0, isPlayerOne);
                    }    
                    for (int i = gunPower[gunType] ; i > 2; i--)
                    {
                        Vector3 tmpPos = pos;
                        // The offset uses integer division and the odd-power adjustment adds 0.
                        // Example at power 4: level 4 starts at X-10 and fires at ±30 degrees, and
                        // level 3 starts at X-5 and fires at ±22.5 degrees.
                        tmpPos.X -= spreadGap*(i-gunPower[gunType]/2);
                        if (gunPower[gunType] % 2 != 0)
                            tmpPos.X += spreadGap-5;
                        Vector3 dir = new Vector3((float)Math.Sin(angle * i), 0, (float)Math.Cos(angle * i));
                        ProjectileManager.AddPlayerProjectile(tmpPos, dir, gunType, Vector3.One * 15, 0, isPlayerOne);
                        // Negating X mirrors the angled direction into the matching shot on the
                        // other side.
                        ProjectileManager.AddPlayerProjectile(tmpPos, dir * new Vector3(-1,1,1), gunType, Vector3.One * 15, 0, isPlayerOne);
                    }
                    break;
                // A row of parallel shots, one per power level, spaced 15 apart. Example at power
                // 3 (odd, so +10): offsets -20, -5 and +10 from the ship's X.
                case 3:
                    const int rowGap = 15;
                    for (int i = gunPower[gunType]; i > 0; i--)
                    {
                        Vector3 tmpPos = pos;
                        tmpPos.X -= rowGap * (i - gunPower[gunType] / 2);
                        if (gunPower[gunType] % 2 != 0)
                            tmpPos.X += rowGap - 5;

                        ProjectileManager.AddPlayerProjectile(tmpPos, Vector3.Backward, gunType, Vector3.One *20, 0, true, isPlayerOne);

                    }
                    break;
                case 2:
                    // A single shot whose size grows with power: 40 + 20 per level on each axis,
                    // so power 1 gives 60 and power 3 gives 100. The power is also passed as an
                    // argument.
                    ProjectileManager.AddPlayerProjectile(pos, Vector3.Backward, gunType, new Vector3(40) + Vector3.One * 20 * gunPower[gunType], gunPower[gunType], true, isPlayerOne);

                    break;
                case 0:
                    ProjectileManager.AddPlayerProjectile(pos, Vector3.Backward, gunType, new Vector3(40) + Vector3.One * 20 * gunPower[gunType], gunPower[gunType], isPlayerOne);

                    break;
            }
            // The gun sound plays even for a gunType that no case above handles.
            soundManager.AddGunSound(pos, Vector3.UnitZ, gunType);
        }

        /// <summary>
        /// Handles Player Rocket Firing
        /// </summary>
        /// <param name="pos"></param>
        private void FireRocket(Vector3 pos)
        {
            for (int i = 0; i < gunPower[4]; i++)
            {
                // Each rocket level adds a pair of projectiles aimed 2000 units ahead, with
                // mirrored values ±100, ±200 and so on in the fifth argument. They are added
                // directly to PlayerProjectiles instead of through AddPlayerProjectile.
                ProjectileManager.PlayerProjectiles.Add(new Projectile(pos, pos + (Vector3.UnitZ * 2000.0f), 4, Vector3.One * 50.0f, 100 + i * 100, true, isPlayerOne));
                ProjectileManager.PlayerProjectiles.Add(new Projectile(pos, pos + (Vector3.UnitZ * 2000.0f), 4, Vector3.One * 50.0f, -100 + i * -100, true, isPlayerOne));
            }
            if (gunPower[4] > 0)
            {
                soundManager.AddGunSound(pos, Vector3.UnitZ, 4);
            }
            rocketTimer = 0.7f;
        }
        #endregion

        public void resetPlayer(float xPos, float zPos)
        {
            if (isPlayerOne)
            {
                // Player one is placed 200 units to +X of the given point and player two 200 to
                // -X, both at height 0.
                player1Position.X = xPos + 200;
                player1Position.Z = zPos;
                player1Position.Y = 0;
            }
            else
            {
                player2Position.X = xPos - 200;
                player2Position.Z = zPos;
                player2Position.Y = 0;
            }
        }

        public void PlayerStart()
        {
            // Sets the lives and continues for a new game, replacing the constructor's 0 lives and
            // 1 continue.
            lives = 4;
            continues = 3;
        }

        public void SetEnemyList(List<EnemySpace.Enemy> enemies)
        {
            // Keeps a reference to the caller's list, not a copy, so enemies added to or removed
            // from it later are seen by both players.
            levelEnemies = enemies;
        }

        public void ClearEnemyList()
        {
            // Clears the shared list object itself, so the list first passed to SetEnemyList is
            // emptied for its owner as well.
            if (levelEnemies != null)
                levelEnemies.Clear();
        }
    }
}
