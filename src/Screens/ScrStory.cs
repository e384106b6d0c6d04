/*
 * Shows three localized story lines one after another, each fading in and out within its own
 * 3.5-second slot, then calls Game1.StoryScreenFinished. A key or button press ends it early, but
 * only after every key has been released once. Initialize creates one centred Text per line from
 * the current culture, Activity sets their alpha from the elapsed time, and Destroy removes them
 * from the TextManager.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using StickyBump.Others;

namespace StickyBump.Screens
{
    public class ScrStory : Screen
    {
        private const float fadeTime = 0.6f;
        private const float lineTime = 3.5f;

        private Text[] texts;
        private float time;
        private bool keysReleased;

        public ScrStory()
            : base("StoryScreenContent")
        {
        }

        public override void Initialize(bool addToManagers)
        {
            base.Initialize(addToManagers);

            string[] lines = { Info.CurrentCulture.StoryLine1, Info.CurrentCulture.StoryLine2, Info.CurrentCulture.StoryLine3 };
            texts = new Text[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                texts[i] = TextManager.AddText(lines[i], ContentCentre.fntMenuTextBig);
                texts[i].HorizontalAlignment = HorizontalAlignment.Center;
                texts[i].VerticalAlignment = VerticalAlignment.Center;
                texts[i].Scale = texts[i].Spacing = 18f;
                texts[i].SetColor(1, 1, 1);
                texts[i].Alpha = 0f;
            }
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);

            time += TimeManager.SecondDifference;
            for (int i = 0; i < texts.Length; i++)
            {
                float lineTimePassed = time - i * lineTime;
                texts[i].Alpha = MathHelper.Clamp(Math.Min(lineTimePassed, lineTime - lineTimePassed) / fadeTime, 0f, 1f);
            }

            // a key still held from the previous screen does not skip this one
            bool keyPressed = Helper.AnyKeyOrButtonPressed();
            // With three lines the screen ends by itself after 10.5 seconds. The call repeats on
            // each Activity until the screen changes.
            if (time >= lineTime * texts.Length || (keyPressed && keysReleased))
            {
                ((Game1)FlatRedBallServices.Game).StoryScreenFinished();
            }
            keysReleased |= !keyPressed;
        }

        public override void Destroy()
        {
            foreach (Text text in texts)
            {
                TextManager.RemoveText(text);
            }
            base.Destroy();
        }
    }
}
