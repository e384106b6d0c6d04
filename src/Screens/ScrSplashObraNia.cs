/*
 * Shows texLogoObraNia with the fade and skip behaviour of ScrSplashPoweredBy, then calls
 * Game1.FlashObraNiaScreenFinished.
 */
using FlatRedBall;
using StickyBump.Others;

namespace StickyBump.Screens
{
    public class ScrSplashObraNia : ScrSplashPoweredBy
    {
        public ScrSplashObraNia()
            : base(ContentCentre.texLogoObraNia, ((Game1)FlatRedBallServices.Game).FlashObraNiaScreenFinished)
        {
        }
    }
}
