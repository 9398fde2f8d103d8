using System;
using Microsoft.Xna.Framework;

namespace GameClasses
{
    /// <summary>
    /// A single shot. For type 4 (missile), dir is a target point, not a heading.
    /// </summary>
    public class Projectile
    {
        public Vector3 Position;	// Position of missile in 3d space
        public Vector3 Direction;   // What direction it is going

        public int Type;            // Type of projectile / weapon (laser, bullet, missile, etc)
        public int SubType;         // bullet type, maker

        public float Life;          // How long the missile has been alive
        public float SmokeTrailCounter;
        public bool SmokeTrailEmitter; // Should smoke come out for this missile

        public int Power;
        public Vector3 Scale;

        public Matrix Rotation;

        public Curve pathXZ, pathYZ;  // path of xz and yz, so the missile may curve appropriately

        public bool player1Projectile;  // if true its player1s projectile, if false its player2s

        // Random number generator
        static Random rand = new Random();

        // Depth of projectiles, adds a tiny increment to make sure all projectiles are rendering correctly (in order of shot)
		// DO NOT ALTER...
        static float ProjectileDepth = 0.0f;
		/// <summary>
		/// 1e-45f rounds to the smallest positive float, so each new projectile gets a slightly
		/// larger Y offset than the last, wrapping past 10.
		/// </summary>
		static float ProjectileDepthIncrement = 1e-45f;
		

        public Projectile(Vector3 pos, Vector3 dir, int type, Vector3 scale, int power, bool Emitter, bool isPlayer1)
        {
			// increment the depth of the projectiles by the increment variable,
			// making sure to mod 10 in case we hit a large number (will create and error if we overflow)
            pos.Y += ProjectileDepth;
            ProjectileDepth = (ProjectileDepth + ProjectileDepthIncrement) % 10.0f;


            // The curve keys and the rotation below read dir before it is normalized, so missiles
            // use the raw target coordinates.
            if (type == 4)  //missile only
            {
                //Catmull curve to give missiles a straight flight then a curve at the end
                pathXZ = new Curve();
                pathYZ = new Curve();

                pathXZ.Keys.Add(new CurveKey(0, pos.X));    //start
                // The middle key is shifted in X by power, so a larger power bends the path wider;
                // the curve spans time 0 to 1000.
                pathXZ.Keys.Add(new CurveKey(500, dir.X + power)); //control
                pathXZ.Keys.Add(new CurveKey(1000, dir.X));  //end

                pathYZ.Keys.Add(new CurveKey(0, pos.Z));    //start
                pathYZ.Keys.Add(new CurveKey(1000, dir.Z));  //end
            }

            // Determine rotation of models we will draw for the missile-ish types
            Vector2 direction = new Vector2(dir.X, dir.Z);

            if (type == 4)
            {
                // Missiles face along pos minus target.
                direction = new Vector2(pos.X - dir.X, pos.Z - dir.Z);
            }

            direction.Normalize();

            // A direction of (0,1) gives π and (0,-1) gives 2π; a negative X negates the angle, so
            // (-1,0) gives -3π/2.
            float rotation = (float)System.Math.Acos(direction.Y) + (float)System.Math.PI;

            if (System.Math.Asin(direction.X) < 0)
            {
                rotation *= -1;
            }
            // A zero-length direction becomes NaN after normalizing, so identity keeps the matrix
            // usable.
            if (float.IsNaN(rotation))
            {
                Rotation = Matrix.Identity;
            }
            else
            {
                Rotation = Matrix.CreateRotationY(rotation);
            }

            dir.Normalize();

            Position = pos;
            Direction = dir;
            // Without an explicit subtype, SubType equals Type.
            Type = SubType = type;
            Life = 0;
            Scale = scale;
            // Random start in [0, life/25), e.g. life 1000 gives 0 to 40, so trails fired together
            // are out of step. type must be a valid index into projectileLifes.
            SmokeTrailCounter = (float)(rand.NextDouble() * ProjectileManager.projectileLifes[type] / 25.0);
            SmokeTrailEmitter = Emitter;
            Power = power;

            player1Projectile = isPlayer1;
        }

        //Same as above but specifies a subtype
        public Projectile(Vector3 pos, Vector3 dir, int type, Vector3 scale, int power, bool Emitter, int subType, bool isPlayer1)
        {
            pos.Y += ProjectileDepth;
            ProjectileDepth = (ProjectileDepth + ProjectileDepthIncrement) % 10.0f;

            if (type == 4)  //missile only
            {
                //Catmull curve to give missiles a straight flight then a curve at the end
                pathXZ = new Curve();
                pathYZ = new Curve();

                pathXZ.Keys.Add(new CurveKey(0, pos.X));    //start
                pathXZ.Keys.Add(new CurveKey(500, dir.X + power)); //control
                // This overload ends the missile curves at time 800 instead of 1000.
                pathXZ.Keys.Add(new CurveKey(800, dir.X));  //end

                pathYZ.Keys.Add(new CurveKey(0, pos.Z));    //start
                pathYZ.Keys.Add(new CurveKey(800, dir.Z));  //end
            }
            
            // Determine rotation of models we will draw for the missile-ish types
            Vector2 direction = new Vector2(dir.X, dir.Z);

            if (type == 4)
            {
                direction = new Vector2(pos.X - dir.X, pos.Z - dir.Z);
            }

            direction.Normalize();

            float rotation = (float)System.Math.Acos(direction.Y) + (float)System.Math.PI;

            if (System.Math.Asin(direction.X) < 0)
            {
                rotation *= -1;
            }
            if (float.IsNaN(rotation))
            {
                Rotation = Matrix.Identity;
            }
            else
            {
                Rotation = Matrix.CreateRotationY(rotation);
            }

            dir.Normalize();

            Position = pos;
            Direction = dir;
            Type = type;
            Life = 0;
            Scale = scale;
            SmokeTrailCounter = (float)(rand.NextDouble() * ProjectileManager.projectileLifes[type] / 25.0);
            SmokeTrailEmitter = Emitter;
            Power = power;
            SubType = subType;

            player1Projectile = isPlayer1;
        }
    }
}
