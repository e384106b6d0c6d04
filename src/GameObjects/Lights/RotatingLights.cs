/*
 * Two light beams point in opposite directions from a shared hub that is attached to this object
 * and spins about it. Both beams are registered with the light engine, and the hub is registered
 * with SpriteManager, which applies the hub's rotation velocity. Colours, on/off and spin are set
 * from outside through AdjustColors, IsOn and AdjustRotation. Destroy undoes every registration.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;
using StickyBump.Controllers;
using StickyBump.Lighting;
using StickyBump.Others;

namespace StickyBump.GameObjects.Lights
{
    // A pair of coloured beams turning about its position
    public class RotatingLights : PositionedObject
    {
        #region members
        private const float beamLength = 520f;
        private const float beamWidth = 110f;
        private const float minRotationSpeed = 0.4f;
        private const float maxRotationSpeed = 1.6f;

        private AmbienceController ambienceController;

        private PositionedObject hub;
        private Light[] beams;

        private float rotationSpeed;
        private bool isOn;
        #endregion

        #region construction

        public RotatingLights(AmbienceController ambienceController, Vector3 position)
        {
            this.ambienceController = ambienceController;

            Position = position;
            SpriteManager.AddPositionedObject(this);

            hub = new PositionedObject();
            // Gives each instance its own start angle between 0 and 2π.
            hub.RelativeRotationZ = (float)(FlatRedBallServices.Random.NextDouble() * Math.PI * 2);
            hub.AttachTo(this, false);
            SpriteManager.AddPositionedObject(hub);

            Texture2D brush = ContentCentre.BrushFactory.GetRoundBrush(128, 0f);
            beams = new Light[2];
            for (int i = 0; i < beams.Length; i++)
            {
                beams[i] = new Light(false, brush);
                // Scales are half extents, so a ScaleX of 260 spans 520 units.
                beams[i].ScaleX = beamLength * 0.5f;
                beams[i].ScaleY = beamWidth * 0.5f;
                // Shifting each beam by half its length puts one end on the hub: beam 0 spans 0 to
                // 520 along the hub's x axis, and beam 1 spans -520 to 0.
                beams[i].RelativeX = (i == 0 ? 1 : -1) * beamLength * 0.5f;
                beams[i].AttachTo(hub, false);
                ambienceController.ScrGame_.LightEngine_.AddLight(beams[i]);
            }

            // Starts at the slowest speed, but the hub stays still until AdjustRotation is called
            // with a non-zero type.
            rotationSpeed = minRotationSpeed;
            isOn = true;
        }
        #endregion

        #region methods

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;
                foreach (Light beam in beams)
                    beam.IsOn = isOn;
            }
        }

        public void AdjustColors(Color color1, Color color2)
        {
            beams[0].color = color1;
            beams[1].color = color2;
        }

        // 0 stops, 1 starts, 2 turns to a new random direction and speed
        public void AdjustRotation(int adjustmentType)
        {
            if (adjustmentType == 2)
            {
                // Picks a speed between 0.4 and 1.6 radians per second: a NextDouble of 0.5 gives
                // 0.4 + 0.5 × 1.2 = 1.0, then a coin toss flips the direction.
                rotationSpeed = minRotationSpeed + (float)FlatRedBallServices.Random.NextDouble() * (maxRotationSpeed - minRotationSpeed);
                if (FlatRedBallServices.Random.Next(2) == 0)
                    rotationSpeed *= -1;
            }

            // Type 1, and any other non-zero value, resumes at the last chosen speed and
            // direction.
            hub.RelativeRotationZVelocity = adjustmentType == 0 ? 0 : rotationSpeed;
        }

        public void Destroy()
        {
            foreach (Light beam in beams)
            {
                ambienceController.ScrGame_.LightEngine_.RemoveLight(beam);
                beam.Destroy();
            }
            SpriteManager.RemovePositionedObject(hub);
            SpriteManager.RemovePositionedObject(this);
        }
        #endregion
    }
}
