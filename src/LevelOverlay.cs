/*
 * Shows a label twice, sliding in from 100 units left and right of centre and meeting in the
 * middle while it fades in and then out. Nothing happens until its delay has run out; 1.5 seconds
 * after that it sets the game state to LevelIntro and marks itself for deletion. GameLogic creates
 * a staggered series of these as a countdown and waits until none remain.
 */
namespace HotPotato
{
	#region Using Statements
	using System;
	using System.Linq;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	#endregion

	/// <summary>
	/// Overlay effect for label & level.
	/// </summary>
	class LevelOverlay: Entity
	{
		#region Constants
		private const float sDisplayTime = 1.5f;
		private const float sMoveSpeed = 3.2f;

		private const float sDestX = 428.0f;
		private const float sDestY = 220.0f;

		private const float sStartX = 100.0f;
		#endregion

		#region Member Variables
		private float mTimer;
		private float mMoveTime;
		private Vector2 mLeft;
		private Vector2 mRight;
		private String mText;
		private float mDelay;
		private Color mTextColor;
		private float mScale;
		#endregion

		public LevelOverlay(World world, String text, Color color, float scale, float delay)
			: base(world)
		{
			mText = text;
			mTimer = sDisplayTime;
			mDelay = delay;
			mTextColor = color;
			mScale = scale;
		}

		#region Update
		/// <summary>
		/// Updates the level intro overlay
		/// </summary>
		public override void Update(float elapsedTime)
		{
			mDelay -= elapsedTime;
			if (mDelay < 0.0f)
			{
				mMoveTime += sMoveSpeed * elapsedTime;

				// mMoveTime keeps growing past 1, so it is clamped here to make both copies stop
				// at the centre; Draw uses the unclamped value to fade out.
				float moveTime = Math.Min(mMoveTime, 1.0f);
				mLeft = Vector2.Lerp(new Vector2(sDestX - 100.0f, 0.0f), new Vector2(sDestX, 0.0f), moveTime);
				mRight = Vector2.Lerp(new Vector2(sDestX + 100.0f, 0.0f), new Vector2(sDestX, 0.0f), moveTime);

				mTimer -= elapsedTime;
				if (mTimer <= 0.0f)
				{
					// Each overlay does this when it expires, so the first one to finish advances
					// the state.
					mWorld.GameLogic.SetGameState(GameLogic.GameState.LevelIntro);
					mMarkForDelete = true;
				}
			}
		}
		#endregion

		#region Draw
		/// <summary>
		/// Draws the intro intro screen.
		/// </summary>
		public override void Draw(GfxMan gfxMan)
		{
			float srcYOffset = sDestY;
			float offsetY = 40.0f;

			Color col = mTextColor;
			// Alpha rises with mMoveTime to 1, then falls as 2 minus mMoveTime. At speed 3.2 it
			// reaches zero 0.625 seconds after the delay ends, well before the 1.5 second timer
			// runs out.
			float a = mMoveTime < 1.0f ? mMoveTime : 1.0f - (mMoveTime - 1.0f);
			col.A = new Color(0.0f, 0.0f, 0.0f, a).A;

			gfxMan.DrawText(mText, new Vector2(mLeft.X, srcYOffset), col, mScale, true);
			gfxMan.DrawText(mText, new Vector2(mRight.X, srcYOffset), col, mScale, true);
			srcYOffset += offsetY;
		}
		#endregion

		public static String _GetEntityType()
		{
			return "LevelOverlay";
		}

		public override String GetEntityType()
		{
			return _GetEntityType();
		}
	}
}
