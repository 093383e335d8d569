/*
 * Checks the lower-level rules under the job tests using two small probes. ProbeMenu counts the
 * button presses and direction moves that the Menu base class passes on. Probe writes its updates
 * and destructions into a shared log and keeps the last state it got for pad one. Menu tests feed
 * hand-built pad states at 0.03 s a frame with no game running. World, pad and music tests build a
 * World on a GameRun's game and content, and the music test reads the run's recorded lines.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HotPotato.Tests
{
    /// <summary>
    /// The rules the jobs rest on: menu input, the world's entity lists, pad reading and the
    /// in-game play list.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Its Update and Draw do nothing, so only the base class's UpdateControl logic decides
        /// when OnButton and OnDir fire.
        /// </summary>
        class ProbeMenu : Menu
        {
            public int Presses;
            public int Moves;

            /// <summary>
            /// The world gets no graphics manager; menu tests never load or draw.
            /// </summary>
            public ProbeMenu() : base(new World(null))
            {
            }

            protected override void OnButton(PlayerIndex playerIndex, Button button)
            {
                Presses++;
            }

            protected override void OnDir(Dir dir)
            {
                Moves++;
            }

            public override void Update(float elapsedTime)
            {
            }

            public override void Draw(GfxMan gfxMan)
            {
            }

            public override string GetEntityType()
            {
                return "ProbeMenu";
            }
        }

        /// <summary>
        /// Each Update appends the probe's name and Destroyed appends "name destroyed". The shared
        /// log therefore shows the order in which the world updates and removes entities.
        /// </summary>
        class Probe : Entity
        {
            readonly string mName;
            readonly List<string> mLog;
            readonly bool mExempt;

            public Probe(World world, string name, List<string> log, bool exempt = false) : base(world)
            {
                mName = name;
                mLog = log;
                mExempt = exempt;
            }

            /// <summary>
            /// Holds the last state passed for pad one; states for other pads are ignored.
            /// </summary>
            public JoyPadState PadOne;

            public override void Update(float elapsedTime)
            {
                mLog.Add(mName);
            }

            public override void Destroyed()
            {
                mLog.Add(mName + " destroyed");
            }

            /// <summary>
            /// The world reads this flag to decide what still updates and gets deleted while it is
            /// paused.
            /// </summary>
            public override bool IsExempt()
            {
                return mExempt;
            }

            public override void UpdateControl(JoyPadState padState, float elaspedTime)
            {
                if (padState.mPlayerIndex == PlayerIndex.One)
                {
                    PadOne = padState;
                }
            }

            public override void Draw(GfxMan gfxMan)
            {
            }

            public override string GetEntityType()
            {
                return "Probe";
            }
        }

        /// <summary>
        /// Sets only button A and the stick's Y; every other field keeps its default.
        /// </summary>
        static JoyPadState Pad(bool a, float stickY)
        {
            JoyPadState state = new JoyPadState();
            state.ButtonA = a ? ButtonState.Pressed : ButtonState.Released;
            state.LeftStickPos = new Vector2(0.0f, stickY);
            return state;
        }

        static World LoadedWorld(GameRun run)
        {
            // One game tick runs before the world is built on that game and loads content from its
            // content manager.
            run.Game.Tick();
            World world = new World(new GraphicsDeviceManager(run.Game));
            world.LoadContent(run.Game.Content);
            return world;
        }

        [Fact]
        public void Menu_AButtonFiresOncePerPress_NothingWhileLocked()
        {
            ProbeMenu menu = new ProbeMenu();
            // Holding A for ten frames gives one press, because a press counts only when A goes
            // from released to pressed.
            for (int frame = 0; frame < 10; frame++)
            {
                menu.UpdateControl(Pad(true, 0.0f), 0.03f);
            }
            Assert.Equal(1, menu.Presses);

            menu.UpdateControl(Pad(false, 0.0f), 0.03f);
            menu.UpdateControl(Pad(true, 0.0f), 0.03f);
            Assert.Equal(2, menu.Presses);

            // After LockControls, a fresh press after a release is not passed on.
            menu.LockControls();
            menu.UpdateControl(Pad(false, 0.0f), 0.03f);
            menu.UpdateControl(Pad(true, 0.0f), 0.03f);
            Assert.Equal(2, menu.Presses);
        }

        [Fact]
        public void Menu_HeldDirectionRepeatsEveryFifthOfASecond_ThenEveryFrameAfterEightTenths()
        {
            ProbeMenu menu = new ProbeMenu();
            // Twenty-seven frames of 0.03 s hold the stick for 0.81 s, which gives four moves at
            // the slower rate. The next five frames, all past 0.8 s, add one move each: 4 + 5 = 9.
            for (int frame = 0; frame < 27; frame++)
            {
                menu.UpdateControl(Pad(false, 1.0f), 0.03f);
            }
            Assert.Equal(4, menu.Moves);

            for (int frame = 0; frame < 5; frame++)
            {
                menu.UpdateControl(Pad(false, 1.0f), 0.03f);
            }
            Assert.Equal(9, menu.Moves);

            // Centring the stick ends the hold, so pushing the opposite way moves at once, giving
            // ten moves.
            menu.UpdateControl(Pad(false, 0.0f), 0.03f);
            menu.UpdateControl(Pad(false, -1.0f), 0.03f);
            Assert.Equal(10, menu.Moves);
        }

        [Fact]
        public void World_DeferredJoinAtTheNextUpdate_FrontBatchReversed_PausedUpdatesAndDeletesOnlyExempt()
        {
            using (GameRun run = new GameRun())
            {
                World world = LoadedWorld(run);
                List<string> log = new List<string>();
                Probe a = new Probe(world, "a", log);
                Probe b = new Probe(world, "b", log);
                Probe exempt = new Probe(world, "exempt", log, true);
                // Only AddEntity joins at once; the deferred and front-deferred probes wait for
                // the next Update, so the count is 1.
                world.AddEntity(a);
                world.AddEntityDeferred(b);
                world.AddEntityDeferredFront(new Probe(world, "c", log));
                world.AddEntityDeferredFront(exempt);
                Assert.Equal(1, world.GetEntityCount());

                world.Update(0.016f);
                // After one Update all four have joined and each has updated once. The order is b,
                // then a, then c and exempt in the order they were front-added.
                Assert.Equal(new[] { "b", "a", "c", "exempt" }, log);

                log.Clear();
                // While paused only the exempt probe updates and only its delete mark is acted on.
                // The marked b stays, so a, b and c remain.
                world.PauseWorld(true);
                b.MarkForDelete = true;
                exempt.MarkForDelete = true;
                world.Update(0.016f);
                Assert.Equal(new[] { "exempt", "exempt destroyed" }, log);
                Assert.Equal(3, world.GetEntityCount());

                log.Clear();
                world.PauseWorld(false);
                world.Update(0.016f);
                // Once unpaused, b still updates before it is destroyed, then a and c follow.
                Assert.Equal(new[] { "b", "b destroyed", "a", "c" }, log);
            }
        }

        [Fact]
        public void Pad_DPadOverridesTheStick_DiagonalsAreNormalised_YIsFlipped()
        {
            using (GameRun run = new GameRun())
            {
                World world = LoadedWorld(run);
                GameLogic logic = new GameLogic(null, world);
                world.GameLogic = logic;
                // Signs in one profile and runs one logic update before the probe exists.
                Guide.ShowSignIn(1, false);
                logic.Update(0.016f);
                Probe probe = new Probe(world, "probe", new List<string>());
                world.AddEntity(probe);

                // A stick at (0.2, 0.4) reaches the entity with X unchanged and Y negated.
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, 0, new Vector2(0.2f, 0.4f)));
                logic.Update(0.016f);
                Assert.Equal(0.2f, probe.PadOne.LeftStickPos.X);
                Assert.Equal(-0.4f, probe.PadOne.LeftStickPos.Y);

                // Up and left on the D-pad replace the stick's reading entirely. (-1, -1) is
                // scaled to length one, about -0.7071 on each axis, and up comes out negative
                // because of the flip.
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, Buttons.DPadUp | Buttons.DPadLeft, new Vector2(0.2f, 0.4f)));
                logic.Update(0.016f);
                Assert.Equal(-0.7071f, probe.PadOne.LeftStickPos.X, 0.001f);
                Assert.Equal(-0.7071f, probe.PadOne.LeftStickPos.Y, 0.001f);

                // With all four directions held, the result equals right plus down, about +0.7071
                // on each axis. A still reads as pressed.
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, Buttons.DPadUp | Buttons.DPadDown | Buttons.DPadLeft | Buttons.DPadRight | Buttons.A));
                logic.Update(0.016f);
                Assert.Equal(0.7071f, probe.PadOne.LeftStickPos.X, 0.001f);
                Assert.Equal(0.7071f, probe.PadOne.LeftStickPos.Y, 0.001f);
                Assert.Equal(ButtonState.Pressed, probe.PadOne.ButtonA);
            }
        }

        [Fact]
        public void InGameMusic_TrialShufflesTheFirstThreeTracksEachOnce_FullGameAllSeventeen()
        {
            using (GameRun run = new GameRun())
            {
                World world = LoadedWorld(run);
                // Six calls in trial mode play the first three tracks once each in a shuffled
                // order, then repeat that same order. Substring(19) drops the 19 characters of the
                // path before the track name.
                for (int round = 0; round < 6; round++)
                {
                    world.PlayIGMusic();
                }
                string[] trial = run.Lines.Where(l => l.StartsWith("music:")).ToArray();
                Assert.Equal(new[] { "1_final", "2_final", "3_final" }, trial.Take(3).Select(l => l.Substring(19)).OrderBy(t => t));
                Assert.Equal(trial.Take(3), trial.Skip(3));

                // With trial mode off, seventeen calls give seventeen different lines; Skip(6)
                // passes over the trial calls.
                Guide.SimulateTrialMode = false;
                for (int round = 0; round < 17; round++)
                {
                    world.PlayIGMusic();
                }
                Assert.Equal(17, run.Lines.Where(l => l.StartsWith("music:")).Skip(6).Distinct().Count());
            }
        }
    }
}
