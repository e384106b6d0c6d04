/*
 * Drives the startup screens through a test host: one test lets startup run untouched and checks
 * the logged screen order and values, the other restarts at the first splash and presses Enter on
 * each screen to advance it.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using StickyBump.Controllers.GameControllers;
using StickyBump.Screens;
using Xunit;

namespace StickyBump.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartGoesByItselfFromLoadingThroughBothSplashesAndTheStoryIntoTheLoginArena()
        {
            GameHost.Frames(1);

            Assert.Equal(new[] { typeof(ScrLoad), typeof(ScrSplashPoweredBy), typeof(ScrSplashObraNia), typeof(ScrStory) },
                GameHost.StartLog.Select(o => o.Key));
            // Skip(1) leaves the loading screen's value bounded only by the sum check below.
            Assert.All(GameHost.StartLog.Skip(1), o => Assert.InRange(o.Value, 1, 12));
            Assert.InRange(GameHost.StartLog.Sum(o => o.Value), 5, 20);
            Assert.True(GameHost.Run(() => GameHost.Controller is LogInGameController));
        }

        [Fact]
        public void AKeyCutsEachSplashAndTheStoryShort()
        {
            GameHost.ToLoginArena();
            GameHost.Run(() => ScreenManager.Start(typeof(ScrSplashPoweredBy).FullName));

            // Each pass expects Enter to replace the current screen with the next type here,
            // ending on the game screen.
            foreach (System.Type next in new[] { typeof(ScrSplashObraNia), typeof(ScrStory), typeof(ScrGame) })
            {
                GameHost.Frames(2);
                GameHost.Press(Keys.Enter);
                Assert.IsType(next, GameHost.Run(() => ScreenManager.CurrentScreen));
            }
        }
    }
}
