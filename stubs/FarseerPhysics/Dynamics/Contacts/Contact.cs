// Stands in for Farseer Physics 3.3: a pair of fixtures whose bounding boxes overlap.
using FarseerPhysics.Collision;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        public Manifold Manifold = new Manifold();

        internal Fixture FixtureA;
        internal Fixture FixtureB;
        internal Vector2 Normal;
        internal bool Touching;
        internal bool Enabled;
        internal bool Seen;
        internal float Restitution;
        internal float Friction;

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
        }
    }
}
