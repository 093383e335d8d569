// Stand-in for the XNA Framework 3.0's game pads. Pad one is the keyboard in a terminal; pads two
// to four are unplugged unless a test sets them with SetState.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        /// <summary>
        /// Only these eight buttons exist here, and A, B, X and Start carry other values than in
        /// XNA's Buttons, which also has Y, Back, the shoulders, triggers and sticks; flags stored
        /// as numbers won't match XNA's.
        /// </summary>
        A = 16,
        B = 32,
        X = 64,
        Start = 128
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 left, Vector2 right) : this()
        {
            Left = left;
            Right = right;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadButtons
    {
        readonly Buttons mPressed;

        public GamePadButtons(Buttons pressed)
        {
            mPressed = pressed;
        }

        public ButtonState A { get { return GamePadState.Of(mPressed, Buttons.A); } }
        public ButtonState B { get { return GamePadState.Of(mPressed, Buttons.B); } }
        public ButtonState X { get { return GamePadState.Of(mPressed, Buttons.X); } }
        public ButtonState Start { get { return GamePadState.Of(mPressed, Buttons.Start); } }
    }

    public struct GamePadDPad
    {
        readonly Buttons mPressed;

        public GamePadDPad(Buttons pressed)
        {
            mPressed = pressed;
        }

        public ButtonState Up { get { return GamePadState.Of(mPressed, Buttons.DPadUp); } }
        public ButtonState Down { get { return GamePadState.Of(mPressed, Buttons.DPadDown); } }
        public ButtonState Left { get { return GamePadState.Of(mPressed, Buttons.DPadLeft); } }
        public ButtonState Right { get { return GamePadState.Of(mPressed, Buttons.DPadRight); } }
    }

    public struct GamePadState
    {
        readonly Buttons mPressed;

        public GamePadState(bool isConnected, Buttons pressed, Vector2 leftThumbStick = new Vector2(), Vector2 rightThumbStick = new Vector2()) : this()
        {
            IsConnected = isConnected;
            mPressed = isConnected ? pressed : 0;
            ThumbSticks = isConnected ? new GamePadThumbSticks(leftThumbStick, rightThumbStick) : new GamePadThumbSticks();
        }

        public bool IsConnected { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadButtons Buttons { get { return new GamePadButtons(mPressed); } }
        public GamePadDPad DPad { get { return new GamePadDPad(mPressed); } }

        internal static ButtonState Of(Input.Buttons pressed, Input.Buttons button)
        {
            return (pressed & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public static class GamePad
    {
        /// <summary>
        /// Frames a key keeps its button pressed, so the terminal's key repeat reads as a hold.
        /// </summary>
        const int sKeyHoldFrames = 6;

        static readonly Dictionary<ConsoleKey, Buttons> sKeyButtons = new Dictionary<ConsoleKey, Buttons>
        {
            { ConsoleKey.UpArrow, Buttons.DPadUp },
            { ConsoleKey.DownArrow, Buttons.DPadDown },
            { ConsoleKey.LeftArrow, Buttons.DPadLeft },
            { ConsoleKey.RightArrow, Buttons.DPadRight },
            { ConsoleKey.Enter, Buttons.A },
            { ConsoleKey.Escape, Buttons.B },
            { ConsoleKey.Backspace, Buttons.B },
            { ConsoleKey.X, Buttons.X },
            { ConsoleKey.Spacebar, Buttons.Start },
        };

        static GamePadState[] sStates;
        static float[,] sVibration;
        static Dictionary<Buttons, int> sKeysHeld;
        static bool sKeyboardUnplugged;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return sStates[(int)playerIndex];
        }

        /// <summary>
        /// Stand-in: sets what a pad reports, as the keyboard does for pad one.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            sStates[(int)playerIndex] = state;
        }

        /// <summary>
        /// Returns nothing here, where XNA's SetVibration returns whether the pad took the setting;
        /// a line is printed only when either motor's value changes.
        /// </summary>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            int pad = (int)playerIndex;
            if (sVibration[pad, 0] != leftMotor || sVibration[pad, 1] != rightMotor)
            {
                sVibration[pad, 0] = leftMotor;
                sVibration[pad, 1] = rightMotor;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "vibration: {0} {1} {2}", playerIndex, leftMotor, rightMotor));
            }
        }

        internal static void Reset()
        {
            sStates = new GamePadState[4];
            sStates[0] = new GamePadState(true, 0);
            sVibration = new float[4, 2];
            sKeysHeld = new Dictionary<Buttons, int>();
            sKeyboardUnplugged = false;
        }

        /// <summary>
        /// Pad one from the keys pressed since the last frame: arrows, Enter = A, Escape or
        /// Backspace = B, X, Space = Start; U unplugs pad one or plugs it back.
        /// </summary>
        internal static void ReadKeyboard()
        {
            while (Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                Buttons button;
                if (key == ConsoleKey.U)
                {
                    sKeyboardUnplugged = !sKeyboardUnplugged;
                }
                else if (sKeyButtons.TryGetValue(key, out button))
                {
                    // XNA's GamePad never reads the keyboard; here a key sets its button's count
                    // to 6, so the button shows pressed on this frame and the next five, and a
                    // repeat arriving sooner restarts the count.
                    sKeysHeld[button] = sKeyHoldFrames;
                }
            }

            Buttons pressed = 0;
            foreach (Buttons button in new List<Buttons>(sKeysHeld.Keys))
            {
                pressed |= button;
                if (--sKeysHeld[button] == 0)
                {
                    sKeysHeld.Remove(button);
                }
            }
            SetState(PlayerIndex.One, new GamePadState(!sKeyboardUnplugged, pressed));
        }
    }
}
