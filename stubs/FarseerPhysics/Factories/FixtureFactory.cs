// Stands in for Farseer Physics 3.3: attaches circles, rectangles and edges to bodies.
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class FixtureFactory
    {
        public static Fixture AttachCircle(float radius, float density, Body body)
        {
            return AttachCircle(radius, density, body, Vector2.Zero);
        }

        public static Fixture AttachCircle(float radius, float density, Body body, Vector2 offset)
        {
            return new Fixture(body, Fixture.ShapeType.Circle, radius, density, new[] { offset });
        }

        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            Vector2 h = new Vector2(width / 2, height / 2);
            return new Fixture(body, Fixture.ShapeType.Polygon, 0, density, new[]
            {
                offset - h, offset + new Vector2(h.X, -h.Y), offset + h, offset + new Vector2(-h.X, h.Y)
            });
        }

        public static Fixture AttachEdge(Vector2 start, Vector2 end, Body body)
        {
            return new Fixture(body, Fixture.ShapeType.Edge, 0, 0, new[] { start, end });
        }
    }
}
