namespace HotPotato
{
	#region Using Statements
	using System;
	using System.Linq;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	#endregion

	/// <summary>
	/// Linetrix specific game logic class.
	/// </summary>
	class GameLogic: GameLogicBase
	{
		#region GameState
		/// <summary>
		/// Game states.
		/// </summary>
		public enum GameState
		{
			GameInit,
			GameMainMenu,
			UnlockGame,
			UnlockGameExit,
			GameOver,
			Options,
			PauseOptions,
			Paused,
			SignIn,
			LevelPreInit,
			LevelInit,
			LevelIntro,
			LevelPlay,
			LevelOver
		}

		public GameState State
		{
			get 
			{
				return mGameState;
			}
			set
			{
				mGameState = value;
			}
		}
        #endregion

		#region Constants
		/// <summary>
		/// The countdown runs from this value down to 0 ("Pass!"), so there are six overlays. With
		/// a 1 second spacing their delays are 0 to 5, and the last one expires 6.5 seconds after
		/// the first appears.
		/// </summary>
		private static int sStartTime = 5;
		private static float sStartTimeDelay = 1.0f;
		#endregion

		#region Member Variables
		private World mWorld;
		private GameState mGameState;
		private GameMainMenu mMainMenu;

		private bool mPause;
		private bool mGameOver;

		private Linetrix mBaseGame;

		private GameMainMenu.Transition mTransition;

		/// <summary>
		/// The round length is min + random * (max - min). A random factor of 0.5 gives 10 + 0.5 *
		/// 30 = 25 seconds.
		/// </summary>
		private static float mMinPotatoTime = 10.0f;
		private static float mMaxPotatoTime = 40.0f;
		private float mHotpotatoTimer;

		private Color mBGColor;

		private float mColorCycleTime;
		private bool mColorCycle;
		#endregion

		#region Constructor
		public GameLogic(Linetrix baseGame, World world)
			: base(world)
		{
			mWorld = world;
			mGameState = GameState.GameInit;
			mPause = false;
			mBaseGame = baseGame;
			mGameOver = false;
			mColorCycleTime = 0.0f;
			mColorCycle = false;
		}
		#endregion

		#region LoadContent
		public void LoadContent(ContentManager content)
		{

		}
		#endregion

		#region GameState
		public GameState GetGameState()
		{
			return mGameState;
		}

		public void SetGameState(GameState state)
		{
			this.mGameState = state;
		}
		#endregion

		#region BaseGame
		internal Linetrix BaseGame
		{
			get { return mBaseGame; }
			set { mBaseGame = value; }
		}
		#endregion

		/// <summary>
		/// Decremented once per started round in trial mode. Once it reaches 0, Update forces
		/// UnlockGameExit every frame.
		/// </summary>
		int numTrialPlays = 4;
		#region InitGame
		private void InitGame()
		{
			mWorld.Reset();
			mWorld.ClearAllEntity();
			mGameOver = false;
		
			mBGColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

		private void InitGameIG()
		{
			mHotpotatoTimer = GameSys.Instance.GetRandomF() * (mMaxPotatoTime - mMinPotatoTime);
			mHotpotatoTimer += mMinPotatoTime;
			mTransition = GameMainMenu.Transition.Game;
			if (Guide.IsTrialMode)
			{
				numTrialPlays--;
			}
		}
		#endregion

		#region InitLevel
		private void InitLevel()
		{
			return;
		}
		#endregion

		#region Draw
		/// <summary>
		/// Redraw the current screen. Gets called from the main draw call if the game logic is active.
		/// </summary>
		public void Draw()
		{
			if (mGameState == GameState.LevelPlay)
			{
				mWorld.GfxMan.DrawQuad(new Vector2(-50.0f, -50.0f), new Vector2(900, 550), mBGColor);
			}
		}
		#endregion

		#region Pause
		/// <summary>
		/// Unpause the game
		/// </summary>
		public override void UnPauseGame()
		{
			mPause = false;
		}

		/// <summary>
		/// Pause the game
		/// </summary>
		public override void PauseGame()
		{
			// Pausing is only possible during actual play, after the countdown overlays are gone.
			if (mGameState == GameState.LevelPlay && mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
			{
				mPause = true;
			}
		}

		/// <summary>
		/// Check if the game is paused.
		/// </summary>
		/// <returns>True if paused, false if not.</returns>
		public bool IsPaused()
		{
			return mPause;
		}
		#endregion

		#region GameOver
		/// <summary>
		/// Check if the game is over.
		/// </summary>
		/// <returns>True is the game is over.</returns>
		public bool IsGameOver()
		{
			return mGameOver;
		}
		#endregion

		#region PauseQuit
		/// <summary>
		/// Unpauses first so that GameInit, on the next update, rebuilds the menu with the world
		/// running.
		/// </summary>
		public void PauseQuitGame()
		{
			UnPauseGame();
			mGameState = GameState.GameInit;
		}
		#endregion

		#region IsGameStarted
		/// <summary>
		/// Check if the game is in the sign-in state.
		/// </summary>
		/// <returns>True if signing in.</returns>
		public override bool IsSignInState()
		{
			return mGameState == GameState.SignIn;
		}

		/// <summary>
		/// Initializing the signin state.
		/// </summary>
		/// <param name="gameState">Set the new gamestate.</param>
		private void TransitionSignIn(GameState gameState)
		{
			mGameState = GameState.SignIn;
			SignIn si = new SignIn(mWorld, GetMasterIndex(), gameState, false);
			mWorld.AddEntity(si);
		}

		/// <summary>
		/// Used in mainmenu for online hack.
		/// </summary>
		public override bool IsInGame()
		{
			return mGameState != GameState.GameInit
				 && mGameState != GameState.LevelPreInit && mGameState != GameState.GameMainMenu
				 && mGameState != GameState.UnlockGame && mGameState != GameState.UnlockGameExit
				 && mGameState != GameState.Options
				 && mGameState != GameState.SignIn;
		}
		#endregion
		
		/// <summary>
		/// Forces the gamestate to game init, used in unlock game, let's the game init main menu instead of init level.
		/// </summary>
		public void ForceMainMenuState()
		{
			// Only the UnlockGame state is redirected. Every other state is left alone.
			if (mGameState == GameState.UnlockGame)
			{
				mGameState = GameState.GameInit;
			}
		}

		#region Update
		/// <summary>
		/// Update the game logic. What happens in the game is sequenced and chained from here.
		/// </summary>
		public void Update(float elapsedtime)
		{
			//end it all
			if (Guide.IsTrialMode && numTrialPlays <= 0)
			{
				mGameState = GameState.UnlockGameExit;
			}

			switch (mGameState)
			{
				//When initialized...
				case GameState.GameInit:
					InitGame();
					mGameState = GameState.GameMainMenu;
					// The menu is created only if none exists, so re-entering GameInit never
					// stacks two menus.
					if (mWorld.GetEntityCount(GameMainMenu._GetEntityType()) == 0)
					{
						mWorld.PlayTitleMusic();
						mMainMenu = new GameMainMenu(mWorld);
						mWorld.AddEntity(mMainMenu);
					}
					break;

				case GameState.SignIn:
					{
						//Nothing here
					}
					break;

				//When in the main-menu...
				case GameState.GameMainMenu:
					// The menu's transition is read every frame. It is acted on only once the menu
					// has finished its outro and removed itself.
					mTransition = mMainMenu.mTransition;		//grab transition so we know where to go from menu
					if (mWorld.GetEntityCount(GameMainMenu._GetEntityType()) == 0)
					{
						if (mTransition == GameMainMenu.Transition.Game)
						{
							TransitionSignIn(GameState.LevelPreInit);
						}
						else if (mTransition == GameMainMenu.Transition.Options)
						{
							mGameState = GameState.Options;
						}
						else if (mTransition == GameMainMenu.Transition.UnlockGame)
						{
							TransitionSignIn(GameState.UnlockGame);
						}
						else if (mTransition == GameMainMenu.Transition.Exit)
						{
							// In trial mode Exit goes through sign-in to the unlock offer instead
							// of closing the game.
							if (Guide.IsTrialMode)
							{
								TransitionSignIn(GameState.UnlockGameExit);
							}
							else
							{
								mBaseGame.Game1.Exit();
							}
						}
					}
					break;
				case GameState.UnlockGameExit:
					if (Guide.IsTrialMode)
					{
						if (mWorld.GetEntityCount(UnlockGame._GetEntityType()) == 0)
						{
							UnlockGame ug = new UnlockGame(mWorld, false);
							mWorld.AddEntity(ug);
						}
					}
					else
					{
						mGameState = GameState.GameInit;
					}
					break;

				case GameState.UnlockGame:
					if (mWorld.GetEntityCount(UnlockGame._GetEntityType()) == 0)
					{
						UnlockGame ug = new UnlockGame(mWorld, true);
						mWorld.AddEntity(ug);
					}
					break;

				case GameState.Options:
					{
						if (mWorld.GetEntityCount(Options._GetEntityType()) == 0)
						{
							Options options = new Options(mWorld, false);
							mWorld.AddEntity(options);
						}
					}
					break;

				case GameState.PauseOptions:
					{
						if (mWorld.GetEntityCount(Options._GetEntityType()) == 0)
						{
							Options options = new Options(mWorld, true);
							mWorld.AddEntity(options);
						}
					}
					break;

				//When level/game needs to be initialized...
				case GameState.LevelPreInit:
					InitGameIG();
					mGameState = GameState.LevelInit;
					break;
				
				//When level needs to be initialized, no entities created, just data initialized
				case GameState.LevelInit:

					mWorld.PauseMusic();

					// The overlays are spawned once. The state stays LevelInit until the first
					// overlay expires and sets LevelIntro.
					if (mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
					{
						float delay = 0.0f;
						for (int i = sStartTime; i >= 0; i--)
						{
							String text = i == 0 ? "Pass!" : i.ToString();
							LevelOverlay lo = new LevelOverlay(mWorld, text, World.GetLineColor(), 2.4f, delay);
							mWorld.AddEntity(lo);
							delay += sStartTimeDelay;
						}
					}
					break;
				
				//when the level is ready to play...
				case GameState.LevelIntro:
					// This is reached again each time an overlay expires. Music starts only when
					// the last one is gone.
					InitLevel();
					mGameState = GameState.LevelPlay;
					if (mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
					{
						mWorld.PlayIGMusic();
					}
					break;

				case GameState.Paused:
					break;

				case GameState.LevelPlay:
					//no exit-lobby but pause
					if (Guide.IsVisible)
					{
						// Opening the guide during play pauses the game.
						PauseGame();
					}
					// The round timer and colour cycle stay frozen while countdown overlays
					// remain.
					if (mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
					{
						mHotpotatoTimer -= elapsedtime;

						float vSpeed = 1.0f;
						mColorCycleTime += vSpeed * elapsedtime;

						// The three channels use phases of 0, 1.5 and 2.0 radians, and each swings
						// between 0 and 1.
						Vector3 triColor = new Vector3((float)(Math.Sin(mColorCycleTime + 0.0f) + 1.0) / 2.0f,
												       (float)(Math.Sin(mColorCycleTime + 1.5f) + 1.0) / 2.0f,
											           (float)(Math.Sin(mColorCycleTime + 2.0f) + 1.0) / 2.0f);

						float val = -0.3f;
						// Subtracting 0.3 and saturating keeps each channel in 0 to 0.7, which
						// darkens the background.
						triColor = GameMath.Saturate((new Vector3(val) + triColor));

						mBGColor = new Color(triColor.X, triColor.Y, triColor.Z);



						if (mHotpotatoTimer < 0.0f)
						{
							mGameOver = true;
						}

						// Pause takes precedence over game over when both happen in the same
						// frame.
						if (mPause)
						{
							if (mWorld.GetEntityCount(new Pause(mWorld)) == 0)
							{
								Pause pause = new Pause(mWorld);
								mWorld.AddEntity(pause);
							}
							mGameState = GameState.Paused;
						}
						else if (mGameOver)
						{
							mGameState = GameState.GameOver;
							YouWin yw = new YouWin(mWorld, "Hot Potato!");
							mWorld.PauseMusic();
							mWorld.AddEntity(yw);
						}
					}
					break;

				//When u die...
				case GameState.GameOver:
					// Returns to GameInit, and with it the main menu, once no LevelOverlay
					// remains.
					if (mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
					{
						mGameState = GameState.GameInit;
					}
					break;
			}
			// Controls and world pause are updated every frame, whatever state was handled above.
			UpdateControls(elapsedtime);

			//Needed for all
			mWorld.PauseWorld(mPause);
		}
		#endregion
	}
}
