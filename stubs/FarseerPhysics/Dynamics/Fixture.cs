// Stands in for Farseer Physics 3.3: a shape (circle, polygon or edge) attached to a body.
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public delegate bool OnCollisionEventHandler(Fixture us, Fixture other, Contact contact);
    public delegate void OnSeparationEventHandler(Fixture us, Fixture other);
    public delegate void AfterCollisionEventHandler(Fixture us, Fixture other, Contact contact);

    public class Fixture
    {
        internal enum ShapeType { Circle, Polygon, Edge }

        static int nextId;

        public Body Body { get; private set; }
        public float Restitution { get; set; }
        public float Friction { get; set; }
        public bool IsSensor { get; set; }

        public OnCollisionEventHandler OnCollision;
        public OnSeparationEventHandler OnSeparation;
        public AfterCollisionEventHandler AfterCollision;

        internal readonly int Id;
        internal readonly ShapeType Shape;
        internal readonly float Radius;
        internal readonly float Density;
        // circle: the centre; polygon: counter-clockwise corners; edge: its two ends (body coordinates)
        internal readonly Vector2[] Vertices;
        internal readonly Vector2[] WorldVertices;
        internal readonly Vector2[] WorldNormals;
        internal AABB Aabb;

        internal Fixture(Body body, ShapeType shape, float radius, float density, Vector2[] vertices)
        {
            Id = nextId++;
            Body = body;
            Shape = shape;
            Radius = radius;
            Density = density;
            Vertices = vertices;
            WorldVertices = new Vector2[vertices.Length];
            WorldNormals = new Vector2[vertices.Length];
            Friction = 0.2f;
            body.AddFixture(this);
        }

        /// <summary>
        /// childIndex is ignored and the one box from Synchronize is returned. Farseer returns the
        /// box of the proxy at that index, which matters for shapes with several children, such as
        /// loops.
        /// </summary>
        public void GetAABB(out AABB aabb, int childIndex)
        {
            aabb = Aabb;
        }

        // world vertices, face normals and the bounding box from the body's transform
        internal void Synchronize()
        {
            Vector2 min = new Vector2(float.MaxValue), max = new Vector2(float.MinValue);
            for (int i = 0; i < Vertices.Length; i++)
            {
                WorldVertices[i] = Body.GetWorldPoint(Vertices[i]);
                min = Vector2.Min(min, WorldVertices[i]);
                max = Vector2.Max(max, WorldVertices[i]);
            }
            if (Shape != ShapeType.Circle)
            {
                for (int i = 0; i < Vertices.Length; i++)
                {
                    Vector2 e = WorldVertices[(i + 1) % Vertices.Length] - WorldVertices[i];
                    WorldNormals[i] = Vector2.Normalize(new Vector2(e.Y, -e.X));
                }
            }
            Aabb.LowerBound = min - new Vector2(Radius);
            Aabb.UpperBound = max + new Vector2(Radius);
        }
    }
}
