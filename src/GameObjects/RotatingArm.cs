/*
 * Kinematic arena arm whose sprite, light and two siren lights follow a Farseer body that the arm
 * spins itself. Each frame it copies the body's angle to the entity and ramps the angular velocity
 * toward a target set by the ride state. After each ride ends it reverses its spin direction, so
 * consecutive rides turn opposite ways. Destroy removes the sprite, the light, the body and both
 * sirens.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;
using Microsoft.Xna.Framework;
using FlatRedBall;
using System;
using StickyBump.Others;

using StickyBump.Screens;
using StickyBump.Lighting;
using StickyBump.Physics;

namespace StickyBump.GameObjects
{
    // Rotating arm in the arena that turns while the ride is active
    public class RotatingArm : Entity
    {
        #region members
        const float lightAlphaOn = 0.8f;
        const float rotationSpeed = 2f;
		
        int directionFactor;

        Body body;
        FlatRedBall.Sprite sprite;
        Light light;

        SirenLight leftSiren;
        SirenLight rightSiren;

        float rotationSpeedTarget;
        #endregion

        #region construction

        public RotatingArm(ScrGame scrGame, Vector2 position, int rotatorNr)
            : base(scrGame)
        {
            Position = new Vector3(position, -.01f);
            sprite = SpriteManager.AddSprite(ContentCentre.texRotatingArm);
            sprite.PixelSize = 0.5f;
            sprite.AttachTo(this, false);

            light = new Light(false, StickyBump.Others.ContentCentre.texRotatingArmLights);
            light.AttachTo(this, false);
            scrGame.LightEngine_.AddLight(light);

            // As a kinematic body it moves only by the velocity that Update sets, not by
            // collisions. Sleeping is disabled so that velocity keeps applying.
            body = BodyFactory.CreateBody(this.scrGame.PhysicsWorld);
            body.BodyType = BodyType.Kinematic;
            body.UserData = this;
            body.SleepingAllowed = false;
            // Physics works in meters, so the pixel position is scaled by the shared conversion
            // factor before the body is placed.
            body.SetTransform(new Vector2(X, Y) * PhysicsManager.FLAT_REDBALL_TO_METERS, RotationZ);
            
            Fixture circleFloorFixture = FixtureFactory.AttachCircle(1.5500001f, 1f, body);
            circleFloorFixture.Restitution = .1f;
            circleFloorFixture.Friction = 1f;

            Fixture armFixture = FixtureFactory.AttachRectangle(19.1f, 1.2f, 1f, Vector2.Zero, body);
            armFixture.Restitution = circleFloorFixture.Restitution;
            armFixture.Friction = circleFloorFixture.Friction;

            //sirens
            leftSiren = new SirenLight(scrGame, new Vector2(X - 184f, Y));
            // Attaching with true keeps each siren's 184-pixel offset to either side as its
            // relative position, so both sirens turn with the arm.
            leftSiren.AttachTo(this, true);
            rightSiren = new SirenLight(scrGame, new Vector2(X + 184f, Y));
            rightSiren.AttachTo(this, true);

            leftSiren.SetRotation(true);
            rightSiren.SetRotation(true);

            // Even rotator numbers start with direction -1 and odd ones with +1, so neighbouring
            // rotator numbers spin opposite ways.
            directionFactor = rotatorNr % 2 == 0 ? -1 : 1;
            rotationSpeedTarget = 0;
        }
        #endregion

        #region methods

        public override void Update()
        {
            base.Update();
            // The body owns the angle; copying it every frame keeps the sprite and the attached
            // lights in step with physics.
            RotationZ = body.Rotation;

            //check if boosting
            if (scrGame.GameController.RideState == ScrGame.RideStates.Active && rotationSpeedTarget == 0)
            {
                // The ride has just become active, so the target is 2 times the direction, for
                // example -2 for an even rotator. The zero-target check makes this run only once
                // per ride.
                rotationSpeedTarget = rotationSpeed * directionFactor;
            }
            else if (scrGame.GameController.RideState != ScrGame.RideStates.Active && rotationSpeedTarget != 0)
            {
                rotationSpeedTarget = 0;
                // The ride has ended, so the arm coasts toward a stop and the direction is flipped
                // for the next ride. The nonzero check makes the flip happen once per ride.
                directionFactor *= -1;
            }

            //set physics
            const float rotateAcceleration = 1f;

            // The velocity moves toward the target by 1 per second of frame time and is clamped so
            // it never overshoots. At 60 frames per second that is about 0.0167 per frame, so
            // going from 0 to 2 takes about two seconds.
            if (body.AngularVelocity < rotationSpeedTarget)
            {
                body.AngularVelocity = Math.Min(
                body.AngularVelocity + rotateAcceleration * TimeManager.SecondDifference, rotationSpeedTarget);
            }
            else if (body.AngularVelocity > rotationSpeedTarget)
            {
                body.AngularVelocity = Math.Max(
                body.AngularVelocity - rotateAcceleration * TimeManager.SecondDifference, rotationSpeedTarget);
            }
        }

        public override void Destroy()
        {
            SpriteManager.RemoveSprite(sprite);

            scrGame.LightEngine_.RemoveLight(light);
            light.Destroy();

            scrGame.PhysicsWorld.RemoveBody(body);

            // The sirens are separate entities, so they are ordered to destroy themselves rather
            // than being torn down here.
            leftSiren.OrderDestroy();
            rightSiren.OrderDestroy();

            base.Destroy();
        }
        #endregion
    }
}
