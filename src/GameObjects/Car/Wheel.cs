using System;

using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace StickyBump.GameObjects.Car
{
    /// <summary>
    /// A wheel of a bumper car: it pushes the car at its anchor and keeps that point from sliding sideways.
    /// The wheel body only follows the anchor (for showing it), the forces go to the car body.
    /// </summary>
    public class Wheel
    {
        // part of the sideways slide cancelled each step, times the friction
        private const float sideGrip = 0.1f;

        private World world;
        private Body carBody;
        private Vector2 localAnchor;
        private float friction;

        // relative to the car, 0 is straight ahead
        private float steerRotation;

        public Body WheelBody { get; private set; }

        public Wheel(World world, Body carBody, Vector2 localAnchor, float friction, float width, float height)
        {
            this.world = world;
            this.carBody = carBody;
            this.localAnchor = localAnchor;
            this.friction = friction;
            steerRotation = 0.0f;

            // width and height only size the debug sprites: the wheel has no shape of its own
            WheelBody = BodyFactory.CreateBody(world);
            WheelBody.SetTransform(carBody.GetWorldPoint(localAnchor), carBody.Rotation);
        }

        /// <summary>
        /// Turns the wheel towards a world angle (0 is along the x axis), all the way round if need be.
        /// </summary>
        public void SetSteerRotation(float worldAngle)
        {
            steerRotation = worldAngle - MathHelper.PiOver2 - carBody.Rotation;
        }

        public void Update(float driveForce)
        {
            float rotation = carBody.Rotation + steerRotation;
            Vector2 point = carBody.GetWorldPoint(localAnchor);
            WheelBody.SetTransform(point, rotation);

            Vector2 forward = new Vector2(-(float)Math.Sin(rotation), (float)Math.Cos(rotation));
            Vector2 side = new Vector2(forward.Y, -forward.X);

            if (driveForce != 0.0f)
                carBody.ApplyForce(forward * driveForce, point);

            float slide = Vector2.Dot(carBody.GetLinearVelocityFromWorldPoint(point), side);
            carBody.ApplyLinearImpulse(side * (-slide * carBody.Mass * friction * sideGrip), point);
        }

        public void Destroy()
        {
            world.RemoveBody(WheelBody);
        }
    }
}
