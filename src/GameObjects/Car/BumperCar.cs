/*
 * Builds and runs one bumper car: a Farseer body made of two circles and a rectangle, three Wheel
 * objects, and stacked sprites, lights and a track emitter attached to the entity. Each Update
 * copies the physics body's pose back into the entity, asks the ICarController for steering and
 * speed, and drives the front wheel only while the car has power. SetBumperType, FlashEffect and
 * Update share the bumper's state: the bumper sprite's colours and colour rates, the bumper
 * light's alpha and rate, and drawTrack. Collisions on any of the car's fixtures are passed on
 * through OnCollision. Destroy releases the sprites, lights, emitter, body and wheels.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.GameObjects.Car
{
    public class BumperCar : Entity
    {
        /*----------constants--------------*/
        public const float fixtureRectangleWidth = 2.0f;
        /// <summary>
        /// Fixture sizes are in physics-world units and are passed straight to FixtureFactory in
        /// the constructor.
        /// </summary>
        public const float fixtureRectangleHeight = 0.8f;
        public const float fixtureCircleRadius = 1.0f;

        /// <summary>
        /// Damping slows the body's linear and angular velocity on every step, so a car with no
        /// drive coasts to a stop.
        /// </summary>
        private const float linearDamping = 1.0f;
        private const float angularDamping = 1.5f;
        private const float densityFront = 0.5f;
        private const float densityMiddle = 0.5f;
        private const float densityRear = 0.5f;
        /// <summary>
        /// Restitution 0.9 keeps most of the speed in a collision, so cars bounce off each other;
        /// the low friction lets touching hulls slide past each other.
        /// </summary>
        private const float restitution = 0.9f;
        private const float friction = 0.1f;
        /// <summary>
        /// Passed to the Wheel constructors, not to the hull fixtures.
        /// </summary>
        private const float frontWheelFriction = 1.5f;
        private const float rearWheelFriction = 1.5f;

        private const float stickyBumperLightAlpha = 0.7f;
        /// <summary>
        /// The share of the start value lost per second in FlashEffect: a channel at 1.0 falls by
        /// 0.7 per second and reaches zero after about 1.43 seconds.
        /// </summary>
        private const float flashEffectSpeed = 0.7f;

        private Sprite sprite;
        /// <summary>
        /// Tinted with the car's colour in the constructor; Red, Green and Blue read it back.
        /// </summary>
        private Sprite spriteColorize;
        /// <summary>
        /// The bumper sprite's colour is also state: Update checks whether it is above or below
        /// zero to decide whether to emit track or to reset.
        /// </summary>
        private Sprite spriteBumper;
        /// <summary>
        /// Raised from the AfterCollision event of each of the three hull fixtures.
        /// </summary>
        public event CollisionHandler OnCollision;
        public bool HasPower
        {
            get;
            private set;
        }
        public StickyBumper StickyBumper_
        {
            get;
            private set;
        }

        private Lighting.Light lights;
        /// <summary>
        /// Its visibility is driven by Alpha and AlphaRate, set in SetBumperType and FlashEffect,
        /// and by IsOn while the car is paralyzed.
        /// </summary>
        private Lighting.Light bumperLight;
        /// <summary>
        /// Created only when the controller is a Player; for other controllers it stays null, which
        /// Destroy checks.
        /// </summary>
        private Lighting.Light bodyLight;

        private ICarController carController;
        /// <summary>
        /// Only read to show paralysis; when it is null the paralysis effect is skipped.
        /// </summary>
        public Player controllingPlayer;
        private Body body;
        private Wheel wheelFront;
        private Wheel wheelRearLeft;
        private Wheel wheelRearRight;

        private Sprite wheelFrontSprite;
        private Sprite wheelRearLeftSprite;
        private Sprite wheelRearRightSprite;

        /// <summary>
        /// Set to 1 whenever the car is not paralyzed, which is above the 0.3 s threshold, so the
        /// first paralyzed frame toggles the bumper light at once.
        /// </summary>
        private double timeSinceLastParalyzedFlicker = 0.0;

        private FlatRedBall.Graphics.Particle.Emitter emitter;
        public bool HasStickyBumper
        {
            get;
            private set;
        }
        private bool drawTrack;

        /// <summary>
        /// Copied once when the car is built, so the debug sprites that Update moves and Destroy
        /// removes are the same ones the constructor created, even if ScreenManager's flag changes
        /// later.
        /// </summary>
        private bool DEBUG_ShowWheels = ScreenManager.DEBUG_ShowWheels;

        public Body PhysicsBody
        {
            get
            {
                return body;
            }
        }

        public float Red
        {
            get
            {
                return spriteColorize.Red;
            }
        }
        public float Green
        {
            get
            {
                return spriteColorize.Green;
            }
        }
        public float Blue
        {
            get
            {
                return spriteColorize.Blue;
            }
        }
        /// <summary>
        /// Konstruktör for BumperCar
        /// </summary>
        /// <param name="position">Startposition</param>
        /// <param name="rotation">Rotation i radianer</param>
        public BumperCar(ScrGame scrGame, Vector3 position, float rotation, Color color, ICarController carController)
            : base(scrGame)
        {
            // Set before the body is created, because SetTransform below reads X and Y.
            Position = position;
            RotationZ = rotation;

            this.carController = carController;

            HasPower = false;

            // Created before SetBumperType runs at the end of the constructor.
            StickyBumper_ = new StickyBumper(this);

            //Initialize sprites
            sprite = SpriteManager.AddSprite(ContentCentre.texCarBase);
            sprite.PixelSize = 0.5f;
            sprite.AttachTo(this);

            spriteColorize = SpriteManager.AddSprite(ContentCentre.texCarColorize);
            spriteColorize.PixelSize = 0.5f;
            // The relative Z values stack the layers: colorize at 0.002 over bumper at 0.001 over
            // the base sprite at 0.
            spriteColorize.RelativeZ = 0.002f;
            spriteColorize.AttachTo(this);
            // Lets the Red, Green and Blue values set later change this sprite's colour.
            spriteColorize.ColorOperation = ColorOperation.Color;

            spriteBumper = SpriteManager.AddSprite(ContentCentre.texCarBumper);
            spriteBumper.PixelSize = 0.5f;
            spriteBumper.RelativeZ = 0.001f;
            spriteBumper.AttachTo(this);
            spriteBumper.ColorOperation = ColorOperation.Color;

            //Lights
            lights = new Lighting.Light(false, ContentCentre.texCarLights);
            lights.RelativeY = 40;
            lights.AttachTo(this);
            lights.SetBackgroundSprite(ContentCentre.texCarLightsBack, scrGame.LightEngine_.Z - 0.001f);
            lights.IsOn = false;
            scrGame.LightEngine_.AddLight(lights);

            bumperLight = new StickyBump.Lighting.Light(false, ContentCentre.texCarMouseBumperLight);
            bumperLight.AttachTo(this);
            // Left on but fully transparent; SetBumperType and FlashEffect make it visible by
            // raising Alpha.
            bumperLight.Alpha = 0.0f;
            bumperLight.IsOn = true;
            scrGame.LightEngine_.AddLight(bumperLight);

            if (carController is Player)
            {
                bodyLight = new Lighting.Light(false, ContentCentre.texCarBodyLight);
                bodyLight.AttachTo(this);
                bodyLight.color = color;
                bodyLight.Alpha = 0.5f;
                bodyLight.IsOn = true;
                scrGame.LightEngine_.AddLight(bodyLight);
            }

            //Particle systems
            emitter = ContentCentre.parGameParticles.FindByName("emiTrack").Clone();
            // The Z offset cancels the car's own Z, so at construction the emitter sits at world Z
            // -0.025.
            emitter.RelativePosition = new Vector3(0.0f, 0.0f, -this.Z - 0.025f);
            emitter.RelativeRotationZ = (float)Math.PI / 2.0f;
            emitter.AttachTo(this);
            SpriteManager.AddPositionedObject(emitter);

            //Create physics body for car
            body = BodyFactory.CreateBody(scrGame.PhysicsWorld);
            body.BodyType = BodyType.Dynamic;
            body.UserData = this;
            // Sleeping is turned off so the body keeps responding to wheel forces even while it is
            // at rest.
            body.SleepingAllowed = false;
            body.LinearDamping = linearDamping;
            body.AngularDamping = angularDamping;
            // Physics works in meters, so world units are multiplied by FLAT_REDBALL_TO_METERS;
            // Update divides by the same factor to convert back.
            body.SetTransform(new Vector2(X, Y) * Physics.PhysicsManager.FLAT_REDBALL_TO_METERS, rotation);

            Fixture fixture;
            // Circles of radius 1 at local Y +0.4 and -0.4, joined by the 2.0 by 0.8 rectangle,
            // give a rounded hull 2.8 long along local Y and 2.0 wide.
            fixture = FixtureFactory.AttachCircle(fixtureCircleRadius, densityFront, body, new Vector2(0.0f, 0.4f));
            fixture.Restitution = restitution;
            fixture.Friction = friction;
            fixture = FixtureFactory.AttachRectangle(fixtureRectangleWidth, fixtureRectangleHeight, densityMiddle, Vector2.Zero, body);
            fixture.Restitution = restitution;
            fixture.Friction = friction;
            fixture = FixtureFactory.AttachCircle(fixtureCircleRadius, densityRear, body, new Vector2(0.0f, -0.4f));
            fixture.Restitution = restitution;
            fixture.Friction = friction;
            // Each fixture forwards its collisions, so a hit on the front, middle or rear part
            // raises the same OnCollision.
            foreach (Fixture f in this.PhysicsBody.FixtureList)
            {
                f.AfterCollision += new AfterCollisionEventHandler(Fixture_AfterCollision);
            }

            float wheelWidth = 0.2f;
            float wheelHeight = 0.4f;

            wheelFront = new Wheel(scrGame.PhysicsWorld, body, new Vector2(0.0f, 0.7f),
                frontWheelFriction, wheelWidth, wheelHeight);
            wheelRearLeft = new Wheel(scrGame.PhysicsWorld, body, new Vector2(-0.5f, -0.6f), 
                rearWheelFriction, wheelWidth, wheelHeight);
            wheelRearRight = new Wheel(scrGame.PhysicsWorld, body, new Vector2(0.5f, -0.6f), 
                rearWheelFriction, wheelWidth, wheelHeight);

            if (DEBUG_ShowWheels)
            {
                wheelFrontSprite = SpriteManager.AddSprite(ContentCentre.texSinglePixel);
                wheelFrontSprite.ScaleX = wheelWidth / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;
                wheelFrontSprite.ScaleY = wheelHeight / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;

                wheelRearLeftSprite = SpriteManager.AddSprite(ContentCentre.texSinglePixel);
                wheelRearLeftSprite.ScaleX = wheelWidth / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;
                wheelRearLeftSprite.ScaleY = wheelHeight / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;

                wheelRearRightSprite = SpriteManager.AddSprite(ContentCentre.texSinglePixel);
                wheelRearRightSprite.ScaleX = wheelWidth / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;
                wheelRearRightSprite.ScaleY = wheelHeight / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS;
            }

            //Set colors
            spriteColorize.Red = color.R / 255.0f;
            spriteColorize.Green = color.G / 255.0f;
            spriteColorize.Blue = color.B / 255.0f;
            // Puts the bumper into its plain state and clears the rates and drawTrack;
            // HasStickyBumper is still false here, so ClearBumper is not called.
            SetBumperType(false);
        }

        public override void Destroy()
        {
            // Teardown runs in reverse of setup: the handlers are removed from the fixtures before
            // the body is removed from the world, and the wheels are destroyed after that.
            StickyBumper_.Dispose();

            SpriteManager.RemoveSprite(sprite);
            SpriteManager.RemoveSprite(spriteColorize);
            SpriteManager.RemoveSprite(spriteBumper);

            scrGame.LightEngine_.RemoveLight(lights);
            lights.Destroy();
            if (bodyLight != null)
            {
                scrGame.LightEngine_.RemoveLight(bodyLight);
                bodyLight.Destroy();
            }
            scrGame.LightEngine_.RemoveLight(bumperLight);
            bumperLight.Destroy();

            SpriteManager.RemovePositionedObject(emitter);

            foreach (Fixture f in this.PhysicsBody.FixtureList)
            {
                // Removing a newly created delegate works because delegates compare equal when
                // their target and method match.
                f.AfterCollision -= new AfterCollisionEventHandler(Fixture_AfterCollision);
            }
            scrGame.PhysicsWorld.RemoveBody(body);

            wheelFront.Destroy();
            wheelRearLeft.Destroy();
            wheelRearRight.Destroy();

            if (DEBUG_ShowWheels)
            {
                SpriteManager.RemoveSprite(wheelFrontSprite);
                SpriteManager.RemoveSprite(wheelRearLeftSprite);
                SpriteManager.RemoveSprite(wheelRearRightSprite);
            }
            base.Destroy();
        }

        public override void Update()
        {
            base.Update();
            // Power needs both the controller's power and an active ride, so cars stop being
            // driven outside the active state even if the controller reports power.
            HasPower = carController.HasPower && scrGame.GameController.RideState == ScrGame.RideStates.Active;
            // Converts the body's position from meters back to world units and keeps the entity's
            // own Z; attached sprites, lights and the emitter follow the entity.
            Position = new Vector3(body.Position / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS, Z);
            RotationZ = body.Rotation;

            // Steering is asked for every frame, even without power, so the front wheel turns
            // while the car coasts.
            wheelFront.SetSteerRotation(carController.GetDirection(RotationZ));

            // Only the front wheel gets drive; with no power it is updated with speed 0.
            if (HasPower)
                wheelFront.Update(carController.GetSpeed());
            else
                wheelFront.Update(0.0f);


            // The rear wheels are updated every frame with zero drive.
            wheelRearLeft.Update(0.0f);
            wheelRearRight.Update(0.0f);

            if (DEBUG_ShowWheels)
            {
                wheelFrontSprite.Position = new Vector3(wheelFront.WheelBody.Position / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS, 1.0f);
                wheelFrontSprite.RotationZ = wheelFront.WheelBody.Rotation;

                wheelRearLeftSprite.Position = new Vector3(wheelRearLeft.WheelBody.Position / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS, 1.0f);
                wheelRearLeftSprite.RotationZ = wheelRearLeft.WheelBody.Rotation;

                wheelRearRightSprite.Position = new Vector3(wheelRearRight.WheelBody.Position / Physics.PhysicsManager.FLAT_REDBALL_TO_METERS, 1.0f);
                wheelRearRightSprite.RotationZ = wheelRearRight.WheelBody.Rotation;
            }



            lights.IsOn = HasPower;
            lights.Alpha = 1.0f;

            // While paralyzed, the lights dim to half alpha and turn orange, and every 0.3 s the
            // bumper light is toggled; the && HasPower keeps it off for an unpowered car.
            if (controllingPlayer != null && controllingPlayer.IsParalyzed)
            {
                lights.Alpha = 0.5f;
                lights.color = Color.Orange; 
                timeSinceLastParalyzedFlicker += TimeManager.SecondDifference;
                if (timeSinceLastParalyzedFlicker > 0.3f)
                {
                    bumperLight.IsOn = !bumperLight.IsOn && HasPower;
                    timeSinceLastParalyzedFlicker = 0.0;
                }
            }
            else
            {
                lights.Alpha = 1.0f;
                lights.color = Color.White;
                bumperLight.IsOn = HasPower;
                timeSinceLastParalyzedFlicker = 1;
            }
            // Keeps the light's background sprite at the same alpha as the light: 0.5 while
            // paralyzed, 1 otherwise.
            lights.BackgroundSprite.Alpha = lights.Alpha;

            // Emits track while drawTrack is set and any bumper channel is still above zero, which
            // is the case during a flash started by FlashEffect.
            if(drawTrack && (spriteBumper.Red > 0.0f || spriteBumper.Green > 0.0f || spriteBumper.Blue > 0.0f))
            {
                // The track stays fully opaque until the bumper light's alpha falls below 0.5;
                // starting from FlashEffect's 0.8 at 0.56 per second, that happens after about
                // 0.54 s.
                emitter.EmissionSettings.Alpha = (Math.Min(bumperLight.Alpha * 2, 1.0f));
                // The emission interval shrinks as speed grows: at speed 2 the squared length is
                // 4, giving 1.7 / 4 = 0.425.
                emitter.SecondFrequency = 1.7f / Math.Max(body.LinearVelocity.LengthSquared(), float.MinValue);
                emitter.TimedEmit();
            }   
            else if(spriteBumper.Red < 0 || spriteBumper.Green < 0 || spriteBumper.Blue < 0)
            {
                spriteBumper.Red = spriteBumper.RedRate = spriteBumper.Green = spriteBumper.GreenRate = spriteBumper.Blue = spriteBumper.BlueRate = 0.0f;
                bumperLight.Alpha = bumperLight.AlphaRate = 0.0f;
                drawTrack = false;
            }
        }

        /// <summary>
        /// Switches between the plain and sticky bumper looks and stops any flash in progress.
        /// </summary>
        public void SetBumperType(bool stickyBumper)
        {
            // The sticky bumper is cleared only when switching from sticky to plain.
            if (HasStickyBumper && !stickyBumper)
                StickyBumper_.ClearBumper();
            HasStickyBumper = stickyBumper;

            if (HasStickyBumper)
            {
                spriteBumper.Red = spriteBumper.Green = 0.7f;
                spriteBumper.Blue = 0.9f;
                bumperLight.color = Color.White;
                bumperLight.Alpha = 0.7f;
            }
            else
            {
                spriteBumper.Red  = spriteBumper.Green = spriteBumper.Blue = 0.0f;
                bumperLight.Alpha = 0.0f;
            }
            // With zero rates the colours set above stay where they are instead of decaying.
            spriteBumper.RedRate = spriteBumper.GreenRate = spriteBumper.BlueRate = 0.0f;
            bumperLight.AlphaRate = 0.0f;
            drawTrack = false;

            // Primes the paralysis timer, as in Update.
            timeSinceLastParalyzedFlicker = 1;
        }

        /// <summary>
        /// Sets the bumper sprite and the bumper light to the given colour, then lets both fade to
        /// zero over about 1.43 s; Update emits track in that colour while drawTrack is set.
        /// </summary>
        public void FlashEffect(Color color, bool drawTrack)
        {
            spriteBumper.Red = color.R / 255.0f;
            spriteBumper.Green = color.G / 255.0f;
            spriteBumper.Blue = color.B / 255.0f;

            bumperLight.color = new Color(spriteBumper.Red, spriteBumper.Green, spriteBumper.Blue);

            // Each rate is the negative of 0.7 times its start value, so every channel reaches
            // zero at the same moment: a red of 1.0 falls at 0.7 per second.
            spriteBumper.RedRate = spriteBumper.Red * -flashEffectSpeed;
            spriteBumper.GreenRate = spriteBumper.Green * -flashEffectSpeed;
            spriteBumper.BlueRate = spriteBumper.Blue * -flashEffectSpeed;

            bumperLight.Alpha = 0.8f;
            // Starts at 0.8 and falls at 0.56 per second, which also reaches zero after about 1.43
            // s.
            bumperLight.AlphaRate = bumperLight.Alpha * -flashEffectSpeed;

            this.drawTrack = drawTrack;
            if (drawTrack)
            {
                emitter.EmissionSettings.Red = spriteBumper.Red;
                emitter.EmissionSettings.Green = spriteBumper.Green;
                emitter.EmissionSettings.Blue = spriteBumper.Blue;
            }

        }

        /// <summary>
        /// Matches Farseer's after-collision handler signature so that arguments pass through
        /// unchanged.
        /// </summary>
        public delegate void CollisionHandler(Fixture us, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact);
        private void Fixture_AfterCollision(Fixture us, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)

        {
            // The check lets a car run with no subscribers.
            if (OnCollision != null)
                OnCollision(us, other, contact);
        }
    }
}
