/*
 * Turns gamepad input into JoyPadState values for the World each frame and drives the sign-in
 * prompt. A derived class calls UpdateControls once per frame. It chooses which pads to read from
 * the sign-in state, whether a game is running and which pads signed-in gamers hold. DoJoyControl
 * then reads each chosen pad and forwards it to World.UpdateControl. The master index starts as
 * PlayerIndex.One, and the in-game path, rumble and the disconnect check all use it. Pausing is
 * left to PauseGame in the derived class.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace HotPotato
{
    using Microsoft.Xna.Framework.GamerServices;

    //Base class for handling the JoyPad control. Derived concreate classes
    //must implement the game state functions.
    abstract class GameLogicBase
    {
        public PlayerIndex mMasterPlayerIndex;
        /// <summary>
        /// Seconds spent with no signed-in gamer while the Guide was hidden; past 2 the sign-in
        /// screen opens and this drops back to zero.
        /// </summary>
        float mSignInDelay;
        World mWorld;

        public GameLogicBase(World world)
        {
            mWorld = world;
            mMasterPlayerIndex = PlayerIndex.One;
        }

        public abstract void UnPauseGame();

        public abstract void PauseGame();

        public abstract bool IsInGame();

        public abstract bool IsSignInState();

        public void SetMasterIndex(PlayerIndex playerIndex)
        {
            mMasterPlayerIndex = playerIndex;
        }

        public PlayerIndex GetMasterIndex()
        {
            return mMasterPlayerIndex;
        }

        /// <summary>
        /// Builds one pad's state with the chosen stick as the movement vector and lets a pressed
        /// d-pad direction replace that axis with a full value. The state is forwarded to the world
        /// only while the Guide is hidden.
        /// </summary>
        void DoJoyControl(PlayerIndex playerIndex, float elapsedTime, bool preferRightStick)
        {
            JoyPadState padState = new JoyPadState();
            
            if (preferRightStick)
                padState.LeftStickPos = GamePad.GetState(playerIndex).ThumbSticks.Right;
            else
                padState.LeftStickPos = GamePad.GetState(playerIndex).ThumbSticks.Left;

            
            // Right is tested after Left, and Down after Up, so when opposite directions are both
            // held the later one wins.
            bool dpadDown = false;
            if(GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed)
            {
                padState.LeftStickPos.X = -1;
                dpadDown = true;
            }
            
            if(GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed)
            {
                padState.LeftStickPos.X = 1;
                dpadDown = true;
            }
            
            if(GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed)
            {
                padState.LeftStickPos.Y = 1;
                dpadDown = true;
            }
            
            if(GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed)
            {
                padState.LeftStickPos.Y = -1;
                dpadDown = true;
            }

            // Scales d-pad input to unit length so diagonals are no faster than straight moves: Up
            // plus Right gives (1, 1), which becomes about (0.707, 0.707). The stick's other axis
            // is kept, so Left with the stick at Y 0.5 gives (-1, 0.5), normalized to about
            // (-0.894, 0.447).
            if (dpadDown)
            {
                Vector2 v = new Vector2(padState.LeftStickPos.X, padState.LeftStickPos.Y);
                v.Normalize();
                padState.LeftStickPos.X = v.X;
                padState.LeftStickPos.Y = v.Y;
            }

            // Flips Y so that pushing up gives a negative value; the diagonal above ends as
            // (0.707, -0.707).
            padState.LeftStickPos.Y = -padState.LeftStickPos.Y;
            padState.ButtonA = GamePad.GetState(playerIndex).Buttons.A;
            padState.ButtonB = GamePad.GetState(playerIndex).Buttons.B;
            padState.ButtonX = GamePad.GetState(playerIndex).Buttons.X;
            padState.ButtonStart = GamePad.GetState(playerIndex).Buttons.Start;
            padState.mPlayerIndex = playerIndex;

            if (!Guide.IsVisible)
            {
                // Start pauses, but the state is still forwarded in the same call.
                if (padState.ButtonStart == ButtonState.Pressed)
                    PauseGame();
                
                mWorld.UpdateControl(padState, elapsedTime);
            }
        }

        /// <summary>
        /// Maps a pad to its 0-3 slot in usedControl; any other value falls to slot 0, and
        /// IntToPlayerIndex maps anything outside 0-3 to Four.
        /// </summary>
        int PlayerIndexToInt(PlayerIndex playerIndex)
        {
            switch (playerIndex)
            {
            case PlayerIndex.One:
                return 0;
            case PlayerIndex.Two:
                return 1;
            case PlayerIndex.Three:
                return 2;
            case PlayerIndex.Four:
                return 3;
            }
            return 0;
        }

        PlayerIndex IntToPlayerIndex(int index)
        {
            switch (index)
            {
            case 0:
                return PlayerIndex.One;
            case 1:
                return PlayerIndex.Two;
            case 2:
                return PlayerIndex.Three;
            case 3:
                return PlayerIndex.Four;
            }

            return PlayerIndex.Four;
        }

        protected void UpdateControls(float elapsedTime)
        {
            // There are reasons for controlling on all player indexes for debugging
            bool dualControls = false;

            // With nobody signed in, the sign-in screen opens after more than 2 seconds with the
            // Guide hidden, about the 121st frame at 60 frames per second; while the Guide is open
            // the timer holds.
            if (SignedInGamer.SignedInGamers.Count == 0 && !dualControls)
            {
                if (!Guide.IsVisible)
                {
                    mSignInDelay += elapsedTime;
                    if (mSignInDelay > 2.0f)
                    {
                        Guide.ShowSignIn(1, false);
                        mSignInDelay = 0.0f;
                    }
                }
            }
            else
            {
                mSignInDelay = 0.0f;
            }

            // Marks the pads that signed-in gamers hold so the loop further down can reach the
            // rest.
            bool[] usedControl = new bool[4];
            for (int i = 0; i < 4; ++i)
                usedControl[i] = false;

            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; ++i)
                usedControl[PlayerIndexToInt(SignedInGamer.SignedInGamers[i].PlayerIndex)] = true;

            // During sign-in only the master pad is read, with the left stick.
            if (IsSignInState() || dualControls)
            {
                DoJoyControl(GetMasterIndex(), elapsedTime, false);
            }
            else
            {
                // Outside the sign-in state, no pad is read at all while nobody is signed in.
                if (SignedInGamer.SignedInGamers.Count > 0)
                {
                    if (IsInGame() == false)
                    {
                        // Out of game every pad drives the world: each signed-in gamer's pad uses
                        // that gamer's stick choice, then each unclaimed pad uses the left stick.
                        // Gamers on pads One and Three leave Two and Four for the second loop.
                        for (int i = 0; i < SignedInGamer.SignedInGamers.Count; ++i)
                        {
                            PlayerIndex signedInIndex = SignedInGamer.SignedInGamers[i].PlayerIndex;
                            bool preferRight = false;
                            if (SignedInGamer.SignedInGamers[i].GameDefaults.MoveWithRightThumbStick)
                                preferRight = true;
                            DoJoyControl(signedInIndex, elapsedTime, preferRight);
                        }

                        for(int i = 0; i < 4; ++i)
                        {
                            if(!usedControl[i])
                            {
                                DoJoyControl(IntToPlayerIndex(i), elapsedTime, false);
                            }
                        }
                    }
                    else // GamePad active. Check all controller commands.
                    {
                        // GetSignedInGamer throws when the master pad has no signed-in gamer; the
                        // catch pauses the game, and the pause menu then quits to the main menu.
                        try
                        {
                            CheckJoyConnect(mMasterPlayerIndex);
                            bool preferRight = GetSignedInGamer(mMasterPlayerIndex).GameDefaults.MoveWithRightThumbStick;
                            DoJoyControl(mMasterPlayerIndex, elapsedTime, preferRight);
                        }
                        catch
                        {
                            PauseGame();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The connection test reads the master pad, whatever index is passed in.
        /// </summary>
        void CheckJoyConnect(PlayerIndex playerIndex)
        {
            if (IsControllerDisconnected())
            {
                PauseGame();             
            }
        }

        public bool IsControllerDisconnected()
        {
            if (!GamePad.GetState(mMasterPlayerIndex).IsConnected)
                return true;

            return false;
        }

        public SignedInGamer GetSignedInGamer(PlayerIndex playerIndex)
        {
            if (SignedInGamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < SignedInGamer.SignedInGamers.Count; ++i)
                {
                    if (SignedInGamer.SignedInGamers[i].PlayerIndex == playerIndex)
                    {
                        return SignedInGamer.SignedInGamers[i];
                    }
                }
            }
            throw new Exception();
        }

        public void StartRumble()
        {
            // Runs both motors of the master pad at full strength until StopRumble sets them to
            // zero.
            GamePad.SetVibration(GetMasterIndex(), 1.0f, 1.0f);
        }

        public void StopRumble()
        {
            GamePad.SetVibration(GetMasterIndex(), 0.0f, 0.0f);
        }
    }
}
