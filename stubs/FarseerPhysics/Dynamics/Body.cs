// Stands in for Farseer Physics 3.3: a rigid body with its fixtures.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class Body
    {
        BodyType bodyType;
        Vector2 position;
        float rotation;
        Vector2 force;
        float torque;
        Vector2 localCenter;

        internal float InvMass;
        internal float InvInertia;

        internal Body(World world)
        {
            FixtureList = new List<Fixture>();
            Enabled = true;
            SleepingAllowed = true;
            world.AddBody(this);
        }

        #region properties
        public object UserData { get; set; }
        public List<Fixture> FixtureList { get; private set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }
        public float LinearDamping { get; set; }
        public float AngularDamping { get; set; }
        public bool SleepingAllowed { get; set; }
        public bool Enabled { get; set; }
        public float Mass { get; private set; }
        public float Rotation { get { return rotation; } }

        public BodyType BodyType
        {
            get { return bodyType; }
            // Only the mass is recomputed here. In Farseer the setter also clears forces and, for
            // a static body, zeroes its velocities.
            set
            {
                bodyType = value;
                ResetMass();
            }
        }

        public Vector2 Position
        {
            get { return position; }
            set { SetTransform(value, rotation); }
        }

        internal Vector2 WorldCenter
        {
            get { return GetWorldPoint(localCenter); }
        }
        #endregion

        #region methods
        public void SetTransform(Vector2 position, float angle)
        {
            this.position = position;
            rotation = angle;
            foreach (Fixture f in FixtureList)
                f.Synchronize();
        }

        public Vector2 GetWorldPoint(Vector2 localPoint)
        {
            return position + GetWorldVector(localPoint);
        }

        public Vector2 GetWorldVector(Vector2 localVector)
        {
            float c = (float)Math.Cos(rotation), s = (float)Math.Sin(rotation);
            return new Vector2(c * localVector.X - s * localVector.Y, s * localVector.X + c * localVector.Y);
        }

        public Vector2 GetLinearVelocityFromWorldPoint(Vector2 worldPoint)
        {
            Vector2 r = worldPoint - WorldCenter;
            return LinearVelocity + new Vector2(-AngularVelocity * r.Y, AngularVelocity * r.X);
        }

        public void ApplyForce(Vector2 force)
        {
            ApplyForce(force, WorldCenter);
        }

        public void ApplyForce(Vector2 force, Vector2 point)
        {
            if (bodyType != BodyType.Dynamic)
                return;
            this.force += force;
            torque += Cross(point - WorldCenter, force);
        }

        public void ApplyLinearImpulse(Vector2 impulse, Vector2 point)
        {
            if (bodyType != BodyType.Dynamic)
                return;
            LinearVelocity += impulse * InvMass;
            AngularVelocity += InvInertia * Cross(point - WorldCenter, impulse);
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        internal void AddFixture(Fixture fixture)
        {
            FixtureList.Add(fixture);
            fixture.Synchronize();
            ResetMass();
        }

        internal void ClearForces()
        {
            force = Vector2.Zero;
            torque = 0;
        }

        // forces and damping into the velocities
        internal void IntegrateVelocity(Vector2 gravity, float dt)
        {
            if (bodyType != BodyType.Dynamic)
                return;
            LinearVelocity += dt * (gravity + InvMass * force);
            AngularVelocity += dt * InvInertia * torque;
            LinearVelocity *= 1f / (1f + dt * LinearDamping);
            AngularVelocity *= 1f / (1f + dt * AngularDamping);
        }

        // moves the centre of mass by the velocities
        internal void IntegratePosition(float dt)
        {
            if (bodyType == BodyType.Static)
                return;
            Translate(WorldCenter + dt * LinearVelocity, rotation + dt * AngularVelocity);
        }

        // places the body so that its centre of mass is at center
        internal void Translate(Vector2 center, float angle)
        {
            rotation = angle;
            SetTransform(center - GetWorldVector(localCenter), angle);
        }

        // mass, centre of mass and rotational inertia from the fixtures' density and area
        void ResetMass()
        {
            float mass = 0, inertia = 0;
            Vector2 moment = Vector2.Zero;
            foreach (Fixture f in FixtureList)
            {
                float m, i;
                Vector2 c;
                if (f.Shape == Fixture.ShapeType.Circle)
                {
                    m = f.Density * MathHelper.Pi * f.Radius * f.Radius;
                    c = f.Vertices[0];
                    i = m * (0.5f * f.Radius * f.Radius + c.LengthSquared());
                }
                else if (f.Shape == Fixture.ShapeType.Polygon)
                {
                    // rectangle: corners 0 and 2 are opposite
                    Vector2 size = f.Vertices[2] - f.Vertices[0];
                    // Mass comes from the box spanned by corners 0 and 2, so only rectangles that
                    // are axis-aligned in body coordinates get the right area and inertia. Farseer
                    // works these out for any convex polygon.
                    m = f.Density * size.X * size.Y;
                    c = 0.5f * (f.Vertices[0] + f.Vertices[2]);
                    i = m * (size.LengthSquared() / 12f + c.LengthSquared());
                }
                else
                    continue;
                mass += m;
                inertia += i;
                moment += m * c;
            }
            localCenter = mass > 0 ? moment / mass : Vector2.Zero;
            Mass = mass;
            if (bodyType == BodyType.Dynamic)
            {
                if (mass <= 0)
                    mass = 1;
                InvMass = 1f / mass;
                inertia -= mass * localCenter.LengthSquared();
                InvInertia = inertia > 0 ? 1f / inertia : 0;
            }
            else
            {
                InvMass = 0;
                InvInertia = 0;
            }
        }
        #endregion
    }
}
