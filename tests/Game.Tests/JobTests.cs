/*
 * Drives the whole game through a GameRun: tests press buttons on chosen pads and advance game
 * time with Seconds, Until, UntilScreen and UntilLine. They then assert on the recorded output
 * lines (screen, sound, music, vibration, guide) and on the gamer-services state. Most tests start
 * from ToMenu and use StartRound to get past the countdown, so they all depend on its fixed
 * sequence of countdown screens. Some tests also change static pad, sign-in or trial-mode state
 * directly, to connect a second pad, unplug one or leave trial mode. Each wait is given a limit in
 * seconds of game time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HotPotato.Tests
{
    /// <summary>
    /// One test for each job of the design, through Game1 and the stand-in's pads.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The full title-menu screen line, compared with equality. Any change to the menu's
        /// wording or order breaks the tests that use it.
        /// </summary>
        const string MainMenu = "screen: [hotpotatotitlescreen] Hot Potato HD | Start | How To Play | Exit | Unlock Fullgame";
        /// <summary>
        /// The full pause screen line. Tests wait on it without its leading "screen: " and then
        /// compare the whole line.
        /// </summary>
        const string Paused = "screen: [background] Paused | Resume | How To Play | Exit";
        /// <summary>
        /// Only part of the end-of-round screen, so it is matched by containment rather than
        /// equality.
        /// </summary>
        const string GameOver = "Hot Potato! | Press [A] to continue";

        /// <summary>
        /// Counts exact matches among all recorded lines, so each play of a repeated sound counts
        /// separately.
        /// </summary>
        static int Count(GameRun run, string line)
        {
            return run.Lines.Count(l => l == line);
        }

        /// <summary>
        /// Starts a round from the main menu and runs it through the countdown until its music
        /// plays; returns the in-game track.
        /// </summary>
        static string StartRound(GameRun run, PlayerIndex pad = PlayerIndex.One)
        {
            // Start on the given pad begins the round. Each countdown screen must then follow the
            // previous one within three seconds, in this exact order.
            run.Press(Buttons.Start, pad);
            foreach (string count in new[] { "5", "4", "3", "2", "1", "Pass!" })
            {
                run.Until(() => run.Screen == "screen: [background] " + count, 3.0f);
            }
            // After "Pass!" the in-game track starts; the first music line other than "music:
            // paused" is taken as that track.
            run.Until(() => run.LastLine("music") != "music: paused", 3.0f);
            return run.LastLine("music");
        }

        [Fact]
        public void SignInAtStart_GuideSignsInPadOneTwoSecondsIntoTheMenu_MenuTakesNoInputBefore()
        {
            using (GameRun run = new GameRun())
            {
                // The splash lasts about ten seconds, so eleven seconds leaves room to reach the
                // title.
                run.UntilScreen("Hot Potato HD", 11.0f);
                // This press comes before anyone is signed in. It must make no select sound, which
                // shows the menu ignores input until the sign-in.
                run.Press(Buttons.DPadDown);
                run.Seconds(1.6f);
                Assert.Empty(SignedInGamer.SignedInGamers);
                Assert.DoesNotContain(@"sound: Audio\Waves\select", run.Lines);

                // The earlier waits already used 1.6 s, and this one allows 0.4 s more, so the
                // sign-in must land about two seconds into the menu.
                run.UntilLine("guide: sign-in One", 0.4f);
                Assert.Equal(PlayerIndex.One, SignedInGamer.SignedInGamers.Single().PlayerIndex);

                // The same press after sign-in now plays the select sound.
                run.Press(Buttons.DPadDown);
                Assert.Contains(@"sound: Audio\Waves\select", run.Lines);
            }
        }

        [Fact]
        public void MainMenu_UpDownMoveTheSelectionWithASound_AChoosesWithTheChime()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                Assert.Equal(MainMenu, run.Screen);
                Assert.Equal(@"music: Audio\Music\12_final", run.LastLine("music"));

                // Up on the first entry plays no sound. Down, down, up then play one each, giving
                // three in total.
                run.Press(Buttons.DPadUp);
                Assert.Equal(0, Count(run, @"sound: Audio\Waves\select"));
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.DPadUp);
                Assert.Equal(3, Count(run, @"sound: Audio\Waves\select"));

                // After down, down, up the selection is on the second entry, How To Play. A chimes
                // and opens that screen, whose back item reads "Return To MainMenu".
                run.Press(Buttons.A);
                Assert.Contains(@"sound: Audio\Waves\selectchime", run.Lines);
                run.UntilScreen("Return To MainMenu", 3.0f);
            }
        }

        [Fact]
        public void Round_CountsDownThenEndsAfterTenToFortySecondsWithBuzzerAndRumble_AReturnsToTheMenu()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                string track = StartRound(run);
                // Only the first three tracks are accepted, which matches the trial play list
                // checked in RuleTests.
                Assert.Contains(track, new[] { @"music: Audio\Music\1_final", @"music: Audio\Music\2_final", @"music: Audio\Music\3_final" });

                // UntilScreen returns the seconds it waited. The 41-second limit and the 9.9 to
                // 40.1 range give a tenth of a second of slack around a 10 to 40 second round.
                float roundSeconds = run.UntilScreen(GameOver, 41.0f);
                Assert.InRange(roundSeconds, 9.9f, 40.1f);
                Assert.Contains(@"sound: Audio\Waves\sound_buzzer", run.Lines);
                // At game over both rumble values of pad one are 1. Pressing A must set them back
                // to 0 and restore the title music.
                Assert.Equal("vibration: One 1 1", run.LastLine("vibration"));

                run.Press(Buttons.A);
                run.Until(() => run.Screen == MainMenu, 3.0f);
                Assert.Equal("vibration: One 0 0", run.LastLine("vibration"));
                Assert.Equal(@"music: Audio\Music\12_final", run.LastLine("music"));
            }
        }

        [Fact]
        public void Pause_StartPausesMusicAndTimer_StartResumes_ExitReturnsToTheMenu()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                // Start at the menu begins the round, and Start pressed again at "3" falls in the
                // countdown. A second after the music starts, the screen is still the bare
                // background, so that press did not pause the game.
                run.Press(Buttons.Start);
                run.UntilScreen("3", 4.0f);
                run.Press(Buttons.Start);
                run.Until(() => run.LastLine("music") != "music: paused", 5.0f);
                run.Seconds(1.0f);
                Assert.Equal("screen: [background]", run.Screen);

                run.Press(Buttons.Start);
                // Substring(8) drops the eight characters of "screen: " so the text can be matched
                // as screen text.
                run.UntilScreen(Paused.Substring(8), 1.0f);
                Assert.Equal("music: paused", run.LastLine("music"));

                // Forty-five paused seconds are longer than the longest round. A still-paused
                // screen afterwards shows that the round timer stood still.
                run.Seconds(45.0f);
                Assert.Equal(Paused, run.Screen);
                run.Press(Buttons.Start);
                run.UntilLine("music: resumed", 2.0f);
                run.Seconds(9.0f);
                // Nine more seconds after resuming pass without the round ending.
                Assert.DoesNotContain(GameOver, run.Screen);

                run.Press(Buttons.Start);
                run.UntilScreen(Paused.Substring(8), 1.0f);
                run.Seconds(1.0f);
                // The pause menu reads Resume, How To Play, Exit, so two downs select Exit.
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                run.Until(() => run.Screen == MainMenu, 3.0f);
            }
        }

        [Fact]
        public void UnpluggedPad_PausesWithTheReconnectPrompt_PluggedBackResumeGoesOn()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                StartRound(run);
                // A pad state built with false is a disconnected pad. Within a second the
                // reconnect prompt must appear and the music must pause.
                GamePad.SetState(PlayerIndex.One, new GamePadState(false, 0));
                run.UntilScreen("Please reconnect controller in port one.", 1.0f);
                Assert.Equal("music: paused", run.LastLine("music"));

                // Plugging the pad back in leads to the pause menu, not straight back into play. A
                // on its first entry, Resume, restarts the music, and the round must still end
                // normally.
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, 0));
                run.Until(() => run.Screen == Paused, 1.0f);
                run.Seconds(1.0f);
                run.Press(Buttons.A);
                run.UntilLine("music: resumed", 2.0f);
                run.UntilScreen(GameOver, 41.0f);
            }
        }

        [Fact]
        public void HowToPlay_ShowsTheWrappedRules_ReturnsToTheMenuOrToPause()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                run.UntilScreen("Return To MainMenu", 3.0f);
                run.Seconds(1.0f);
                // The rules text is compared exactly, including the " | " between wrapped lines
                // and their trailing spaces. Any change to the wrap width or wording breaks this
                // line.
                Assert.Equal("screen: [background] How To Play | Return To MainMenu | When the music starts, pass the  | controller(a.k.a. the potato) from  | person to person. Keep passing until  | the potato vibrates! ", run.Screen);
                // B leaves the rules screen for the main menu.
                run.Press(Buttons.B);
                run.Until(() => run.Screen == MainMenu, 3.0f);

                StartRound(run);
                run.Press(Buttons.Start);
                run.UntilScreen("Paused", 1.0f);
                run.Seconds(1.0f);
                // From pause, one down selects How To Play. Its back item then reads "Return To
                // Pause", and A on it returns to the pause menu.
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                run.UntilScreen("Return To Pause", 3.0f);
                run.Seconds(1.0f);
                run.Press(Buttons.A);
                run.Until(() => run.Screen == Paused, 3.0f);
            }
        }

        [Fact]
        public void Exit_EndsTheFullGame_TheTrialShowsTheOfferWhoseExitEndsIt()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                // With trial mode off, Exit (the third entry) must set IsExiting within two
                // seconds.
                Guide.SimulateTrialMode = false;
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                run.Until(() => run.Game.IsExiting, 2.0f);
            }

            // This run shows the unlock offer on Exit, so it runs as the trial. A on the offer's
            // first entry, Exit, ends the game at once, as the check right after the press shows.
            using (GameRun run = new GameRun().ToMenu())
            {
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                run.UntilScreen("Would you like to unlock the full game? | Exit | Unlock Full Game", 2.0f);
                run.Seconds(1.0f);
                Assert.False(run.Game.IsExiting);
                run.Press(Buttons.A);
                Assert.True(run.Game.IsExiting);
            }
        }

        [Fact]
        public void TrialLimit_OnceThePlaysAreUsedUpTheOfferWithExitIsForced()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                // Three full rounds use up the trial's plays; each one ends at game over and
                // returns to the title menu.
                for (int round = 0; round < 3; round++)
                {
                    StartRound(run);
                    run.UntilScreen(GameOver, 41.0f);
                    run.Press(Buttons.A);
                    run.Until(() => run.Screen == MainMenu, 3.0f);
                    run.Seconds(0.5f);
                }

                // The fourth Start brings up the offer instead of a round. Ten seconds later it is
                // still there and the title menu has not come back, so the only way out is its
                // Exit.
                run.Press(Buttons.Start);
                run.UntilScreen("Would you like to unlock the full game? | Exit | Unlock Full Game", 2.0f);
                run.Seconds(10.0f);
                Assert.Contains("Exit | Unlock Full Game", run.Screen);
                Assert.DoesNotContain("Hot Potato HD", run.Screen);
            }
        }

        [Fact]
        public void Unlock_LiveProfileOpensTheMarketplaceAndStaysTrial_PadWithoutProfileGetsTheLivePrompt()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                // Pad two is connected but never signed in. Three downs reach the fourth entry,
                // "Unlock Fullgame".
                GamePad.SetState(PlayerIndex.Two, new GamePadState(true, 0));
                for (int i = 0; i < 3; i++)
                {
                    run.Press(Buttons.DPadDown);
                }
                run.Press(Buttons.A);
                run.UntilScreen("Would you like to unlock the full game? | Return to Menu | Unlock Full Game", 2.0f);
                run.Seconds(1.0f);
                run.Press(Buttons.DPadDown);
                run.Press(Buttons.A);
                // Pad one is signed in, so choosing Unlock Full Game opens the marketplace for it.
                // The game stays in trial mode and the offer stays on screen.
                Assert.Contains("guide: marketplace One", run.Lines);
                run.Seconds(1.0f);
                Assert.True(Guide.IsTrialMode);
                Assert.Contains("Return to Menu | Unlock Full Game", run.Screen);

                // The selection still rests on Unlock Full Game. Pad two has no profile, so A from
                // it shows the Live-only prompt and opens no marketplace; a second A closes the
                // prompt back to the title.
                run.Press(Buttons.A, PlayerIndex.Two);
                run.UntilScreen("Only Xbox LIVE players can access the Marketplace", 1.0f);
                Assert.DoesNotContain("guide: marketplace Two", run.Lines);
                run.Seconds(1.0f);
                run.Press(Buttons.A, PlayerIndex.Two);
                run.Until(() => run.Screen == MainMenu, 3.0f);
            }
        }

        [Fact]
        public void SignInPrompt_PadWithoutProfileIsAsked_CancelReturnsToTheMenu_OkSignsInAndTheRoundGoesOn_SigningOutQuits()
        {
            using (GameRun run = new GameRun().ToMenu())
            {
                // Start from the unsigned pad two asks it to sign in. B on that prompt cancels
                // back to the title.
                GamePad.SetState(PlayerIndex.Two, new GamePadState(true, 0));
                run.Press(Buttons.Start, PlayerIndex.Two);
                run.UntilScreen("Controller two is not signed in | Would you like to sign in? | Ok | Cancel", 2.0f);
                run.Seconds(1.0f);
                run.Press(Buttons.B, PlayerIndex.Two);
                run.Until(() => run.Screen == MainMenu, 3.0f);

                run.Press(Buttons.Start, PlayerIndex.Two);
                run.UntilScreen("Would you like to sign in?", 2.0f);
                run.Seconds(1.0f);
                // Ok calls the guide sign-in for pad two, and the countdown then begins.
                run.Press(Buttons.A, PlayerIndex.Two);
                Assert.Contains("guide: sign-in Two", run.Lines);
                run.Until(() => run.Screen == "screen: [background] 5", 3.0f);

                // Pad two, the master, signs out during play while pad one stays signed in.
                run.Until(() => run.LastLine("music") != "music: paused", 8.0f);
                // Signing everyone out and then signing one profile back in leaves only pad one
                // with a profile. Losing the master's profile must bring the title menu back
                // within three seconds.
                SignedInGamer.SignOutAll();
                Guide.ShowSignIn(1, false);
                run.Until(() => run.Screen == MainMenu, 3.0f);
            }
        }
    }
}
