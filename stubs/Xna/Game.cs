// Stands in for the XNA Framework 3.1: the game loop, components and game time.
// Each frame reads one line of pad input (see Input.cs), updates, draws, then prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
        private readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (game.initialized)
                item.Initialize();
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsDeviceManager;
        internal bool initialized;
        private bool exiting;

        public Game()
        {
            Content = new ContentManager(null, "");
            Components = new GameComponentCollection(this);
        }

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsDeviceManager.GraphicsDevice; } }
        /// <summary>
        /// Always true, unlike XNA, where it follows whether the game window has focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        public void Run()
        {
            Screen.Reset();
            GamePad.Reset();
            graphicsDeviceManager.CreateDevice();
            Initialize();
            initialized = true;
            // Every frame advances exactly 1/60 s and real time equals game time; nothing waits on
            // the clock, and no frame is ever reported as running slowly as XNA can.
            TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            TimeSpan total = TimeSpan.Zero;
            while (!exiting)
            {
                Screen.Frame++;
                // The end of input stops the loop as Exit would, so UnloadContent still runs;
                // XNA's loop runs until Exit is called.
                if (!GamePad.ReadFrame(Console.In))
                    break;
                total += step;
                GameTime gameTime = new GameTime(total, step, total, step);
                Update(gameTime);
                if (exiting)
                    break;
                Draw(gameTime);
                Screen.EndFrame();
            }
            UnloadContent();
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components.ToList())
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Components update in the order they were added, since GameComponent here has no
            // UpdateOrder as XNA's has.
            foreach (GameComponent component in Components.OfType<GameComponent>().ToList())
                if (component.Enabled)
                    component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToList())
                if (component.Visible)
                    component.Draw(gameTime);
        }

        public void Dispose()
        {
            foreach (IDisposable component in Components.OfType<IDisposable>().ToList())
                component.Dispose();
        }
    }

    public class GameComponent : IGameComponent, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public int DrawOrder { get; set; }
        public bool Visible { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        public virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    /// <summary>The text screen and speaker: what is drawn and played, printed to standard output.</summary>
    internal static class Screen
    {
        internal static int Frame;
        private static readonly List<string> drawn = new List<string>();
        private static string lastFrame = "";

        internal static void Reset()
        {
            Frame = 0;
            drawn.Clear();
            lastFrame = "";
        }

        internal static void Text(string text)
        {
            if (!drawn.Contains(text))
                drawn.Add(text);
        }

        internal static void Print(string what)
        {
            Console.WriteLine("frame " + Frame + ": " + what);
        }

        internal static void EndFrame()
        {
            string frame = string.Join(" | ", drawn);
            drawn.Clear();
            if (frame != lastFrame)
                Print(frame);
            lastFrame = frame;
        }
    }
}
