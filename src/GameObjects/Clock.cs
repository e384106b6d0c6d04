/*
 * Shows the round time as centred HUD text near the top of the screen and can make it blink.
 * Update rewrites the text from the time passed in and, while flickering, toggles visibility every
 * half second. A positive duration ends the blinking by itself; a negative one blinks until
 * StopFlickering or SetVisibility is called. timeSinceLastFlicker at -1 marks the clock as not
 * flickering.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using StickyBump.Others;

namespace StickyBump.GameObjects
{
    public class Clock
    {
        private const float flickerSingleDuration = 0.5f;

        private Text text;

        private double timeSinceFlickeringStarted;
        private double timeSinceLastFlicker;
        private double flickerDuration;

        public bool IsFlickering
        {
            get { return timeSinceLastFlicker > -1; }
        }

        public Clock()
        {
            // Starts out showing 90 seconds, which formats as 01:30.
            text = TextManager.AddText(Helper.ConvertTimeToString(90d, false), ContentCentre.fntHUDScore);
            text.Scale = text.Spacing = 23;
            text.NewLineDistance = 34;
            text.Alpha = 0.7f;
            text.HorizontalAlignment = FlatRedBall.Graphics.HorizontalAlignment.Center;

            // Placed 50 units below the camera's top edge, measured at the text's own depth of
            // 0.2.
            text.Position = new Vector3(0, SpriteManager.Camera.AbsoluteTopYEdgeAt(0.2f) - 50, 0.2f);

            timeSinceLastFlicker = -1;
            timeSinceFlickeringStarted = -1;
            flickerDuration = -1;
        }

        public void Destroy()
        {
            TextManager.RemoveText(text);
        }

        public void Update(double time)
        {
            text.DisplayText = Helper.ConvertTimeToString(time, false);

            if (timeSinceLastFlicker > -1)
            {
                timeSinceFlickeringStarted += TimeManager.SecondDifference;
                // A duration of -1 or 0 never ends flickering; otherwise StopFlickering also makes
                // the text visible again.
                if (flickerDuration > 0 && timeSinceFlickeringStarted > flickerDuration)
                {
                    StopFlickering();
                    return;
                }

                timeSinceLastFlicker += TimeManager.SecondDifference;
                if (timeSinceLastFlicker > flickerSingleDuration)
                {
                    // Example: with 0.5 s per toggle the text is hidden for half a second, then
                    // shown for half a second.
                    text.Visible = !text.Visible;
                    timeSinceLastFlicker = 0;
                }
            }
        }

        public void StartFlickering(double duration = -1)
        {
            flickerDuration = duration;
            timeSinceFlickeringStarted = 0;
            // Calling this again while already flickering restarts the duration count but keeps
            // the current blink phase.
            if (timeSinceLastFlicker == -1)
            {
                timeSinceLastFlicker = 0;
            }
        }

        public void StopFlickering()
        {
            text.Visible = true;
            timeSinceLastFlicker = -1;
            timeSinceFlickeringStarted = -1;
        }

        public void SetVisibility(bool visible)
        {
            // Stopping first keeps a running flicker from overriding the requested visibility at
            // its next toggle.
            StopFlickering();
            text.Visible = visible;
        }
    }
}
