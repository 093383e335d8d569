/*
 * Shows a menu overlay that asks the controller in mPlayerIndex to sign in, or says that an Xbox
 * LIVE sign-in is needed when online access is required. mBuildTime drives the overlay: Update
 * raises it from 0 to 1 in Intro, holds it in Idle while polling sign-in status and reading input,
 * and lowers it in Outro. Draw uses the same value as its fade and slide factor. When the outro
 * ends, the overlay marks itself for deletion and moves the game to the stored continue state
 * after a sign-in, or to GameInit if the player backed out.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace HotPotato
{
    class SignIn : Menu
    {

        /// <summary>
        /// If the player is already signed in, the overlay switches state and deletes itself at
        /// once without being shown.
        /// </summary>
        public SignIn(World world, PlayerIndex playerIndex, GameLogic.GameState gameState, bool onlineReq)
            : base(world)
        {
            mTransition = Transition.None;
            mBuildTime = 0.0f;
            mBuildTimeSpeed = 1.5f;

            mState = State.Intro;

            mMenuList = new List<string>();

            mSelection = 0;
            MediaPlayer.IsVisualizationEnabled = true;

            mContinueGameState = gameState;
            mPlayerIndex = playerIndex;

            mOnlineReq = onlineReq;

            mMenuList.Add("Ok");
            // Cancel is offered only when LIVE is not required, so in that mode the list has only
            // the Ok row.
            if (!mOnlineReq)
            {
                mMenuList.Add("Cancel");
            }

            if (CheckSignedIn())
            {
                mWorld.GameLogic.SetGameState(mContinueGameState);
                mMarkForDelete = true;
            }
            
        }

        /// <summary>
        /// Matches only gamers on this overlay's controller. With onlineReq, a profile not signed
        /// into LIVE does not count, and the method returns false if no match qualifies.
        /// </summary>
        private bool CheckSignedIn()
        {
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; i++)
            {
                PlayerIndex pi = SignedInGamer.SignedInGamers[i].PlayerIndex;

                if (pi == mPlayerIndex)
                {
                    if (mOnlineReq)
                    {
                        if (SignedInGamer.SignedInGamers[i].IsSignedInToLive)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The state blocks run in sequence within one call, so a state set by one block is handled
        /// by the next in the same frame. At speed 1.5 and 60 frames per second, mBuildTime changes
        /// by 0.025 a frame, so the intro and the outro each take about 40 frames.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            if (mState == State.Intro)
            {
                if (mBuildTime < 1.0f)
                {
                    mBuildTime += mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    // Setting exactly 1.0 matters because Draw adds the selection pulse only when
                    // mBuildTime equals 1.0.
                    mBuildTime = 1.0f;
                    mState = State.Idle;
                }
            }

            if (mState == State.Idle)
            {
                // Polling catches a sign-in made through the Guide opened in OnButton, and OK
                // replaces any transition already chosen.
                if (CheckSignedIn())
                {
                    mTransition = Transition.OK;
                }

                if (mTransition != Transition.None)
                {
                    mState = State.Outro;
                }
            }

            if (mState == State.Outro)
            {
                if (mBuildTime > 0.0f)
                {
                    mBuildTime -= mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    mBuildTime = 0.0f;
                    mMarkForDelete = true;

                    // Exit, the only other value that reaches here, returns to GameInit instead of
                    // the continue state.
                    if (mTransition == Transition.OK)
                    {
                        mWorld.GameLogic.SetGameState(mContinueGameState);
                    }
                    else
                    {
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.GameInit);
                    }
                }
            }
        }

        private static string PlayerIndexToString(PlayerIndex playerIndex)
        {
            string pi = "invalid";
            switch (playerIndex)
            {
                case PlayerIndex.One:
                    pi = "one";
                    break;
                case PlayerIndex.Two:
                    pi = "two";
                    break;
                case PlayerIndex.Three:
                    pi = "three";
                    break;
                case PlayerIndex.Four:
                    pi = "four";
                    break;
            }
            return pi;
        }


        /// <summary>
        /// Draws nothing once the overlay is marked for deletion, including when the constructor
        /// found the player already signed in.
        /// </summary>
        public override void Draw(GfxMan gfxMan)
        {
            if (mMarkForDelete)
                return;

            float y = 0.0f;

            float h;
            Color col;

            h = 40.0f;

            col = World.GetLineColor();
            // Passing the 0..1 build time through a Color turns it into a 0..255 alpha byte, so
            // the text fades with the intro and outro.
            col.A = new Color(0.0f, 0.0f, 0.0f, mBuildTime).A;

            // At full build time the backing quad is more opaque when LIVE is required: 1/1.1 ≈
            // 0.91 against 0.5.
            if (mOnlineReq)
            {
                gfxMan.DrawQuad(new Vector2(-50.0f, -50.0f), new Vector2(900.0f, 550.0f), new Color(1.0f, 1.0f, 1.0f, mBuildTime / 1.1f));
            }
            else
            {
                gfxMan.DrawQuad(new Vector2(-50.0f, -50.0f), new Vector2(900.0f, 550.0f), new Color(1.0f, 1.0f, 1.0f, mBuildTime / 2.0f)); 
            }

            col = World.GetLineColor();
            col.A = new Color(0.0f, 0.0f, 0.0f, mBuildTime).A;

            float titleScale = 0.4f;

            if (mOnlineReq)
            {
                titleScale = 0.2f;
                y = 100.0f;

                gfxMan.DrawText("Controller " + PlayerIndexToString(mPlayerIndex) + " is not signed into Xbox LIVE", new Vector2(425.0f, y), col, titleScale, 1.0f, true);
                y += h;

                gfxMan.DrawText("Only Xbox LIVE players can access the Marketplace", new Vector2(425.0f, y), col, titleScale, 1.0f, true);
            }
            else
            {
                y = 100.0f;

                gfxMan.DrawText("Controller " + PlayerIndexToString(mPlayerIndex) + " is not signed in", new Vector2(425.0f, y), col, titleScale, 1.0f, true);
                y += h;

                gfxMan.DrawText("Would you like to sign in?", new Vector2(425.0f, y), col, titleScale, 1.0f, true);
            }
            y = 0.0f;

            // Rows are 40 apart from a base Y of 210, so Ok sits at y 210 and Cancel at y 250.
            for (int i = 0; i < mMenuList.Count; ++i)
            {
                float scale = titleScale;

                if (i == mSelection)
                {
                    scale = titleScale + 0.2f + (mBuildTime == 1.0f ? mWorld.GetTextOscValue(0.17f) : 0.0f);
                }

                // Even rows slide in from x 828 and odd rows from 428 − 400 = 28, so Ok and Cancel
                // enter from opposite sides and meet at x 428 when mBuildTime reaches 1.
                Vector2 pos = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);

                if ((i % 2) == 1)
                {
                    float offs = 400.0f;
                    float srcX = sDestX - offs;
                    pos = Vector2.Lerp(new Vector2(srcX, sDestY), new Vector2(sDestX, sDestY), mBuildTime);
                }

                gfxMan.DrawText(mMenuList[i], new Vector2(pos.X, y + pos.Y), col, scale, true);

                y += h;
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public new static string _GetEntityType()
        {
            return "SignIn";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        public override bool IsExempt()
        {
            return true;
        }

        /// <summary>
        /// Input counts only in Idle. B, or A on row 1 (Cancel), sets Exit. A on Ok also sets Exit
        /// when LIVE is required; otherwise it opens the sign-in Guide with one pane and no
        /// online-only restriction, and Update picks up the result by polling.
        /// </summary>
        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if (mState == State.Idle)
            {

                if ((button == Button.ButtonB) ||
                    ((button == Button.ButtonA) && (mSelection == 1)))
                {

                    mWorld.PlaySound(World.Sound.Chime);

                    mTransition = Transition.Exit;
                    LockControls();
                }
                else if ((button == Button.ButtonA) && (mSelection == 0))
                {
                    if (mOnlineReq)
                    {
                        mWorld.PlaySound(World.Sound.Chime);

                        mTransition = Transition.Exit;
                        LockControls();
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the selection within the list and plays the select sound only when the selection
        /// actually moves, so with the single Ok row nothing changes.
        /// </summary>
        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                switch (dir)
                {
                    case Dir.Up:
                        {
                            if (mSelection > 0)
                            {
                                mWorld.PlaySound(World.Sound.Select);
                                mSelection--;
                            }
                        }
                        break;
                    case Dir.Down:
                        {
                            if (mSelection < mMenuList.Count - 1)
                            {
                                mWorld.PlaySound(World.Sound.Select);
                                mSelection++;
                            }
                        }
                        break;
                }
            }
        }

        List<string> mMenuList;

        int mSelection;

        float mBuildTime;
        float mBuildTimeSpeed;

        State mState;
        /// <summary>
        /// None keeps the overlay in Idle. Any other value starts the outro on the next Idle
        /// update.
        /// </summary>
        public Transition mTransition;

        GameLogic.GameState mContinueGameState;
        bool mOnlineReq;
        PlayerIndex mPlayerIndex;

        enum State
        {
            Intro,
            Idle,
            Outro
        }

        const float sDestY = 210.0f;
        const float sDestX = 428.0f;

        const float sSrcY = 210.0f;
        const float sSrcX = 828.0f;

        const float sTitleDestX = 428.0f;
        const float sTitleDestY = 210.0f;

        const float sTitleSrcX = -428.0f;
        const float sTitleSrcY = 210.0f;

        public enum Transition
        {
            None,
            OK,
            Exit,
        }
    }
}
