namespace HotPotato
{
	#region Using Statements
	using System;
	using System.Collections.Generic;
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
	/// Linetrix specific main menu implementation.
	/// </summary>
	class GameMainMenu: Menu
	{
		#region State
		/// <summary>
		/// The state of the menu. (Intro, Idle or Outro)
		/// </summary>
		private enum State
		{
			Intro,
			Idle,
			Outro
		}
		#endregion

		#region Transition
		/// <summary>
		/// The different transitions the main menu can make.
		/// </summary>
		public enum Transition
		{
			None,
			Game,
			Leaderboard,
			Options,
			UnlockGame,
			UnlockGameExit,
			Exit
		}
		#endregion

		#region Option
		/// <summary>
		/// Structure for a menu item.
		/// </summary>
		private class Option
		{
			public Transition mTransition;
			public String mName;

			public Option(String name, Transition transition)
			{
				mName = name;
				mTransition = transition;
			}
		}
		#endregion

		#region Constants
		/// <summary>
		/// Items slide horizontally to this x. Even rows come in from sSrcX (828) and odd rows from
		/// 400 to the left (28).
		/// </summary>
		private const float sDestX = 428.0f;
		private const float sSrcY = 260.0f;
		private const float sSrcX = 828.0f;
		#endregion

		#region Member Variables
		private List<Option> mMenuList;		//The selections on this menu
		private int mSelection;				//Which item is currently selected
		private float mBuildTime;			//Intro timer
		private float mBuildTimeSpeed;		//Intro speed

		private State mState;				//The current state of the menu
		public Transition mTransition;		//the transition to the next menu
		#endregion

		#region Constructur
		public GameMainMenu(World world):base(world)
		{
			// Cleared again in OnButton as soon as any item is chosen.
			mWorld.inMainMenu = true;
			mTransition = Transition.None;
			// Build time runs from 0 to 1 at 2.5 per second, so the intro and the outro each take
			// about 0.4 seconds.
			mBuildTimeSpeed = 2.5f;
			mState = State.Intro;

			//Create the menu
			mMenuList = new List<Option>();
			mMenuList.Add(new Option("Start", Transition.Game));
			mMenuList.Add(new Option("How To Play", Transition.Options));
			mMenuList.Add(new Option("Exit", Transition.Exit));
			mSelection = 0;
		}
		#endregion

		#region Update
		/// <summary>
		/// Update the main menu.
		/// </summary>
		public override void Update(float elapsedTime)
		{
			if (mState == State.Intro)
			{
				if (mBuildTime < 1.0f)
					mBuildTime += mBuildTimeSpeed * elapsedTime;
				else
				{
					// Clamped to exactly 1.0 because Draw tests mBuildTime == 1.0f to start the
					// selected item's pulse.
					mBuildTime = 1.0f;
					mState = State.Idle;
				}
			}

			if (mState == State.Idle)
			{
				// OnButton sets the transition, which starts the outro. GameLogic acts on it only
				// after this menu has deleted itself.
				if (mTransition != Transition.None)
					mState = State.Outro;
				// In trial mode an unlock entry is appended. The scan keeps it to one entry per
				// menu instance, even though this runs every idle frame.
				if(Guide.IsTrialMode)
				{
					bool hasUnlock = false;
					foreach(Option o in mMenuList)
					{
						if(o.mTransition == Transition.UnlockGame)
						{
							hasUnlock = true;
						}
					}
					if(!hasUnlock)
					{
						mMenuList.Add(new Option("Unlock Fullgame", Transition.UnlockGame));
					}
				}
			}

			if (mState == State.Outro)
			{
				// The outro plays the intro backwards. At 0 the menu marks itself for deletion,
				// and GameLogic waits for that.
				if (mBuildTime > 0.0f)
					mBuildTime -= mBuildTimeSpeed * elapsedTime;
				else
				{
					mBuildTime = 0;
					mMarkForDelete = true;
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
			float scaleMenu = 0.3f;
			float offsetY = 150.0f * scaleMenu;
			// With only the three base items the list starts one row (45 px = 150 * 0.3) lower, to
			// make up for the missing unlock entry.
			if (mMenuList.Count == 3)
				srcYOffset += offsetY;

			//Draw the title, no offset animation
			Vector2 titlePosition = new Vector2(sDestX, 200.0f);
			float scale = 0.8f;
			gfxMan.DrawText("Hot Potato HD", titlePosition, new Color(179, 145, 245), scale, 1.2f, true);

			//Draw the menu with an offset animation
			for (int i = 0; i < mMenuList.Count; i++)
			{
				float itemScale = scaleMenu;
				Color color = World.GetLineColor();
				float selectedScale = 0.6f;
				// The selected item pulses only once the intro has fully finished.
				if (i == mSelection)
					itemScale = selectedScale + (mBuildTime == 1.0f ? mWorld.GetTextOscValue(0.2f) : 0.0f);

				//lerp this value here so it doesn't overwrite SrcYOffset
				Vector2 pos = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sSrcY), mBuildTime);
				// Odd rows slide in from the left and even rows from the right.
				if (i % 2 == 1)
				{
					float offs = 400.0f;
					float srcX = sDestX - offs;
					pos = Vector2.Lerp(new Vector2(srcX, sSrcY), new Vector2(sDestX, sSrcY), mBuildTime);
				}

				// Alpha follows build time, so items fade in during the intro and fade out during
				// the outro.
				color.A = new Color(0.0f, 0.0f, 0.0f, mBuildTime).A;
				gfxMan.DrawText(mMenuList[i].mName, new Vector2(pos.X, srcYOffset + pos.Y), color, itemScale, 1.0f, true);
				srcYOffset += offsetY;
			}
		}
		#endregion

		#region EntityType
		public static String _GetEntityType()
		{
			return "GameMainMenu";
		}
		public override String GetEntityType()
		{
			return _GetEntityType();
		}
		#endregion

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
				if (button == Button.ButtonA || button == Button.ButtonStart)
				{
					mTransition = mMenuList[mSelection].mTransition;
					mWorld.inMainMenu = false;
					// Only a player who starts a game becomes master. GameLogic and Pause read
					// this index.
					if (mMenuList[mSelection].mTransition == Transition.Game)
					{
						//Set who ever pressed the button as master
						mWorld.GameLogic.SetMasterIndex(playerIndex);
					}
					mWorld.PlaySound(World.Sound.Chime);
					// Controls are locked after a choice, so the outro cannot be interrupted by
					// further presses.
					LockControls();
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
							--mSelection;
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
