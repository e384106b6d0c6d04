// Stands in for Farseer Physics 3.3: the narrow phase (circles, polygons and edges).
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    internal static class Collide
    {
        // fills the contact's normal (from A to B), points and depths; true when the fixtures overlap
        public static bool Fixtures(Contact contact)
        {
            // Points and the normal are worked out in world coordinates, and each pair without a
            // circle, edge with edge included, goes through PolygonPolygon. Farseer instead keeps
            // local points in its manifold and makes no contact between two edges.
            Fixture a = contact.FixtureA, b = contact.FixtureB;
            Manifold m = contact.Manifold;
            m.PointCount = 0;
            bool aRound = a.Shape == Fixture.ShapeType.Circle, bRound = b.Shape == Fixture.ShapeType.Circle;
            if (aRound && bRound)
            {
                Vector2 d = b.WorldVertices[0] - a.WorldVertices[0];
                float dist = d.Length(), r = a.Radius + b.Radius;
                if (dist >= r)
                    return false;
                contact.Normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
                AddPoint(m, a.WorldVertices[0] + contact.Normal * (a.Radius - (r - dist) / 2), r - dist);
            }
            else if (aRound || bRound)
            {
                Fixture circle = aRound ? a : b;
                if (!CirclePolygon(aRound ? b : a, circle.WorldVertices[0], circle.Radius, m, out contact.Normal))
                    return false;
                if (aRound)
                    contact.Normal = -contact.Normal;
            }
            else if (!PolygonPolygon(a, b, m, out contact.Normal))
                return false;
            return m.PointCount > 0;
        }

        static void AddPoint(Manifold m, Vector2 point, float depth)
        {
            m.Points[m.PointCount].Point = point;
            m.Points[m.PointCount].Depth = depth;
            m.PointCount++;
        }

        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float t = MathHelper.Clamp(Vector2.Dot(p - a, e) / e.LengthSquared(), 0, 1);
            return a + t * e;
        }

        // normal from the polygon (or edge) to the circle
        static bool CirclePolygon(Fixture p, Vector2 c, float r, Manifold m, out Vector2 normal)
        {
            Vector2[] v = p.WorldVertices, n = p.WorldNormals;
            int count = v.Length, face = 0;
            float maxSep = float.MinValue;
            for (int i = 0; i < count; i++)
            {
                float s = Vector2.Dot(n[i], c - v[i]);
                if (s > maxSep)
                {
                    maxSep = s;
                    face = i;
                }
            }
            normal = n[face];
            if (maxSep > r)
                return false;
            if (maxSep <= 0)
            {
                // the centre is inside
                AddPoint(m, c - normal * r, r - maxSep);
                return true;
            }
            Vector2 closest = v[0];
            float best = float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                Vector2 q = ClosestOnSegment(c, v[i], v[(i + 1) % count]);
                float d = (c - q).LengthSquared();
                if (d < best)
                {
                    best = d;
                    closest = q;
                }
            }
            if (best >= r * r)
                return false;
            float dist = (float)System.Math.Sqrt(best);
            if (dist > 1e-6f)
                normal = (c - closest) / dist;
            AddPoint(m, closest, r - dist);
            return true;
        }

        // the largest gap between p's faces and q's corners
        static float MaxSeparation(Fixture p, Fixture q, out int face)
        {
            face = 0;
            float max = float.MinValue;
            for (int i = 0; i < p.WorldVertices.Length; i++)
            {
                float min = float.MaxValue;
                foreach (Vector2 w in q.WorldVertices)
                    min = System.Math.Min(min, Vector2.Dot(p.WorldNormals[i], w - p.WorldVertices[i]));
                if (min > max)
                {
                    max = min;
                    face = i;
                }
            }
            return max;
        }

        // separating axes; the incident face of one clipped by the reference face of the other
        static bool PolygonPolygon(Fixture a, Fixture b, Manifold m, out Vector2 normal)
        {
            normal = Vector2.Zero;
            int faceA, faceB;
            // Polygons count here with no skin, so faces only touch once corners actually cross
            // them. Farseer gives each polygon a small radius around it.
            float sepA = MaxSeparation(a, b, out faceA);
            if (sepA > 0)
                return false;
            float sepB = MaxSeparation(b, a, out faceB);
            if (sepB > 0)
                return false;
            bool flip = sepB > sepA + 0.001f;
            Fixture reference = flip ? b : a, incident = flip ? a : b;
            int face = flip ? faceB : faceA;
            int count = reference.WorldVertices.Length;
            Vector2 r1 = reference.WorldVertices[face], r2 = reference.WorldVertices[(face + 1) % count];
            Vector2 n = reference.WorldNormals[face];

            int inc = 0;
            float most = float.MaxValue;
            for (int i = 0; i < incident.WorldNormals.Length; i++)
            {
                float d = Vector2.Dot(n, incident.WorldNormals[i]);
                if (d < most)
                {
                    most = d;
                    inc = i;
                }
            }
            Vector2 p1 = incident.WorldVertices[inc], p2 = incident.WorldVertices[(inc + 1) % incident.WorldVertices.Length];
            Vector2 t = Vector2.Normalize(r2 - r1);
            if (!Clip(ref p1, ref p2, t, Vector2.Dot(t, r1)) || !Clip(ref p1, ref p2, -t, -Vector2.Dot(t, r2)))
                return false;
            foreach (Vector2 p in new[] { p1, p2 })
            {
                float sep = Vector2.Dot(n, p - r1);
                if (sep <= 0)
                    AddPoint(m, p - n * (sep / 2), -sep);
            }
            normal = flip ? -n : n;
            return true;
        }

        // keeps the part of the segment where dot(t, p) >= offset
        static bool Clip(ref Vector2 p1, ref Vector2 p2, Vector2 t, float offset)
        {
            float d1 = Vector2.Dot(t, p1) - offset, d2 = Vector2.Dot(t, p2) - offset;
            if (d1 < 0 && d2 < 0)
                return false;
            if (d1 < 0)
                p1 = p1 + (p2 - p1) * (d1 / (d1 - d2));
            else if (d2 < 0)
                p2 = p2 + (p1 - p2) * (d2 / (d2 - d1));
            return true;
        }
    }
}
