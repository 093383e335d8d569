/*
 * Turns per-player joypad states into menu events for subclasses. UpdateControl picks that
 * player's LockState, advances its timers and, unless controls are locked, calls OnButton once per
 * button press and OnDir when the left stick is pushed. OnDir repeats while a direction is held. A
 * button unlatches on release and a direction when the stick returns to center, so held input does
 * not refire every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace HotPotato
{
    abstract class Menu : Entity
    {
        public enum Dir
        {
            Up,
            Down,
            Left,
            Right,
            Center,
            DirTotal,
        }

        public enum Button
        {
            ButtonA,
            ButtonB,
            ButtonX,
            ButtonStart,
            ButtonTotal,
        }

        /// <summary>
        /// Repeat timing in seconds: a held direction repeats every mRepeatStartTime, and after
        /// being held longer than mFastRepeatEnableTime it repeats whenever more than
        /// mFastRepeatStartTime has passed.
        /// </summary>
        private float mFastRepeatStartTime;
        private float mFastRepeatEnableTime;
        private float mRepeatStartTime;
        /// <summary>
        /// While true, UpdateControl only advances timers; no events fire and no latches change.
        /// </summary>
        private bool mLockControls;
        private bool mRepeatEnable;

        /// <summary>
        /// Per-player latch and timing state, with one instance per controller.
        /// </summary>
        class LockState
        {
            private Dir mPrevDir;
            private bool[] mLockDir;
            private bool[] mLockButton;
            private float mHoldTimer;
            private float mRepeatTimer;
           
            public LockState()
            {
                mLockDir = new bool[(int)Dir.DirTotal];
                mLockButton = new bool[(int)Button.ButtonTotal];
                // ConvToDir never produces DirTotal, so the first stick reading never matches and
                // starts with the timers reset.
                mPrevDir = Dir.DirTotal;
                mHoldTimer = 0;
                mRepeatTimer = 0;
                UnLockAll();
            }

            public void Update(float elapsedTime)
            {
                mHoldTimer += elapsedTime;
                mRepeatTimer += elapsedTime;
            }

            /// <summary>
            /// Only locking a direction records it as the previous one, so mPrevDir is the last
            /// direction that fired and is never Center.
            /// </summary>
            public void Lock(Dir dir)
            {                
                mPrevDir = dir;
                mLockDir[(int)dir] = true;
            }

            public void UnLock(Dir dir)
            {
                mLockDir[(int)dir] = false;
            }

            public void Lock(Button button)
            {
                mLockButton[(int)button] = true;
            }

            public void UnLock(Button button)
            {
                mLockButton[(int)button] = false;
            }

            public void UnLockDir()
            {
                for (int i = 0; i < mLockDir.Length; i++)
                {
                    mLockDir[i] = false;
                }
            }

            public void UnLockAll()
            {
                UnLockDir();
                for (int i = 0; i < mLockButton.Length; i++)
                {
                    mLockButton[i] = false;
                }
            }

            public Boolean IsLocked(Dir dir)
            {
                return mLockDir[(int)dir];
            }

            public Boolean IsLocked(Button button)
            {
                return mLockButton[(int)button];
            }

            public Dir GetPrevDir()
            {
                return mPrevDir;
            }

            public float RepeatTimer
            {
                get { return mRepeatTimer; }
                set { mRepeatTimer = value; }
            }

            public float HoldTimer
            {
                get { return mHoldTimer; }
                set { mHoldTimer = value; }
            }
        };

        /// <summary>
        /// Four entries indexed by the pad's PlayerIndex cast to int, so each controller has
        /// separate latches and timers.
        /// </summary>
        LockState[] mPlayerLockInfo;


        protected virtual void OnButton(PlayerIndex playerIndex, Button button)
        {
        }

        protected virtual void OnDir(Dir dir)
        {
        }

        public Menu(World world) : base(world) 
        {
            mRepeatEnable = true;
            mRepeatStartTime = 0.2f;
            mFastRepeatStartTime = 0.01f;
            mFastRepeatEnableTime = 0.8f;
            mPlayerLockInfo = new LockState[4];

            for (int i = 0; i < 4; i++)
            {
                mPlayerLockInfo[i] = new LockState();
            }
        }

        protected void EnableDirRepeat(bool enable)
        {
            mRepeatEnable = enable;
            
        }


        public void LockControls()
        {            
            mLockControls = true;
        }

        public void UnlockControls()
        {
            mLockControls = false;
        }
                

        /// <summary>
        /// Uses a 0.5 dead zone and checks Up, Down, Left and Right in that order, so negative Y
        /// maps to Up and a diagonal such as (0.7, -0.7) yields Up.
        /// </summary>
        Dir ConvToDir(JoyPadState padState)
        {
            if (padState.LeftStickPos.Y < -0.5f)
            {
                return Dir.Up;
            }

            if (padState.LeftStickPos.Y > 0.5f)
            {
                return Dir.Down;
            }

            if (padState.LeftStickPos.X < -0.5f)
            {
                return Dir.Left;
            }

            if (padState.LeftStickPos.X > 0.5f)
            {
                return Dir.Right;
            }

            return Dir.Center;
        }

        public override void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            LockState lockState = mPlayerLockInfo[(int)padState.mPlayerIndex];
            lockState.Update(elaspedTime);

            if (mLockControls == false)
            {
                // A press fires OnButton only while that button is unlatched, then latches it;
                // holding A for many frames therefore fires once, until a Released frame clears
                // the latch.
                if (padState.ButtonA == ButtonState.Pressed)
                {
                    if (lockState.IsLocked(Button.ButtonA) == false)
                    {
                        lockState.Lock(Button.ButtonA);
                        OnButton(padState.mPlayerIndex, Button.ButtonA);
                    }
                }

                if (padState.ButtonB == ButtonState.Pressed)
                {
                    if (lockState.IsLocked(Button.ButtonB) == false)
                    {
                        lockState.Lock(Button.ButtonB);
                        OnButton(padState.mPlayerIndex, Button.ButtonB);
                    }
                }

                if (padState.ButtonX == ButtonState.Pressed)
                {
                    if (lockState.IsLocked(Button.ButtonX) == false)
                    {
                        lockState.Lock(Button.ButtonX);
                        OnButton(padState.mPlayerIndex, Button.ButtonX);
                       
                    }
                }

                if (padState.ButtonStart == ButtonState.Pressed)
                {
                    if (lockState.IsLocked(Button.ButtonStart) == false)
                    {
                        lockState.Lock(Button.ButtonStart);
                        OnButton(padState.mPlayerIndex, Button.ButtonStart);
                    }
                }

                if (padState.ButtonA == ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonA);
                }

                if (padState.ButtonB == ButtonState.Released)
                {                  
                    lockState.UnLock(Button.ButtonB);                    
                }

                if (padState.ButtonX == ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonX);
                }

                if (padState.ButtonStart == ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonStart);
                }

                // Set when the repeat timer passes its threshold, which lets a latched direction
                // fire again.
                bool fastRepeat = false;

                Dir dir = ConvToDir(padState);

                // Same direction as the last one fired, so it counts toward a repeat. With the
                // defaults, holding Down fires on the push and again each time RepeatTimer passes
                // 0.2 s. Once HoldTimer passes 0.8 s it fires on nearly every frame, since a 60 Hz
                // frame of about 0.0167 s already exceeds 0.01.
                if (mRepeatEnable && lockState.GetPrevDir() == dir)
                {
                    float repeatThreshold = mRepeatStartTime;
                    //if you leave it down long enough, it goes to fast repeat
                    if (lockState.HoldTimer > mFastRepeatEnableTime)
                    {
                        repeatThreshold = mFastRepeatStartTime;
                    }

                    if (lockState.RepeatTimer > repeatThreshold)
                    {
                        lockState.RepeatTimer = 0;
                        fastRepeat = true;
                    }
                }
                else
                {
                    // A new direction, Center, or disabled repeat restarts both timers every
                    // frame, so with repeat off a held direction fires only once.
                    lockState.RepeatTimer = 0;
                    lockState.HoldTimer = 0;
                }

                // Centering clears every direction latch so the next push fires at once. Otherwise
                // a latch stays set until centering, so going Up, then Right, then back to Up
                // without centering fires Up only on the first push.
                if (dir == Dir.Center)
                {
                    lockState.UnLockDir();
                }
                else if (!lockState.IsLocked(dir) || fastRepeat)
                {
                    // Fires for an unlatched direction or a due repeat; Lock also makes this the
                    // previous direction for the next frame's repeat check.
                    lockState.Lock(dir);                    
                    OnDir(dir);
                }                
            }
        }
    }
}
