// Stands in for Farseer Physics 3.3: the world that steps the bodies.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        const int velocityIterations = 8;
        const float restitutionThreshold = 0.5f;
        const float slop = 0.005f;
        const float correction = 0.5f;

        Vector2 gravity;
        List<Body> bodies = new List<Body>();
        List<Body> removed = new List<Body>();
        List<Fixture> fixtures = new List<Fixture>();
        Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        List<Contact> changed = new List<Contact>();
        List<Contact> solved = new List<Contact>();
        Contact probe = new Contact(null, null);
        bool stepping;

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
        }

        public void Step(float dt)
        {
            stepping = true;
            // Every enabled body is integrated on each step because this stub has no sleeping,
            // unlike Farseer, which skips bodies that have come to rest and fallen asleep.
            for (int i = 0; i < bodies.Count; i++)
                if (bodies[i].Enabled)
                    bodies[i].IntegrateVelocity(gravity, dt);

            FindContacts();
            RaiseBeginAndEnd();

            solved.Clear();
            foreach (Contact c in contacts.Values)
                if (c.Touching && c.Enabled && !c.FixtureA.IsSensor && !c.FixtureB.IsSensor
                    && c.FixtureA.Body.Enabled && c.FixtureB.Body.Enabled)
                    solved.Add(c);
            foreach (Contact c in solved)
                Prepare(c);
            for (int i = 0; i < velocityIterations; i++)
                foreach (Contact c in solved)
                    Solve(c);

            // Positions advance with no time-of-impact pass, so a fast body can pass through a
            // thin one, unlike Farseer, whose continuous collision catches bullets and hits on
            // static bodies.
            for (int i = 0; i < bodies.Count; i++)
                if (bodies[i].Enabled)
                    bodies[i].IntegratePosition(dt);
            foreach (Contact c in solved)
                Separate(c);

            foreach (Contact c in solved)
            {
                if (c.FixtureA.AfterCollision != null)
                    c.FixtureA.AfterCollision(c.FixtureA, c.FixtureB, c);
                if (c.FixtureB.AfterCollision != null)
                    c.FixtureB.AfterCollision(c.FixtureB, c.FixtureA, c);
            }
            stepping = false;
            foreach (Body b in removed)
                bodies.Remove(b);
            removed.Clear();
        }

        public void ClearForces()
        {
            foreach (Body b in bodies)
                b.ClearForces();
        }

        public void RemoveBody(Body body)
        {
            if (stepping)
                removed.Add(body);
            else
                bodies.Remove(body);
        }

        public void QueryAABB(Func<Fixture, bool> callback, ref AABB aabb)
        {
            foreach (Body b in bodies)
                if (b.Enabled)
                    foreach (Fixture f in b.FixtureList)
                        if (f.Aabb.Overlaps(ref aabb) && !callback(f))
                            return;
        }

        internal void AddBody(Body body)
        {
            bodies.Add(body);
        }

        #region contacts
        // every pair of overlapping boxes with a dynamic body, not on one body; notes the pairs that begin or stop touching
        void FindContacts()
        {
            fixtures.Clear();
            foreach (Body b in bodies)
                if (b.Enabled)
                    fixtures.AddRange(b.FixtureList);
            foreach (Contact c in contacts.Values)
                c.Seen = false;
            changed.Clear();
            // Every enabled fixture is box-tested against every later one, about n²/2 checks per
            // step, where Farseer takes candidate pairs from its dynamic-tree broad phase.
            for (int i = 0; i < fixtures.Count; i++)
            {
                Fixture a = fixtures[i];
                for (int j = i + 1; j < fixtures.Count; j++)
                {
                    Fixture b = fixtures[j];
                    if (a.Body == b.Body || (a.Body.BodyType != BodyType.Dynamic && b.Body.BodyType != BodyType.Dynamic)
                        || !a.Aabb.Overlaps(ref b.Aabb))
                        continue;
                    long key = a.Id < b.Id ? ((long)a.Id << 32) | (uint)b.Id : ((long)b.Id << 32) | (uint)a.Id;
                    Contact c;
                    if (!contacts.TryGetValue(key, out c))
                    {
                        c = new Contact(a, b);
                        contacts.Add(key, c);
                    }
                    c.Seen = true;
                    if (Collide.Fixtures(c) != c.Touching)
                        changed.Add(c);
                }
            }
            List<long> gone = null;
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                if (pair.Value.Seen)
                    continue;
                if (pair.Value.Touching)
                    changed.Add(pair.Value);
                if (gone == null)
                    gone = new List<long>();
                gone.Add(pair.Key);
            }
            if (gone != null)
                foreach (long key in gone)
                    contacts.Remove(key);
        }

        void RaiseBeginAndEnd()
        {
            foreach (Contact c in changed)
            {
                Fixture a = c.FixtureA, b = c.FixtureB;
                c.Touching = !c.Touching;
                if (c.Touching)
                {
                    c.Enabled = true;
                    if (a.OnCollision != null)
                        foreach (OnCollisionEventHandler handler in a.OnCollision.GetInvocationList())
                            c.Enabled &= handler(a, b, c);
                    if (b.OnCollision != null)
                        foreach (OnCollisionEventHandler handler in b.OnCollision.GetInvocationList())
                            c.Enabled &= handler(b, a, c);
                }
                else
                {
                    if (a.OnSeparation != null)
                        a.OnSeparation(a, b);
                    if (b.OnSeparation != null)
                        b.OnSeparation(b, a);
                }
            }
        }
        #endregion

        #region solver
        void Prepare(Contact c)
        {
            Body a = c.FixtureA.Body, b = c.FixtureB.Body;
            Vector2 n = c.Normal, t = new Vector2(-n.Y, n.X);
            Vector2 ca = a.WorldCenter, cb = b.WorldCenter;
            c.Restitution = Math.Max(c.FixtureA.Restitution, c.FixtureB.Restitution);
            c.Friction = (float)Math.Sqrt(c.FixtureA.Friction * c.FixtureB.Friction);
            for (int i = 0; i < c.Manifold.PointCount; i++)
            {
                ManifoldPoint p = c.Manifold.Points[i];
                p.RA = p.Point - ca;
                p.RB = p.Point - cb;
                // There is no warm starting: each accumulated impulse restarts at zero every step,
                // where Farseer by default carries the previous step's impulses into the first
                // velocity pass.
                p.NormalImpulse = 0;
                p.TangentImpulse = 0;
                p.NormalMass = EffectiveMass(a, b, p.RA, p.RB, n);
                p.TangentMass = EffectiveMass(a, b, p.RA, p.RB, t);
                float vn = Vector2.Dot(RelativeVelocity(a, b, p.RA, p.RB), n);
                p.Bias = vn < -restitutionThreshold ? -c.Restitution * vn : 0;
                c.Manifold.Points[i] = p;
            }
        }

        static float EffectiveMass(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 dir)
        {
            float ka = Body.Cross(ra, dir), kb = Body.Cross(rb, dir);
            float k = a.InvMass + b.InvMass + a.InvInertia * ka * ka + b.InvInertia * kb * kb;
            return k > 0 ? 1f / k : 0;
        }

        static Vector2 RelativeVelocity(Body a, Body b, Vector2 ra, Vector2 rb)
        {
            return b.LinearVelocity + new Vector2(-b.AngularVelocity * rb.Y, b.AngularVelocity * rb.X)
                - a.LinearVelocity - new Vector2(-a.AngularVelocity * ra.Y, a.AngularVelocity * ra.X);
        }

        static void Apply(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 impulse)
        {
            a.LinearVelocity -= a.InvMass * impulse;
            a.AngularVelocity -= a.InvInertia * Body.Cross(ra, impulse);
            b.LinearVelocity += b.InvMass * impulse;
            b.AngularVelocity += b.InvInertia * Body.Cross(rb, impulse);
        }

        // one pass of impulses: friction within the cone, then the normal impulse that never pulls
        void Solve(Contact c)
        {
            Body a = c.FixtureA.Body, b = c.FixtureB.Body;
            Vector2 n = c.Normal, t = new Vector2(-n.Y, n.X);
            for (int i = 0; i < c.Manifold.PointCount; i++)
            {
                ManifoldPoint p = c.Manifold.Points[i];
                float old = p.TangentImpulse, max = c.Friction * p.NormalImpulse;
                p.TangentImpulse = MathHelper.Clamp(old - p.TangentMass * Vector2.Dot(RelativeVelocity(a, b, p.RA, p.RB), t), -max, max);
                Apply(a, b, p.RA, p.RB, (p.TangentImpulse - old) * t);

                old = p.NormalImpulse;
                p.NormalImpulse = Math.Max(0, old + p.NormalMass * (p.Bias - Vector2.Dot(RelativeVelocity(a, b, p.RA, p.RB), n)));
                Apply(a, b, p.RA, p.RB, (p.NormalImpulse - old) * n);
                c.Manifold.Points[i] = p;
            }
        }

        // pushes the pair apart along the normal by part of the depth left after moving
        void Separate(Contact c)
        {
            Body a = c.FixtureA.Body, b = c.FixtureB.Body;
            float invMass = a.InvMass + b.InvMass;
            if (invMass == 0)
                return;
            probe.FixtureA = c.FixtureA;
            probe.FixtureB = c.FixtureB;
            if (!Collide.Fixtures(probe))
                return;
            float depth = 0;
            for (int i = 0; i < probe.Manifold.PointCount; i++)
                depth = Math.Max(depth, probe.Manifold.Points[i].Depth);
            Vector2 push = probe.Normal * (correction * Math.Max(0, depth - slop) / invMass);
            // One pass moves the bodies only along the normal and keeps their rotation, where
            // Farseer runs several position iterations that can also turn the bodies.
            if (a.InvMass > 0)
                a.Translate(a.WorldCenter - push * a.InvMass, a.Rotation);
            if (b.InvMass > 0)
                b.Translate(b.WorldCenter + push * b.InvMass, b.Rotation);
        }
        #endregion
    }
}
