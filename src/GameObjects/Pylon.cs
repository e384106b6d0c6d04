/*
 * A physics-driven pylon that a player can collect onto a sticky bumper or bump, or that a bully
 * can turn into a homing missile aimed at another player. Construction only records position and a
 * random rotation. The first Update builds the sprites, light, trail emitter and Farseer body, so
 * Destroy frees them only if that has happened. Each Update copies the body's pose onto the
 * entity, keeps the state in step with the ride state, steers a bomb and runs the fade-out.
 * Collisions arrive through the fixture's AfterCollision event, are routed by who hit the pylon
 * and its current PylonState, and SwitchState applies each state's visuals.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

using StickyBump.Screens;
using StickyBump.Others;
using StickyBump.Lighting;
using StickyBump.Controllers;
using StickyBump.GameObjects.Car;
using StickyBump.Physics;
#endregion

namespace StickyBump.GameObjects
{
    public class Pylon : Entity
    {
        public enum PylonStates { Appearing, Disappearing, InActive, Neutral, CollectedByPlayer, PlayerBomb };
        
        /// <summary>
        /// Alpha lost per second while fading, so a fully opaque pylon vanishes in a third of a
        /// second.
        /// </summary>
        private const float fadeOutSpeed = 3;
        /// <summary>
        /// Given in physics-world units, since body positions are FlatRedBall units times
        /// FLAT_REDBALL_TO_METERS.
        /// </summary>
        private const float fixtureRadius = 0.5f;
        private const float minBumpForceForSound = 0.1f;
        private const float fixtureDensity = 0.1f;

        private Sprite spriteMain;
        private Sprite spriteColorize;
        private Light light;
        private Emitter emitter;

        public PylonStates PylonState { get; private set; }
        public Player PlayerOwningThisBomb { get; private set; }
        public Player PlayerTargetedByBomb { get; private set; }

        public Body PhysicsBody { get; private set; }

        private bool initialized;
        private bool fadingOut;

        private double timeBeingABomb;
        /// <summary>
        /// Added to the body's rotation in Update, so in bomb mode the sprite faces the direction
        /// of travel rather than the body's spin.
        /// </summary>
        private float missileRotation;

        /// <summary>
        /// Set by the collision handler when the pylon is collected, so the body is disabled on the
        /// following Update rather than inside the callback.
        /// </summary>
        private bool disableBodyNextUpdate;

        public Pylon(ScrGame scrGame, Vector2 position)
            : base(scrGame)
        {
            Position = new Vector3(position, -0.02f);
            // Random starting angle in [0, 2π), later copied onto the physics body so both start
            // aligned.
            RotationZ = (float)FlatRedBallServices.Random.NextDouble() * 2 * (float)System.Math.PI;

            PlayerTargetedByBomb = null;

            initialized = false;
            PylonState = PylonStates.Appearing;
            fadingOut = false;
            PlayerOwningThisBomb = null;
            timeBeingABomb = 0;
            missileRotation = 0;

            disableBodyNextUpdate = false;
        }

        private void InitializeBody()
        {
            // sprite
            spriteMain = SpriteManager.AddSprite(ContentCentre.texPylon);
            spriteMain.PixelSize = 0.5f;
            spriteMain.AttachTo(this, false);

            spriteColorize = SpriteManager.AddSprite(ContentCentre.texPylonColorize);
            spriteColorize.PixelSize = 0.5f;
            spriteColorize.RelativeRotationZ = -0.1f;
            spriteColorize.AttachTo(this, false);
            // can now be colorized over stuff

            spriteColorize.Red =
            spriteColorize.Green =
            spriteColorize.Blue = 1;
            // With RGB at 1 the overlay tints white; SwitchState later sets RGB to a player's
            // colour to mark a bomb.
            spriteColorize.ColorOperation = ColorOperation.ColorTextureAlpha;

            // light
            light = new Light(false, ContentCentre.texPylonLight);
            light.IsOn = false;
            light.AttachTo(this, false);
            // Registering with the engine puts the light into the lightmap; Destroy removes it
            // again.
            scrGame.LightEngine_.AddLight(light);

            // emitter
            emitter = ContentCentre.parGameParticles.FindByName("emiMissileTrail").Clone();
            // Places the trail 25 units behind the pylon along its local X axis, which in bomb
            // mode points along the velocity.
            emitter.RelativePosition = new Vector3(-25, 0, 0.15f);
            emitter.AttachTo(this, false);
            SpriteManager.AddPositionedObject(emitter);

            // body
            PhysicsBody = BodyFactory.CreateBody(scrGame.PhysicsWorld);
            PhysicsBody.BodyType = BodyType.Dynamic;
            PhysicsBody.UserData = this;
            PhysicsBody.SleepingAllowed = true;
            PhysicsBody.LinearDamping = 0.7f;
            PhysicsBody.AngularDamping = 1.5f;
            PhysicsBody.SetTransform(new Vector2(X, Y) * PhysicsManager.FLAT_REDBALL_TO_METERS, RotationZ);

            // fixture
            Fixture fixture = FixtureFactory.AttachCircle(fixtureRadius, fixtureDensity, PhysicsBody);
            fixture.Restitution = 0.8f;
            fixture.Friction = 0.8f;
            // Destroy unsubscribes through FixtureList[0], which assumes this circle is the body's
            // first fixture.
            fixture.AfterCollision += new AfterCollisionEventHandler(AfterCollision);

            // Called before initialized is set but after the sprites and light exist, since the
            // Neutral case writes to them.
            SwitchState(PylonStates.Neutral);
            initialized = true;
        }

        public override void Update()
        {
            base.Update();// so disableBodyNextUpdate is true for at least one cycle, just in case prep doesn't add an extra cycle to detach

            if (!initialized)
            {
                InitializeBody();
            }

            // While collected, the body no longer sets the entity's position or rotation.
            if (PylonState != PylonStates.CollectedByPlayer)
            {
                Position = new Vector3(PhysicsBody.Position / PhysicsManager.FLAT_REDBALL_TO_METERS, Z);
                RotationZ = PhysicsBody.Rotation + missileRotation;
            }

            // Deferred from the collision callback: the flag set on collection disables the body
            // one Update later.
            if (disableBodyNextUpdate)
            {
                PhysicsBody.Enabled = false;
                disableBodyNextUpdate = false;
            }

            // collision with cars can't be turned off
            if (PylonState != PylonStates.InActive && PylonState != PylonStates.CollectedByPlayer && scrGame.GameController.RideState != ScrGame.RideStates.Active)
            {
                // Every state except InActive and CollectedByPlayer, including PlayerBomb and
                // Disappearing, drops to InActive when the ride is not Active. Leaving PlayerBomb
                // this way clears its owner and target.
                SwitchState(PylonStates.InActive);
            }
            else if (PylonState == PylonStates.InActive && scrGame.GameController.RideState == ScrGame.RideStates.Active)
            {
                // Only InActive pylons return to Neutral, which turns the light back on.
                SwitchState(PylonStates.Neutral);
            }

            switch (PylonState)
            {
                case PylonStates.PlayerBomb:
                    if (PlayerTargetedByBomb != null)
                    {
                        if (PlayerTargetedByBomb.IsActive && !PlayerTargetedByBomb.IsBully)
                        {
                            // A constant force of 2.5 along the unit vector toward the target's
                            // car, so the pull does not grow with distance.
                            PhysicsBody.ApplyForce(Vector2.Normalize(PlayerTargetedByBomb.BumperCar_.PhysicsBody.Position - PhysicsBody.Position) * 2.5f);
                            // Velocity heading minus body rotation, so RotationZ = body rotation +
                            // missileRotation equals the heading.
                            missileRotation = (float)System.Math.Atan2(PhysicsBody.LinearVelocity.Y, PhysicsBody.LinearVelocity.X) - PhysicsBody.Rotation;
                            emitter.TimedEmit();
                        }
                        else
                        {
                            // A target that went inactive or became a bully is dropped, which ends
                            // bomb mode just below.
                            PlayerTargetedByBomb = null;
                        }
                    }
                    timeBeingABomb += TimeManager.SecondDifference;
                    // A bomb lasts at most 3 seconds. timeBeingABomb is reset to 0 each time
                    // SwitchState enters PlayerBomb, so a fresh launch restarts the clock.
                    if (PlayerTargetedByBomb == null || timeBeingABomb > 3)
                    {
                        SwitchState(PylonStates.Neutral);
                    }
                    break;
            }

            if (fadingOut)
            {
                // At 60 frames per second each frame removes about 0.05 alpha. The light and
                // overlay follow the main sprite's alpha.
                spriteMain.Alpha -= fadeOutSpeed * TimeManager.SecondDifference;
                light.Alpha = spriteMain.Alpha;
                if (spriteMain.Alpha <= 0)
                {
                    spriteMain.Alpha = 0;
                    fadingOut = false;
                    // Alpha is clamped to 0 and fading stops, so DestroyMe is set only once.
                    DestroyMe = true;
                }
                spriteColorize.Alpha = spriteMain.Alpha;
            }
        }

        public override void Destroy()
        {
            // Skips cleanup if the pylon is destroyed before its first Update, when none of these
            // objects exist yet.
            if (initialized)
            {
                SpriteManager.RemoveSprite(spriteMain);
                SpriteManager.RemoveSprite(spriteColorize);

                scrGame.LightEngine_.RemoveLight(light);
                light.Destroy();

                SpriteManager.RemovePositionedObject(emitter);

                PhysicsBody.FixtureList[0].AfterCollision -= AfterCollision;
                scrGame.PhysicsWorld.RemoveBody(PhysicsBody);
            }

            fadingOut = false;
            base.Destroy();
        }

        public void Disappear()
        {
            fadingOut = true;
            SwitchState(PylonStates.Disappearing);
        }

        public void DetachFromBumper()
        {
            // The body was not driving the position while collected, so it is moved to where the
            // entity now is, converted to physics units.
            PhysicsBody.Position = new Vector2(Position.X, Position.Y) * PhysicsManager.FLAT_REDBALL_TO_METERS;
            fadingOut = true;
            SwitchState(PylonStates.Disappearing);
        }

        private void AfterCollision(Fixture us, Fixture other, Contact contact)
        {
            HandleMainCollision(us, other, contact);
        }

        // returns wheter other should still collide with bumper for remaining fixtures
        private bool HandleMainCollision(Fixture us, Fixture other, Contact contact)
        {
            // Stays true unless a non-bully collected or destroyed the pylon in the Neutral branch
            // below.
            bool preventFurtherMovement = true;
            if (other.Body.UserData is BumperCar && ((BumperCar)other.Body.UserData).controllingPlayer != null)
            {
                Player other_player = ((BumperCar)other.Body.UserData).controllingPlayer;

                if (other_player.IsBully)
                {
                    if (PylonState == PylonStates.Neutral || PylonState == PylonStates.PlayerBomb)
                    {
                        if (Info.userSettings.MissilePylons)
                        {
                            // become missile

                            // look for closest active non-bully player that the car will approach
                            List<Player> validPlayers = new List<Player>();
                            // A candidate must be non-null, active, not a bully and not the bully
                            // who hit the pylon.
                            for (int i = 0; i < scrGame.ArrPlayers.Length; i++)
                            {
                                Player player = scrGame.ArrPlayers[i];
                                if (player != null && player.IsActive && !player.IsBully && !player.Equals(other_player))
                                {
                                    // This is the vector from the bully's car to the candidate. It
                                    // is passed to RotateVectorOverAngle with the negated heading
                                    // of the pylon's velocity, and only a positive X keeps the
                                    // candidate.
                                    Vector2 car_player_vector = player.BumperCar_.PhysicsBody.Position - other_player.BumperCar_.PhysicsBody.Position;
                                    Vector2 car_player_vector_along_velocity = Helper.RotateVectorOverAngle(
                                        car_player_vector, (float) - System.Math.Atan2(PhysicsBody.LinearVelocity.Y, PhysicsBody.LinearVelocity.X)
                                    );
                                    if (car_player_vector_along_velocity.X > 0)
                                    {
                                        validPlayers.Add(player);
                                    }
                                }
                            }
                            Player closest_player = null;
                            float closest_distance = 0;
                            foreach (Player player in validPlayers)
                            {
                                // Compares squared distances from the bully's car. The initial
                                // closest_distance of 0 is never compared, because the first
                                // candidate is taken through the null check.
                                if (closest_player == null || (player.BumperCar_.PhysicsBody.Position - other_player.BumperCar_.PhysicsBody.Position).LengthSquared() < closest_distance)
                                {
                                    closest_player = player;
                                    closest_distance = (player.BumperCar_.PhysicsBody.Position - other_player.BumperCar_.PhysicsBody.Position).LengthSquared();
                                }
                            }

                            if (closest_player != null)
                            {
                                // The cue plays only when the owner or target changes, so a repeat
                                // hit by the same bully toward the same target is silent.
                                if (PlayerOwningThisBomb != other_player || closest_player != PlayerTargetedByBomb)
                                {
                                    AudioManager.Instance.SoundBank.PlayCue("InfectPylon");
                                }

                                // found a player
                                PlayerTargetedByBomb = closest_player;
                                other_player.LaunchedPylon();
                                // Entering PlayerBomb sets the owner, tints the pylon in the
                                // bully's colour and restarts the 3-second bomb timer.
                                SwitchState(PylonStates.PlayerBomb, other_player);
                            }
                            else
                            {
                                // didn't find player to launch towards
                                if (Helper.GetCollisionImpulse(contact) > minBumpForceForSound)
                                {
                                    // Only contacts with an impulse above minBumpForceForSound
                                    // (0.1) play the bump cue, which keeps grazes quiet.
                                    AudioManager.Instance.SoundBank.PlayCue("BumpPylon");
                                }
                                other_player.CollisionWithPylon(this);
                            }
                        }
                        else
                        {
                            if (Helper.GetCollisionImpulse(contact) > minBumpForceForSound)
                            {
                                AudioManager.Instance.SoundBank.PlayCue("BumpPylon");
                            }
                            other_player.CollisionWithPylon(this);
                        }
                    }
                }
                else
                {
                    if (PylonState == PylonStates.Neutral)
                    {
                        if (other_player.CollisionWithPylon(this))
                        {
                            // If the bumper refuses the pylon, the pylon is removed at once
                            // instead of being collected.
                            if (other_player.BumperCar_.StickyBumper_.AttachPylon(this))
                            {
                                // The body is disabled on the next Update; SwitchState records the
                                // collecting player, but the CollectedByPlayer case changes no
                                // visuals.
                                disableBodyNextUpdate = true;
                                SwitchState(PylonStates.CollectedByPlayer, other_player);
                                AudioManager.Instance.SoundBank.PlayCue("CollectPylon");
                            }
                            else
                            {
                                SwitchState(PylonStates.Disappearing);
                                DestroyMe = true;
                            }
                            // False tells the caller that the car should not keep colliding with
                            // this pylon.
                            preventFurtherMovement = false;
                        }
                        else
                        {
                            // didn't hit valid sticky point
                            if (Helper.GetCollisionImpulse(contact) > minBumpForceForSound)
                            {
                                AudioManager.Instance.SoundBank.PlayCue("BumpPylon");
                            }
                        }
                    }
                    else if (PylonState == PylonStates.PlayerBomb)
                    {
                        // If the hit player reports the bomb as handled, the pylon reverts to
                        // Neutral, which clears its owner and target.
                        if (other_player.CollisionWithBomb(PlayerOwningThisBomb))
                        {
                            SwitchState(PylonStates.Neutral);

                        }
                    }
                }
            }

            return preventFurtherMovement;
        }

        private void SwitchState(PylonStates newState, Player playerInvolved = null)
        {
            // A request to become CollectedByPlayer or PlayerBomb without a player is ignored
            // entirely, leaving the state and visuals unchanged.
            if ((playerInvolved == null && newState == PylonStates.CollectedByPlayer) || (playerInvolved == null && newState == PylonStates.PlayerBomb))
            {

            }
            else
            {
                // Owner and target are cleared only on leaving PlayerBomb. Re-entering PlayerBomb
                // from PlayerBomb keeps the target the caller has just set.
                if (newState != PylonState)
                {
                    switch (PylonState)
                    {
                        case PylonStates.PlayerBomb:
                            PlayerOwningThisBomb = null;
                            PlayerTargetedByBomb = null;
                            break;
                    }
                }
                switch (newState)
                {
                    case PylonStates.InActive:
                        // InActive only switches the light off; the sprites keep whatever tint
                        // they had.
                        light.IsOn = false;
                        break;
                    case PylonStates.Neutral:
                        spriteMain.Texture = ContentCentre.texPylon;
                        spriteColorize.Red = spriteColorize.Green = spriteColorize.Blue = 1;
                        light.color = Color.White;
                        light.IsOn = true;
                        break;
                    case PylonStates.PlayerBomb:
                        // Byte channels become 0–1 floats for the overlay, e.g. R = 255 becomes 1.
                        spriteColorize.Red = playerInvolved.Color_.R / 255f;
                        spriteColorize.Green = playerInvolved.Color_.G / 255f;
                        spriteColorize.Blue = playerInvolved.Color_.B / 255f;
                        light.color = playerInvolved.Color_;
                        PlayerOwningThisBomb = playerInvolved;
                        timeBeingABomb = 0;
                        break;
                    // Disappearing changes no visuals here; the fade itself is driven by fadingOut
                    // in Update.
                    case PylonStates.Disappearing:
                        break;
                }
                PylonState = newState;
            }
        }
    }
}
