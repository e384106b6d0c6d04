using System;

using Microsoft.Xna.Framework;
using FlatRedBall.Input;

namespace StickyBump.Input
{
    /// <summary>
    /// Provides input from the left stick of a game pad.
    /// </summary>
    public class InputGamePad : IInput
    {
        private const float deadZone = 0.2f;

        private int controllerIndex;
        private Vector2 speed;

        public InputGamePad(int controllerIndex)
        {
            this.controllerIndex = controllerIndex;
            speed = Vector2.Zero;
        }

        public void Update()
        {
            speed = InputManager.Xbox360GamePads[controllerIndex].LeftStick.Position;

            if (speed.Length() < deadZone)
                speed = Vector2.Zero;
            else if (speed.Length() > 1)
                speed = speed / speed.Length();
        }

        /// <summary>
        /// The stick's world angle, the car's straight ahead while the stick rests.
        /// </summary>
        public float GetAngle(float carRotation)
        {
            if (speed == Vector2.Zero)
                return carRotation + (float)Math.PI / 2;
            return (float)Math.Atan2(speed.Y, speed.X);
        }

        public float GetSpeed()
        {
            return speed.Length();
        }

        public Vector2 GetNormalizedSpeed()
        {
            return speed;
        }
    }
}
