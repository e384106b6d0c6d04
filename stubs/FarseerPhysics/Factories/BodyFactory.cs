// Stands in for Farseer Physics 3.3: creates bodies.
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            return new Body(world);
        }
    }
}
