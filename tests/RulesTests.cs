/*
 * Checks the game's rules one at a time: most tests start level 1 through a Session and then call
 * Enemy, Boss, Player, ProjectileManager, HeightMapInfo or the content readers directly, while
 * others use Session.Drive to run a script and act inside a per-frame callback. Projectile lists,
 * camera position, game state and player positions are static, so each test clears or sets what it
 * needs before acting. Quiet captures the console text that cues are printed to, so a test can
 * check which cues an update played.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BossSpace;
using EnemySpace;
using GameClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PlayerSpace;
using TerrainSpace;
using Xunit;

namespace JointStrikeFuture.Tests
{
    /// <summary>The rules the game rests on: damage, lives, power-ups, projectiles, the boss, the height map, the readers.</summary>
    public class RulesTests
    {
        /// <summary>
        /// One frame at 60 a second: 10,000,000 ticks / 60 = 166,666 ticks, with the remainder
        /// dropped by integer division.
        /// </summary>
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        /// <summary>
        /// Elapsed real and game time are both one Step and the totals are zero, so each Update
        /// given Tick advances one frame.
        /// </summary>
        static readonly GameTime Tick = new GameTime(TimeSpan.Zero, Step, TimeSpan.Zero, Step);

        /// <summary>Level 1 loaded and playing, the game stopped after frame 4: the statics are left for the classes to be called directly.</summary>
        static Session Level1() { return Session.Run(Pad.Play + "\n"); }

        /// <summary>
        /// Routes Console.Out to a StringWriter so the action's printed cues are captured instead
        /// of shown. The finally restores the console even when an assert inside the action fails.
        /// </summary>
        static string Quiet(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); } finally { Console.SetOut(console); }
            return output.ToString();
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            // Two vectors match when their distance is within the tolerance, and the message shows
            // both.
            Assert.True((expected - actual).Length() <= tolerance, $"expected {expected}, got {actual}");
        }

        /// <summary>An enemy shot of the type placed on player 1's ship (collisions are centred half a scale off).</summary>
        static void ShootShip(int type)
        {
            // Shot types 0 and 2 have scale 40 and the rest 20, so a type-2 shot is placed 20
            // units off in X and in Z.
            float half = (type == 2 || type == 0 ? 40 : 20) / 2f;
            // Vector3.Forward points along -Z.
            ProjectileManager.AddEnemyProjectile(Player.player1Position + new Vector3(half, 0, half), Vector3.Forward, type);
        }

        // ---------------------------------------------------------------- 1. enemy damage by affinity

        [Theory]
        [InlineData(1, 1, 3, "removed")]  // matching gun: full damage
        [InlineData(0, 0, 12, "kept")]  // matching laser: full damage, the laser flies on
        [InlineData(2, 4, 8, "removed")]  // a rocket hurts fully whatever the affinity
        [InlineData(4, 3, 5, "removed")]  // affinity 4 and 6: every gun hurts fully
        [InlineData(6, 2, 8, "removed")]
        [InlineData(0, 3, 2, "reflected")]  // non-matching gun: half damage, the shot bounces off
        [InlineData(1, 2, 4, "reflected")]
        [InlineData(1, 0, 6, "kept")]  // non-matching laser: half damage, neither removed nor reflected
        public void EnemyTakesFullOrHalfDamageByAffinity(int affinity, int shotType, int loss, string shot)
        {
            // Each case starts from a fresh level 1.
            Session s = Level1();
            // A new enemy with 100 life, 300 units ahead of the camera.
            Enemy enemy = HandMadeEnemy(s, affinity, 100);
            // The shot starts 5 units to the enemy's +X side.
            Projectile p = PlayerShotAt(enemy, shotType, true);
            // One update runs the enemy's hit check against the player projectiles.
            Quiet(() => enemy.Update(Tick));

            // Half damage is full damage halved by integer division: the laser's 12 becomes 6,
            // type 2's 8 becomes 4, and type 3's 5 becomes 2.
            Assert.Equal(100 - loss, enemy.Life);
            List<Projectile> left = ProjectileManager.PlayerProjectiles;
            if (shot == "removed")
                Assert.Empty(left);
            else if (shot == "kept")
                Assert.Same(p, Assert.Single(left));
            else
            {
                // A reflected shot is replaced by a new projectile of the same type and owner.
                Projectile bounced = Assert.Single(left);
                Assert.NotSame(p, bounced);
                Assert.Equal(shotType, bounced.Type);
                Assert.True(bounced.player1Projectile);
                Near(Vector3.UnitX, bounced.Direction);  // away from the enemy, in the XZ plane
            }
            // Position is still non-zero because the enemy survived; a killed enemy's position is
            // set to zero.
            Assert.NotEqual(Vector3.Zero, enemy.Position);
        }

        [Fact]
        public void EnemyBelowZeroLifeExplodesCountsTheKillAndDropsItsPowerUp()
        {
            Session s = Level1();
            foreach (bool byPlayer1 in new[] { true, false })
            {
                // Runs once with player 1 as the killer and once with player 2, checking that the
                // kill is credited only to the shooter.
                Player killer = byPlayer1 ? s.Player1 : s.Player2, other = byPlayer1 ? s.Player2 : s.Player1;
                int killerGame = killer.gameEnemiesKilled, killerLevel = killer.levelEnemiesKilled, otherGame = other.gameEnemiesKilled;
                // Life 3 with affinity 1, so each gun-1 shot takes exactly 3.
                Enemy enemy = HandMadeEnemy(s, 1, 3);
                enemy.ExpellPowerUp = true;
                // Cleared so that the Single check below sees only this enemy's drop.
                ProjectileManager.PowerUpProjectiles.Clear();

                PlayerShotAt(enemy, 1, byPlayer1);
                Quiet(() => enemy.Update(Tick));
                Assert.Equal(0, enemy.Life);  // 3 - 3: not below zero yet
                Assert.NotEqual(Vector3.Zero, enemy.Position);

                // 2 - 3 = -1: the kill needs life below zero.
                enemy.Life = 2;
                PlayerShotAt(enemy, 1, byPlayer1);
                string heard = Quiet(() => enemy.Update(Tick));
                Assert.Equal(-1, enemy.Life);
                Assert.Equal(Vector3.Zero, enemy.Position);
                Assert.Equal(killerGame + 1, killer.gameEnemiesKilled);
                Assert.Equal(killerLevel + 1, killer.levelEnemiesKilled);
                // The other player's game count is unchanged.
                Assert.Equal(otherGame, other.gameEnemiesKilled);
                Assert.Equal(1, Assert.Single(ProjectileManager.PowerUpProjectiles).Type);  // its affinity's gun
                Assert.Contains("cue EnemyExplosion", heard);
            }
        }

        [Fact]
        public void PropTakesNoShots()
        {
            Session s = Level1();
            Enemy prop = HandMadeEnemy(s, 6, 10);
            prop.PropBool = true;
            Projectile p = PlayerShotAt(prop, 4, true);
            Quiet(() => prop.Update(Tick));
            Assert.Equal(10, prop.Life);
            Assert.Same(p, Assert.Single(ProjectileManager.PlayerProjectiles));
        }

        static Enemy HandMadeEnemy(Session s, int affinity, int life)
        {
            // 3 is the state Level1 leaves the game in, and the helper won't build an enemy in any
            // other.
            Assert.Equal(3, GameState.currentState);
            // Borrows the mesh of the level's first enemy and places the new enemy at X 1500, 300
            // units ahead of the camera.
            Enemy enemy = new Enemy { Affinity = affinity, Life = life, Mesh = s.Level.Enemies[0].Mesh,
                                      Position = new Vector3(1500, 0, GameCamera.CameraPos.Z + 300) };
            enemy.Initialize();
            return enemy;
        }

        static Projectile PlayerShotAt(Enemy enemy, int type, bool player1)
        {
            // Cleared so that the new shot is the only one and sits at index 0.
            ProjectileManager.PlayerProjectiles.Clear();
            // Scale 15 on each axis and power 0; the last argument chooses which player owns the
            // shot.
            ProjectileManager.AddPlayerProjectile(enemy.Position + new Vector3(5, 0, 0), Vector3.UnitZ, type, Vector3.One * 15, 0, player1);
            return ProjectileManager.PlayerProjectiles[0];
        }

        // ---------------------------------------------------------------- 2. the boss

        [Fact]
        public void BossGunFiresBurstFireCyclesThenPausesBurstPauseCycles()
        {
            Boss boss = NearLevel1Boss();
            Boss.Gun gun = boss.guns.First(g => g.type == 0);
            // The fire counter starts at the burst length with no reload, so the gun fires on
            // every update of a burst.
            gun.burstFire = gun.fireCounter = 2;
            gun.burstPause = 3;
            gun.reloadDefaultTime = 0;
            gun.reloadTimer = 0;
            // Only this gun remains, so every enemy projectile counted comes from it.
            boss.guns = new List<Boss.Gun> { gun };

            List<int> shots = new List<int>();
            Quiet(() =>
            {
                for (int cycle = 0; cycle < 10; cycle++)
                {
                    // Cleared each cycle so that each count holds that update's shots alone.
                    ProjectileManager.EnemyProjectiles.Clear();
                    boss.Update(Tick);
                    shots.Add(ProjectileManager.EnemyProjectiles.Count);
                }
            });
            // Two updates fire, then three are silent, and the pattern repeats every five updates.
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 1, 1, 0, 0, 0 }, shots);
        }

        [Fact]
        public void BossGunsAndWeakPointsTakeDamageAndTheLastWeakPointClearsTheLevel()
        {
            Boss boss = NearLevel1Boss();
            Boss.Gun gun = boss.guns.First(g => g.type == 2);
            Boss.WeakPoint weak = boss.weakPoints.First(w => w.type == 3);
            int emitters = boss.emitters.Count;

            // Fires one player-1 shot of the given type at a point on the boss, runs one boss
            // update, and returns the cues it printed.
            string HitAt(Vector3 where, int type)
            {
                ProjectileManager.PlayerProjectiles.Clear();
                ProjectileManager.AddPlayerProjectile(boss.position + where, Vector3.UnitZ, type, Vector3.One * 15, 0, true);
                string heard = Quiet(() => boss.Update(Tick));
                Assert.Empty(ProjectileManager.PlayerProjectiles);  // the shot is used up
                return heard;
            }

            // 60 - 3 = 57, so the gun survives and there is no explosion.
            Assert.DoesNotContain("cue EnemyExplosion", HitAt(gun.position, 1));
            Assert.Equal(60 - 3, gun.life);  // a gun takes full damage from any gun
            // Life 2 is below the next hit's 3, so that hit destroys the gun.
            gun.life = 2;
            Assert.Contains("cue EnemyExplosion", HitAt(gun.position, 1));
            Assert.DoesNotContain(gun, boss.guns);
            // A destroyed gun leaves a new emitter where it stood.
            Assert.Equal(emitters + 1, boss.emitters.Count);
            Near(gun.position, boss.emitters.Last().position);

            // A type-3 weak point hit by its own type.
            HitAt(weak.position, 3);
            Assert.Equal(100 - 5, weak.life);  // full damage from its own type
            HitAt(weak.position, 2);
            Assert.Equal(95 - 8 / 4, weak.life);  // a quarter from the others
            // The state is still 3 because other weak points remain.
            Assert.Equal(3, GameState.currentState);

            // Only this weak point remains, at life 1, so the next hit destroys the last one.
            boss.weakPoints.RemoveAll(w => w != weak);
            weak.life = 1;
            string cues = HitAt(weak.position, 3);
            Assert.Empty(boss.weakPoints);
            // Two emitters more than at the start: one left by the gun and one by the weak point.
            Assert.Equal(emitters + 2, boss.emitters.Count);
            // Destroying the last weak point moves the game to the stats state.
            Assert.Equal((int)GameState.STATES.STATS, GameState.currentState);
            Assert.Contains("cue BeatLevelMusic", cues);
        }

        static Boss NearLevel1Boss()
        {
            Boss boss = Level1().Level.BossFinal;
            GameCamera.CameraPos.Z = boss.position.Z - 300;  // within its movingOffset (400)
            return boss;
        }

        [Fact]
        public void FixedBossStopsTheCameraWithinMovingOffsetAndMobileBossMovesOn()
        {
            Boss boss = Level1().Level.BossFinal;
            Assert.False(boss.mobile);
            Quiet(() =>
            {
                // The camera keeps moving one unit short of boss Z minus movingOffset and stops
                // one unit past it; with the boss at 5500 and offset 400, that is 5099 against
                // 5101.
                GameCamera.moving = true;
                GameCamera.CameraPos.Z = boss.position.Z - boss.movingOffset - 1;
                boss.Update(Tick);
                Assert.True(GameCamera.moving);
                GameCamera.CameraPos.Z = boss.position.Z - boss.movingOffset + 1;
                boss.Update(Tick);
                Assert.False(GameCamera.moving);

                // A mobile boss lets the camera run on and moves forward itself by cameraSpeed /
                // 60 each update.
                boss.mobile = true;
                GameCamera.moving = true;
                float z = boss.position.Z;
                boss.Update(Tick);
                Assert.True(GameCamera.moving);
                Assert.Equal(z + GameCamera.cameraSpeed / 60f, boss.position.Z, 3);
            });
        }

        // ---------------------------------------------------------------- 3. player damage, lives and continues

        [Fact]
        public void EnemyShotCostsLifeThenHalfASecondOfSafetyAndALostLifeRespawnsWithHalvedPower()
        {
            // Drive calls the callback with the session and each frame's number, which lets the
            // test act and check on chosen frames.
            Player p = null;
            int last = 0;
            Session s = Session.Drive(Pad.Play + Pad.Frames(480), (session, f) =>
            {
                p = session.Player1;
                last = f;
                switch (f)
                {
                    // With no enemies, only the shots placed here reach the ship.
                    case 5: session.Level.Enemies.Clear(); break;
                    case 10: ShootShip(2); break;
                    // A type-2 shot costs 8, and the shot is used up.
                    case 11: Assert.Equal(100 - 8, p.life); Assert.Empty(ProjectileManager.EnemyProjectiles); break;
                    case 33: ShootShip(2); break;
                    case 34: Assert.Equal(92, p.life); break;  // within 0.5 s: no damage
                    case 45: ShootShip(2); break;
                    // Frame 45 is 35 frames after the first hit, past the 30-frame safety, so this
                    // shot lands: 92 - 8 = 84.
                    case 46: Assert.Equal(84, p.life); Assert.Equal(4, p.lives); break;
                    // Life 2 against a type-1 shot loses a life; power is set high so the halving
                    // shows.
                    case 80: p.life = 2; p.gunPower = new[] { 7, 4, 3, 1, 3 }; ShootShip(1); break;
                    case 81:
                        Assert.Equal(3, p.lives);
                        Assert.Equal(100, p.life);
                        // Halving rounds up: 7 to 4, 4 to 2, 3 to 2, 1 to 1 and 3 to 2.
                        Assert.Equal(new[] { 4, 2, 2, 1, 2 }, p.gunPower);
                        // The new ship appears at the camera's X, 100 units behind the camera on
                        // Z.
                        Near(new Vector3(GameCamera.CameraPos.X, 0, GameCamera.CameraPos.Z - 100), Player.player1Position);
                        // A shot on the first frame after the respawn does no damage.
                        ShootShip(1);
                        break;
                    case 82: Assert.Equal(100, p.life); break;
                    case 170: ShootShip(2); break;
                    case 171: Assert.Equal(100, p.life); Assert.Equal(3, p.lives); break;  // still invulnerable
                    case 480: ShootShip(2); break;
                    case 481: Assert.Equal(92, p.life); break;  // but not for ever
                }
            });
            // The callback reached the last frame of the run.
            Assert.Equal(484, last);
            Assert.Contains("cue EnergyHit", s.Output);
            Assert.Contains("cue PlayerExplosion", s.Output);
        }

        [Theory]
        [InlineData(1, GameState.STATE_GAMEOVERCONTINUE, true, 0)]
        [InlineData(0, GameState.STATE_GAMEOVER, false, 1)]
        public void LastLifeLostAsksToContinueOrDropsThePlayerOut(int continues, int state, bool active, int lives)
        {
            // Stays -1 until frame 11 records the state's time-out.
            float timeOut = -1;
            Session s = Session.Drive(Pad.Play + Pad.Frames(10), (session, f) =>
            {
                if (f == 5) session.Level.Enemies.Clear();
                // Last life and last life point, then a type-1 shot on the ship.
                if (f == 10) { session.Player1.lives = 1; session.Player1.life = 1; session.Player1.continues = continues; ShootShip(1); }
                if (f == 11) timeOut = GameState.currentStateTimeOut;
            });
            // With one continue, the player stays active with 0 lives and the continue prompt gets
            // a time-out of 10. With none, the player drops out still holding 1 life and the game
            // goes to STATE_GAMEOVER.
            Assert.Equal(state, GameState.currentState);
            Assert.Equal(active, s.Player1.active);
            Assert.Equal(lives, s.Player1.lives);
            if (active)
                Assert.Equal(10f, timeOut);
        }

        // ---------------------------------------------------------------- 4. power-ups

        [Fact]
        public void PowerUpRaisesItsGunByOneUpToSevenAndRocketsUpToThree()
        {
            int[] after11 = null, after12 = null, after13 = null;
            Session s = Session.Drive(Pad.Play + Pad.Frames(10), (session, f) =>
            {
                Player p = session.Player1;
                // Drops a still power-up 50 units off the ship in X and Z, for the ship to collect
                // on the next update.
                void Drop(int type) { ProjectileManager.AddPowerUpProjectile(Player.player1Position + new Vector3(50, 0, 50), Vector3.Zero, type); }
                if (f == 5) session.Level.Enemies.Clear();
                // Gun 2 at 6 and rockets at 2, each one step below its cap.
                if (f == 10) { p.gunPower = new[] { 1, 1, 6, 1, 2 }; Drop(0); Drop(2); }
                if (f == 11) { after11 = (int[])p.gunPower.Clone(); Drop(2); Drop(4); }
                if (f == 12) { after12 = (int[])p.gunPower.Clone(); Drop(4); }
                if (f == 13) after13 = (int[])p.gunPower.Clone();
            });
            // After frame 10, gun 0 has gone from 1 to 2 and gun 2 from 6 to its cap of 7.
            Assert.Equal(new[] { 2, 1, 7, 1, 2 }, after11);
            // Frame 11's gun-2 drop leaves the 7 as it is, and the rocket drop raises 2 to the cap
            // of 3.
            Assert.Equal(new[] { 2, 1, 7, 1, 3 }, after12);
            // A further rocket drop at 3 changes nothing.
            Assert.Equal(new[] { 2, 1, 7, 1, 3 }, after13);
            // Every drop was collected, even the ones past the cap.
            Assert.Empty(ProjectileManager.PowerUpProjectiles);
            Assert.Contains("cue PowerUp", s.Output);
        }

        // ---------------------------------------------------------------- 5. projectile lifetimes and the missile path

        [Fact]
        public void ShotsLiveTheirProjectileLifeAtTheirOwnSpeed()
        {
            Projectile mine = null, theirs = null;
            float z0 = 0;
            // For each update after frame 10: whether each shot is still in its list.
            var alive = new Dictionary<int, (bool mine, bool theirs)>();
            Session.Drive(Pad.Play + Pad.Frames(160), (session, f) =>
            {
                if (f == 5) session.Level.Enemies.Clear();
                if (f == 10)
                {
                    // Both shots start level with the camera, far apart in X at 500 and 2800.
                    z0 = GameCamera.CameraPos.Z;
                    ProjectileManager.AddPlayerProjectile(new Vector3(500, 0, z0), Vector3.UnitZ, 1, Vector3.One * 15, 0, true);
                    // The enemy shot flies along -Z.
                    ProjectileManager.AddEnemyProjectile(new Vector3(2800, 0, z0), Vector3.Forward, 1);
                    mine = ProjectileManager.PlayerProjectiles.Last();
                    theirs = ProjectileManager.EnemyProjectiles.Last();
                }
                if (f == 40)
                {
                    Assert.Equal(z0 + 30 * 2000 / 60f, mine.Position.Z, 0);  // speeds[1] a second
                    Assert.Equal(z0 - 30 * 800 / 60f, theirs.Position.Z, 0);  // enemySpeeds[1] a second
                }
                if (f > 10)
                    alive[f - 10] = (ProjectileManager.PlayerProjectiles.Contains(mine), ProjectileManager.EnemyProjectiles.Contains(theirs));
            });
            // projectileLifes[1] = 2000: 60 updates at 2000/s, 150 at 800/s
            Assert.True(alive[59].mine);
            // Checks are set either side of the expected lifetimes: the player shot is alive at
            // update 59 and gone by 62, the enemy shot alive at 148 and gone by 152.
            Assert.False(alive[62].mine);
            Assert.True(alive[148].theirs);
            Assert.False(alive[152].theirs);
        }

        [Fact]
        public void RocketsCurveFromTheShipToTheirTargetAndExpire()
        {
            List<Projectile> rockets = null;
            Vector3 start = Vector3.Zero;
            var seen = new Dictionary<int, Vector3[]>();
            // A single trigger press, after rocket power is set at frame 5.
            Session.Drive(Pad.Play + Pad.Frames(6) + "1:RightTrigger\n" + Pad.Frames(190), (session, f) =>
            {
                if (f == 5) { session.Level.Enemies.Clear(); session.Player1.gunPower[4] = 1; }
                if (f == 11)
                {
                    rockets = ProjectileManager.PlayerProjectiles.Where(p => p.Type == 4).ToList();
                    // Multiplying by (1, 0, 1) drops Y, so the start is the launch point in the XZ
                    // plane.
                    start = rockets[0].Position * new Vector3(1, 0, 1);
                }
                if (f > 11 && rockets != null)
                    seen[f - 11] = rockets.Select(r => ProjectileManager.PlayerProjectiles.Contains(r) ? r.Position : new Vector3(float.NaN)).ToArray();
            });
            Assert.Equal(2, rockets.Count);  // gunPower[4] 1: a pair
            // Power holds each rocket's sideways offset, +100 and -100, so the pair mirror each
            // other.
            Assert.Equal(new[] { 100, -100 }, rockets.Select(r => r.Power).ToArray());
            for (int i = 0; i < 2; i++)
            {
                Near(start, seen[1][i]);  // Life 0: the ship
                Near(start + new Vector3(rockets[i].Power, 0, 1000), seen[61][i], 0.5f);  // Life 500: the control point
                Near(start + new Vector3(0, 0, 2000), seen[121][i], 0.5f);  // Life 1000: the target
                // Life grows by 500 every 60 updates, so it passes 1500 near update 180, between
                // the checks at 178 and 183.
                Assert.False(float.IsNaN(seen[178][i].X));
                Assert.True(float.IsNaN(seen[183][i].X));  // Life past 1500: gone
            }
        }

        // ---------------------------------------------------------------- 6. the height map

        [Fact]
        public void HeightMapInterpolatesBilinearlyAndKnowsItsBounds()
        {
            // A 3 by 4 grid with heights 30x + 10z and upward normals.
            float[,] heights = new float[3, 4];
            Vector3[,] normals = new Vector3[3, 4];
            for (int x = 0; x < 3; x++)
                for (int z = 0; z < 4; z++) { heights[x, z] = 30 * x + 10 * z; normals[x, z] = Vector3.Up; }
            // Grid point (1, 1) is raised to 100 and given a normal along X.
            heights[1, 1] = 100;
            normals[1, 1] = Vector3.UnitX;
            // Scale 10 puts grid points 10 units apart.
            HeightMapInfo map = new HeightMapInfo(heights, normals, 10);

            float Height(float x, float z) { map.GetHeightAndNormal(new Vector3(x, 0, z), out float h, out Vector3 n); return h; }
            Assert.Equal(100, Height(10, 10), 3);  // exact at grid points
            Assert.Equal(30, Height(10, 0), 3);
            Assert.Equal(10, Height(0, 10), 3);
            Assert.Equal((0 + 30 + 10 + 100) / 4f, Height(5, 5), 3);  // a cell's centre: the average
            // At (2.5, 7.5) the fractions are 0.25 in X and 0.75 in Z: 0.25 × 7.5 + 0.75 × 32.5 =
            // 26.25.
            Assert.Equal(0.25f * (0.75f * 0 + 0.25f * 30) + 0.75f * (0.75f * 10 + 0.25f * 100), Height(2.5f, 7.5f), 3);
            map.GetHeightAndNormal(new Vector3(5, 0, 5), out float _, out Vector3 normal);
            // Normals blend with the same weights and are normalised: at a cell centre, three Up
            // and one UnitX give (0.25, 0.75, 0) before scaling to unit length.
            Near(new Vector3(0.25f, 0.75f, 0) / new Vector3(0.25f, 0.75f, 0).Length(), normal, 0.001f);

            // Width and length are (points - 1) × scale: 2 × 10 = 20 and 3 × 10 = 30.
            Assert.Equal(20, map.heightmapWidth);
            Assert.Equal(30, map.heightmapHeight);
            Assert.True(map.IsOnHeightmap(new Vector3(10, 0, 25)));
            // X 25 lies past the width of 20. X 0 and Z 30 sit on the edges and count as off the
            // map, so the bounds are exclusive.
            Assert.False(map.IsOnHeightmap(new Vector3(25, 0, 10)));
            Assert.False(map.IsOnHeightmap(new Vector3(0, 0, 10)));
            Assert.False(map.IsOnHeightmap(new Vector3(10, 0, 30)));
            // The highest point is the raised 100.
            Assert.Equal(100, map.GetHighestPoint());

            new HeightMapInfo(heights, normals, 0.5f).GetHeightAndNormal(new Vector3(0.75f, 0, 0.5f), out float between, out Vector3 _);
            Assert.Equal((100 + 70) / 2f, between, 3);  // a scale below one: grid point (1.5, 1)
        }

        [Fact]
        public void ShippedTerrainLoadsWithItsHeightMap()
        {
            // Loads the shipped terrain model from the Content folder with no service provider;
            // its Tag holds the height map.
            Model terrain = new ContentManager(null, "Content").Load<Model>("Level1/terrain");
            HeightMapInfo map = Assert.IsType<HeightMapInfo>(terrain.Tag);
            Assert.Equal(3000, map.heightmapWidth);  // 31 points along X, 100 apart
            Assert.Equal(6000, map.heightmapHeight);  // 61 along Z
            foreach (var (x, z) in new[] { (300f, 500f), (2000f, 4200f), (1700f, 3000f) })
            {
                map.GetHeightAndNormal(new Vector3(x, 0, z), out float h, out Vector3 n);
                // The expected height is a sum of sine and cosine terms in x and z.
                double d = -120 + 110 * Math.Sin(x / 420 + 0.7) * Math.Cos(z / 610) + 60 * Math.Sin(z / 900 + x / 1300 + 0.7);
                Assert.Equal(Math.Max(-300, Math.Min(50, d)), h, 2);  // build_content.py's height()
                // The normals face mostly up, with Y above 0.5.
                Assert.True(n.Y > 0.5f);
            }
        }

        // ---------------------------------------------------------------- 7. the content readers' field order

        [Fact]
        public void ReadersReadLevel1FieldsInOrder()
        {
            // Fields are grouped by kind (strings, floats, then vectors and flags) and compared as
            // arrays and tuples, so each assert covers many fields.
            LevelSettings level = new ContentManager(null, "Content").Load<LevelSettings>("Level1/Level1");
            Assert.Equal(new[] { "Level1", "terrain", "Level1/terrainTexture", "Shaders/Terrain", "Level1Enemies" },
                         new[] { level.LevelName, level.LevelHeightMapName, level.LevelTextureName, level.LevelEffectName, level.EnemiesListName });
            Assert.Equal(new[] { 3000f, 6000f, -100f, 0.2f, 0.5f, 2f, 0.5f, 0.5f, 1f, 0.5f, 0.3f, 0.5f, 0.1f },
                         new[] { level.LevelWidth, level.LevelLength, level.LevelWaterHeight, level.TerrainShininess, level.TerrainSpecularPower,
                                 level.WaterBumpHeight, level.WaterFresnelBias, level.WaterFresnelPower, level.WaterHRDMultiplier,
                                 level.WaterReflectionAmount, level.WaterWaterAmount, level.WaterWaveAmplitude, level.WaterWaveFrequency });
            Assert.Equal((new Vector4(1, 1, 0.9f, 1), new Vector3(1500, 2000, 3000), new Vector4(0.4f, 0.4f, 0.5f, 1), new Vector2(0, 0.5f), new Vector4(0, 0.2f, 0.4f, 1), true),
                         (level.LightColor, level.LightPosition, level.AmbientLightColor, level.WaterBumpSpeed, level.WaterDeepWaterColor, level.WaterActive));

            // The second sound event, unplayed as loaded.
            LevelSettings.SoundEvent comm = level.SoundEvents[1];
            Assert.Equal(("EnemyFightersComm", 600f, "Enemy fighters ahead!", false), (comm.soundCueName, comm.triggerPos, comm.prompt, comm.played));

            Assert.Equal(12, level.Enemies.Count);
            // The sixth enemy is the tank at (2000, 2600) that the game tests follow.
            Enemy tank = level.Enemies[5];
            Assert.Equal((2000f, 2600f), (tank.Position.X, tank.Position.Z));
            Assert.Equal("enemyTank", tank.ModelName);
            Assert.Equal(new[] { 0f, -300f, -500f }, Values(tank.PathXZ));
            Assert.Equal(new[] { 0f, 300f, 500f }, Values(tank.PathYZ));
            Assert.Equal((false, false, false, false, false), (tank.Stationary, tank.Airborne, tank.AimForward, tank.PropBool, tank.PointForward));
            Enemy prop = level.Enemies[1];
            // The second enemy is the prop: stationary, aiming forward and pointing forward.
            Assert.Equal((true, false, true, true, true), (prop.Stationary, prop.Airborne, prop.AimForward, prop.PropBool, prop.PointForward));
            Assert.Equal((100f, 25, 1, 10, 3, 2, 4, 2, false), (tank.ShootTimer, tank.Life, tank.ConcurrentShots, tank.Speed, tank.ShotType,
                                                             tank.PulseFireCounter, tank.PulseCeaseFireCounter, tank.Affinity, tank.ExpellPowerUp));
            Assert.Equal(2f, prop.Orientation.M11);
            Assert.True(level.Enemies[7].ExpellPowerUp);

            // The boss's own fields first, then one gun, one emitter and one weak point by index.
            Boss boss = level.BossFinal;
            Assert.Equal(("bossFortress", 0.5f, 15f, false, 400f, 0f, true), (boss.meshName, boss.emitterDefaultReload, boss.ExplosionScale, boss.mobile, boss.movingOffset, boss.rotationY, boss.centered));
            Assert.Equal((new Vector3(1500, 0, 5500), Vector3.One, 4, 3, 3), (boss.position, boss.scale, boss.guns.Count, boss.emitters.Count, boss.weakPoints.Count));

            Boss.Gun gun = boss.guns[2];
            Assert.Equal((6, 5, 6, 60, 3, 60f, 0.7f, 1f, 3, false), (gun.burstFire, gun.burstPause, gun.fireCounter, gun.life, gun.power, gun.radius,
                                                                   gun.reloadDefaultTime, gun.reloadTimer, gun.type, gun.aimAtPlayer));
            Assert.Equal((new Vector3(320, 0, -180), -Vector3.UnitZ), (gun.position, gun.direction));

            Boss.Emitter emitter = boss.emitters[1];
            Assert.Equal((new Vector3(250, 50, 100), 0.8f, -Vector3.UnitZ), (emitter.position, emitter.reload, emitter.direction));

            Boss.WeakPoint weak = boss.weakPoints[2];
            Assert.Equal((100, new Vector3(-200, 0, -50), 120f, 2, 0f), (weak.life, weak.position, weak.radius, weak.type, weak.damageTime));
        }

        /// <summary>
        /// A curve's key values in key order.
        /// </summary>
        static float[] Values(Curve curve) { return Enumerable.Range(0, curve.Keys.Count).Select(i => curve.Keys[i].Value).ToArray(); }

        // ---------------------------------------------------------------- 8. the controller swap

        [Fact]
        public void ChoosingOnePlayerFromPadTwoSwapsThePads()
        {
            // Player 1's X at frame 37, after pad 1's 30 frames of Left.
            float x = 0;
            try
            {
                // Pad 2 appears with a neutral stick, pad 1 opens Play, and pad 2's A picks one
                // player; then each pad holds Left for 30 frames.
                Session s = Session.Drive(Pad.Lines("1:Start 2:LeftStick=0,0", "", "1:A", "", "2:A", "")
                                  + Pad.Frames(30, "1:Left") + Pad.Frames(30, "2:Left"),
                                  (session, f) => { if (f == 37) x = Player.player1Position.X; });
                Assert.True(PlayerInput.playerSwapped);
                Assert.True(s.Player1.active);
                Assert.False(s.Player2.active);
                // Player 1 is still at camera X + 200 after pad 1's Left.
                Assert.Equal(GameCamera.CameraPos.X + 200, x);  // pad 1 no longer steers player 1
                // Pad 2's Left moved player 1 more than 100 units along +X.
                Assert.True(Player.player1Position.X > x + 100);  // pad 2 does
            }
            finally
            {
                // The static swap flag is cleared even when an assert fails, so later tests start
                // with unswapped pads.
                PlayerInput.playerSwapped = false;
            }
        }
    }
}
