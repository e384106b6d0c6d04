// Stands in for Farseer Physics 3.3: the contact points of a touching pair.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public class Manifold
    {
        public int PointCount;
        public ManifoldPoint[] Points = new ManifoldPoint[2];
    }

    public struct ManifoldPoint
    {
        public float NormalImpulse;
        internal float TangentImpulse;
        internal Vector2 Point;
        internal float Depth;
        internal Vector2 RA;
        internal Vector2 RB;
        internal float NormalMass;
        internal float TangentMass;
        internal float Bias;
    }
}
