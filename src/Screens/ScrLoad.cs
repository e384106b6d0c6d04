/*
 * A screen that shows a centred "Loading..." text on its first Activity call and, on a later call,
 * loads all shared content through ContentCentre and tells the game that loading is finished.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;
using StickyBump.Others;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace StickyBump.Screens
{
    public class ScrLoad : Screen
    {
        bool loadingDone;

        Text text;

        public ScrLoad() : base("LoadScreenContent")
        {
            this.loadingDone = false;
        }

        public override void Destroy()
        {
            // text is still null if the screen is destroyed before its first Activity call.
            if (this.text != null)
                FlatRedBall.Graphics.TextManager.RemoveText(this.text);

            base.Destroy();
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);

            if (firstTimeCalled)
            {
                this.text = FlatRedBall.Graphics.TextManager.AddText("Loading...");
                this.text.SetColor(1, 1, 1);
                this.text.HorizontalAlignment = FlatRedBall.Graphics.HorizontalAlignment.Center;
                this.text.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                // loadingDone makes the load run once; keeping it out of the first call means the
                // text already exists when the blocking load starts.
                if (loadingDone == false)
                {
                    ContentCentre.LoadContent();
                    ((Game1)FlatRedBallServices.Game).LoadScreenFinished();
                    this.loadingDone = true;
                }
            }
        }
    }
}
