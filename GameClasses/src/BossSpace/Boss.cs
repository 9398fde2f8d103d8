using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GameClasses;
using Microsoft.Xna.Framework.Content;
using PlayerSpace;

namespace BossSpace
{
    /// <summary>
    /// Fields without ContentSerializerIgnore are read from content. Those marked with it are left
    /// out of content serialization and must be assigned or built at run time.
    /// </summary>
    [Serializable()]
    public class Boss
    {
        ///it might well be that this master class will need to be subclassed for special cases (say a cool place to look around with movable parts), but right now
        ///it should be good as is. The idea is to have a set of weak points which are destructable using the appropriate weapon, emitters that will create additional
        ///explosions, and a cell array of guns that can be set on array fashion.
        public string meshName;
        public bool mobile;             //the boss can be in this case be considered a flying object shooting at the player, and not an statical thing the player flies over
        public float movingOffset;    //determines where should the platform start moving, that is, how close the player should be in order to trigger it
        public bool centered;           //whether the boss is centered in gameplay coordinates or off center
        public float emitterDefaultReload;     //a default reload time for how often should explosions be created on contact with the emitters
        public float ExplosionScale;            //scale the explosion's size. This might be converted into a vector to have an even more grandiose boss hehehe
        public float rotationY;                 //rotation over the Y (vertial) axis: a one-boss-shooter game, with many parts rotating around. 
        
        public Vector3 position;             //the center part of the boss
        public Vector3 scale;             //some bosses will need to be huge
        public List<Gun> guns;              //the guns of the boss
        public List<Emitter> emitters;
        public List<WeakPoint> weakPoints;          //some vulnerable stuff that we'll give priority to the player         


        #region Stupid crap only to be handled without XML

        [ContentSerializerIgnore]
        public Model bossModel;
        [ContentSerializerIgnore]
        public Player player1;
        [ContentSerializerIgnore]
        public Player player2;
        [ContentSerializerIgnore]
        public Model bossWeakPointModel;
        [ContentSerializerIgnore]
        private Random rand = new Random();
        [ContentSerializerIgnore]
        public Vector3 lightPosition;
        [ContentSerializerIgnore]
        private Vector3 yMask = new Vector3(1.0f, 0.0f, 1.0f);
        [ContentSerializerIgnore]
        public SoundManager soundManager;
        [ContentSerializerIgnore]
        public float rotationTotal;
        [ContentSerializerIgnore]
        private bool musicPlaying;

        #endregion

        /// <summary>
        /// Defaults for values the content leaves out. scale is not set here and stays zero unless
        /// the content supplies it, and a zero scale draws the model with no size.
        /// </summary>
        public Boss()
        {
            //default Values
            position = Vector3.Zero;
            mobile = false;
            movingOffset = 400.0f;
            emitterDefaultReload = 0.5f;
            ExplosionScale = 15.0f;

            guns = new List<Gun>();
            emitters = new List<Emitter>();
            weakPoints = new List<WeakPoint>();
            musicPlaying = false;
            rotationTotal = 0.0f;
        }

        #region Some sublcasses. Doesn't work too well with XML serialization though :P

        //-----------------------------------------------------------------------

        public class Gun
        {
            public Vector3 position;          //the position of the gun, relative to the boss
            public Vector3 direction;
            public int type;                  //the type of gun
            public int power;             //not much impact, just how many bullets shoot along with the default one
            public float reloadTimer;          //a counter that should decrease to 0 to shoot. Differentiates varied shooting patterns.
            public float reloadDefaultTime;
            /*So for example, a standard shooting pattern is set with BurstFire of 10 and BurstPause of 10, 
             * meaning the gun fires for 10 cycles (each with reloadDefaultTime), then pauses for 10 cycles. 
             * This could be mixed with other patterns - leaving BurstPause at 0 means the gun won't stop its continuous shooting*/
            public int burstFire;              /*since burstfire and burstpause are exclusive, just use a single variable with negative and posit counters! :P It even numbers :3
                                                * this way, a negative value will directly state how many cycles it has been paused :D That may make things easier ^_^ */
            public int burstPause;
            public int fireCounter;
            public float radius;                    //how tough this gun is to shoot
            public int life;                        //will it stop shooting at some point?
            public bool aimAtPlayer;                //aim straight at the player each default time, or keep a certain direction? 
        }

        public class Emitter
        {
            public Vector3 position;                //the position is where the explosion starts, not where it is created. The origin is the weakpoint
            public float reload;                    //how long should it take to spawn again
            public Vector3 direction;            //where should the explosion go to
            public Emitter()
            {
                position = Vector3.Zero;
                reload = 0.5f;
                direction = -Vector3.UnitZ;
            }
            public Emitter(Vector3 pos)
            {
                position = pos;
                reload = 0.2f;
                direction = -Vector3.UnitZ;
            }
            public Emitter(Vector3 pos, Vector3 dir)
            {
                position = pos;
                reload = 0.2f;
                direction = dir;
            }
        }

        public class WeakPoint
        {
            public int type;                 /*weak against? vRed=0,Magenta=7,Orange=6,Yellow=5,Green=3,Cyan=2,Blue=1,White=4 So a yellow weak point is destroyed
                                              * by cyan/blue/default, a red weak type takes little damage from any other shot, et cetera.*/
            public Vector3 position;
            public float radius;
            public int life;                  //this is the life of the weak part which means after take the appropriate damage it will be destroyed
            public float damageTime;

            public WeakPoint()
            {
                type = 0;
                position = Vector3.Zero;
                radius = 1.0f;
                life = 100;
            }
        }

        #endregion
        
        public void Initialize()
        {
        }

        public void Update(GameTime gameTime)
        {
            //rotation
            if (rotationY != 0.0f)
            {
                // Rotate with a negated angle turns points the same way
                // Matrix.CreateRotationY(rotationTotal) turns the drawn model, so weak points and
                // emitters stay on the spinning mesh. Only these two lists follow the spin; gun
                // positions are left as set.
                foreach (WeakPoint w in weakPoints)
                {
                    w.position = Rotate((float)gameTime.ElapsedGameTime.TotalSeconds * -rotationY, w.position);
                }

                foreach (Emitter e in emitters)
                {
                    e.position = Rotate((float)gameTime.ElapsedGameTime.TotalSeconds * -rotationY, e.position);
                }
                
            }

            // Only each frame's step is reduced modulo Pi. rotationTotal itself keeps growing, and
            // Matrix.CreateRotationY accepts any angle.
            rotationTotal += ((float)gameTime.ElapsedGameTime.TotalSeconds * rotationY) % MathHelper.Pi;
            
            // A positive gap means the boss is ahead of the camera. Everything below, including
            // the end-of-fight check, runs only once the gap drops under 2000. Drawing starts
            // earlier, at 3000.
            if ((position.Z - GameCamera.CameraPos.Z) < 2000.0f)       
            {
                //Music only starts once the Boss is present.               
                if (!musicPlaying) 
                {
                    // The flag is set first so the track starts once rather than every frame.
                    musicPlaying = true;
                    soundManager.PlayMusic("BossMusic");                        
                }

                //only check for this if visible                
                updateCollisions();
                // Guns and collisions act only within movingOffset (400 by default), a narrower
                // range than the 2000 that gates this block.
                updateGuns(gameTime);
                updateEmitters(gameTime);                

                updatePosition(gameTime);
                
                
                //decrease damage taken every cycle
                foreach (WeakPoint w in weakPoints)
                {
                    // damageTime drives the white flash in Draw. It is floored at zero on the
                    // frame after it runs out.
                    if (w.damageTime > 0.0f)
                        w.damageTime -= (float)gameTime.ElapsedRealTime.TotalSeconds;
                    else
                        w.damageTime = 0.0f;
                }

                // An empty list ends the fight, so a boss loaded with no weak points finishes the
                // level as soon as it comes within 2000.
                if (weakPoints.Count == 0)
                {                  
                    soundManager.AddExplosionSound(position, Vector3.UnitZ, false);
                    soundManager.AddExplosionSound(position, Vector3.UnitZ, true);
                    soundManager.PlayMusic("BeatLevelMusic");
                    GameState.currentState = (int)GameState.STATES.STATS;
                    GameState.currentStateTimeOut = 10.0f;
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            // The boss is still drawn during STATS, so it stays on screen after the fight ends.
            if (GameState.currentState == (int)GameState.STATES.PLAYING || GameState.currentState == (int)GameState.STATES.STATS) 
            {
                if ((position.Z - GameCamera.CameraPos.Z) < 3000.0f)
                {
                    foreach (ModelMesh mesh in bossModel.Meshes)
                    {
                        foreach (Effect currentEffect in mesh.Effects)
                        {
                            currentEffect.Parameters["LightColor"].SetValue(Vector4.One);
                            // Rotate, then scale, then translate, so the spin is about the boss's
                            // own centre.
                            currentEffect.Parameters["World"].SetValue(Matrix.CreateRotationY(rotationTotal) * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position));
                            currentEffect.Parameters["View"].SetValue(GameCamera.myView);
                            currentEffect.Parameters["Projection"].SetValue(GameCamera.myProjection);
                            currentEffect.Parameters["EnemyAffinity"].SetValue(Color.Gray.ToVector3());
                            currentEffect.Parameters["LightPosition"].SetValue(lightPosition);
                            currentEffect.Parameters["Shininess"].SetValue(0.01f);
                            currentEffect.Parameters["SpecularPower"].SetValue(0.1f);
                        }
                        mesh.Draw();
                    }
                    //require a separate model because of the color and emitters!
                    foreach (WeakPoint w in weakPoints)
                    {
                        foreach (ModelMesh mesh in bossWeakPointModel.Meshes)
                        {
                            foreach (Effect currentEffect in mesh.Effects)
                            {
                                currentEffect.Parameters["LightColor"].SetValue(Vector4.One);
                                // Each weak point mesh spins about its own centre. w.position is
                                // added unscaled, so scale changes the mesh size but not its
                                // offset.
                                currentEffect.Parameters["World"].SetValue(Matrix.CreateRotationY(rotationTotal) * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position + w.position));
                                currentEffect.Parameters["View"].SetValue(GameCamera.myView);
                                currentEffect.Parameters["Projection"].SetValue(GameCamera.myProjection);
                                // Ceiling turns any remaining damageTime into 1 and adds white to
                                // every channel for the whole flash: 0.3 gives +1, 0 gives
                                // nothing. w.type must be a valid index into projectileColors.
                                currentEffect.Parameters["EnemyAffinity"].SetValue(ProjectileManager.projectileColors[w.type].ToVector3() + (Vector3.One * (float)Math.Ceiling(w.damageTime)));
                                currentEffect.Parameters["LightPosition"].SetValue(lightPosition);
                                currentEffect.Parameters["Shininess"].SetValue(1.0f);
                                currentEffect.Parameters["SpecularPower"].SetValue(1.0f);
                            }
                            mesh.Draw();
                        }
                    }
                }
            }
        }

        private void updateGuns(GameTime gameTime)
        {
            switch (GameState.currentState)
            {
                // Guns act only in PLAYING.
                case (int)GameState.STATES.PLAYING:
                    //if its playing, it will do the gun stuff! :D
                    if ((position.Z - GameCamera.CameraPos.Z) < movingOffset)
                    {
                        //first update the gun timers:
                        foreach (Gun g in guns)
                        {
                            g.reloadTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                            // A gun at exactly 0 life stays in the list, because removal needs
                            // life below 0, but it no longer shoots.
                            if (g.reloadTimer <= 0.0f && g.life > 0)
                            {                                
                                Shoot(g);                                                                
                            }

                        }
                    }
                    break;
            }
        }

        /*guns, here we go!
         * types of gun: 
         * 0 - basic
         * 1 - spread
         * 2 - Missile!
         * 3 - Wave
         */
        private void Shoot(Gun G)
        {
            // fireCounter drops every reload cycle, whether or not a shot comes out.
            G.reloadTimer = G.reloadDefaultTime;
            G.fireCounter--;

            Vector3 D = G.direction;
            //find out direction:
            if (G.aimAtPlayer)
            {
                //system random: B-
                if (rand.NextDouble() > 0.5 && player1.active == true)
                    D = Player.player1Position - (position + G.position);
                else if (player2.active == true)
                    {
                    D = Player.player2Position - (position + G.position);
                }
                else
                {
                    D = Player.player1Position - (position + G.position);
                }                
            }
            // The spread offsets below are added to this unit D.
            D.Normalize();

            //now shoot:
            if (G.fireCounter >= 0 || G.burstPause == 0)
            {
                switch (G.type)
                {
                    // Spread: Pi/12 is 15 degrees. For i from power down to 2, a mirrored pair is
                    // added at ±15·i degrees. Power 3 gives the centre shot plus pairs at 45 and
                    // 30 degrees, 5 in all. Power 1 or less gives only the centre shot. The pair
                    // directions v + D are not renormalized.
                    case 1:
                        //spread! The idea is: each gun has the power to spread by n in each direction.
                        double rAngle = Math.PI / 12.0;
                        ProjectileManager.AddEnemyProjectile(position + G.position, D, G.type);
                        for (int i = G.power; i > 1; i--)
                        {
                            Vector3 v = new Vector3((float)Math.Sin(rAngle * i), 0.0f, -(float)Math.Cos(rAngle * i));
                            ProjectileManager.AddEnemyProjectile(position + G.position, v + D, G.type);
                            ProjectileManager.AddEnemyProjectile(position + G.position, v * new Vector3(-1.0f, 1.0f, 1.0f) + D, G.type);
                        }
                        break;
                    case 3:
                        //full row for i elements
                        int offset = 15;
                        // A row of power shots, 15 apart along X. power/2 uses integer division,
                        // and odd counts get +10. Power 3 gives offsets -20, -5, +10; power 4
                        // gives -30, -15, 0, +15. Power 0 fires nothing but still plays the sound.
                        for (int j = G.power; j > 0; j--)
                        {
                            Vector3 vect = position + G.position;
                            vect.X -= offset * (j - (G.power/2));
                            if (G.power % 2 != 0)
                                vect.X += offset - 5;                                
                            ProjectileManager.AddEnemyProjectile(vect, D, G.type);
                        }
                        break;
                    case 2:
                    case 0:
                        //Shoot once in the stated direction
                        ProjectileManager.AddEnemyProjectile(position + G.position, D, G.type);
                        break;
                }
                // A type not handled by the switch spawns nothing but still plays the gun sound.
                soundManager.AddGunSound(position + G.position, D, G.type);
            }
            else
                if (G.fireCounter <= -G.burstPause)
                {
                    //stop firing                    
                    G.fireCounter = G.burstFire;
                }
        }

        private void updateCollisions()
        {
            List<Projectile> toRemove = new List<Projectile>();

            // Hits register only once the boss is within movingOffset of the camera.
            if ((position.Z - GameCamera.CameraPos.Z) < movingOffset)
            {
                //First check for collision on all Guns - the player wants to destroy them first!
                List<Gun> GunsHit = new List<Gun>();
                
                // Projectiles are removed only at the end, so in one frame a single projectile can
                // damage every gun and weak point it overlaps.
                foreach (Gun g in guns)
                {                   
                        foreach (Projectile p in ProjectileManager.PlayerProjectiles)
                        {
                            Vector3 dist = p.Position * yMask - ((position + g.position) * yMask);
                            float distance = dist.Length();
                            if (distance < g.radius)
                            {
                                soundManager.AddHitSound(p.Position, p.Direction, p.Type);
                                // Type 0 shots are never removed, so they deal damage again on
                                // every frame they overlap.
                                if (p.Type != 0)
                                    toRemove.Add(p);
                                g.life -= ProjectileManager.damages[p.Type];
                                // The Contains check gives one explosion and one emitter per
                                // destroyed gun, even when several shots push it below zero in the
                                // same frame.
                                if (g.life < 0 && !GunsHit.Contains(g))
                                {
                                    soundManager.AddExplosionSound(position + g.position, g.direction, false);
                                    // The new emitter uses the boss-relative g.position, so it
                                    // follows the boss. Its constructor sets a first delay of 0.2
                                    // s and direction -Z.
                                    GunsHit.Add(g);
                                    ProjectileManager.AddExplosion(position + g.position, g.direction, 3.0f);
                                    //Now also create an emitter in the same place; it could be the case this emitter is useless, alone.
                                    emitters.Add(new Emitter(g.position));
                                }
                                ProjectileManager.AddExplosion(p.Position - (Vector3.UnitY *20.0f), Vector3.Zero, 0.3f);
                            }
                        }
                    
                }

                //remove hit guns :D (again, can't do it within the iteretion!)
                foreach (Gun g in GunsHit)
                {
                    // Removal is deferred because changing a List inside its own foreach throws.
                    guns.Remove(g);
                }
                GunsHit.Clear();

                //now check for weakpoints:
                List<WeakPoint> WeakHit = new List<WeakPoint>();
                foreach (WeakPoint w in weakPoints)
                {
                    foreach (Projectile p in ProjectileManager.PlayerProjectiles)
                    {
                        float distance = (p.Position * yMask - (position + w.position) * yMask).Length();
                        if (distance < w.radius)
                        {
                            soundManager.AddHitSound(p.Position, p.Direction, p.Type);
                            if (w.type == p.Type)
                            {
                                ProjectileManager.AddExplosion(position + w.position + Vector3.UnitY*10.0f, -p.Direction, 0.3f);
                                w.life -= ProjectileManager.damages[p.Type];
                            }
                            else
                            {
                                // Integer division: a mismatched shot deals a quarter, rounded
                                // down, so damage 10 takes 2 and damages below 4 take nothing.
                                w.life -= ProjectileManager.damages[p.Type] / 4;
                            }
                            // Any hit, matching or not, restarts the 0.3 s flash.
                            w.damageTime = 0.3f;
                            
                            //gotta remove it right now, right? 
                            if (p.Type != 0)//don't want to be removing it over and over again!
                                toRemove.Add(p);
                            if (w.life < 0 && !WeakHit.Contains(w))
                            {
                                soundManager.AddExplosionSound(position + w.position, p.Direction, false);
                                WeakHit.Add(w);
                                ProjectileManager.AddExplosion(position + w.position, -Vector3.UnitZ, 3f);
                                //Now also create an emitter in the same place; it could be the case this emitter is useless, alone.
                                emitters.Add(new Emitter(w.position));
                                
                            }
                        }
                    }
                }

                //remove hit ^^ (can't do it within the iteretion!)
                foreach (WeakPoint w in WeakHit)
                {
                    weakPoints.Remove(w);
                }
                WeakHit.Clear();

                //then remove used up bullets (do it separate so it won't trigger sound multiple times!)
                foreach (Projectile p in toRemove)
                {
                    // The same projectile can be queued more than once, for example after hitting
                    // a gun and a weak point. List.Remove then returns false for the repeat and
                    // removes nothing.
                    ProjectileManager.PlayerProjectiles.Remove(p);
                }                
                toRemove.Clear();
            }
        }

        private void updatePosition(GameTime gameTime)
        {
            //If the platform is mobile:
            if (mobile == true)
            {
                //first see if it's time for moving; make it slow until it's offscreen
                if ((position.Z - GameCamera.CameraPos.Z) < movingOffset)
                    this.position.Z += (float)gameTime.ElapsedGameTime.TotalSeconds * GameCamera.cameraSpeed;
            }
            else
            {
                if ((position.Z - GameCamera.CameraPos.Z) < movingOffset)
                    GameCamera.moving = false;
            }
        }

        private void updateEmitters(GameTime gameTime)
        {
            foreach (Emitter em in emitters)
            {
                em.reload -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (em.reload < 0.0f )
                {
                    // The timer resets to emitterDefaultReload, not to the emitter's own starting
                    // value, so the constructor's reload only sets the first delay.
                    em.reload = this.emitterDefaultReload;
                    // The direction gets an X jitter in [-0.5, 0.5). The spawn point is the boss
                    // position plus the emitter's offset.
                    ProjectileManager.ExplosionProjectiles.Add(new Projectile(position + em.position, em.direction  + (Vector3.UnitX)*((float)rand.NextDouble() - 0.5f), 6, Vector3.One * ExplosionScale, 1, true, false));
                }
            }
        }


        public void SetLightPosition(Vector3 pos)
        {
            lightPosition = pos;
        }

        public void SetPlayers(Player p1, Player p2)
        {
            player1 = p1;
            player2 = p2;
        }

        /// <summary>
        /// Rotates p by a radians about Y in the XZ plane; Y is unchanged. Vector3 is a struct, so
        /// callers must store the result. With a = Pi/2, (1,0,0) becomes (0,0,1).
        /// </summary>
        public Vector3 Rotate(float a, Vector3 p)
        {
            float newx = p.X * (float)Math.Cos(a) - p.Z * (float)Math.Sin(a);
            p.Z = p.X * (float)Math.Sin(a) + p.Z * (float)Math.Cos(a);
            p.X = newx;
            return p;
        }
    }
}
