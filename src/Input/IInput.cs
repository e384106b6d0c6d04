/*
 * Input abstraction with an Update step, a steering angle for a car rotation, and raw and
 * normalized speed.
 */
using Microsoft.Xna.Framework;

namespace StickyBump.Input
{
    public interface IInput
    {
        void Update();
        float GetAngle(float carRotation);
        float GetSpeed();
        Vector2 GetNormalizedSpeed();
    }
}
