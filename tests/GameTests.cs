/*
 * Drives the whole game through scripted pad input: each test builds a script from Pad.Play,
 * Pad.Frames and Pad.Lines, runs it from the start with Session.Run, and then checks the printed
 * output, the static game state and the session's level and players. An optional hook runs at a
 * chosen frame to set up a case directly, such as beating the boss, dropping a player or loading
 * another level. FrameOf gives the first frame on which a text appears, or -1 when it never does.
 * GameState, GameCamera, Player and ProjectileManager hold static state, so the asserts read it
 * straight after the run that set it.
 */
using System;
using System.Linq;
using EnemySpace;
using GameClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PlayerSpace;
using Xunit;

namespace JointStrikeFuture.Tests
{
    /// <summary>What the game does, each run from its start as the start command runs it.</summary>
    public class GameTests
    {
        /// <summary>Plays level 1 to "Level Clear!": lane 1's guns and weak point, then the two to its right.</summary>
        static readonly string ClearLevel1 = Pad.Play + Pad.Frames(3700, "1:RightTrigger")
            + Pad.Frames(14, "1:Right 1:RightTrigger") + Pad.Frames(900, "1:RightTrigger")
            + Pad.Frames(14, "1:Right 1:RightTrigger") + Pad.Frames(900, "1:RightTrigger");

        /// <summary>Beats level 1's boss at once: its weak points gone and the boss brought near.</summary>
        static void BeatBoss(Session s)
        {
            // The level-complete tests reach "Level Clear!" through this emptied list alone,
            // without a shot fired.
            s.Level.BossFinal.weakPoints.Clear();
            // Z is set from the camera, so the boss sits 500 units ahead of the current view
            // whatever frame the hook runs on.
            s.Level.BossFinal.position.Z = GameCamera.CameraPos.Z + 500;
        }

        [Fact]
        public void Start_ShowsTheIntroThenTheMenuAfterFiveSeconds()
        {
            // At 60 frames a second, 310 frames cover the five-second intro plus a few frames for
            // the menu to print.
            Session s = Session.Run(Pad.Frames(310));

            Assert.StartsWith("frame 0: cue IntroMusic", s.Output);
            Assert.Equal(1, s.FrameOf("Vale Studio"));
            // Five seconds is 300 frames at 60 a second, and the range allows two frames of slack.
            Assert.InRange(s.FrameOf("cue MenuMusic"), 300, 302);
            Assert.Contains("Play | Credits | Controls | Quit | Trial Mode", s.Output);
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
        }

        [Fact]
        public void Menu_MovesWithDPadOrStickAndConfirmsWithA()
        {
            // From Play, Down moves to Credits, the stick held down moves to Controls, Up returns
            // to Credits and A confirms it. The empty entries are frames with nothing pressed
            // between the presses.
            Session s = Session.Run(Pad.Lines("1:Start", "", "1:Down", "", "1:LeftStick=0,-1", "", "1:Up", "", "1:A", ""));

            // Splitting on the cue and subtracting one counts how often it occurs: one per move,
            // three here.
            Assert.Equal(3, s.Output.Split("cue MenuChange").Length - 1);
            Assert.Contains("cue MenuGo", s.Output);
            Assert.Equal(GameState.STATE_CREDITS, GameState.currentState);
        }

        [Fact]
        public void Play_WithOnePadLoadsTheFirstLevel()
        {
            Session s = Session.Run(Pad.Play + Pad.Frames(2));

            Assert.Equal(GameState.STATE_PLAYING, GameState.currentState);
            Assert.Contains("cue LevelMusic", s.Output);
            Assert.Equal("Level1", s.Level.LevelName);
            Assert.Equal(s.Level.LightPosition, s.Level.Ground.lightPosition);
            Model terrain = (Model)typeof(TerrainSpace.Terrain).GetField("terrainMesh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s.Level.Ground);
            Assert.Equal(s.Level.TerrainSpecularPower, terrain.Meshes[0].Effects[0].Parameters["SpecularPower"].Value);
            Assert.All(s.Level.Enemies, e => Assert.Equal(e.Position, e.MobilePos));
            Assert.Equal(12, s.Level.Enemies.Count);
            Assert.Equal(6000, s.Level.Ground.heightMapInfo.heightmapHeight);
            Assert.True(s.Player1.active);
            Assert.False(s.Player2.active);
        }

        [Fact]
        public void GameSelect_OffersTwoPlayersWhenPadTwoIsConnectedAndBGoesBack()
        {
            // Back on pad 2 in the first frame brings a second pad into the run, so A on Play
            // opens the player-count choice, and B leaves it for the menu.
            Session back = Session.Run(Pad.Lines("1:Start 2:Back", "", "1:A", "", "1:B", ""));
            Assert.Contains("1 Player | 2 Players", back.Output);
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);

            // Down selects "2 Players" and A starts the game with both players active.
            Session two = Session.Run(Pad.Lines("1:Start 2:Back", "", "1:A", "", "1:Down", "", "1:A", "", ""));
            Assert.Equal(GameState.STATE_PLAYING, GameState.currentState);
            Assert.True(two.Player1.active);
            Assert.True(two.Player2.active);
        }

        [Fact]
        public void Flying_MovesTheShipWithinBoundsAroundTheScrollingCamera()
        {
            // 90 frames of stick to the right, then 150 of Up: 240 frames in all.
            Session s = Session.Run(Pad.Play + Pad.Frames(90, "1:LeftStick=1,0") + Pad.Frames(150, "1:Up"));

            // Held for 90 frames, the stick pins the ship at X = 1500 - 1000 = 500, within one
            // unit.
            Assert.Equal(1500 - 1000, Player.player1Position.X, 1);
            // Holding Up keeps the ship no more than 600 to 602 units ahead of the camera.
            Assert.InRange(Player.player1Position.Z - GameCamera.CameraPos.Z, 600, 602);
            // The expected Z counts the 240 scripted frames as four seconds of scrolling at
            // cameraSpeed per second, to the nearest unit.
            Assert.Equal(240 / 60f * GameCamera.cameraSpeed, GameCamera.CameraPos.Z, 0);
        }

        [Fact]
        public void Weapons_TheTriggerFiresTheSelectedGunAndRocketsOncePowered()
        {
            // Each face button picks a gun and the next frame's trigger fires it, with 40 quiet
            // frames in between. The hook at frame 160 sets rocket power to 2 before the last
            // trigger press, so that press also launches rockets.
            Session s = Session.Run(Pad.Play + Pad.Lines("1:A", "1:RightTrigger") + Pad.Frames(40) + Pad.Lines("1:B", "1:RightTrigger") + Pad.Frames(40)
                + Pad.Lines("1:Y", "1:RightTrigger") + Pad.Frames(40) + Pad.Lines("1:X", "1:RightTrigger") + Pad.Frames(60) + Pad.Lines("1:RightTrigger"), hookFrame: 160, hook: x => x.Player1.gunPower[4] = 2);

            string[] cues = { "cue PlasmaFire", "cue LaserFire", "cue BulletFire", "cue EnergyFire", "cue MissileFire" };
            Assert.All(cues, cue => Assert.Contains(cue, s.Output));
            // Rocket power 2 gives four type-4 projectiles, twice the pair that power 1 gives in
            // the rules tests.
            Assert.Equal(4, ProjectileManager.PlayerProjectiles.Count(p => p.Type == 4));
        }

        [Fact]
        public void Enemies_WakeFollowTheirPathsShootAndDie()
        {
            Enemy tank = null;
            // The hook runs at frame 5, once the level is loaded, and keeps the ground enemy
            // placed at Z 2600 for the checks after the run.
            Session s = Session.Run(Pad.Play + Pad.Frames(1900, "1:RightTrigger"), hookFrame: 5,
                hook: x => tank = x.Level.Enemies.First(e => !e.Airborne && e.Position.Z == 2600));

            // A ground enemy rides 10 units above the terrain height under its moving position,
            // checked to three digits.
            Assert.Equal(s.Level.Ground.GetHeight(tank.MobilePos.X, tank.MobilePos.Z) + 10, tank.MobilePos.Y, 3);
            // MobilePos has left the placed Position, so the tank has moved along its path.
            Assert.NotEqual(tank.Position.X, tank.MobilePos.X);
            Assert.Contains("cue EnergyFire", s.Output);
            Assert.Contains("cue EnemyExplosion", s.Output);
            // Between 3 and 12 kills: at least a few, and at most all twelve enemies of the level.
            Assert.InRange(s.Player1.levelEnemiesKilled, 3, 12);
            // A killed enemy's Position is set to zero, as the rules tests check, so no enemy left
            // at Z 1000 means the one placed there was destroyed.
            Assert.DoesNotContain(s.Level.Enemies, e => e.Position.Z == 1000);
        }

        [Fact]
        public void PlayerDamage_LosesALifeAndRespawnsWithHalfPower()
        {
            // The hook sets gun 0 to power 3 and rockets to 0. With no input, the ship is hit
            // until it loses a life.
            Session s = Session.Run(Pad.Play + Pad.Frames(3800), hookFrame: 5, hook: x => x.Player1.gunPower = new[] { 3, 1, 1, 1, 0 });

            Assert.Contains("cue PlayerExplosion", s.Output);
            // Lives fall from four to three, and power 3 becomes 2 because halving rounds up: (3 +
            // 1) / 2.
            Assert.Equal(3, s.Player1.lives);
            Assert.Equal(2, s.Player1.gunPower[0]);
        }

        [Fact]
        public void PowerUps_RaiseTheGunsPower()
        {
            // Firing for 2300 frames lets a shot enemy drop a power-up that the ship collects,
            // which raises gun 0 to power 2.
            Session s = Session.Run(Pad.Play + Pad.Frames(2300, "1:RightTrigger"));

            Assert.Contains("cue PowerUp", s.Output);
            Assert.Equal(2, s.Player1.gunPower[0]);
        }

        [Fact]
        public void LevelEvents_PlayTheirCommAndShowTheirPromptAsTheCameraPasses()
        {
            Session s = Session.Run(Pad.Play + Pad.Frames(400));

            // The start comm's cue and its prompt come together on frame 11.
            Assert.Equal(11, s.FrameOf("cue LevelStartComm"));
            Assert.Equal(11, s.FrameOf("Squadron, stay sharp!"));
            // The second event's trigger is Z 600 in the level file, and the scrolling camera
            // reaches it between frames 360 and 370.
            Assert.InRange(s.FrameOf("Enemy fighters ahead!"), 360, 370);
        }

        [Fact]
        public void Boss_StopsTheCameraFightsAndClearsTheLevelWhenItsWeakPointsAreGone()
        {
            Session s = Session.Run(ClearLevel1);

            Assert.Contains("cue BossMusic", s.Output);
            Assert.False(GameCamera.moving);
            // With the boss at Z 5500 and a moving offset of 400, the camera stops at 5500 - 400 =
            // 5100, within ten units.
            Assert.InRange(GameCamera.CameraPos.Z, 5090, 5110);
            Assert.Contains("cue BeatLevelMusic", s.Output);
            Assert.Empty(s.Level.BossFinal.weakPoints);
            Assert.Equal(GameState.STATE_LEVELCOMPLETE, GameState.currentState);
            Assert.Contains("Level Clear!", s.Output);
        }

        [Fact]
        public void SpaceSection_PlaysSpaceMusicAndTiltsTheWaterPastTheTerrain()
        {
            // The hook loads Level2 at frame 5, so the remaining frames play that level.
            Session s = Session.Run(Pad.Play + Pad.Frames(2400), hookFrame: 5, hook: x => x.Game.LoadLevel("Level2", null));
            // Field reads the game's private water component by name.
            JointStrikeFighter.Water water = s.Field<JointStrikeFighter.Water>("water");

            // The space section's music starts between frames 2340 and 2350 of Level2.
            Assert.InRange(s.FrameOf("cue SpaceMusic"), 2340, 2350);
            // Past the terrain, the water has been tilted about X and the boss has begun to turn.
            Assert.NotEqual(0, water.myRotation.X);
            Assert.True(s.Level.BossFinal.rotationTotal > 0);
        }

        [Fact]
        public void Water_IsConfiguredFromTheLevelAndDrawnWithItsSettings()
        {
            Session s = Session.Run(Pad.Play + Pad.Frames(2));
            JointStrikeFighter.Water water = s.Field<JointStrikeFighter.Water>("water");
            // Reflection reads the water's private shader effect to check the parameters it was
            // given.
            Effect ocean = (Effect)typeof(JointStrikeFighter.Water).GetField("effect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(water);

            Assert.True(water.Active);
            Assert.Equal(s.Level.WaterFresnelBias, ocean.Parameters["FresnelBias"].Value);
            // Colours are compared per component within 0.01 by Vector4Comparer.
            Assert.Equal(s.Level.WaterDeepWaterColor, (Vector4)ocean.Parameters["DeepColor"].Value, new Vector4Comparer());
            // M42 is the world matrix's Y translation, so the water is drawn at the level's water
            // height.
            Assert.Equal(s.Level.LevelWaterHeight, ((Matrix)ocean.Parameters["World"].Value).M42);
        }

        [Fact]
        public void Hud_PromptsFadeAfterFiveSecondsAndADroppedOutPlayerShowsGameOver()
        {
            // At frame 5 the hook drops player 2 while it still has one life, and the HUD shows
            // that state as Game Over.
            Session s = Session.Run(Pad.Play + Pad.Frames(320), hookFrame: 5, hook: x => { x.Player2.active = false; x.Player2.lives = 1; });

            Assert.Equal(11, s.FrameOf("Squadron, stay sharp!"));
            // Game Over appears at frame 311, 300 frames (five seconds at 60 a second) after the
            // prompt at frame 11. The newline requires it to end that frame's line.
            Assert.Contains("frame 311: Game Over!\n", s.Output);
        }

        [Fact]
        public void Pause_StartPausesBResumesAndContinueResumesWithItsCue()
        {
            // Start pauses, B resumes, BigButton pauses again and A picks Continue. The empty
            // entries are frames with nothing pressed.
            Session s = Session.Run(Pad.Play + Pad.Lines("", "1:Start", "", "1:B", "", "1:BigButton", "", "1:A", "", ""));

            Assert.Contains("Paused | Continue | Quit to Menu", s.Output);
            // Two Pause cues, one for each time the game was paused.
            Assert.Equal(2, s.Output.Split("cue Pause").Length - 1);
            Assert.Contains("cue MenuSelect", s.Output);
            Assert.Contains("cue Unpause", s.Output);
            Assert.Equal(GameState.STATE_PLAYING, GameState.currentState);
        }

        [Fact]
        public void Pause_ALostPadPauses()
        {
            // Pad 1 never appears. Pad 2 opens the menu, picks Play and then two players, which
            // leaves player 1 without a pad, and the game pauses.
            Session s = Session.Run(Pad.Lines("2:Start", "", "2:A", "", "2:Down", "", "2:A", "", ""));

            Assert.Contains("cue Pause", s.Output);
            Assert.Equal(GameState.STATE_PAUSED, GameState.currentState);
        }

        [Fact]
        public void ExitConfirm_NoReturnsToPauseYesToTheMenu()
        {
            // Start pauses, Down moves to Quit to Menu, and A opens the exit prompt with No
            // selected.
            string toConfirm = Pad.Lines("1:Start", "", "1:Down", "", "1:A", "");
            Session no = Session.Run(Pad.Play + toConfirm + Pad.Lines("1:A", ""));
            Assert.Contains("Exit? | No | Yes", no.Output);
            Assert.Equal(GameState.STATE_PAUSED, GameState.currentState);

            Session yes = Session.Run(Pad.Play + toConfirm + Pad.Lines("1:Down", "", "1:A", ""));
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
            // MenuMusic plays twice: once after the intro and once on returning to the menu.
            Assert.Equal(2, yes.Output.Split("cue MenuMusic").Length - 1);
        }

        /// <summary>Player 1 on its last life and life point, with an enemy shot upon it.</summary>
        static void LastHit(Session s)
        {
            s.Player1.lives = 1;
            s.Player1.life = 1;
            // The shot is placed right on the ship, so the next update hits it and, with one life
            // and one life point, takes the last life.
            ProjectileManager.AddEnemyProjectile(Player.player1Position, Vector3.Backward, 1);
        }

        [Fact]
        public void Continue_CountsDownAndStartContinuesWithFourLives()
        {
            // The 130 frames let the continue countdown reach 7 before Start takes the continue.
            Session s = Session.Run(Pad.Play + Pad.Frames(130) + Pad.Lines("1:Start", ""), hookFrame: 5, hook: LastHit);

            Assert.Contains("Continue? 9 | Continues: 2", s.Output);
            Assert.Contains("Continue? 7 |", s.Output);
            Assert.Equal(GameState.STATE_PLAYING, GameState.currentState);
            // Continuing restores four lives and spends one of the two continues.
            Assert.Equal(4, s.Player1.lives);
            Assert.Equal(1, s.Player1.continues);
        }

        [Fact]
        public void GameOver_AtTheContinueTimeOutThenBackToTheMenuWithPlayersReset()
        {
            // With no input, the countdown of 10 (600 frames) runs out and game over plays. The
            // 610 frames after it take the game back to the menu.
            Session s = Session.Run(Pad.Play + Pad.Frames(620) + Pad.Frames(610), hookFrame: 5, hook: LastHit);

            Assert.InRange(s.FrameOf("cue GameOverMusic"), 600, 620);
            Assert.Contains("Game Over", s.Output);
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
            // Back at the menu, player 1 is reset to four lives and two continues.
            Assert.Equal(4, s.Player1.lives);
            Assert.Equal(2, s.Player1.continues);
        }

        [Fact]
        public void LevelComplete_WhileUnpaidStartGoesToTrialOver()
        {
            // The hook beats the boss at frame 5. Three more frames pass, then Start is pressed on
            // the level-complete screen.
            Session s = Session.Run(Pad.Play + Pad.Frames(3) + Pad.Lines("1:Start", ""), hookFrame: 5, hook: BeatBoss);

            // No enemy was shot, so the level screen counts zero.
            Assert.Contains("Level Clear! | Enemies Detroyed: 0", s.Output);
            Assert.Equal(GameState.STATE_TRIALMODEOVER, GameState.currentState);
        }

        [Fact]
        public void LevelComplete_WhenPaidStartLoadsTheNextLevel()
        {
            // With paid: true the run is the full game, so Start moves on to the next level
            // instead of trial over.
            Session s = Session.Run(Pad.Play + Pad.Frames(3) + Pad.Lines("1:Start", ""), paid: true, hookFrame: 5, hook: BeatBoss);

            Assert.Equal("Level2", s.Level.LevelName);
            Assert.Contains("cue StartNextLevel", s.Output);
            Assert.Equal(GameState.STATE_PLAYING, GameState.currentState);
        }

        [Fact]
        public void LevelComplete_AfterTheLastLevelShowsTheFinalScreenThenTheCredits()
        {
            // Setting the private levelListIndex to 1 makes the current level the last one in the
            // list, so clearing it ends the game. The 602 frames then run the final screen through
            // to the credits.
            Session s = Session.Run(Pad.Play + Pad.Frames(3) + Pad.Lines("1:Start", "") + Pad.Frames(602), paid: true, hookFrame: 5,
                hook: x => { BeatBoss(x); typeof(JointStrikeFighter.Game1).GetField("levelListIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(x.Game, 1); });

            Assert.Contains("cue BeatGameMusic", s.Output);
            Assert.Contains("Mission Accomplished!", s.Output);
            Assert.Equal(GameState.STATE_CREDITS, GameState.currentState);
        }

        [Fact]
        public void Credits_ScrollThenReturnToTheMenuOnBOrAfterThirtySeconds()
        {
            string toCredits = Pad.Lines("1:Start", "", "1:Down", "", "1:A", "");
            // 1805 frames pass the 30 seconds (1800 frames at 60 a second) after which the credits
            // return to the menu.
            Session timeOut = Session.Run(toCredits + Pad.Frames(1805));
            Assert.Contains("cue CreditsMusic", timeOut.Output);
            Assert.Contains("Blue Lantern Studio is:", timeOut.Output);
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);

            // B on the credits returns to the menu straight away.
            Session.Run(toCredits + Pad.Lines("", "1:B", ""));
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
        }

        [Fact]
        public void Controls_ShowThePictureAndTitleUntilStart()
        {
            // Two Downs from Play reach Controls.
            Session s = Session.Run(Pad.Lines("1:Start", "", "1:Down", "", "1:Down", "", "1:A", "", ""));
            // ": Controls\n" matches a frame line whose text is exactly the title.
            Assert.Contains(": Controls\n", s.Output);
            Assert.Equal(GameState.STATE_CONTROLS, GameState.currentState);

            // Start on the controls screen goes back to the menu.
            Session.Run(Pad.Lines("1:Start", "", "1:Down", "", "1:Down", "", "1:A", "", "1:Start", ""));
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
        }

        /// <summary>
        /// Up on the first entry leaves Play selected, so the stick and the two Downs after it
        /// reach Quit, and A chooses it.
        /// </summary>
        static readonly string Quit = Pad.Lines("1:Start", "", "1:Up", "", "1:LeftStick=0,-1", "", "1:Down", "", "1:Down", "", "1:A", "", "");

        [Fact]
        public void Quit_WhileUnpaidShowsTrialOverAndWhenPaidExits()
        {
            Session.Run(Quit);
            Assert.Equal(GameState.STATE_TRIALMODEOVER, GameState.currentState);

            // When paid, Quit exits the game: the run prints nothing for frame 14 although Start
            // presses follow, and the state stays at the menu.
            Session paid = Session.Run(Quit + Pad.Frames(10, "1:Start"), paid: true);
            Assert.Equal(-1, paid.FrameOf("frame 14:"));
            Assert.Equal(GameState.STATE_MENU, GameState.currentState);
        }

        [Fact]
        public void TrialOver_AOffersTheMarketplaceAndBExits()
        {
            // A on the trial-over screen offers the marketplace, then B exits, and the Start
            // presses after that bring no menu back.
            Session s = Session.Run(Quit + Pad.Lines("1:A", "", "1:B") + Pad.Frames(10, "1:Start"));

            Assert.Contains("marketplace offered to player One; nothing is sold here", s.Output);
            Assert.Equal(GameState.STATE_TRIALMODEOVER, GameState.currentState);
            // Only the output after the marketplace text is searched, so the intro's MenuMusic
            // doesn't count.
            Assert.DoesNotContain("cue MenuMusic", s.Output.Substring(s.Output.IndexOf("marketplace")));
        }

        [Fact]
        public void LevelFiles_HoldTheLevelsEventsEnemiesBossAndHeightMap()
        {
            Session s = Session.Run(Pad.Play + Pad.Frames(1));

            // Four sound events, the first carrying the start prompt.
            Assert.Equal(4, s.Level.SoundEvents.Count);
            Assert.Equal("Squadron, stay sharp!", s.Level.SoundEvents[0].prompt);
            // Exactly one prop sits at Z 1300.
            Assert.Equal(1, s.Level.Enemies.Count(e => e.PropBool && e.Position.Z == 1300));
            Assert.Equal(4, s.Level.BossFinal.guns.Count);
            Assert.Equal(3, s.Level.BossFinal.emitters.Count);
            Assert.Equal(3, s.Level.BossFinal.weakPoints.Count);
            // The map spans 3000 along X.
            Assert.Equal(3000, s.Level.Ground.heightMapInfo.GetMapWidth());
        }

        [Fact]
        public void LevelEditing_ClonesTogglesAndPicksPathKeys()
        {
            Session s = Session.Run(Pad.Play + Pad.Frames(1));
            // The first enemy that both moves and flies, so it has path curves to edit.
            Enemy fighter = s.Level.Enemies.First(e => !e.Stationary && e.Airborne);
            GraphicsDevice device = s.Game.GraphicsDevice;

            System.Collections.Generic.List<Enemy> clones = s.Level.CloneEnemies();
            Assert.Equal(s.Level.Enemies.Count, clones.Count);
            // Cloning copies the path curves: each clone has a new curve object of the same shape,
            // which evaluates alike at 300.
            Assert.NotSame(fighter.PathXZ, clones[s.Level.Enemies.IndexOf(fighter)].PathXZ);
            Assert.Equal(fighter.PathXZ.Evaluate(300), clones[s.Level.Enemies.IndexOf(fighter)].PathXZ.Evaluate(300), 3);

            // The first ToggleHeight puts the enemy on the terrain, and the second returns it to
            // height 0.
            fighter.ToggleHeight();
            Assert.Equal(s.Level.Ground.GetHeight(fighter.Position.X, fighter.Position.Z), fighter.Position.Y);
            fighter.ToggleHeight();
            Assert.Equal(0, fighter.Position.Y);

            // The last path key in world space: the XZ curve's last value is the X offset and the
            // YZ curve's last value the Z offset, both added to the enemy's position.
            Vector3 lastKey = new Vector3(fighter.PathXZ.Keys[fighter.PathXZ.Keys.Count - 1].Value, 0, fighter.PathYZ.Keys[fighter.PathYZ.Keys.Count - 1].Value) + fighter.Position;
            // Project multiplies world, view and projection, divides by W and scales the result to
            // viewport pixels, which gives the point a click on that key would hit.
            Vector3 onScreen = device.Viewport.Project(lastKey, GameCamera.myProjection, GameCamera.myView, Matrix.Identity);
            // Picking at that pixel returns the index of the last key.
            Assert.Equal(fighter.PathXZ.Keys.Count - 1, fighter.GetClosestKey((int)onScreen.X, (int)onScreen.Y, GameCamera.myView, GameCamera.myProjection, device));
            // Drawing the path with a null second argument must run without throwing.
            fighter.DrawPath(device, null);

            TerrainSpace.HeightMapInfo map = s.Level.Ground.heightMapInfo;
            // Z 3000 lies inside the 6000-long map, and Z 6001 lies past its end.
            Assert.True(map.IsOnHeightmap(new Vector3(1500, 0, 3000)));
            Assert.False(map.IsOnHeightmap(new Vector3(1500, 0, 6001)));
            // The highest terrain point, to the nearest unit.
            Assert.Equal(43, map.GetHighestPoint(), 0);
        }
    }

    /// <summary>
    /// Compares colours read back from a shader within 0.01 per component.
    /// </summary>
    class Vector4Comparer : System.Collections.Generic.IEqualityComparer<Vector4>
    {
        public bool Equals(Vector4 a, Vector4 b) { return Math.Abs(a.X - b.X) < 0.01 && Math.Abs(a.Y - b.Y) < 0.01 && Math.Abs(a.Z - b.Z) < 0.01 && Math.Abs(a.W - b.W) < 0.01; }
        /// <summary>
        /// Every vector hashes to 0, so all pairs reach Equals; near-equal vectors could otherwise
        /// hash differently and compare unequal.
        /// </summary>
        public int GetHashCode(Vector4 v) { return 0; }
    }
}
