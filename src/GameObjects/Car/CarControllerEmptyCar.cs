/*
 * Controller for a car with no power: speed is always zero and the direction is a quarter turn
 * past the car's rotation.
 */
using Microsoft.Xna.Framework;

namespace StickyBump.GameObjects.Car
{
    public class CarControllerEmptyCar : ICarController
    {
        public bool HasPower
        {
            get { return false; }
        }

        public float GetSpeed()
        {
            return 0;
        }

        public float GetDirection(float carRotation)
        {
            return carRotation + MathHelper.PiOver2;
        }
    }
}
