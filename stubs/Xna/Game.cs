// Stand-in for the XNA Framework 3.0's Game: a fixed step of 1/60 s paced to real time, the keyboard
// read as pad one, and each new Game starting the pads, profiles, trial and music afresh.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        /// <summary>
        /// The game argument is dropped here, while XNA's GameComponent keeps it as its Game
        /// property.
        /// </summary>
        public GameComponent(Game game)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan sStep = TimeSpan.FromTicks(166667);

        bool mInitialized;

        public Game()
        {
            Components = new List<GameComponent>();
            Content = new ContentManager();
            GamePad.Reset();
            Guide.Reset();
            MediaPlayer.Reset();
        }

        public List<GameComponent> Components { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }

        /// <summary>
        /// Stand-in: true once Exit has been called, which ends Run.
        /// </summary>
        public bool IsExiting { get; private set; }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
            {
                component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Exit()
        {
            IsExiting = true;
        }

        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (!IsExiting)
            {
                if (!Console.IsInputRedirected)
                {
                    GamePad.ReadKeyboard();
                }
                Tick();
                nextFrame += sStep;
                TimeSpan wait = nextFrame - clock.Elapsed;
                // A late frame only skips the wait, so the lost time is never made up; XNA's fixed
                // step instead runs extra Updates to catch up and sets GameTime.IsRunningSlowly.
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
            UnloadContent();
        }

        /// <summary>
        /// Runs one frame at once: Update, then Draw and the screen line. The first call
        /// initializes the game.
        /// </summary>
        public void Tick()
        {
            if (!mInitialized)
            {
                mInitialized = true;
                Initialize();
            }
            GameTime gameTime = new GameTime(sStep);
            Update(gameTime);
            GraphicsDevice.BeginFrame();
            Draw(gameTime);
            GraphicsDevice.EndFrame();
        }

        /// <summary>
        /// Releases nothing in this stub, while XNA's Game.Dispose disposes its disposable
        /// components and its graphics device.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            GraphicsDevice = new GraphicsDevice();
            game.GraphicsDevice = GraphicsDevice;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            ApplyChanges();
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public void ApplyChanges()
        {
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            GraphicsDevice.Viewport = new Viewport(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
