/*
 * Drives the game at the top level: the constructor builds the world, the splash screen and the
 * game logic, and links logic and world both ways before World.Init runs. Update converts frame
 * time to seconds and halves it in slow motion. It then either advances logic and world, or runs
 * the splash screen until 10 seconds of that scaled time have passed. Draw follows the same state
 * test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using HotPotato;

namespace HotPotato
{
    class Linetrix
    {
        private World mWorld;
        private QUARIZASplashScreen mQUARIZASplashScreen;
        private GameLogic mGameLogic;

        private Game1 mGame1;
        public Game1 Game1
        {
            get { return mGame1; }
            set { mGame1 = value; }
        }

        public Linetrix(Game1 game1,GraphicsDeviceManager graphicsMan)
        {
            mGame1 = game1;
            mWorld = new World(graphicsMan);
            mQUARIZASplashScreen = new QUARIZASplashScreen(graphicsMan);
            mQUARIZASplashScreen.Init();

            mGameLogic = new GameLogic(this, mWorld);
            // Set before mWorld.Init(), so the world already holds its logic object while it
            // initialises.
            mWorld.GameLogic = mGameLogic;
            mWorld.Init();
            mSlowMotion = false;
        }

        public void EnableSlowMotion(bool enable)
        {
            mSlowMotion = enable;
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            mGameLogic.LoadContent(content);
            mWorld.LoadContent(content);
            mQUARIZASplashScreen.LoadContent(content);
        }

        public void Update(GameTime time)
        {
            // Milliseconds to seconds: a 16.67 ms frame gives about 0.0167, or 0.0083 with slow
            // motion on.
            double elapsedTime = time.ElapsedGameTime.TotalMilliseconds/1000f;

            if (mSlowMotion)
            {
               elapsedTime /= 2;
            }
            if (current_gameState == gameState.InGame)
            {
                mGameLogic.Update((float)elapsedTime);
                mWorld.Update((float)elapsedTime);
            }
            else
            {
                splashTime += (float)elapsedTime;
                mQUARIZASplashScreen.Update((float)elapsedTime);
                // splashTime adds up the scaled time, so with slow motion on the splash lasts 20
                // real seconds.
                if (splashTime >= 10.0f)
                {
                    current_gameState = gameState.InGame;
                }
            }
        }

        private gameState current_gameState;

        private float splashTime;
        private bool mSlowMotion;

        public void Draw(GameTime time)
        {
            if (current_gameState == gameState.InGame)
            {
                mWorld.Draw();
            }
            else
            {
                mQUARIZASplashScreen.Draw();
            }
        }
    }
}
