/*
 * Runs a gamepad-driven game as a state machine: both Update and Draw switch on the shared static
 * GameState.currentState, and each branch reads edge-triggered pad input from the static
 * PlayerInput fields, changes that state and starts music through the SoundManager. The
 * constructor builds and registers the game components and fixes their draw order; Initialize
 * wires the camera viewport and the static sound references; LoadContent loads fonts, textures and
 * the level name list and enters the intro state. Every new game and every next level goes through
 * LoadLevel, which unloads the level ContentManager, loads the next LevelSettings and places
 * terrain, enemies, boss, players and water around the camera start. During play, PlayingUpdate
 * and PlayingDraw only update and draw enemies near the camera's look-at point, and the pause,
 * exit-confirm and level-complete screens draw the play scene underneath their text.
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
using JointStrikeFighter;
using GameClasses;
using PlayerSpace;
using EnemySpace;
using TerrainSpace;
namespace JointStrikeFighter
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Distance limit used by PlayingUpdate and PlayingDraw: an enemy is updated and drawn only
        /// while its distance from the camera look-at point plus its first mesh's bounding-sphere
        /// radius is below this value. For example, an enemy 1400 units away with radius 120 scores
        /// 1520 and is skipped that frame.
        /// </summary>
        const float SEEABLE_RADIUS = 1500f;

        #region GameState
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        SpriteFont buttonSpriteFont;
        /// <summary>
        /// Overlay stretched over the whole viewport and tinted black behind the pause,
        /// exit-confirm, level-complete, trial-over and final screens; the trial-over screen draws
        /// it twice for a darker result.
        /// </summary>
        Texture2D smokeScreenTex;
        /// <summary>
        /// Shown in the centred half of the screen during the intro state only.
        /// </summary>
        Texture2D selveTiaTex;
        Texture2D loadingTex;
        Texture2D controlsTex;
        /// <summary>
        /// Star-field tile that DrawBackground repeats in a grid and scrolls vertically by
        /// backgroundOffset; its Height is also the wrap value for the menu scroll.
        /// </summary>
        Texture2D background;
        Texture2D menuBackGround;

        /// <summary>
        /// Ordered level names loaded as a content asset; list order is play order, and each name
        /// is both the level's content folder and the name of its LevelSettings asset inside that
        /// folder.
        /// </summary>
        List<string> levelList;
        /// <summary>
        /// Index into levelList of the level being played. New-game paths and the game-over reset
        /// set it to 0, and the level-complete branch increments it before loading; once it reaches
        /// levelList.Count the final screen is shown.
        /// </summary>
        int levelListIndex;

        /// <summary>
        /// Vertical scroll of the star field in pixels. In the menu and player-select states it
        /// grows by one per update and wraps at the texture height; in the space phase of
        /// PlayingUpdate it is set directly from how far the camera has passed the launch point.
        /// </summary>
        int backgroundOffset = 0;

        /// <summary>
        /// Component whose static gamePadState and previousGamePadState fields are read throughout
        /// Update; comparing the two gives one trigger per press rather than one per frame while a
        /// button is held.
        /// </summary>
        private GameClasses.PlayerInput playerInput;

        /// <summary>
        /// Its static CameraPos, LookAtPos, myView, myProjection and myViewport are read by
        /// LoadLevel, PlayingUpdate, PlayingDraw and ConfigureWater rather than through this
        /// instance.
        /// </summary>
        GameClasses.GameCamera gameCamera;

        GameClasses.ProjectileManager projectileManager;

        GameTimeUI gameTimeUI;

        /// <summary>
        /// The current state and its timeout live in static fields of GameState, so this instance
        /// is only registered as a component; every state switch in this class reads and writes the
        /// static fields.
        /// </summary>
        GameClasses.GameState gameState;
        /// <summary>
        /// Both players always exist as components; their active flags decide whether each takes
        /// part, accepts menu input and shows on the result screens.
        /// </summary>
        Player player1, player2;

        /// <summary>
        /// Starts as an empty LevelSettings so that level is never null before the first LoadLevel,
        /// which replaces it with the settings loaded for each level.
        /// </summary>
        GameClasses.LevelSettings level;

        Water water;

        /// <summary>
        /// Separate content manager for per-level assets (the LevelSettings and the boss model).
        /// LoadLevel unloads it on every level change, while fonts, textures and enemy models
        /// loaded through Content stay loaded.
        /// </summary>
        ContentManager contentManager;

        /// <summary>
        /// Registered so the Guide calls used here (IsTrialMode, IsVisible, ShowMarketplace,
        /// ShowSignIn) have gamer services available.
        /// </summary>
        Microsoft.Xna.Framework.GamerServices.GamerServicesComponent gamerServicesComponent;

        /// <summary>
        /// Makes the space music start once per level; LoadLevel clears it and PlayingUpdate sets
        /// it the first time the camera passes the launch point.
        /// </summary>
        bool spaceMusicPlayed = false;
        
        GameClasses.SoundManager soundManager;

        /// <summary>
        /// Pixels the credits have scrolled upward. Draw adds 100 per second of real time while in
        /// the credits state, and choosing Credits from the main menu resets it to 0 so the text
        /// starts below the screen.
        /// </summary>
        float creditScroll = 0;
        /// <summary>
        /// One cursor shared by the main menu, player-count menu, pause menu and exit confirmation;
        /// each state clamps it to its own list length, and most transitions between menus set it
        /// back to 0.
        /// </summary>
        int menuSelection;
        /// <summary>
        /// Entry order must match the switch in the menu update, which treats index 0 as play, 1 as
        /// credits, 2 as controls and 3 as quit.
        /// </summary>
        string[] menuStrings = new string[4] 
            { "Play", "Credits", "Controls" ,
              "Quit"};
        /// <summary>
        /// Per-entry text scale for the main menu, indexed in step with menuStrings, so both arrays
        /// need the same length. Each menu update moves the selected entry toward 2.0 and the
        /// others toward 0.7.
        /// </summary>
        float[] menuSizes = new float[4] { 2f, 2f, 2f, 2f };
        /// <summary>
        /// Index 0 resumes play and index 1 opens the exit confirmation. Its length also bounds the
        /// cursor and the draw loop on the confirmation screen, which works because confirmMenu
        /// also has two entries.
        /// </summary>
        string[] pauseMenu = new string[]
            { "Continue" , "Quit to Menu"};
        /// <summary>
        /// Index 0 returns to the pause menu and index 1 quits to the main menu.
        /// </summary>
        string[] confirmMenu = new string[]
            { "No", "Yes" };
        /// <summary>
        /// Index 0 starts a one-player game and index 1 a two-player game in the player-select
        /// update.
        /// </summary>
        string[] playerStrings = new string[]
            { "1 Player" , "2 Players" };
        /// <summary>
        /// Drawn one line per entry, 80 pixels apart, scrolling upward; empty strings leave a blank
        /// row between groups.
        /// </summary>
        string[] credits = new string[25] {
            "Blue Lantern Studio is:",
            "     Director: Jordan Vale",
            "     Producer: Jordan Vale",
            "     Audio: Jordan Vale",
            "     Voice Acting: Riley Vale",
            "     Music: Riley Vale",
            "     Programming: Jordan Vale",
            "     3d Art: Jordan Vale",
            "     2d Art: Jordan Vale",
            "     valestudio.example",
            "",
            "Samples Used:",
            "     Ocean Shader - NVidia, QuietOrbit",
            "     Normal Mapping Shader Sample - Microsoft",
            "     Height Map Terrain Sample - Microsoft",
            "     3D Audio Sample - Microsoft",
            "",
            "Tools Used:",
            "     XNA 3.0 - Microsoft",
            "     Maya - Autodesk",
            "     xvXporter - Casey Moor",
            "     Music Maker - Magix",
            "     Texture Maker - Reichert Software",
            "     Terragen - Planetside Software",
            "     Photoshop - Adobe Inc.",
        };
        /// <summary>
        /// Drawn on the final screen, one line per entry, 60 pixels apart starting at y = 100.
        /// </summary>
        string[] beatGame = new string[]
        {
            "Mission Accomplished!",
            "You have beaten the Space Pirates!",
            "We are safe because of your efforts.",
            "Return Home Soldier."
        };

        /// <summary>
        /// Level name plus a backslash, used as the folder prefix for the LevelSettings asset and
        /// passed to the terrain as its environment folder.
        /// </summary>
        string levelDir;
        #endregion

        /// <summary>
        /// Creates every component and registers it with Components; the references kept in fields
        /// are used directly by Update, Draw and LoadLevel, so each component exists before
        /// Initialize runs.
        /// </summary>
        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            // Shares Content's service provider and root folder name, so level assets resolve
            // under the same "Content" folder while being unloaded independently.
            contentManager = new ContentManager(Content.ServiceProvider, "Content");
            // The layout in Draw is computed from the viewport, so a 1280 by 720 back buffer
            // places, for example, the intro image at (320, 180) with size 640 by 360.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            // Added first so gamer services are in place before any other component or state
            // branch uses the Guide.
            gamerServicesComponent = new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this);

            gameCamera = new GameClasses.GameCamera(this);
            playerInput = new GameClasses.PlayerInput(this);
            // The boolean argument is the only difference between the two player instances created
            // here.
            player1 = new Player(this, true);
            player2 = new Player(this, false);
            water = new Water(this);
            projectileManager = new GameClasses.ProjectileManager(this);
            gameTimeUI = new GameTimeUI(this);
            gameState = new GameClasses.GameState(this);
            soundManager = new GameClasses.SoundManager(this);
            levelListIndex = 0;

            level = new GameClasses.LevelSettings();

            // Draw order for the components set here: water 2, then projectiles 10, player1 11,
            // player2 12 and the HUD 13. LoadLevel gives the terrain 0, so terrain is drawn before
            // water and both before the ships and HUD.
            int drawOrder = 10;
            water.DrawOrder = 2;
            projectileManager.DrawOrder = drawOrder++;
            player1.DrawOrder = drawOrder++;
            player2.DrawOrder = drawOrder++;
            gameTimeUI.DrawOrder = drawOrder++;

            // Components are initialized, and their content loaded, when base.Initialize runs at
            // the end of Initialize.
            Components.Add(gamerServicesComponent);
            Components.Add(playerInput);
            Components.Add(gameCamera);
            Components.Add(gameState);
            Components.Add(soundManager);
            Components.Add(water);
            Components.Add(projectileManager);
            Components.Add(player1);
            Components.Add(player2);
            Components.Add(gameTimeUI);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The aspect ratio is width over height of the current viewport; at 1280 by 720 it is
            // about 1.778.
            float aspectRatio;
            /// Initialize Camera Settings
            aspectRatio = (float)graphics.GraphicsDevice.Viewport.Width /
                                (float)graphics.GraphicsDevice.Viewport.Height;
            gameCamera.setAspect(aspectRatio);
            /// The ViewPort dictates how the 3d world is viewed.  This next
            /// line sets the actual size before the Object is drawin to the 
            /// people on the screen.
            GameClasses.GameCamera.myViewport = graphics.GraphicsDevice.Viewport;
            // Viewport is a struct, so these depth limits change only the copy stored in
            // GameCamera.myViewport, not the device's own viewport.
            GameClasses.GameCamera.myViewport.MinDepth = 1;
            GameClasses.GameCamera.myViewport.MaxDepth = 6000.0f;
            GameClasses.GameCamera.moving = true;
            
            gameTimeUI.SetPlayers(player1, player2);

            // One SoundManager is stored in the static fields of Enemy and Player so every enemy
            // and player instance plays through it; this runs before any level creates enemies.
            Enemy.soundManager = Player.soundManager = this.soundManager;

            // Turns off back-face culling so triangles render whichever way they face.
            graphics.GraphicsDevice.RenderState.CullMode = CullMode.None;
            
            // Initializes the registered components and then triggers LoadContent, so the fonts
            // and level list below load after the camera and sound references are set.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // The SpriteBatch is shared by every 2D screen in Draw and by DrawBackground; each use
            // opens and closes its own Begin/End pair.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = Content.Load<SpriteFont>("Arnprior");
            buttonSpriteFont = Content.Load<SpriteFont>("xboxControllerSpriteFont");
            // Level names come from a content asset rather than code, so adding or reordering
            // levels changes this list only.
            levelList = Content.Load<List<string>>("levelList");

            smokeScreenTex = Content.Load<Texture2D>("Textures/smokeScreenTex");
            selveTiaTex = Content.Load<Texture2D>("Textures/SelveTia");
            loadingTex = Content.Load<Texture2D>("Textures/LoadingCircle");
            controlsTex = Content.Load<Texture2D>("Textures/Controls");
            background = Content.Load<Texture2D>("Textures/StarField");
            menuBackGround = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures/MenuBackground");
            creditScroll = 0;
            // The game starts in the intro state with a timeout of 5; the intro update moves to
            // the main menu when this value is at or below zero or Start is pressed.
            GameClasses.GameState.currentState = GameState.STATE_INTRO;
            GameClasses.GameState.currentStateTimeOut = 5.0f;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            //Unloaded locally
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            int i;
            // Exactly one state branch runs per frame; base.Update after the switch runs for every
            // state, so component updates happen whatever state was chosen here.
            switch (GameClasses.GameState.currentState)
            {
                case (GameClasses.GameState.STATE_INTRO):
#region INTRO_UPDATE_CODE
                    // Start on either pad counts only on the frame it goes from released to
                    // pressed; && binds tighter than ||, so each pad's pair of tests forms one
                    // term, and the timeout is a third way out.
                    if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed  &&
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                        GameClasses.GameState.currentStateTimeOut <=0
                        )
                            {
                                GameState.currentState = GameClasses.GameState.STATE_MENU;
                                soundManager.PlayMusic("MenuMusic");
                            }
#endregion
                    break;
                case (GameClasses.GameState.STATE_MENU):
#region MENU_UPDATE_CODE
                    // Scrolls the star field one pixel per update and wraps at the texture height;
                    // with a 512-pixel texture, 511 becomes 0.
                    backgroundOffset = (backgroundOffset + 1) % background.Height;
                    
                    // Grows the selected entry and shrinks the rest at 8 scale units per second of
                    // game time. At 60 updates per second each step is about 0.133, so an entry
                    // goes from 0.7 to 2.0 in about ten frames.
                    for (i = 0; i < menuSizes.Length; i++)
                    {
                        if (i != menuSelection)
                        {
                            menuSizes[i] = (float)Math.Max(0.7f ,
                                        menuSizes[i] - gameTime.ElapsedGameTime.TotalSeconds*8.0);
                        }
                        else
                        {
                            menuSizes[i] = (float)Math.Min(2.0 ,
                                        menuSizes[i] + gameTime.ElapsedGameTime.TotalSeconds*8.0);
                        }
                    }

                    // Upward navigation fires when either pad's left stick crosses 0.1 upward or
                    // its D-pad up goes from released to pressed. Because the down test is an
                    // else-if, up wins if both happen in the same frame.
                    if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y >= 0.1f &&
                            GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y < 0.1f ||
                        GameClasses.PlayerInput.gamePadState1.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Up == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y >= 0.1f &&
                            GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y < 0.1f ||
                        GameClasses.PlayerInput.gamePadState2.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Up == ButtonState.Released)
                    {
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                        // Clamped at 0, so pressing up on the first entry only plays the sound.
                        this.menuSelection = Math.Max(0, this.menuSelection - 1);
                    }

                    else if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y <= -0.1f &&
                            GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y > -0.1f ||
                        GameClasses.PlayerInput.gamePadState1.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Down == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y <= -0.1f &&
                            GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y > -0.1f ||
                        GameClasses.PlayerInput.gamePadState2.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Down == ButtonState.Released)
                    {
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                        // Clamped at the last entry, index 3 for the four main menu strings.
                        this.menuSelection = Math.Min(menuSelection + 1,
                                    menuStrings.Length - 1);
                    }

                    else if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState1.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.A == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.A == ButtonState.Released)
                    {
                        // Start or A on either pad confirms; the confirm sound plays before the
                        // branch for the selected entry runs.
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuConfirmSFX);
                        switch (menuSelection)
                        {
                            case 0: // Play
                                // With no second pad connected, the player-count screen is skipped
                                // and a one-player game starts at once; otherwise the
                                // player-select state opens with the cursor still at 0, which is
                                // "1 Player".
                                if (GameClasses.PlayerInput.gamePadState2.IsConnected == false)
                                {
                                    soundManager.PlayMusic("LevelMusic");
                                    GameClasses.GameState.currentStateTimeOut = 10;
                                    player1.lives = 4;
                                    player1.life = 100f;
                                    player1.continues = 2;
                                    player1.gunType = 0;
                                    // Five gun power slots, the first four at 1 and the last at 0;
                                    // the same array is rebuilt for every player on every new
                                    // game.
                                    player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                    player1.gameEnemiesKilled = 0;
                                    player1.levelEnemiesKilled = 0;
                                    this.levelListIndex = 0;
                                    player1.active = true;
                                    player2.active = false;
                                    LoadLevel(levelList[levelListIndex], gameTime);
                                }
                                else
                                {
                                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_GAMESELECT;
                                    GameClasses.GameState.currentStateTimeOut = 10;
                                }
                                break;
                            case 1: //Credits
                                this.creditScroll = 0;
                                this.soundManager.PlayMusic("CreditsMusic");
                                GameClasses.GameState.currentState = GameClasses.GameState.STATE_CREDITS;
                                GameClasses.GameState.currentStateTimeOut = 30;
                                break;
                            case 2:  // Controls
                                GameClasses.GameState.currentState = GameClasses.GameState.STATE_CONTROLS;
                                GameClasses.GameState.currentStateTimeOut = 30;
                                break;
                            case 3: //Quit
                                // In trial mode Quit opens the trial-over screen instead of
                                // exiting; break leaves the switch before Exit is reached.
                                if (Guide.IsTrialMode)
                                {
                                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_TRIALMODEOVER;
                                    GameClasses.GameState.currentStateTimeOut = 30;
                                    break;
                                }
                                this.Exit();
                                break;
                        }
                    }
#endregion
                    break;
                case GameClasses.GameState.STATE_GAMESELECT:
#region GAMESELECT_UPDATE_CODE

                    // The star field keeps scrolling on the player-select screen exactly as on the
                    // main menu.
                    backgroundOffset = (backgroundOffset + 1) % background.Height;
                    
                    if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y >= 0.1f &&
                            GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y < 0.1f ||
                        GameClasses.PlayerInput.gamePadState1.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Up == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y >= 0.1f &&
                            GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y < 0.1f ||
                        GameClasses.PlayerInput.gamePadState2.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Up == ButtonState.Released)
                    {
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                        this.menuSelection = Math.Max(0, this.menuSelection - 1);
                    }

                    else if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y <= -0.1f &&
                            GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y > -0.1f ||
                        GameClasses.PlayerInput.gamePadState1.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Down == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y <= -0.1f &&
                            GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y > -0.1f ||
                        GameClasses.PlayerInput.gamePadState2.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Down == ButtonState.Released)
                    {
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                        this.menuSelection = Math.Min(menuSelection + 1,
                                    playerStrings.Length - 1);
                    }

                    // This test is a separate if from the navigation tests, so a single frame can
                    // both move the cursor and back out to the main menu, which resets the cursor
                    // to 0.
                    if (GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.B == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.B == ButtonState.Released)
                    {
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                        GameClasses.GameState.currentState = GameState.STATE_MENU;
                        this.menuSelection = 0;
                    }

                    else if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState1.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.A == ButtonState.Released)
                    {
                        // Pad 1 confirming keeps pad 1 as player 1; level music starts before the
                        // selected case runs, and LoadLevel itself switches the state to playing.
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuSelectionSFX);
                        soundManager.PlayMusic("LevelMusic");
                        // Case 0 resets player1 only and marks player2 inactive; case 1 resets
                        // both players and marks both active. Both start from level index 0.
                        switch (this.menuSelection)
                        {
                            case 0: //1 Play
                                GameClasses.GameState.currentStateTimeOut = 10;
                                player1.lives = 4;
                                player1.life = 100f;
                                player1.continues = 2;
                                player1.gunType = 0;
                                player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player1.gameEnemiesKilled = 0;
                                player1.levelEnemiesKilled = 0;
                                this.levelListIndex = 0;
                                player1.active = true;
                                player2.active = false;
                                LoadLevel(levelList[levelListIndex], gameTime);
                                break;
                            case 1: //2 Player
                                GameClasses.GameState.currentStateTimeOut = 10;
                                player1.lives = 4;
                                player1.life = 100f;
                                player1.continues = 2;
                                player1.gunType = 0;
                                player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player1.gameEnemiesKilled = 0;
                                player1.levelEnemiesKilled = 0;
                                player2.lives = 4;
                                player2.life = 100f;
                                player2.continues = 2;
                                player2.gunType = 0;
                                player2.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player2.gameEnemiesKilled = 0;
                                player2.levelEnemiesKilled = 0;
                                this.levelListIndex = 0;
                                player1.active = true;
                                player2.active = true;
                                LoadLevel(levelList[levelListIndex], gameTime);
                                break;
                        }
                    }

                    else if (GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.A == ButtonState.Released)
                    {
                        // Else-if after pad 1's confirm, so if both pads confirm in the same frame
                        // pad 1's branch is taken.
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuSelectionSFX);
                        soundManager.PlayMusic("LevelMusic");
                        switch (this.menuSelection)
                        {
                            case 0: //2 Play
                                // A one-player game started from pad 2 calls swapPlayer1Controller
                                // before the reset, which neither pad 1's branch nor the
                                // two-player case does; the trial-over state later reads
                                // PlayerInput.playerSwapped when choosing which PlayerIndex to
                                // pass to the Guide.
                                playerInput.swapPlayer1Controller();
                                GameClasses.GameState.currentStateTimeOut = 10;
                                player1.lives = 4;
                                player1.life = 100f;
                                player1.continues = 2;
                                player1.gunType = 0;
                                player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player1.gameEnemiesKilled = 0;
                                player1.levelEnemiesKilled = 0;
                                this.levelListIndex = 0;
                                player1.active = true;
                                player2.active = false;
                                LoadLevel(levelList[levelListIndex], gameTime);
                                break;
                            case 1: //2 Player
                                GameClasses.GameState.currentStateTimeOut = 10;
                                player1.lives = 4;
                                player1.life = 100f;
                                player1.continues = 2;
                                player1.gunType = 0;
                                player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player1.gameEnemiesKilled = 0;
                                player1.levelEnemiesKilled = 0;
                                player2.lives = 4;
                                player2.life = 100f;
                                player2.continues = 2;
                                player2.gunType = 0;
                                player2.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                                player2.gameEnemiesKilled = 0;
                                player2.levelEnemiesKilled = 0;
                                this.levelListIndex = 0;
                                player1.active = true;
                                player2.active = true;
                                LoadLevel(levelList[levelListIndex], gameTime);
                                break;
                        }
                    }
#endregion
                    break;
                // All play logic (sound events, enemy updates, pausing, game over and the space
                // phase) lives in PlayingUpdate.
                case GameClasses.GameState.STATE_PLAYING:
                    PlayingUpdate(gameTime);
                    break;
                case GameClasses.GameState.STATE_PAUSED:
#region PAUSED_UPDATE_CODE
                // Same navigation as the menus, but each pad's term also requires its player to be
                // active, so the pad of a player who has dropped out cannot drive the pause menu.
                if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y >= 0.1f &&
                        GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y < 0.1f &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState1.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Up == ButtonState.Released &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y >= 0.1f &&
                        GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y < 0.1f &&
                        player2.active == true ||
                    GameClasses.PlayerInput.gamePadState2.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Up == ButtonState.Released &&
                        player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                    this.menuSelection = Math.Max(0, this.menuSelection - 1);
                }

                else if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y <= -0.1f &&
                        GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y > -0.1f &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState1.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Down == ButtonState.Released &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y <= -0.1f &&
                        GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y > -0.1f &&
                        player2.active == true ||
                    GameClasses.PlayerInput.gamePadState2.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Down == ButtonState.Released &&
                        player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                    this.menuSelection = Math.Min(menuSelection + 1,
                                pauseMenu.Length - 1);
                }

                // B from an active player's pad resumes play straight away and resets the cursor
                // to 0.
                if (GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.B == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.B == ButtonState.Released &&
                    player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuSelectionSFX);
                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                    this.menuSelection = 0;
                }

                // Start or A from an active player's pad runs the selected entry; the B test above
                // is a separate if, so it is checked first in the same frame.
                if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released &&
                    player2.active == true ||
                    GameClasses.PlayerInput.gamePadState1.Buttons.A == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.A == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.A == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.A == ButtonState.Released &&
                    player2.active == true)
                {
                    //Execute
                    switch (this.menuSelection)
                    {
                        // Continue goes back to playing with the cursor left at 0.
                        case 0:
                            soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.InGameMenuSelectionSFX);
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                            break;
                        // Opening the confirmation resets the cursor to 0, so "No" is preselected.
                        case 1:
                            soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuSelectionSFX);
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_EXIT_TO_TITLE_CONFIRM;
                            this.menuSelection = 0;
                            break;
                    }
                }
#endregion
                    break;
                case GameClasses.GameState.STATE_EXIT_TO_TITLE_CONFIRM:
#region EXITTOTITLECONFIRM_UPDATE_CODE
                // Same active-player-gated navigation as the pause menu; the cursor bound comes
                // from pauseMenu, and both lists have two entries, giving a maximum index of 1.
                if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y >= 0.1f &&
                        GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y < 0.1f &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState1.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Up == ButtonState.Released &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y >= 0.1f &&
                        GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y < 0.1f &&
                        player2.active == true ||
                    GameClasses.PlayerInput.gamePadState2.DPad.Up == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Up == ButtonState.Released &&
                        player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                    this.menuSelection = Math.Max(0, this.menuSelection - 1);
                }           

                else if (GameClasses.PlayerInput.gamePadState1.ThumbSticks.Left.Y <= -0.1f &&
                        GameClasses.PlayerInput.previousGamePadState1.ThumbSticks.Left.Y > -0.1f &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState1.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.DPad.Down == ButtonState.Released &&
                        player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.ThumbSticks.Left.Y <= -0.1f &&
                        GameClasses.PlayerInput.previousGamePadState2.ThumbSticks.Left.Y > -0.1f &&
                        player2.active == true ||
                    GameClasses.PlayerInput.gamePadState2.DPad.Down == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.DPad.Down == ButtonState.Released &&
                        player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                    // With two entries the cursor tops out at 1, which is "Yes".
                    this.menuSelection = Math.Min(menuSelection + 1,
                                pauseMenu.Length - 1);
                }

                // B here resumes play directly rather than going back to the pause menu.
                if (GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.B == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.B == ButtonState.Released &&
                    player2.active == true)
                {
                    soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.SelectionSFX);
                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                    this.menuSelection = 0;
                }



                if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released &&
                    player2.active == true ||
                    GameClasses.PlayerInput.gamePadState1.Buttons.A == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.A == ButtonState.Released &&
                    player1.active == true ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.A == ButtonState.Pressed &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.A == ButtonState.Released &&
                    player2.active == true)
                {
                    //Execute
                    switch (this.menuSelection)
                    {
                        // "No" returns to the pause menu; the cursor is already 0 there, so
                        // "Continue" is selected.
                        case 0: //NO
                            soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuConfirmSFX);
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_PAUSED;
                            break;
                        // "Yes" only changes state and music; the current level's assets stay
                        // loaded until the next LoadLevel unloads the level content manager.
                        case 1:
                            soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.MenuSelectionSFX);
                            soundManager.PlayMusic("MenuMusic");
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_MENU;
                            this.menuSelection = 0;
                            break;
                    }
                }
#endregion
                    break;
                case GameClasses.GameState.STATE_GAMEOVERCONTINUE:
                // Start is tested as held, not as a fresh press. Pad 1 is checked first: if
                // player1 is out of lives and has a continue, one continue is spent, lives go back
                // to 4 and play resumes. Pad 2 gets the same treatment in the next branch.
                if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                    player1.lives <= 0 &&
                    player1.continues > 0)
                {
                    player1.continues--;
                    player1.lives = 4;
                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                }
                else if (GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                    player2.lives <= 0 &&
                    player2.continues > 0)
                {
                    player2.continues--;
                    player2.lives = 4;
                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                }
                else if (GameClasses.GameState.currentStateTimeOut < 0)
                {
                    // When the timeout runs out and neither player has continues left, the
                    // game-over screen opens with a timeout of 5. Otherwise the player with no
                    // lives is set to 1 life and made inactive, and play resumes without them;
                    // PlayingUpdate moves to game over once both players are inactive.
                    if (player1.continues <= 0 &&
                        player2.continues <= 0)
                    {
                        soundManager.PlayMusic("GameOverMusic");
                        GameClasses.GameState.currentStateTimeOut = 5;
                        GameClasses.GameState.currentState = GameState.STATE_GAMEOVER;
                    }
                    else if (player1.lives <= 0)
                    {
                        //RemoveFromGame
                        this.player1.lives = 1;
                        player1.active = false;
                        GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                    }
                    else if (player2.lives <= 0 )
                    {
                        //RemoveFromGame
                        this.player2.lives = 1;
                        player2.active = false;
                        GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                    }
                }
                    break;
                case GameClasses.GameState.STATE_GAMEOVER:
#region GAMEOVER_UPDATE_CODE
                // Start held on either pad, or the timeout reaching zero, resets both players and
                // the level index and returns to the main menu. This reset leaves gunType alone;
                // the new-game paths set it before the next level loads.
                if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed ||
                    GameClasses.GameState.currentStateTimeOut <= 0)
                {
                    // Both players are marked active here; the menu's new-game paths then set each
                    // active flag again according to the number of players chosen.
                    GameClasses.GameState.currentStateTimeOut = 10;
                    player1.lives = 4;
                    player1.life = 100f;
                    player1.continues = 2;
                    player1.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                    player1.gameEnemiesKilled = 0;
                    player1.levelEnemiesKilled = 0;
                    player2.lives = 4;
                    player2.life = 100f;
                    player2.continues = 2;
                    player2.gunPower = new int[5] { 1, 1, 1, 1, 0 }; 
                    player2.gameEnemiesKilled = 0;
                    player2.levelEnemiesKilled = 0;
                    this.levelListIndex = 0;
                    player1.active = true;
                    player2.active = true;
                    soundManager.PlayMusic("MenuMusic");
                    menuSelection = 0;
                    GameClasses.GameState.currentState = GameClasses.GameState.STATE_MENU;
                }
#endregion
                    break;
                // Start is tested as held, but only from an active player's pad. The next level is
                // chosen by incrementing levelListIndex before any checks.
                case GameClasses.GameState.STATE_LEVELCOMPLETE:
                if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                    this.player1.active ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                    this.player2.active)
                {
                    levelListIndex++;
                    // In trial mode, finishing the first level (index now 1 or more) opens the
                    // trial-over screen instead of loading more levels.
                    if (Guide.IsTrialMode && levelListIndex >= 1)
                    {
                        GameState.currentState = GameState.STATE_TRIALMODEOVER;
                    } 
                    else if (!Guide.IsTrialMode)
                    {
                        // For example, with three levels, finishing index 2 gives 3, which equals
                        // Count, so the final screen opens instead of a fourth level.
                        if (levelListIndex < levelList.Count)
                        {
                            LoadLevel(levelList[levelListIndex], gameTime);
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_PLAYING;
                            soundManager.PlayMusic("LevelMusic");
                            soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.LevelStartCommSFX);
                        }
                        else
                        {
                            // The final screen's timeout of 10 leads into the credits when it runs
                            // out.
                            GameClasses.GameState.currentState = GameClasses.GameState.STATE_FINALSCREEN;
                            soundManager.PlayMusic("BeatGameMusic");
                            GameClasses.GameState.currentStateTimeOut = 10;
                        }
                    }
                }
                ///// UPDATE THE GAME COMPONENTS THE LAST FRAME
                projectileManager.Update(gameTime);
                break;
#region TRIALMODEOVER_UPDATE_CODE
                // A pressed on a pad opens the Guide's purchase screen for a controller index;
                // when PlayerInput.playerSwapped is set, the indices are mirrored so pad 1 asks
                // for PlayerIndex.Two and pad 2 for PlayerIndex.One.
                case GameState.STATE_TRIALMODEOVER:
                    if (GameClasses.PlayerInput.gamePadState1.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.A == ButtonState.Released)
                    {
                        // The Guide is only asked for a screen while it is not already showing
                        // one.
                        if (Guide.IsVisible == false)
                        {
                            try
                            {
                                if (PlayerInput.playerSwapped == false)
                                {
                                    Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.One);
                                }
                                else
                                {
                                    Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.Two);
                                }
                            }
                            catch (GamerPrivilegeException ex)
                            {
                                // If the profile lacks the privilege for the purchase screen, a
                                // sign-in screen with one pane, limited to online profiles, is
                                // shown instead.
                                Guide.ShowSignIn(1, true);
                            }
                        }
                    }
                    else if (GameClasses.PlayerInput.gamePadState2.Buttons.A == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.A == ButtonState.Released)
                    {
                        if (Guide.IsVisible == false)
                        {
                            try
                            {
                                if (PlayerInput.playerSwapped == false)
                                {
                                    Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.Two);
                                }
                                else
                                {
                                    Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.One);
                                }
                            }
                            catch (GamerPrivilegeException ex)
                            {
                                Guide.ShowSignIn(1, true);
                            }
                        }
                    }
                    else if (GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed ||
                             GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed)
                    {
                        // B held on either pad exits the game from the trial-over screen.
                        this.Exit();
                    }
                    

                    // Checked every frame after the input: once Guide.IsTrialMode reports false,
                    // an index of 1 (the level after the first) is loaded and played, and any
                    // other index goes back to the main menu.
                    if (Guide.IsTrialMode == false && levelListIndex != 1)
                    {
                        GameState.currentState = GameState.STATE_MENU;
                        soundManager.PlayMusic("MenuMusic");
                    }
                    else if (Guide.IsTrialMode == false && levelListIndex == 1)
                    {
                        // LoadLevel sets the playing state itself; the assignment after it repeats
                        // that and the music and level-start call match the level-complete path.
                        LoadLevel(levelList[levelListIndex],gameTime);
                        GameState.currentState = GameState.STATE_PLAYING;
                        soundManager.PlayMusic("LevelMusic");
                        soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.LevelStartCommSFX);
                    }
                    break;
#endregion

#region CREDITS_UPDATE_CODE
                case GameState.STATE_CREDITS:
                    // A timeout of 30 is set on entry from the menu, and the final screen also
                    // sets 30 when it moves here.
                    if (GameState.currentStateTimeOut <= 0)
                    {
                        soundManager.PlayMusic("MenuMusic");
                        GameState.currentState = GameState.STATE_MENU;
                    }

                    // A fresh press of Start or B on either pad leaves the credits early; the
                    // timeout test above is a separate if, so both can run in one frame.
                    if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.B == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.B == ButtonState.Released)
                    {
                        //Jump to player menu
                        soundManager.PlayMusic("MenuMusic");
                        GameState.currentState = GameState.STATE_MENU;
                    }
                    break;
#endregion
#region CONTROLS_UPDATE_CODE
                case GameState.STATE_CONTROLS:
                    // Leaving the controls screen keeps the music that is already playing, since
                    // entering it did not change the music.
                    if (GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState1.Buttons.B == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState1.Buttons.B == ButtonState.Released ||
                        GameClasses.PlayerInput.gamePadState2.Buttons.B == ButtonState.Pressed &&
                            GameClasses.PlayerInput.previousGamePadState2.Buttons.B == ButtonState.Released)
                    {
                        //Jump to player menu
                        GameState.currentState = GameState.STATE_MENU;
                    }
                    break;
#endregion
#region FINALSCREEN_UPDATE_CODE
                case GameState.STATE_FINALSCREEN:
                    // After the final screen's timeout the credits start with their own timeout of
                    // 30.
                    if (GameState.currentStateTimeOut <= 0)
                    {
                        soundManager.PlayMusic("CreditsMusic");
                        GameState.currentState = GameState.STATE_CREDITS;
                        GameClasses.GameState.currentStateTimeOut = 30;
                    }
                    break;
#endregion
            }
            // Components update after the state logic above, so they see the state chosen this
            // frame.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Depth testing is switched on at the start of every frame for the 3D drawing in the
            // play states; each sprite batch here begins with SaveStateMode.SaveState, so the
            // render states it changes are restored when it ends.
            GraphicsDevice.RenderState.DepthBufferEnable = true;
            graphics.GraphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);
            // States without a case, such as the game-over-continue screen's 3D scene, draw only
            // what their case draws; any unlisted state shows the black clear alone.
            switch (GameClasses.GameState.currentState)
            {
                default:
                    break;
#region INTRO_DRAW_CODE
                // Immediate sort with alpha blending draws each sprite as it is submitted, so
                // later calls in the batch draw over earlier ones.
                case (GameClasses.GameState.STATE_INTRO):                    
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.Draw(
                        selveTiaTex,
                        new Rectangle(graphics.GraphicsDevice.Viewport.Width / 4,
                            graphics.GraphicsDevice.Viewport.Height / 4,
                            graphics.GraphicsDevice.Viewport.Width / 2,
                            graphics.GraphicsDevice.Viewport.Height / 2),
                        Microsoft.Xna.Framework.Graphics.Color.White);
                    // The origin is half the measured text size, so the text is centred on the
                    // point at half width and 80 percent height; at 1280 by 720 that is (640,
                    // 576).
                    spriteBatch.DrawString(
                        spriteFont, 
                        "Vale Studio",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width/2, graphics.GraphicsDevice.Viewport.Height*0.8f),
                        Microsoft.Xna.Framework.Graphics.Color.White,
                        0,
                        spriteFont.MeasureString("Vale Studio") / 2,
                        1.0f,
                        SpriteEffects.None,
                        0);
                    this.spriteBatch.End();
                
                    break;
#endregion
#region MENU_DRAW_CODE
                case (GameClasses.GameState.STATE_MENU):
                    // The scrolling star field is drawn in its own batch before the menu batch
                    // opens, so the menu image and text sit over it.
                    DrawBackground();
                    
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    // The menu image fills the title-safe area rather than the full viewport.
                    spriteBatch.Draw(menuBackGround,graphics.GraphicsDevice.Viewport.TitleSafeArea,Microsoft.Xna.Framework.Graphics.Color.White);
                    for (int i = 0; i < menuStrings.Length; i++)
                    {
                        // Each entry is drawn twice, first in black shifted 3 pixels up and left,
                        // then in red at the true position, giving a drop shadow. Entry i sits (4
                        // - i) * 50 pixels above the title-safe bottom, so the first is 200 pixels
                        // up and the last 50.
                        spriteBatch.DrawString(
                            spriteFont,
                            menuStrings[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Width/3,graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom -(menuStrings.Length - i)*50) - Vector2.One*3,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0,
                            spriteFont.MeasureString(menuStrings[i]) / 2,
                            menuSizes[i],
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            menuStrings[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Width/3,graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom -(menuStrings.Length - i)*50),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0,
                            spriteFont.MeasureString(menuStrings[i]) / 2,
                            menuSizes[i],
                            SpriteEffects.None,
                            0);
                    }
                    // Trial status is re-read every frame, so the label disappears as soon as
                    // Guide.IsTrialMode turns false.
                    if (Guide.IsTrialMode == true)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Trial Mode",
                            new Vector2(graphics.GraphicsDevice.Viewport.Width/2, graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 30),
                            Microsoft.Xna.Framework.Graphics.Color.White,
                            0,
                            Vector2.Zero,
                            0.5f,
                            SpriteEffects.None,
                            0);
                    }
                    this.spriteBatch.End();

                    break;
#endregion
#region GAMESELECT_DRAW_CODE
                case (GameState.STATE_GAMESELECT):
                    DrawBackground();

                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.Draw(menuBackGround, graphics.GraphicsDevice.Viewport.TitleSafeArea, Microsoft.Xna.Framework.Graphics.Color.White);
                    for (int i = 0; i < playerStrings.Length; i++)
                    {
                        // The selected entry is drawn at scale 2 and the others at 1; both colour
                        // assignments are red, so size alone marks the selection.
                        int scale = 1;
                        Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.Red;
                        if (this.menuSelection == i)
                        {
                            color = Microsoft.Xna.Framework.Graphics.Color.Red;
                            scale = 2;
                        }

                        // The black copy is drawn 0.1 larger behind the red copy at the same
                        // centre, which outlines the text; entries are placed (2 - i) * 50 pixels
                        // above the title-safe bottom at a quarter of the width.
                        spriteBatch.DrawString(
                            spriteFont,
                            playerStrings[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 4, 
                                graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom -
                                    (playerStrings.Length - i)*50),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            spriteFont.MeasureString(playerStrings[i])/2,
                            scale + 0.1f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            playerStrings[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 4,
                                graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 
                                    (playerStrings.Length - i) * 50),
                            color,
                            0.0f, 
                            spriteFont.MeasureString(playerStrings[i])/2,
                            scale,
                            SpriteEffects.None, 
                            0);
                    }
                    if (Guide.IsTrialMode == true)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Trial Mode",
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 30),
                            Microsoft.Xna.Framework.Graphics.Color.White,
                            0,
                            Vector2.Zero,
                            0.5f,
                            SpriteEffects.None,
                            0);
                    }
                    this.spriteBatch.End();

                    break;
#endregion
#region PLAYING_DRAW_CODE
                case (GameClasses.GameState.STATE_PLAYING):
                    // The playing draw covers background, nearby enemies, boss, components and
                    // HUD; the overlay states below reuse it before drawing their text.
                    PlayingDraw(gameTime);
                    break;
#endregion
#region PAUSED_DRAW_CODE
                case (GameClasses.GameState.STATE_PAUSED):
                    // The play scene is drawn first and the smoke overlay, title and menu are
                    // drawn on top in a second batch.
                    PlayingDraw(gameTime);
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0,0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height),
                            Microsoft.Xna.Framework.Graphics.Color.Black);
                    // Titles use the same outline trick as the menus: a black copy at scale 2.1
                    // under a red copy at 2.0, both centred at half width and a quarter height.
                    spriteBatch.DrawString(
                        spriteFont,
                        "Paused",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width/2,
                            graphics.GraphicsDevice.Viewport.Height/4),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString("Paused")/2,
                        2.1f,
                        SpriteEffects.None,
                        0);

                    spriteBatch.DrawString(
                        spriteFont,
                        "Paused",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                            graphics.GraphicsDevice.Viewport.Height / 4),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString("Paused") / 2,
                        2.0f,
                        SpriteEffects.None,
                        0);

                    // Pause entries are centred at half width starting from half height, 50 pixels
                    // apart, with the selected one at scale 2.
                    for (int i = 0; i < pauseMenu.Length; i++)
                    {
                        int scale = 1;
                        Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.Red;
                        if (this.menuSelection == i)
                        {
                            color = Microsoft.Xna.Framework.Graphics.Color.Red;
                            scale = 2;
                        }

                        spriteBatch.DrawString(
                            spriteFont,
                            pauseMenu[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height*0.5f + i*50),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            spriteFont.MeasureString(pauseMenu[i])/2,
                            scale + 0.1f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            pauseMenu[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height*0.5f + i*50),
                            color,
                            0.0f,
                            spriteFont.MeasureString(pauseMenu[i]) / 2,
                            scale,
                            SpriteEffects.None,
                            0);
                    }

                    this.spriteBatch.End();
                    break;
#endregion
#region EXITTOTITLECONFIRM_DRAW_CODE
                case (GameState.STATE_EXIT_TO_TITLE_CONFIRM):
                    // The exit confirmation draws the same frozen scene, overlay and title layout
                    // as the pause screen, with its own text.
                    PlayingDraw(gameTime);
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0, 0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height),
                            Microsoft.Xna.Framework.Graphics.Color.Black);

                    spriteBatch.DrawString(
                        spriteFont,
                        "Exit?",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                            graphics.GraphicsDevice.Viewport.Height / 4),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString("Exit?") / 2,
                        2.1f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        "Exit?",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                            graphics.GraphicsDevice.Viewport.Height / 4),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString("Exit?") / 2,
                        2.0f,
                        SpriteEffects.None,
                        0);

                    // The loop bound comes from pauseMenu while the strings come from confirmMenu;
                    // both hold two entries, so every index is valid.
                    for (int i = 0; i < pauseMenu.Length; i++)
                    {
                        int scale = 1;
                        Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.Red;
                        if (this.menuSelection == i)
                        {
                            color = Microsoft.Xna.Framework.Graphics.Color.Red;
                            scale = 2;
                        }

                        spriteBatch.DrawString(
                            spriteFont,
                            confirmMenu[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height * 0.5f + i * 50),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            spriteFont.MeasureString(confirmMenu[i]) / 2,
                            scale + 0.1f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            confirmMenu[i],
                            new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height * 0.5f + i * 50),
                            color,
                            0.0f,
                            spriteFont.MeasureString(confirmMenu[i]) / 2,
                            scale,
                            SpriteEffects.None,
                            0);
                    }

                    this.spriteBatch.End();
                    break;
#endregion
#region GAMEOVERCONTINUE_DRAW_CODE
                case (GameClasses.GameState.STATE_GAMEOVERCONTINUE):
                    // This screen draws no 3D scene, only text over the black clear.
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    // The timeout is truncated to a whole number for display; 7.8 shows as
                    // "Continue? 7". The text is centred on the screen by using half its measured
                    // size as the origin.
                    spriteBatch.DrawString(
                        spriteFont,
                        "Continue? " + (int)GameClasses.GameState.currentStateTimeOut,
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString("Continue? " + (int)GameClasses.GameState.currentStateTimeOut) / 2,
                        2.1f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        "Continue? " + (int)GameClasses.GameState.currentStateTimeOut,
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString("Continue? " + (int)GameClasses.GameState.currentStateTimeOut) / 2,
                        2.0f,
                        SpriteEffects.None,
                        0);

                    // Each continue count shows only for an active player who is out of lives,
                    // player1 at the title-safe top left and player2 400 pixels in from the
                    // title-safe right edge.
                    if (player1.lives <= 0 && player1.active)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Continues: " + player1.continues,
                            new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Left,
                                GraphicsDevice.Viewport.TitleSafeArea.Top),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.8f,
                            SpriteEffects.None,
                            0);
                    }
                    if (player2.lives <= 0 && player2.active)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Continues: " + player2.continues,
                            new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Right - 400,
                                GraphicsDevice.Viewport.TitleSafeArea.Top),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.8f,
                            SpriteEffects.None,
                            0);
                    }

                    this.spriteBatch.End();
                    
                    break;
#endregion
#region GAMEOVER_DRAW_CODE
                case (GameClasses.GameState.STATE_GAMEOVER):
                    
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.DrawString(
                        spriteFont,
                        "Game Over",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString("Game Over") / 2,
                        2.1f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        "Game Over",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString("Game Over") / 2,
                        2.0f,
                        SpriteEffects.None,
                        0);
                    this.spriteBatch.End();
                    break;
#endregion
#region LEVELCOMPLETE_DRAW_CODE
                case (GameClasses.GameState.STATE_LEVELCOMPLETE):
                    // The level-complete screen draws the last play frame under the overlay, title
                    // and kill counts.
                    PlayingDraw(gameTime);
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0, 0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height),
                            Microsoft.Xna.Framework.Graphics.Color.Black);

                    spriteBatch.DrawString(
                        spriteFont,
                        "Level Clear!",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString("Level Clear!") / 2,
                        2.1f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        "Level Clear!",
                        new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height) / 2,
                        Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString("Level Clear!") / 2,
                        2.0f,
                        SpriteEffects.None,
                        0);
                    // Per-player stats appear only for active players: player1's at 20 percent of
                    // the width and player2's at 50 percent, level kills at 60 percent of the
                    // height and game kills at 70 percent, each shadowed one pixel up and left.
                    if (player1.active)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Enemies Detroyed: " + player1.levelEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.2f,
                                graphics.GraphicsDevice.Viewport.Height * 0.6f)
                                - Vector2.One,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Enemies Detroyed: " + player1.levelEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.2f,
                                graphics.GraphicsDevice.Viewport.Height * 0.6f),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Total Detroyed: " + player1.gameEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.2f,
                                graphics.GraphicsDevice.Viewport.Height * 0.7f)
                                - Vector2.One,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Total Detroyed: " + player1.gameEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.2f,
                                graphics.GraphicsDevice.Viewport.Height * 0.7f),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                    }
                    if (player2.active)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Enemies Detroyed: " + player2.levelEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                graphics.GraphicsDevice.Viewport.Height * 0.6f)
                                - Vector2.One,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Enemies Detroyed: " + player2.levelEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                graphics.GraphicsDevice.Viewport.Height * 0.6f),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Total Detroyed: " + player2.gameEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                graphics.GraphicsDevice.Viewport.Height * 0.7f)
                                - Vector2.One,
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            "Total Detroyed: " + player2.gameEnemiesKilled.ToString(),
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                graphics.GraphicsDevice.Viewport.Height * 0.7f),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.7f,
                            SpriteEffects.None,
                            0);
                    }

                    // Press Start to go to next level
                    if (player1.lives > 0)
                    {
                        // The "Press Start" prompts depend on remaining lives rather than the
                        // active flag, while the update only accepts Start from an active player's
                        // pad.
                        spriteBatch.DrawString(
                            spriteFont,
                            "Press Start",
                            new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Left,
                                GraphicsDevice.Viewport.TitleSafeArea.Top),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.5f,
                            SpriteEffects.None,
                            0);
                    }
                    if (player2.lives > 0)
                    {
                        spriteBatch.DrawString(
                            spriteFont,
                            "Press Start",
                            new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Right-400,
                                GraphicsDevice.Viewport.TitleSafeArea.Top),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0.0f,
                            Vector2.Zero,
                            0.5f,
                            SpriteEffects.None,
                            0);
                    }

                    this.spriteBatch.End();

                    break;
#endregion
#region TRIALMODEOVER_DRAW_CODE
                case (GameState.STATE_TRIALMODEOVER):
                    String TrialModeOver = "Trial mode over.  Continue Playing?";
                    String BuyFromMarketplace = " - Buy from Marketplace.";
                    String ExitGame = " - Exit Joint Strike Future.";

                    // Anchor for the dialog: half the title-safe width across and a quarter of the
                    // title-safe height down; the option lines sit 100 and 200 pixels below it.
                    Vector2 dialogOffset = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Width / 2,
                        graphics.GraphicsDevice.Viewport.TitleSafeArea.Height/4);

                    
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    // The overlay is drawn twice, stacking the two translucent layers into a
                    // darker backdrop than the other overlay screens.
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0, 0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height), Microsoft.Xna.Framework.Graphics.Color.Black);
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0, 0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height), Microsoft.Xna.Framework.Graphics.Color.Black);
                    spriteBatch.DrawString(
                        spriteFont,
                        TrialModeOver,
                        dialogOffset,
                        Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        spriteFont.MeasureString(TrialModeOver) / 2,
                        0.7f + 0.4f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        TrialModeOver,
                        dialogOffset,
                        Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        spriteFont.MeasureString(TrialModeOver) / 2,
                        0.7f + 0.3f,
                        SpriteEffects.None,
                        0);
                    // A glyph from the button font is drawn at the option line's anchor with an
                    // origin of half the measured size of the glyph preceded by a space, which
                    // shifts it left so it sits before the option text that starts at the anchor.
                    spriteBatch.DrawString(
                        buttonSpriteFont,
                        "'",
                        dialogOffset + Vector2.UnitY*100,
                        Microsoft.Xna.Framework.Graphics.Color.White,
                        0.0f,
                        buttonSpriteFont.MeasureString(" '") / 2,
                        0.5f,
                        SpriteEffects.None,
                        0);
                    // Option text uses a zero origin so it starts at the anchor, to the right of
                    // the glyph; the black copy at scale 1.05 sits under the red copy at 1.0.
                    spriteBatch.DrawString(
                        spriteFont,
                        BuyFromMarketplace,
                        dialogOffset +Vector2.UnitY*100,
                        Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        Vector2.Zero,
                        0.7f + 0.35f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        BuyFromMarketplace,
                        dialogOffset + Vector2.UnitY * 100,
                        Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        Vector2.Zero,
                        0.7f + 0.3f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        buttonSpriteFont,
                        ")",
                        dialogOffset + Vector2.UnitY * 200,
                        Microsoft.Xna.Framework.Graphics.Color.White,
                        0.0f,
                        buttonSpriteFont.MeasureString(" )") / 2,
                        0.5f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        ExitGame,
                        dialogOffset + Vector2.UnitY * 200,
                        Microsoft.Xna.Framework.Graphics.Color.Black,
                        0.0f,
                        Vector2.Zero,
                        0.7f + 0.35f,
                        SpriteEffects.None,
                        0);
                    spriteBatch.DrawString(
                        spriteFont,
                        ExitGame,
                        dialogOffset + Vector2.UnitY * 200,
                        Microsoft.Xna.Framework.Graphics.Color.Red,
                        0.0f,
                        Vector2.Zero,
                        0.7f + 0.3f,
                        SpriteEffects.None,
                        0);
                    this.spriteBatch.End();
                    break;
#endregion
#region CREDITS_DRAW_CODE
                case (GameClasses.GameState.STATE_CREDITS):
                    // Scrolling happens in Draw using real elapsed time at 100 pixels per second.
                    // With a 720-pixel viewport, line i sits at 770 + 80i - creditScroll, so the
                    // last line (i = 24) reaches the bottom edge at a scroll of 1970, about 19.7
                    // seconds in.
                    creditScroll += (float)gameTime.ElapsedRealTime.TotalSeconds * 100;
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    for (int i = 0; i < credits.Length; i++)
                    {
                        // Each credit line is centred horizontally with a black copy at scale 1.05
                        // under the red copy at 1.0.
                        spriteBatch.DrawString(
                            spriteFont,
                            credits[i],
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height + 50 - creditScroll + i * 80),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0,
                            spriteFont.MeasureString(credits[i])/2,
                            1.0f + 0.05f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            credits[i],
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width / 2,
                                graphics.GraphicsDevice.Viewport.Height + 50 - creditScroll + i*80),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0,
                            spriteFont.MeasureString(credits[i]) / 2,
                            1.0f,
                            SpriteEffects.None,
                            0);
                    }
                    this.spriteBatch.End();
                    break;
#endregion
#region CONTROLS_DRAW_CODE
                case (GameClasses.GameState.STATE_CONTROLS):
                    // The controls image is placed from (100, 100) with the title-safe width and
                    // height minus 100 as its size.
                    Rectangle dst = new Rectangle(100,
                                                  100, 
                                                  GraphicsDevice.Viewport.TitleSafeArea.Width - 100,
                                                  GraphicsDevice.Viewport.TitleSafeArea.Height - 100);
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                            SpriteSortMode.Immediate,
                            SaveStateMode.SaveState);
                    this.spriteBatch.Draw(controlsTex, dst, Microsoft.Xna.Framework.Graphics.Color.White);
                    // The title is centred on the title-safe top edge, so half of it extends above
                    // that edge.
                    spriteBatch.DrawString(spriteFont, "Controls",
                                new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                    graphics.GraphicsDevice.Viewport.TitleSafeArea.Top),
                                    Microsoft.Xna.Framework.Graphics.Color.Black, 0, spriteFont.MeasureString("Controls") / 2,
                                    2.1f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(spriteFont, "Controls",
                                new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                    graphics.GraphicsDevice.Viewport.TitleSafeArea.Top),
                                    Microsoft.Xna.Framework.Graphics.Color.Red, 0, spriteFont.MeasureString("Controls") / 2,
                                        2.0f, SpriteEffects.None, 0);

                    this.spriteBatch.End();
                    break;
#endregion
#region FINALSCREEN_DRAW_CODE
                case (GameClasses.GameState.STATE_FINALSCREEN):
                    this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                SpriteSortMode.Immediate,
                                SaveStateMode.SaveState);
                    // The final screen uses the overlay alone over the black clear, without
                    // drawing the play scene.
                    spriteBatch.Draw(
                        smokeScreenTex,
                        new Rectangle(0, 0,
                            GraphicsDevice.Viewport.Width,
                            GraphicsDevice.Viewport.Height),
                            Microsoft.Xna.Framework.Graphics.Color.Black);
                    for (int i = 0; i < beatGame.Length; i++)
                    {
                        // Line i is centred at half width and y = 100 + 60i; the black copy is
                        // drawn at scale 1.1 and the red one at 1.0.
                        spriteBatch.DrawString(
                            spriteFont,
                            beatGame[i],
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width / 2,
                                60*i + 100),
                            Microsoft.Xna.Framework.Graphics.Color.Black,
                            0,
                            spriteFont.MeasureString(beatGame[i]) / 2,
                            0.9f + 0.2f,
                            SpriteEffects.None,
                            0);
                        spriteBatch.DrawString(
                            spriteFont,
                            beatGame[i],
                            new Vector2(
                                graphics.GraphicsDevice.Viewport.Width / 2,
                                60 * i + 100),
                            Microsoft.Xna.Framework.Graphics.Color.Red,
                            0,
                            spriteFont.MeasureString(beatGame[i]) / 2,
                            0.9f + 0.1f,
                            SpriteEffects.None,
                            0);
                    }
                    this.spriteBatch.End();
                    break;
#endregion
            }
        }


        /// <summary>
        /// Load a given level
        /// </summary>
        /// <param name="LevelName">The level to load</param>
        public void LoadLevel(string LevelName, GameTime gameTime)
        {
            // Clears the space-music flag so the music switch in PlayingUpdate can fire again on
            // this level.
            spaceMusicPlayed = false;
            // Unloading first releases the previous level's settings and boss model; anything
            // loaded through Content, such as enemy meshes, is unaffected.
            contentManager.Unload();

            // For a level named "Level1" the folder prefix is "Level1\" and the settings asset
            // loaded below is "Level1\Level1".
            levelDir = LevelName + "\\";
            Enemy.player1 = this.player1;
            Enemy.player2 = this.player2;

            // The previous level's terrain is taken out of Components before the new settings
            // replace level, since after the reassignment the old terrain is no longer reachable.
            Components.Remove(level.Ground);

            // Replaces the whole level object, so enemies, sound events and boss come fresh from
            // content each time and any played flags start over.
            level = contentManager.Load<GameClasses.LevelSettings>(levelDir+LevelName);
            // When the settings do not provide terrain, a new Terrain is created so the steps
            // below always have one.
            if (level.Ground == null)
            {
                level.Ground = new Terrain(this);
            }
            // The terrain is pointed at the level folder and loaded directly here, and
            // SetGroundAttributes runs after that load.
            level.Ground.SetEnvironment(levelDir, "terrain");
            level.Ground.LoadContent();
            level.SetGroundAttributes();
            // Draw order 0 and insertion at the front of Components place the terrain before the
            // water (order 2) and the ships and HUD (10 and up).
            level.Ground.DrawOrder = 0;
            Components.Insert(0,level.Ground);

            // The camera start depends on the heightmap width, so it is set only after the terrain
            // content has loaded.
            gameCamera.SetCameraStart(level.Ground.heightMapInfo.heightmapWidth);

            level.Ground.heightMapInfo.GetMapHeight();
            level.Ground.heightMapInfo.GetMapWidth();

            // The view matrix is rebuilt from the camera start just set, looking from CameraPos to
            // LookAtPos with world up.
            GameCamera.myView = Matrix.CreateLookAt(GameCamera.CameraPos, GameCamera.LookAtPos, Vector3.Up);

            // Each enemy's mesh is set before Initialize runs on it; the mesh comes from Content
            // under "Enemies\" plus the enemy's model name, so it is not released by the level
            // unload.
            foreach (Enemy e in level.Enemies)
            {
                e.Mesh = Content.Load<Model>("Enemies\\" + e.ModelName);
                e.Initialize();
            }
            
            // Enemies share the current terrain through a static field; player1 receives the enemy
            // list and both players' per-level kill counts start at zero.
            Enemy.terrain = level.Ground;
            player1.SetEnemyList(level.Enemies);
            player1.levelEnemiesKilled = 0;
            player2.levelEnemiesKilled = 0;

            // The boss model is loaded through the level content manager, and only when the
            // settings name a mesh.
            if (level.BossFinal.meshName != null)
            {
                level.BossFinal.bossModel = contentManager.Load<Model>("Enemies/" + level.BossFinal.meshName);
            }
            // The weak-point model is loaded through Content whenever the loaded settings leave it
            // null.
            if (level.BossFinal.bossWeakPointModel == null)
            {
                //The boss's weak point will always be the same model.
                level.BossFinal.bossWeakPointModel = Content.Load<Model>("Enemies/bossWeakPointModel");
            }

            // A centred boss is placed at the camera look-at X, so it lines up with the player's
            // view.
            if (level.BossFinal.centered == true)
            {
                level.BossFinal.position.X = GameCamera.LookAtPos.X;
            }

            level.BossFinal.SetLightPosition(level.LightPosition);
            level.BossFinal.SetPlayers(player1, player2);
            level.BossFinal.soundManager = this.soundManager;

            // Both players are placed at the camera X and 300 units behind the camera Z; with the
            // camera at Z 500 they start at Z 200.
            player1.resetPlayer(GameCamera.CameraPos.X, GameCamera.CameraPos.Z + (-300));
            player2.resetPlayer(GameCamera.CameraPos.X, GameCamera.CameraPos.Z + (-300));
            // Water is configured after the camera start is known because its position is centred
            // on CameraPos; the state and camera movement flag are set last so play begins with
            // everything in place.
            ConfigureWater();
            GameState.currentState = GameState.STATE_PLAYING;
            GameClasses.GameCamera.moving = true;
        }

        private void ConfigureWater()
        {
            // Copies the level's water settings onto the shared water component and whether it is
            // shown at all.
            water.Active = level.WaterActive;

            // The plane is offset by half its scaled width in X and half its scaled height in Z so
            // its middle lies under the camera start; its height comes from the level's water
            // height.
            water.Position = new Vector3(GameCamera.CameraPos.X - (water.Width * water.Scale.X) / 2, level.LevelWaterHeight, GameCamera.CameraPos.Z -  (water.Height*water.Scale.Z) / 2);
            water.BumpHeight = level.WaterBumpHeight;
            water.TextureScale = level.WaterTextureScale;
            water.BumpSpeed = level.WaterBumpSpeed;
            water.FresnelBias = level.WaterFresnelBias;
            water.FresnelPower = level.WaterFresnelPower;
            water.HDRMultiplier = level.WaterHRDMultiplier;
            // The three water colours are built as Color values from the level's stored colour
            // values.
            water.DeepWaterColor = new Microsoft.Xna.Framework.Graphics.Color(level.WaterDeepWaterColor);
            water.ShallowWaterColor = new Microsoft.Xna.Framework.Graphics.Color(level.WaterShallowWaterColor);
            water.ReflectionColor = new Microsoft.Xna.Framework.Graphics.Color(level.WaterReflectionColor);
            water.ReflectionAmount = level.WaterReflectionAmount;
            water.WaterAmount = level.WaterWaterAmount;
            water.WaveAmplitude = level.WaterWaveAmplitude;
            water.WaveFrequency = level.WaterWaveFrequency;
            // The scale is set to 80 in X and Z and 0 in Y after the position above has been
            // computed.
            water.Scale = new Vector3(80, 0, 80);
        }

        private void PlayingUpdate(GameTime gameTime)
        {            
            // Each sound event fires once, the first update in which the camera Z passes its
            // trigger position: its HUD prompt is added, it is marked played and its comm cue
            // plays. The played flag lives on the event, so it holds until LoadLevel loads a fresh
            // copy.
            foreach(GameClasses.LevelSettings.SoundEvent s in level.SoundEvents)
            {
                if (!s.played && GameClasses.GameCamera.CameraPos.Z > s.triggerPos)
                {
                    this.gameTimeUI.AddPrompt(s.prompt);
                    s.played = true;
                    soundManager.PlayComm(s.soundCueName);
                }
            }

            // Enemies to remove are gathered in a separate list because removing from
            // level.Enemies while enumerating it with foreach would throw.
            List<Enemy> deletedEnemies = new List<Enemy>();
            foreach(Enemy e in level.Enemies)
            {


                float distFromCenterScreen = 0f;
                // The distance to the look-at point is widened by the enemy's first mesh's
                // bounding-sphere radius, so a large enemy counts as nearer the edge than its
                // centre alone would.
                Vector3.Distance(ref e.Position, ref GameClasses.GameCamera.LookAtPos, out distFromCenterScreen);
                distFromCenterScreen += e.Mesh.Meshes[0].BoundingSphere.Radius;

                // Only enemies inside the radius are updated; the rest are left exactly as they
                // are until the camera approaches.
                if (distFromCenterScreen < SEEABLE_RADIUS)
                    e.Update(gameTime);
                // An enemy whose position equals Vector3.Zero exactly is removed from the level's
                // list, whether or not it was updated this frame.
                if (e.Position == Vector3.Zero)
                    deletedEnemies.Add(e);
            }

            foreach (Enemy e in deletedEnemies)
                level.Enemies.Remove(e);
            deletedEnemies.Clear();
            // The boss updates every frame regardless of distance, after the enemy pass.
            level.BossFinal.Update(gameTime);

            // Play pauses on a fresh Start from an active player's pad, an active player's pad
            // being disconnected, a fresh press of the big button on either pad, or the game
            // window losing focus; the cursor resets so "Continue" is selected.
            if (    GameClasses.PlayerInput.gamePadState1.Buttons.Start == ButtonState.Pressed &&
                        player1.active == true &&
                    GameClasses.PlayerInput.previousGamePadState1.Buttons.Start == ButtonState.Released ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.Start == ButtonState.Pressed &&
                        player2.active == true &&
                    GameClasses.PlayerInput.previousGamePadState2.Buttons.Start == ButtonState.Released ||
                    !GameClasses.PlayerInput.gamePadState1.IsConnected && player1.active == true ||
                    !GameClasses.PlayerInput.gamePadState2.IsConnected && player2.active == true ||
                    GameClasses.PlayerInput.gamePadState1.Buttons.BigButton == ButtonState.Pressed &&
                        GameClasses.PlayerInput.previousGamePadState1.Buttons.BigButton == ButtonState.Released ||
                    GameClasses.PlayerInput.gamePadState2.Buttons.BigButton == ButtonState.Pressed && 
                        GameClasses.PlayerInput.previousGamePadState2.Buttons.BigButton == ButtonState.Released || 
                    this.IsActive == false)
            {
                soundManager.AddGameEvent(GameClasses.SoundManager.GameSounds.PauseSFX);
                this.menuSelection = 0;
                GameClasses.GameState.currentState = GameClasses.GameState.STATE_PAUSED;
            }

            // When both players are inactive the game-over screen opens with a timeout of 10, even
            // if the pause test above fired in the same frame.
            if (!player1.active &&
                !player2.active)
            {
                soundManager.PlayMusic("GameOverMusic");
                GameClasses.GameState.currentState = GameClasses.GameState.STATE_GAMEOVER;
                GameClasses.GameState.currentStateTimeOut = 10;
            }

            // The space phase begins only once the boss's rotationY is above zero and the camera
            // has passed the launch point.
            if (level.BossFinal.rotationY > 0)
            {
                // The launch point is 900 units past the heightmap height in Z; with a heightmap
                // height of 1024 it is Z 1924.
                float skyLaunch = level.Ground.heightMapInfo.heightmapHeight + 900;
                if (GameCamera.CameraPos.Z > skyLaunch)
                {
                    if (!spaceMusicPlayed)
                    {
                        spaceMusicPlayed = true;
                        soundManager.PlayMusic("SpaceMusic");
                    }
                    // The star field scrolls one pixel per unit the camera has moved past the
                    // launch point.
                    backgroundOffset = (int)(GameCamera.CameraPos.Z - skyLaunch);
                    // The water tilts about the X axis by the distance past the launch point
                    // divided by 800, capped at pi/2; 400 units past gives 0.5 radians, and the
                    // cap is reached about 1257 units past.
                    water.myRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, (float)Math.Min((GameCamera.CameraPos.Z - skyLaunch) / 800f, Math.PI/2.0f));
                }
            }
        }

        private void PlayingDraw(GameTime gameTime)
        {
 	        // The background goes first so every 3D element and the HUD draw over it.
 	        DrawBackground();
            foreach (Enemy e in level.Enemies)
            {
                float distFromCenterScreen = 0f;
                Vector3.Distance(ref e.Position, ref GameClasses.GameCamera.LookAtPos, out distFromCenterScreen);
                distFromCenterScreen += e.Mesh.Meshes[0].BoundingSphere.Radius;

                // Uses the same nearness test as PlayingUpdate, so only enemies that update also
                // draw.
                if (distFromCenterScreen < SEEABLE_RADIUS)
                    e.Draw(GameClasses.GameCamera.myView, GameClasses.GameCamera.myProjection,null);
            }
            // The boss is drawn before the components, whose drawing includes terrain, water,
            // projectiles and players.
            level.BossFinal.Draw(gameTime);
            // Draws all registered drawable components in draw order, starting with the terrain at
            // order 0.
            base.Draw(gameTime);

            gameTimeUI.Draw(gameTime);
        }

        private void DrawBackground()
        {
            // Three rows are placed from the offset: y1 within the texture height, y2 one height
            // below and y3 one height above. With a 512-pixel texture and offset 300, y1 = 300 and
            // y3 = -212.
            int y1 = (backgroundOffset % background.Height);
            int y2 = y1 + background.Height;
            int y3 = y1 - background.Height;
            // When the lower row would start past the viewport bottom it moves above y3; in the
            // example, y2 = 812 exceeds 720, so it becomes -724, and rows at 300, -212 and -724
            // cover the screen height.
            if (y2 > GraphicsDevice.Viewport.Height)
            {
                y2 = y3 - background.Height;
            }


            // No blending draws the tiles opaque; the batch saves and restores device state like
            // the others.
            spriteBatch.Begin(SpriteBlendMode.None,
                                SpriteSortMode.BackToFront,
                                SaveStateMode.SaveState);
            // Each row is drawn in four columns at 0, 1, 2 and 3 texture widths; with a 512-pixel
            // texture that spans 2048 pixels, covering the 1280-pixel back buffer.
            spriteBatch.Draw(background, new Vector2(0, y1), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(0, y2), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(0, y3), Microsoft.Xna.Framework.Graphics.Color.White);

            spriteBatch.Draw(background, new Vector2(background.Width, y1), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width, y2), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width, y3), Microsoft.Xna.Framework.Graphics.Color.White);

            spriteBatch.Draw(background, new Vector2(background.Width * 2, y1), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width * 2, y2), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width * 2, y3), Microsoft.Xna.Framework.Graphics.Color.White);

            spriteBatch.Draw(background, new Vector2(background.Width * 3, y1), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width * 3, y2), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.Draw(background, new Vector2(background.Width * 3, y3), Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.End();
        }
    }
}
