// Stands in for Farseer Physics 3.3: an axis-aligned bounding box.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public struct AABB
    {
        public Vector2 LowerBound;
        public Vector2 UpperBound;

        internal bool Overlaps(ref AABB other)
        {
            return LowerBound.X <= other.UpperBound.X && other.LowerBound.X <= UpperBound.X
                && LowerBound.Y <= other.UpperBound.Y && other.LowerBound.Y <= UpperBound.Y;
        }
    }
}
