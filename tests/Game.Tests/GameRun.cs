using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HotPotato.Tests
{
    /// <summary>
    /// Game1 created as Program creates it, run frame by frame with Tick, keeping what the
    /// stand-in prints.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        /// <summary>
        /// The game time of one frame: the stand-in's fixed 1/60 s step.
        /// </summary>
        public const float FrameSeconds = 1.0f / 60.0f;

        readonly TextWriter mConsole = Console.Out;
        readonly StringWriter mOutput = new StringWriter();

        public GameRun()
        {
            Console.SetOut(mOutput);
            Game = new Game1();
        }

        public Game1 Game { get; private set; }
        public string Screen { get { return Game.GraphicsDevice.Screen ?? ""; } }
        public string[] Lines { get { return mOutput.ToString().Split(Environment.NewLine); } }

        /// <summary>
        /// The last line printed of a kind, such as "music" or "vibration".
        /// </summary>
        public string LastLine(string kind)
        {
            return Lines.Last(l => l.StartsWith(kind + ":"));
        }

        public void Seconds(float seconds)
        {
            for (int frame = 0; frame * FrameSeconds < seconds; frame++)
            {
                Game.Tick();
            }
        }

        /// <summary>
        /// Runs frames until done holds, and returns the game seconds that took.
        /// </summary>
        public float Until(Func<bool> done, float maxSeconds = 60.0f)
        {
            float seconds = 0.0f;
            while (!done())
            {
                Assert.True(seconds < maxSeconds, "not reached in time:\n" + string.Join("\n", Lines.Skip(Lines.Length - 15)));
                Game.Tick();
                seconds += FrameSeconds;
            }
            return seconds;
        }

        public float UntilScreen(string text, float maxSeconds = 60.0f)
        {
            return Until(() => Screen.Contains(text), maxSeconds);
        }

        public float UntilLine(string line, float maxSeconds = 60.0f)
        {
            return Until(() => Lines.Contains(line), maxSeconds);
        }

        /// <summary>
        /// Holds the buttons on a connected pad for a few frames, then lets go.
        /// </summary>
        public void Press(Buttons buttons, PlayerIndex pad = PlayerIndex.One)
        {
            GamePad.SetState(pad, new GamePadState(true, buttons));
            Seconds(0.1f);
            GamePad.SetState(pad, new GamePadState(true, 0));
            Seconds(0.1f);
        }

        /// <summary>
        /// Through the splash to the main menu, once the guide has signed pad one in.
        /// </summary>
        public GameRun ToMenu()
        {
            UntilLine("guide: sign-in One", 20.0f);
            Seconds(0.5f);
            return this;
        }

        public void Dispose()
        {
            Console.SetOut(mConsole);
            Game.Dispose();
        }
    }
}
