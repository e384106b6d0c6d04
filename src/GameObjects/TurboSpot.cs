/*
 * A static sensor disc in the physics world that glows and hands out turbo during an active ride.
 * Update sets IsActive and the light from the game controller's ride state. The sensor's collision
 * callback reads IsActive to decide whether a bully-driven bumper car gets the turbo. The
 * fixturesCollidingWith list, filled on collision and emptied on separation, keeps an ongoing
 * contact from firing twice. Destroy undoes what the constructor registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StickyBump.Screens;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using StickyBump.Others;
using StickyBump.Lighting;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using StickyBump.GameObjects.Car;
using StickyBump.Physics;

namespace StickyBump.GameObjects
{
    public class TurboSpot : Entity
    {
        private const float lightAlphaOn = 0.8f;

        Sprite sprite;
        Light light;
        Body body;
        public bool IsActive{ get; private set; }

        /// <summary>
        /// Fixtures whose contact was accepted and has not yet separated; each fixture is stored at
        /// most once.
        /// </summary>
        List<Fixture> fixturesCollidingWith;

        public TurboSpot(ScrGame scrGame, Vector2 position): base(scrGame)
        {
            // Z of -0.03 sets the draw depth of the attached sprite and light.
            this.Position = new Vector3(position, -0.03f);
            sprite = SpriteManager.AddSprite(ContentCentre.texTurboSpot);
            sprite.PixelSize = 0.5f;
            sprite.AttachTo(this);

            light = new Light(false, ContentCentre.BrushFactory.GetRoundBrush(100, 0.1f));
            light.color = new Color(73, 31, 254);
            light.Alpha = 1f;
            light.AttachTo(this);
            scrGame.LightEngine_.AddLight(light);
            // Starts dark; Update switches it on once the ride becomes active.
            light.IsOn = false;

            //body passive to be detected.
            body = BodyFactory.CreateBody(scrGame.PhysicsWorld);
            body.BodyType = BodyType.Static;
            body.UserData = this;
            body.SleepingAllowed = true;
            body.LinearDamping = 0f;
            // Physics runs in meters, so the engine position is scaled by FLAT_REDBALL_TO_METERS
            // before placing the body.
            body.SetTransform(new Vector2(X, Y) * PhysicsManager.FLAT_REDBALL_TO_METERS, RotationZ);

            // The radius is 90% of the sprite's ScaleX, so the detection disc sits a little inside
            // the drawn sprite.
            Fixture f = FixtureFactory.AttachCircle(sprite.ScaleX * 0.9f * PhysicsManager.FLAT_REDBALL_TO_METERS, 1f, body);

            f.Restitution = 0.0f;
            f.Friction = 0.0f;
            f.OnCollision += OnCollision;
            f.OnSeparation += OnSeparation;
            // As a sensor it reports contacts but pushes nothing, which makes restitution and
            // friction irrelevant.
            f.IsSensor = true;

            fixturesCollidingWith = new List<Fixture>(10);

            IsActive = false;
        }

        public override void Update()
        {
            base.Update();

            IsActive = scrGame.GameController.RideState == ScrGame.RideStates.Active;
            light.IsOn = IsActive;
        }

        public override void Destroy()
        {
            SpriteManager.RemoveSprite(sprite);
            scrGame.LightEngine_.RemoveLight(light);
            light.Destroy();
            // FixtureList[0] is the single circle attached in the constructor.
            body.FixtureList[0].OnCollision -= OnCollision;
            body.FixtureList[0].OnSeparation -= OnSeparation;
            this.scrGame.PhysicsWorld.RemoveBody(this.body);

            fixturesCollidingWith.Clear();

            base.Destroy();
        }

        private bool OnCollision(Fixture us, Fixture other, Contact contact)
        {
            bool accept = true;

            // Turbo is given only while active, only to a car with a bully controller, and only
            // when no fixture of that car's body is already recorded.
            if (IsActive
                && other.Body.UserData is BumperCar)
            {
                if (((BumperCar)other.Body.UserData).controllingPlayer != null
                    && ((BumperCar)other.Body.UserData).controllingPlayer.IsBully
                    && fixturesCollidingWith.Count(o => o.Body.Equals(other.Body)) == 0)
                {
                    // If the player reports that it handled the turbo spot, the contact is
                    // rejected.
                    accept = !((BumperCar)other.Body.UserData).controllingPlayer.CollisionWithTurboSpot(this);
                }
            }

            // Only accepted contacts are recorded, so a rejected car is checked again on its next
            // contact.
            if (accept
                && !fixturesCollidingWith.Contains(other))
            {
                fixturesCollidingWith.Add(other);
            }
                

            return accept;
        }

        private void OnSeparation(Fixture us, Fixture other)
        {
            if (fixturesCollidingWith.Contains(other))
            {
                fixturesCollidingWith.Remove(other);
            }
        }
    }
}
