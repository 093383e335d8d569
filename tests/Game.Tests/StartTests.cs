/*
 * Follows a fresh run from its first tick: a splash with a logo, a slogan, LOADING and a startup
 * sound, held about ten seconds, then the title menu with its music.
 */
using Xunit;

namespace HotPotato.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashShowsASloganAndLoadingForTenSecondsThenTheMainMenu()
        {
            using (GameRun run = new GameRun())
            {
                run.Game.Tick();
                Assert.Matches(@"^screen: \[BlackScreen\] \[ixmeMexLogo\] \S.* \| LOADING$", run.Screen);
                Assert.Contains(@"sound: Audio\Waves\DORSANEX_sound", run.Lines);

                // LOADING still shows at 9.8 s, and the menu is up one second later.
                run.Seconds(9.8f);
                Assert.EndsWith("| LOADING", run.Screen);

                run.Seconds(1.0f);
                Assert.Equal("screen: [hotpotatotitlescreen] Hot Potato HD | Start | How To Play | Exit | Unlock Fullgame", run.Screen);
                Assert.Contains(@"music: Audio\Music\12_final", run.Lines);
            }
        }
    }
}
