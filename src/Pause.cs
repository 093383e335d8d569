namespace HotPotato
{
	#region Using Statements
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	#endregion

	class Pause: Menu
	{
		#region State
		/// <summary>
		/// State of the pause menu. (intro, idle (wait for input), outro, ...)
		/// </summary>
		private enum State
		{
			Intro,
			Idle,
			Outro
		}
		#endregion

		#region Constants
		private const float sDestY = 210.0f;
		private const float sDestX = 428.0f;
		private const float sSrcY = 210.0f;
		private const float sSrcX = 828.0f;
		private const float sTitleDestX = 428.0f;
		private const float sTitleDestY = 210.0f;
		private const float sTitleSrcX = -428.0f;
		private const float sTitleSrcY = 210.0f;
		#endregion

		#region Member Variables
		private List<string> mMenuList;		//The selections on this menu
		private int mSelection;				//Which item is currently selected
		private float mBuildTime;			//Intro timer
		private float mBuildTimeSpeed;		//Intro speed

		private State mState;				//Current state of the pause menu

		private float mInputDelay;			//delays input for when the menu first starts up
		private bool mActionLock;			//lock all actions when one goes through
		#endregion

		#region Constructur
		public Pause(World world):base(world)
		{
			// At 2.1 per second the slide-in and slide-out each take about 0.48 seconds.
			mBuildTimeSpeed = 2.1f;
			mState = State.Intro;

			//Create the menu
			mMenuList = new List<string>();
			mMenuList.Add("Resume");
			mMenuList.Add("How To Play");
			mMenuList.Add("Exit");
			mSelection = 0;
			mActionLock = false;
			mInputDelay = 1.0f;
			// Music is paused for the menu's lifetime. Both outro branches resume it; after a
			// quit, GameInit starts the title music instead.
			mWorld.PauseMusic();
		}
		#endregion

		#region Update
		/// <summary>
		/// Update the main menu.
		/// </summary>
		public override void Update(float elapsedTime)
		{
			mInputDelay -= elapsedTime;

			// This runs every frame, intro included. If looking up the master's signed-in gamer
			// throws, the master is treated as gone: the menu locks and GameLogic is sent back to
			// GameInit.
			try
			{
				mWorld.GameLogic.GetSignedInGamer(mWorld.GameLogic.mMasterPlayerIndex);
			}
			catch
			{
				mActionLock = true;
				mWorld.GameLogic.PauseQuitGame();
			}

			if (mState == State.Intro)
			{
				if (mBuildTime < 1.0f)
					mBuildTime += mBuildTimeSpeed * elapsedTime;
				else
				{
					mBuildTime = 1.0f;
					mState = State.Idle;
				}
			}

			if (mState == State.Idle)
			{
				// An action lock set during the intro takes effect only once the intro finishes,
				// so the outro always starts from a full build.
				if (mActionLock)
				{
					mState = State.Outro;
				}
			}

			if (mState == State.Outro)
			{
				if (mBuildTime > 0.0f)
					mBuildTime -= mBuildTimeSpeed * elapsedTime;
				else
				{
					mBuildTime = 0;
					mMarkForDelete = true;

					//Resume game, unless PauseQuitGame has already sent the game to GameInit
					bool quit = mWorld.GameLogic.GetGameState() == GameLogic.GameState.GameInit;
					if (mSelection == 1 && !quit)
					{
						mWorld.GameLogic.SetGameState(GameLogic.GameState.PauseOptions);
						mWorld.UnPauseMusic();
					}
					else if (!quit)
					{
						mWorld.GameLogic.SetGameState(GameLogic.GameState.LevelPlay);
						mWorld.GameLogic.UnPauseGame();
						mWorld.UnPauseMusic();
					}
				}
			}
		}
		#endregion

		#region Draw
		/// <summary>
		/// Draw the menu to the screen.
		/// </summary>
		public override void Draw(GfxMan gfxMan)
		{
			float srcYOffset = 0.0f;
			float offsetY = 60.0f;
			Color linecolor = World.GetLineColor();
			linecolor.A = new Color(0.0f, 0.0f, 0.0f, mBuildTime).A;

			float scale = 0.5f;

			// The quad overhangs the screen on every side. Its alpha peaks at 0.5 when fully
			// built.
			gfxMan.DrawQuad(new Vector2(-50.0f, -50.0f), new Vector2(900, 550), new Color(0, 0, 0, mBuildTime / 2.0f));

			// While the master controller is missing, the title is replaced by a reconnect prompt
			// naming the master's port. An index outside One to Four leaves the port text empty.
			if (mWorld.GameLogic.IsControllerDisconnected())
			{
				string playernum = "";
				switch (mWorld.GameLogic.GetMasterIndex())
				{
					case PlayerIndex.One:
						playernum = "one";
						break;
					case PlayerIndex.Two:
						playernum = "two";
						break;
					case PlayerIndex.Three:
						playernum = "three";
						break;
					case PlayerIndex.Four:
						playernum = "four";
						break;
					default:
						playernum = "";
						break;
				}
				
				string title = "Please reconnect controller in port " + playernum + ".";
				gfxMan.DrawText(title, new Vector2(425.0f, 80.0f), linecolor, scale - 0.1f, true);
			}
			else
			{
				gfxMan.DrawText("Paused", new Vector2(425.0f, 80.0f), linecolor, scale + 0.3f, true);
			}

			//Draw the menu with an offset animation
			for (int i = 0; i < mMenuList.Count; i++)
			{
				float itemScale = scale;
				if (i == mSelection)
					itemScale = scale + 0.2f + (mBuildTime == 1.0f ? mWorld.GetTextOscValue(0.2f) : 0.0f);

				//lerp this one here so srcOffset doesnt get fucked up 
				Vector2 pos = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);
				// Odd rows slide in from x = 28 and even rows from x = 828, all ending at 428.
				if (i % 2 == 1)
				{
					float offs = 400.0f;
					float srcX = sDestX - offs;
					pos = Vector2.Lerp(new Vector2(srcX, sDestY), new Vector2(sDestX, sDestY), mBuildTime);
				}

				gfxMan.DrawText(mMenuList[i], new Vector2(pos.X, srcYOffset + pos.Y), linecolor, itemScale, true);
				srcYOffset += offsetY;
			}
		}
		#endregion

		public override bool IsDestructableEnemy()
		{
			return false;
		}

		public override String GetEntityType()
		{
			return "Pause";
		}

		public override BoundingBox GetBoundingBox()
		{
			return new BoundingBox();
		}

		public override bool IsExempt()
		{
			return true;
		}

		#region OnButton
		/// <summary>
		/// Handles the buttons presses from the controller.
		/// </summary>
		/// <param name="playerIndex">The player that pressed the button.</param>
		/// <param name="button">The pressed button.</param>
		protected override void OnButton(PlayerIndex playerIndex, Button button)
		{
			if (mState == State.Idle)
			{
				if (button == Button.ButtonStart)
				{
					mWorld.PlaySound(World.Sound.Chime);
					// Start always resumes: the selection is forced to 0 so the outro takes the
					// resume branch.
					mSelection = 0;
					mActionLock = true;
					LockControls();
				}

				if (button == Button.ButtonA)
				{
					switch (mSelection)
					{
						case 0:
							mWorld.PlaySound(World.Sound.Chime);
							mActionLock = true;
							break;
						case 1:
							mWorld.PlaySound(World.Sound.Chime);
							mActionLock = true;
							break;
						case 2:
							mWorld.PlaySound(World.Sound.Chime);
							mActionLock = true;
							mWorld.GameLogic.PauseQuitGame();
							break;
					}
				}
			}
		}
		#endregion

		#region OnDir
		/// <summary>
		/// Handles the direction button presses from the controller (dpad or analog stick).
		/// </summary>
		/// <param name="dir">The pressed direction.</param>
		protected override void OnDir(Dir dir)
		{
			if (mState == State.Idle)
			{
				switch (dir)
				{
					case Dir.Up:
						if (mSelection > 0)
						{
							mWorld.PlaySound(World.Sound.Select);
							mSelection--;
						}
						break;
					case Dir.Down:
						if (mSelection < mMenuList.Count - 1)
						{
							mWorld.PlaySound(World.Sound.Select);
							++mSelection;
						}
						break;
				}
			}
		}
		#endregion
	}
}
