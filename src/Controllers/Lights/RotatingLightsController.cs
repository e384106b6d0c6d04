/*
 * Drives three rotating light fixtures set in a row, recolouring them and changing their rotation
 * on random timers. The constructor only allocates the array, so CreateLights must run before
 * Update, IsOn, Destroy, StartMoving or StopMoving, which all index into the lights. Both timers
 * use -1 to mean disabled. CreateLights arms the colour timer, StartMoving arms the rotation
 * timer, and StopMoving disarms it again.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

using StickyBump.GameObjects.Lights;

namespace StickyBump.Controllers.Lights
{
    public class RotatingLightsController
    {
        /// <summary>
        /// Every palette colour is multiplied by this before it reaches a light, and XNA's Color
        /// multiply scales alpha too, so Color.Red becomes about (115, 0, 0, 115).
        /// </summary>
        private const float lightStrength = 0.45f;
        private const int numberofRotatingLights = 3;

        private AmbienceController ambienceController;

        private RotatingLights[] rotatingLights;

        private bool isOn;

        private double timeUntilColorSwitch;
        private double timeUntilRotationSwitch;

        /// <summary>
        /// Parallel to colorPairsColor2: index i pairs colorPairsColor1[i] with
        /// colorPairsColor2[i]. Indices are drawn from this array's length and then used in both
        /// arrays, so the two must stay the same length.
        /// </summary>
        private Color[] colorPairsColor1 = new Color[]
        {
            Color.Red,
            Color.Orange,
            new Color(0f, 1f, 0f),
            Color.Yellow,
            Color.Purple,
            Color.Cyan
        };

        private Color[] colorPairsColor2 = new Color[]
        {
            Color.Yellow,
            Color.Red,
            Color.Blue,
            new Color(0f, 1f, 0f),
            new Color(128 / 255f, 128 / 255f, 0),
            Color.Magenta
        };

        public RotatingLightsController(AmbienceController ambienceController)
        {
            this.ambienceController = ambienceController;

            rotatingLights = new RotatingLights[numberofRotatingLights];
            isOn = true;

            timeUntilColorSwitch = -1;
            timeUntilRotationSwitch = -1;
        }

        public void CreateLights()
        {
            float width = 1216;

            Vector3 position = Vector3.Zero;
            for (int i = 0; i < numberofRotatingLights; i++)
            {
                // width / 4 is 304, so i = 0, 1, 2 gives X = -304, 0, 304, centring the row on the
                // origin.
                position.X = (width / 4) * (i - 1);

                rotatingLights[i] = new RotatingLights(ambienceController, position);
            }

            // Setting 0 rather than -1 arms the timer. The first Update then drops it below zero
            // and picks colours immediately.
            timeUntilColorSwitch = 0;
        }

        public void Update()
        {
            // adjust color once in a while
            if (timeUntilColorSwitch != -1)
            {
                timeUntilColorSwitch -= TimeManager.SecondDifference;
                if (timeUntilColorSwitch < 0)
                {
                    // Next(10) == 0 gives a one-in-ten chance of a two-colour scheme instead of
                    // one shared pair.
                    AdjustColors(FlatRedBallServices.Random.Next(10) == 0);
                    // The next colour change comes after 20 to 29 whole seconds.
                    timeUntilColorSwitch = 20 + FlatRedBallServices.Random.Next(10);
                }
            }

            if (timeUntilRotationSwitch != -1)
            {
                timeUntilRotationSwitch -= TimeManager.SecondDifference;
                if (timeUntilRotationSwitch < 0)
                {
                    AdjustRotation(2);
                    // After each switch, the next rotation change comes 1 to 20 seconds later.
                    timeUntilRotationSwitch = 1 + FlatRedBallServices.Random.Next(20);
                }
            }
        }

        public void Destroy()
        {
            foreach (RotatingLights rotatingLight in rotatingLights)
            {
                rotatingLight.Destroy();
            }
        }

        // stop and start rotating light
        public void StartMoving()
        {
            AdjustRotation(1);
            // Zero makes the next Update apply adjustment type 2 right after the type 1 set here.
            timeUntilRotationSwitch = 0;
        }
        public void StopMoving()
        {
            AdjustRotation(0);
            // -1 halts the countdown in Update, so no further type 2 changes arrive while stopped.
            timeUntilRotationSwitch = -1;
        }

        // toggle lights on and off
        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;
                for (int i = 0; i < numberofRotatingLights; i++)
                {
                    rotatingLights[i].IsOn = isOn;
                }
            }
        }

        // handles actual adjusting of colors
        private void AdjustColors(bool twoColors)
        {
            if (twoColors)
            {
                // The two indices are drawn independently and can coincide, which gives the same
                // result as the single-colour branch.
                AdjustColors(
                    FlatRedBallServices.Random.Next(colorPairsColor1.Length),
                    FlatRedBallServices.Random.Next(colorPairsColor1.Length)
                );
            }
            else
            {
                int value = FlatRedBallServices.Random.Next(colorPairsColor1.Length);
                AdjustColors(
                    value,
                    value
                );
            }
        }
        private void AdjustColors(int colorPairIndex1, int colorPairIndex2)
        {
            Color firstColor = colorPairsColor1[colorPairIndex1] * lightStrength;
            Color firstColor1 = colorPairsColor2[colorPairIndex1] * lightStrength;
            Color secondColor = colorPairsColor1[colorPairIndex2] * lightStrength;
            Color secondColor1 = colorPairsColor2[colorPairIndex2] * lightStrength;

            for (int i = 0; i < numberofRotatingLights; i++)
            {
                // Even indices, the outer lights at 0 and 2, get the first pair and the middle
                // light gets the second.
                if (i % 2 == 0)
                {
                    rotatingLights[i].AdjustColors(firstColor, firstColor1);
                }
                else
                {
                    rotatingLights[i].AdjustColors(secondColor, secondColor1);
                }
            }
        }

        // handles actual adjusting of rotations
        private void AdjustRotation(int adjustmentType)
        {
            for (int i = 0; i < numberofRotatingLights; i++)
            {
                rotatingLights[i].AdjustRotation(adjustmentType);
            }
        }
    }
}
