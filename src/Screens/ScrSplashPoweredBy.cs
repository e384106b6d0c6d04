/*
 * A splash screen that fades a logo in, holds it and fades it out over three seconds, then calls a
 * finish callback. A key or button press ends it early. Subclasses pass their own logo and
 * callback through the protected constructor.
 */
using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StickyBump.Others;

namespace StickyBump.Screens
{
    public class ScrSplashPoweredBy : Screen
    {
        private const float fadeTime = 0.75f;
        private const float showTime = 3f;

        private Texture2D logo;
        private Helper.VoidNoArgs finished;
        private Sprite sprite;
        private float time;
        private bool keysReleased;

        public ScrSplashPoweredBy()
            : this(ContentCentre.texLogoPoweredBy, ((Game1)FlatRedBallServices.Game).FlashPoweredByScreenFinished)
        {
        }

        protected ScrSplashPoweredBy(Texture2D logo, Helper.VoidNoArgs finished)
            : base("SplashScreenContent")
        {
            this.logo = logo;
            this.finished = finished;
        }

        public override void Initialize(bool addToManagers)
        {
            base.Initialize(addToManagers);

            sprite = SpriteManager.AddSprite(logo);
            sprite.PixelSize = 0.5f;
            sprite.Alpha = 0f;
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);

            time += TimeManager.SecondDifference;
            // Alpha is the distance in time to the nearer end of the display, divided by the fade
            // time and clamped to 0..1. At t = 0.3 it is 0.4, at t = 1.5 it is 2 clamped to 1, and
            // at t = 2.7 it is 0.3 / 0.75 = 0.4.
            sprite.Alpha = MathHelper.Clamp(Math.Min(time, showTime - time) / fadeTime, 0f, 1f);

            // a key still held from the previous screen does not skip this one
            bool keyPressed = Helper.AnyKeyOrButtonPressed();
            if (time >= showTime || (keyPressed && keysReleased))
            {
                // The condition stays true on later frames, so finished runs on each Activity
                // until the screen is replaced.
                finished();
            }
            // This is updated after the check, so a press only counts once some earlier frame had
            // nothing held.
            keysReleased |= !keyPressed;
        }

        public override void Destroy()
        {
            SpriteManager.RemoveSprite(sprite);
            base.Destroy();
        }
    }
}
