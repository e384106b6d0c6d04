namespace StickyBump.Physics
{
    public static class PhysicsManager
    {
        // pixels of FlatRedBall's world to meters of the physics world
        public const float FLAT_REDBALL_TO_METERS = 0.05f;
    }
}
