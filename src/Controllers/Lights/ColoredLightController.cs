/*
 * Six coloured lights in a three by two grid over the arena stay dark until the state is set to
 * flashing. After that, one random light at a time flares up in a random colour and fades out.
 * CreateLights must run before Update or FlashInColor can show anything. FlashInColor lights all
 * of them in one colour and holds the random flashes back until those fade. Destroy hands each
 * light back to the light engine.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;
using StickyBump.Lighting;
using StickyBump.Others;

namespace StickyBump.Controllers.Lights
{
    // Coloured spots over the arena: off until a ride starts, then flashing in changing colours
    public class ColoredLightController
    {
        public enum ColoredLightsState { Off, Flashing }

        private const int columns = 3;
        private const int rows = 2;
        private const float lightRadius = 220f;
        private const float flashAlpha = 0.6f;
        private const float fadeTime = 0.8f;
        private const float playerFlashTime = 1.5f;

        private AmbienceController ambienceController;

        private List<Light> lights;

        private ColoredLightsState state;

        private double timeUntilFlash;

        public ColoredLightController(AmbienceController ambienceController)
        {
            this.ambienceController = ambienceController;

            lights = new List<Light>();
            state = ColoredLightsState.Off;
        }

        public void CreateLights()
        {
            Texture2D brush = ContentCentre.BrushFactory.GetRoundBrush(128, 0f);

            for (int i = 0; i < columns; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    Light light = new Light(false, brush);
                    light.ScaleX = light.ScaleY = lightRadius;
                    // Centres the grid on the origin: i of 0, 1, 2 gives x of -400, 0, 400, and j
                    // of 0, 1 gives y of -180 and 180.
                    light.Position = new Vector3(400f * (i - 1), 360f * (j - 0.5f), 0);
                    // Starts invisible; only Flash raises the alpha.
                    light.Alpha = 0;
                    ambienceController.ScrGame_.LightEngine_.AddLight(light);
                    lights.Add(light);
                }
            }
        }

        public void Update()
        {
            if (state != ColoredLightsState.Flashing)
                return;

            // Counts down in seconds; SetLightsState sets it to 0, so the first flash comes on the
            // first Update after that in which time has passed.
            timeUntilFlash -= TimeManager.SecondDifference;
            if (timeUntilFlash < 0)
            {
                Flash(lights[FlatRedBallServices.Random.Next(lights.Count)], Helper.GetRandomColor(1), fadeTime);
                // The next random flash follows 0.2 to 0.7 seconds later.
                timeUntilFlash = 0.2d + FlatRedBallServices.Random.NextDouble() * 0.5d;
            }
        }

        public void Destroy()
        {
            foreach (Light light in lights)
            {
                ambienceController.ScrGame_.LightEngine_.RemoveLight(light);
                light.Destroy();
            }
            lights.Clear();
        }

        public void SetLightsState(ColoredLightsState newState)
        {
            state = newState;
            timeUntilFlash = 0;
        }

        // all lights briefly in one colour (a player scored)
        public void FlashInColor(Color color)
        {
            foreach (Light light in lights)
                Flash(light, color, playerFlashTime);

            // Delays the next random flash until the common flash has faded, when the state is
            // Flashing.
            timeUntilFlash = playerFlashTime;
        }

        private void Flash(Light light, Color color, float seconds)
        {
            light.color = color;
            light.Alpha = flashAlpha;
            // Fades to zero in exactly the given time: at 0.8 seconds the rate is -0.75 alpha per
            // second, at 1.5 seconds it is -0.4.
            light.AlphaRate = -flashAlpha / seconds;
        }
    }
}
