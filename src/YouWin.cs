/*
 * Shows a result banner: the given text is drawn twice, and the copies slide from x 328 and x 528
 * onto x 428 while fading in, with a continue prompt below. Construction starts rumble and plays
 * the buzzer. The overlay stops the rumble and removes itself only when the display time has run
 * out and A, B or Start has been pressed, in either order.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace HotPotato
{
    class YouWin : Menu
    {
        public YouWin(World world, string text)
            : base(world)
        {
            mText = text;

            mTimer = sDisplayTime;
            mDelay = 0.0f;

            mTextColor = Color.Red;
            mScale = 1.2f;

            mDone = false;

            continueText = "Press [A] to continue";
            continueScale = 0.2f;

            mWorld.GameLogic.StartRumble();

            mWorld.PlaySound(World.Sound.Buzzer);
        }

        public override void Update(float elapsedTime)
        {
            // mDelay starts at 0, so the animation begins on the first update.
            mDelay -= elapsedTime;

            if (mDelay < 0.0f)
            {

                // At 6.2 per second the slide and fade take about 1 / 6.2 ≈ 0.16 seconds.
                // mMoveTime keeps growing past 1, so it is clamped here for the lerp.
                mMoveTime += sMoveSpeed * elapsedTime;
                float lt = Math.Min(mMoveTime, 1.0f);
                mLeft = Vector2.Lerp(new Vector2(328.0f, 0.0f), new Vector2(sDestX, 0.0f), lt);
                mRight = Vector2.Lerp(new Vector2(528.0f, 0.0f), new Vector2(sDestX, 0.0f), lt);

                mTimer -= elapsedTime;
                if (mTimer <= 0.0f)
                {
                    // A press before the 1.5-second timer runs out is kept and takes effect once
                    // the timer expires.
                    if (mDone)
                    {
                        mMarkForDelete = true;
                        mWorld.GameLogic.StopRumble();
                    }
                }
            }
        }

        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if ((button == Button.ButtonA) || (button == Button.ButtonB) || (button == Button.ButtonStart))
            {
                mDone = true;
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            gfxMan.DrawQuad(new Vector2(0.0f, 0.0f), new Vector2(1.0f, 1.0f), Color.White);

            float y = sDestY;
            float h;
            Color col;

            h = 40.0f;

            col = mTextColor;
            col.A = new Color(0.0f, 0.0f, 0.0f, mMoveTime).A;
            gfxMan.DrawText(mText, new Vector2(mLeft.X, y), col, mScale, 1.0f, true);
            gfxMan.DrawText(mText, new Vector2(mRight.X, y), col, mScale, 1.0f, true);

            // The prompt sits three rows, or 120 units, below the banner at y 340, following the
            // right-hand copy.
            y += h * 3;
            gfxMan.DrawText(continueText, new Vector2(mRight.X, y), col, continueScale, 1.0f, true);
        }

        public new static string _GetEntityType()
        {
            return "LevelOverlay";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        const float sDisplayTime = 1.5f;
        const float sMoveSpeed = 6.2f;

        const float sDestX = 428.0f;
        const float sDestY = 220.0f;
        const float sStartX = 100.0f;

        float mTimer;
        float mMoveTime;

        Vector2 mLeft;
        Vector2 mRight;
        string mText;

        float mDelay;

        Color mTextColor;
        float mScale;

        float continueScale;

        bool mDone;

        string continueText;
    }
}
