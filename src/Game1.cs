using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace HotPotato
{
    /// <summary>
    /// Plain value container for music and effects levels.
    /// </summary>
    public struct SaveSettings
    {
        public int mMusicLevel;
        public int mSfxLevel;
    }

    enum gameState
    {
        Splash,
        InGame
    }
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        Linetrix mLinetrix;
        GraphicsDeviceManager mGraphicsMan;

        public Game1()
        {
            mGraphicsMan = new GraphicsDeviceManager(this);

            // If ApplyChanges rejects 1080p, the game falls back to 852x480. FrameBuffer always
            // renders at 640x480 and is stretched to whichever size takes effect.
            try
            {
                mGraphicsMan.PreferredBackBufferWidth = 1920;
                mGraphicsMan.PreferredBackBufferHeight = 1080;
                mGraphicsMan.ApplyChanges();
            }
                
            catch
            {
                mGraphicsMan.PreferredBackBufferWidth = 852;
                mGraphicsMan.PreferredBackBufferHeight = 480;
                mGraphicsMan.ApplyChanges();
            }

            Content.RootDirectory = "Content";

            // Gamer services must be registered before the sign-in and guide calls SignIn makes.
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            mLinetrix = new Linetrix(this, mGraphicsMan);
            mLinetrix.LoadContent(Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Update can run before LoadContent has created mLinetrix, hence the null check.
            if (mLinetrix != null)
            {
                mLinetrix.Update(gameTime);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            // Unlike Update this assumes mLinetrix exists, which relies on LoadContent having run
            // before the first Draw.
            mLinetrix.Draw(gameTime);


            base.Draw(gameTime);
        }
    }
}
