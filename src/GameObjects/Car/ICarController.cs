/*
 * Supplies a car's power state, its speed, and a steering direction for the car's current
 * rotation.
 */
using Microsoft.Xna.Framework;


namespace StickyBump.GameObjects.Car
{
    public interface ICarController
    {
        bool HasPower
        {
            get;
        }
        float GetSpeed();
        float GetDirection(float carRotation);
    }
}
