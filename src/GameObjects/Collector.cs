/*
 * A collector cell entity: a hatch sprite, a pylon animation sprite that can spin, an orange light
 * and a static circular sensor body, all at one grid position. SwitchState sets the look of the
 * three states, and Update then eases the light's alpha toward a target that follows the pylon
 * animation frame while Enabled, and eases the pylon's spin speed toward its target in every
 * state. The sensor's OnCollision hands a car's first touch to that car's controlling player and
 * keeps a list of overlapping fixtures, which OnSeparation trims. Destroy removes the sprites, the
 * light and the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using StickyBump.GameObjects.Car;
using StickyBump.Lighting;
using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using StickyBump.Others;
using StickyBump.Physics;
using Microsoft.Xna.Framework;

namespace StickyBump.GameObjects
{
    public class Collector : Entity
    {
        /// <summary>
        /// Light alpha while enabled and lit, and spin speed in radians per second whose sign
        /// SwitchState picks at random.
        /// </summary>
        const float lightAlphaOn = 0.8f;
        const float rotationSpeed = 3f;

        public enum CollectorStates { CompletelyOff, Disabled, Enabled };
        CollectorStates collectorState;
        public CollectorStates CollectorState { get { return this.collectorState; } }

        FlatRedBall.Sprite spriteHatch;
        FlatRedBall.Sprite spritePylon;
        Light light;

        Body body;
        /// <summary>
        /// Fixtures overlapping the sensor whose touch the player did not take; used to report each
        /// car only on its first contact.
        /// </summary>
        List<Fixture> fixturesCollidingWith;

        /// <summary>
        /// Targets that Update approaches at a fixed rate per second rather than jumping to.
        /// </summary>
        float lightAlphaTarget, rotationTarget;

        Microsoft.Xna.Framework.Graphics.Texture2D lightOnTexture;
        
        public Collector(Screens.ScrGame scrGame, Vector2 position)
            : base(scrGame)
        {
            Position = new Vector3(position, -0.03f);

            spriteHatch = FlatRedBall.SpriteManager.AddSprite(ContentCentre.texCollectorHatchOff);
            spriteHatch.PixelSize = 0.5f;
            spriteHatch.AttachTo(this, false);

            spritePylon = FlatRedBall.SpriteManager.AddSprite(ContentCentre.aniCollectorPylon);
            spritePylon.Animate = false;
            spritePylon.PixelSize = 0.5f;
            spritePylon.Z = 0.001f;
            spritePylon.AttachTo(this, false);

            rotationTarget = 0f;

            lightOnTexture = ContentCentre.BrushFactory.GetRoundBrush(200, 0.5f);
            this.light = new Light(false, ContentCentre.texCollectorOffLight);
            this.light.color = new Color(1f, 0.5f, 0f);
            this.light.Alpha = 0f;
            this.light.AttachTo(this, false);
            this.scrGame.LightEngine_.AddLight(this.light);

            lightAlphaTarget = this.light.Alpha;

            /// Adding Physics
            this.body = BodyFactory.CreateBody(this.scrGame.PhysicsWorld);
            this.body.BodyType = BodyType.Static;
            this.body.UserData = this;
            this.body.SleepingAllowed = true;
            this.body.LinearDamping = 0f;
            this.body.SetTransform(new Vector2(this.X, this.Y) * PhysicsManager.FLAT_REDBALL_TO_METERS, this.RotationZ);
            // Sensor radius is 90% of the hatch's half width (ScaleX), converted to meters; as a
            // sensor it reports overlaps without pushing cars.
            Fixture fixture = FixtureFactory.AttachCircle(spriteHatch.ScaleX * 0.9f * PhysicsManager.FLAT_REDBALL_TO_METERS, 1f, this.body);
            fixture.Restitution = 0f;
            fixture.Friction = 0f;
            fixture.OnCollision += OnCollision;
            fixture.OnSeparation += OnSeparation;
            fixture.IsSensor = true;

            this.fixturesCollidingWith = new List<Fixture>(10);

            // Starts CompletelyOff, with light alpha 0 and OnCollision ignoring cars until
            // SwitchState is called.
            this.collectorState = CollectorStates.CompletelyOff;
        }

        public override void Update()
        {
            base.Update();

            float alphaSpeedPerSecond;

            if (CollectorState == CollectorStates.Enabled)
            {
                // Light is on only while the animation shows frame 1 or 2 of the first chain, so
                // it blinks with the pylon animation.
                if (this.spritePylon.Texture == this.spritePylon.AnimationChains[0][2].Texture
                || this.spritePylon.Texture == this.spritePylon.AnimationChains[0][1].Texture)
                    lightAlphaTarget = lightAlphaOn;
                else
                    lightAlphaTarget = 0;


                // At 1.5 per second, going from 0 to 0.8 takes about 0.53 s; Min and Max stop it
                // overshooting the target.
                alphaSpeedPerSecond = 1.5f;
                if (this.light.Alpha < lightAlphaTarget)
                    this.light.Alpha = Math.Min(this.light.Alpha + alphaSpeedPerSecond * TimeManager.SecondDifference, lightAlphaTarget);
                else if (this.light.Alpha > lightAlphaTarget)
                    this.light.Alpha = Math.Max(this.light.Alpha - alphaSpeedPerSecond * TimeManager.SecondDifference, lightAlphaTarget);
            }

            // Spin speed changes by 1 per second, so reaching ±3 from rest takes 3 s, and it winds
            // down the same way after a switch to a target of 0.
            float rotationSpeedPerSecond = 1f;
            if (this.spritePylon.RelativeRotationZVelocity < rotationTarget)
                this.spritePylon.RelativeRotationZVelocity = Math.Min(this.spritePylon.RelativeRotationZVelocity + rotationSpeedPerSecond * TimeManager.SecondDifference, rotationTarget);
            else if (this.spritePylon.RelativeRotationZVelocity > rotationTarget)
                this.spritePylon.RelativeRotationZVelocity = Math.Max(this.spritePylon.RelativeRotationZVelocity - rotationSpeedPerSecond * TimeManager.SecondDifference, rotationTarget);
        }

        public override void Destroy()
        {
            FlatRedBall.SpriteManager.RemoveSprite(this.spriteHatch);
            FlatRedBall.SpriteManager.RemoveSprite(this.spritePylon);

            this.scrGame.LightEngine_.RemoveLight(this.light);
            this.light.Destroy();

            // The constructor attached a single fixture, so index 0 is the one whose handlers were
            // added.
            this.body.FixtureList[0].OnCollision -= OnCollision;
            this.body.FixtureList[0].OnSeparation -= OnSeparation;
            this.scrGame.PhysicsWorld.RemoveBody(this.body);
            this.fixturesCollidingWith.Clear();

            base.Destroy();
        }

        /// <summary>
        /// Returning false tells the physics engine to disable this contact.
        /// </summary>
        bool OnCollision(Fixture us, Fixture other, Contact contact)
        {
            // The player is told only when the collector is not CompletelyOff, the body belongs to
            // a car with a controlling player, and no fixture of that same car body is already
            // listed; matching by body keeps a car with several fixtures from being reported
            // twice. The result is the inverse of the player's answer.
            bool result = true;

            // Don't hit the wall, missing part of car. Check whether the Object is not alreay in fixtures
            if ( collectorState != CollectorStates.CompletelyOff
                 && other.Body.UserData is BumperCar
                 && ((BumperCar)other.Body.UserData).controllingPlayer != null
                 && fixturesCollidingWith.Count(o => other.Body.Equals(o.Body)) == 0)
                result = !((BumperCar)other.Body.UserData).controllingPlayer.CollisionWithCollector(this);

            /// Event for collision in case of Sticky switched into Bully
            if (result && !fixturesCollidingWith.Contains(other))
                this.fixturesCollidingWith.Add(other);

            return result;
        }
        void OnSeparation(Fixture us, Fixture other)
        {
            if (this.fixturesCollidingWith.Contains(other))
                this.fixturesCollidingWith.Remove(other);
        }

        public void SwitchState(CollectorStates newState)
        {
            switch (newState)
            {
                case CollectorStates.CompletelyOff:
                    this.spriteHatch.Texture = ContentCentre.texCollectorHatchOff;
                    this.spritePylon.CurrentFrameIndex = 0;
                    this.spritePylon.Animate = false;
                    this.rotationTarget = 0f;
                    this.light.IsOn = false;
                    break;
                case CollectorStates.Disabled:
                    this.spriteHatch.Texture = ContentCentre.texCollectorHatchOff;
                    // Shows the chain's last frame frozen, with a dim 0.5 light that Update leaves
                    // alone because it only fades while Enabled.
                    this.spritePylon.CurrentFrameIndex = this.spritePylon.AnimationChains[0].Count-1;
                    this.spritePylon.Animate = false;
                    this.rotationTarget = 0f;
                    this.light.Alpha = 0.5f;
                    this.light.IsOn = true;
                    this.light.Texture = ContentCentre.texCollectorOffLight;
                    break;
                case CollectorStates.Enabled:
                    this.spriteHatch.Texture = ContentCentre.texCollectorHatchEn;
                    // Restarts the animation from its first frame each time the collector is
                    // enabled.
                    this.spritePylon.TimeIntoAnimation = 0;
                    this.spritePylon.CurrentFrameIndex = 0;
                    this.spritePylon.Animate = true;
                    // Next(2) gives 0 or 1, so the pylon spins at -3 or +3 with equal chance.
                    this.rotationTarget = rotationSpeed * (FlatRedBallServices.Random.Next(2) == 0 ? -1 : 1);
                    this.light.Alpha = lightAlphaOn;
                    this.light.IsOn = true;
                    this.light.Texture = lightOnTexture;
                    break;
            }
            this.collectorState = newState;
        }
    }
}
