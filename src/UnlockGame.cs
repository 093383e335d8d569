/*
 * Shows a menu entity that offers to unlock the full game. mBuildTime rises from 0 to 1 in the
 * Intro state and falls back to 0 in Outro, driving both the text's alpha and the slide of the
 * menu rows. In Idle, Up and Down move the selection, and A either leaves or opens the
 * marketplace, falling back to a SignIn entity when the player is not signed in to Live. Input is
 * ignored while any SignIn entity exists. When Outro finishes, the entity marks itself for
 * deletion and forces the main menu state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace HotPotato
{
    class UnlockGame : Menu
    {
        /// <summary>
        /// Rows slide from their source to these destination coordinates as mBuildTime goes from 0
        /// to 1.
        /// </summary>
        const float sDestY = 310;
        const float sDestX = 428;

        const float sSrcY = 310;
        const float sSrcX = 828;

        const float sTitleDestX = 428;
        const float sTitleDestY = 210;
        /// <summary>
        /// The sTitle* constants are never read.
        /// </summary>
        const float sTitleSrcX = -428;
        const float sTitleSrcY = 210;
        
        /// <summary>
        /// Index 0 is the leave item and index 1 the unlock item; OnButton tells them apart by
        /// index alone.
        /// </summary>
        List<String> mMenuList;
        int mSelection;
                    
        float mBuildTime;
        /// <summary>
        /// A rate per second, so 1.5 builds or clears the menu in about 0.67 s.
        /// </summary>
        float mBuildTimeSpeed; //time to build menu

        State mState;

        public enum Transition
        {
            None,            
            MainMenu,
            Exit,
        };
        public Transition mTransition;

        enum State
        {
            Intro,
            Idle,
            Outro
        };

        bool mReturnToMain;

        public UnlockGame(World world, bool returnToMain)
            : base(world)            
        {                        
            mTransition = Transition.None;           
            mBuildTimeSpeed = 1.5f;
            mState = State.Intro;
            mMenuList = new List<string>();

            if(returnToMain)
                mMenuList.Add("Return to Menu");
            else
                mMenuList.Add("Exit");
            
            mMenuList.Add("Unlock Full Game");            

            mSelection = 0;
            mReturnToMain = returnToMain;
        }

        

        /// <summary>
        /// The state checks run in sequence, so one frame can finish Intro, enter Idle and begin
        /// Outro. mBuildTime may overshoot 1 by one frame's step before the next frame clamps it.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            if (mState == State.Intro)
            {
                if (mBuildTime < 1)
                {
                    mBuildTime += mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    mBuildTime = 1;
                    mState = State.Idle;
                }
            }

            if (mState == State.Idle)
            {                
                // Once the game is no longer in trial mode, the menu leaves on its own.
                if (!Guide.IsTrialMode)
                    mTransition = Transition.MainMenu;

                if (mTransition != Transition.None)
                    mState = State.Outro;
            }

            if (mState == State.Outro)
            {
                if (mBuildTime > 0)
                {
                    mBuildTime -= mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    // ForceMainMenuState is called whichever transition was chosen.
                    mBuildTime = 0;
                    mMarkForDelete = true;
                    mWorld.GameLogic.ForceMainMenuState();
                                        
                }
            }

        }

        public override void Draw(GfxMan gfxMan)
        {
            float yLoc = 0;
            float yOffset = 40;

            float scale = .3f;

            Color textColor = World.GetLineColor();
            // The float Color constructor maps mBuildTime 0–1 to alpha 0–255, so 0.5 gives about
            // 128; only that alpha is copied into the line color.
            Color textColorInverse = new Color(0, 0, 0, mBuildTime);
            textColor.A = textColorInverse.A;

            yLoc = 190;

            gfxMan.DrawText("The full game offers unlimited plays", new Vector2(428, yLoc), textColor, scale, 1, true);
            yLoc += yOffset;
            gfxMan.DrawText("and more great Hot Potato songs!", new Vector2(428, yLoc), textColor, scale, 1, true);
            yLoc += yOffset;
            gfxMan.DrawText("Would you like to unlock the full game?", new Vector2(428, yLoc), textColor, scale, 1, true);
            yLoc += yOffset;


            // Restarting at 0 places row n at sDestY + 40 × n.
            yLoc = 0;
            
            for (int index = 0; index < mMenuList.Count; index++)
            {
                scale = .4f;
                if (index == mSelection)
                {
                   scale = .5f;
                }

                // Even rows slide in from x 828 and odd rows from 28 (sDestX − 400), both ending
                // at 428; at mBuildTime 0.5, row 0 is at x 628 and row 1 at x 228.
                Vector2 buildPosition = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);

                if (index % 2 == 1)
                {
                    float offs = 400;

                    float srcX = sDestX - offs;

                    buildPosition = Vector2.Lerp(new Vector2(srcX, sDestY), new Vector2(sDestX, sDestY),  mBuildTime);
                }

                
                gfxMan.DrawText(mMenuList[index], new Vector2(buildPosition.X, yLoc + buildPosition.Y), textColor, scale, 1, true);
                yLoc += yOffset;
            }
        }


        public override bool IsDestructableEnemy() { return false; }

        public static string _GetEntityType()
        {
            return "UnLockMenu";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }
        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if (mState == State.Idle && IsSignInActive() == false)
            {
                if (button == Button.ButtonA)
                {
                    // Item 0 either starts the Outro through a MainMenu transition or exits the
                    // game at once, depending on the constructor flag.
                    if (mSelection == 0)
                    {
                        if(mReturnToMain)
                            mTransition = Transition.MainMenu;
                        else
                            mWorld.GameLogic.BaseGame.Game1.Exit();
                    }
                    else
                    {
                        try
                        {
                            // Players signed in to Live get the marketplace; anyone else, and any
                            // exception from the gamer lookup or the guide, falls through to a
                            // sign-in entity.
                            if (mWorld.GameLogic.GetSignedInGamer(playerIndex).IsSignedInToLive)
                            {
                                Guide.ShowMarketplace(playerIndex);
                            }
                            else
                            {
                                DoLiveSignIn(playerIndex);
                            }
                        }
                        catch
                        {
                            DoLiveSignIn(playerIndex);
                        }

                    }

                    // The chime plays for every A press in Idle, on either item.
                    mWorld.PlaySound(World.Sound.Chime);
                }
            }
        }

        private Boolean IsSignInActive()
        {
            if (mWorld.GetEntityCount(SignIn._GetEntityType()) > 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Uses the deferred add so the entity list is not modified during the call; the guard
        /// skips creation when a SignIn entity is already listed.
        /// </summary>
        private void DoLiveSignIn(PlayerIndex playerIndex)
        {
            if (!IsSignInActive())
            {
                SignIn signIn = new SignIn(mWorld, playerIndex, mWorld.GameLogic.GetGameState(), true);
                mWorld.AddEntityDeferred(signIn);
            }
        }


        /// <summary>
        /// Up and Down move the selection within 0..Count - 1 and play a sound only when it
        /// actually moves; other directions are ignored.
        /// </summary>
        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle && IsSignInActive() == false)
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
    }

}
