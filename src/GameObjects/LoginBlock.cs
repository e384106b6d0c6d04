/*
 * A static square pad made of a base sprite, a car sprite and a dark overlay sprite, plus a light
 * and a Farseer body; its look switches among three states. The constructor builds and attaches
 * everything, then enters NotJoinedDark. ChangeState rewrites the visuals only when the state
 * actually changes. Destroy removes the sprites, takes the light out of the screen's light engine
 * and the body out of the physics world, then runs the base entity cleanup.
 */
using Microsoft.Xna.Framework;

using FlatRedBall;
using FlatRedBall.Graphics;

using StickyBump.Screens;
using StickyBump.Interface.Gui;
using FarseerPhysics.Dynamics;
using StickyBump.Lighting;
using FarseerPhysics.Factories;
using StickyBump.Others;
using StickyBump.Physics;

namespace StickyBump.GameObjects
{
    public class LoginBlock : Entity
    {
        public enum LoginBlockStates { Joined, NotJoinedDark, NotJoinedLit }

        Sprite spriteBase;
        Sprite spriteCar;
        Sprite spriteDark;
        Light light;
        Body physicsBody;

        public int LoginBlockNr { get; private set; }
        public LoginBlockStates State { get; private set; }

        public LoginBlock(ScrGame scrGame, Vector2 position, int loginBlockNr) : base(scrGame)
        {
            // The relative Z offsets below stack the car (0.001) above the base and the dark
            // overlay (0.002) on top.
            this.Position = new Vector3(position, -0.01f);
            this.LoginBlockNr = loginBlockNr;

            spriteBase = SpriteManager.AddSprite(ContentCentre.texLoginBlockNotJoined);
            spriteBase.PixelSize = 0.5f;
            spriteBase.AttachTo(this, false);

            // loginBlockNr indexes the car texture array, so it must be a valid index into it.
            spriteCar = SpriteManager.AddSprite(ContentCentre.texLoginBlockCars[loginBlockNr]);
            spriteCar.PixelSize = 0.5f;
            spriteCar.RelativeY = -15;
            spriteCar.RelativeZ = 0.001f;
            spriteCar.AttachTo(this, false);

            spriteDark = SpriteManager.AddSprite(ContentCentre.texLoginBlockDark);
            spriteDark.PixelSize = 0.5f;
            spriteDark.RelativeZ = 0.002f;
            // The overlay is drawn at 75% opacity over base and car, dimming them while the block
            // is dark.
            spriteDark.Alpha = 0.75f;
            spriteDark.AttachTo(this, false);

            light = new Light(false, ContentCentre.texSinglePixelWhite);
            // 256 * 0.36 gives a scale of 92.16 on both axes.
            light.ScaleX = light.ScaleY = 256 * 0.36f;
            light.AttachTo(this, false);
            light.Alpha = 0.5f;
            scrGame.LightEngine_.AddLight(light);

            //Add Physics
            physicsBody = BodyFactory.CreateBody(scrGame.PhysicsWorld);
            physicsBody.BodyType = FarseerPhysics.Dynamics.BodyType.Static;
            // Lets collision handling get from the body back to this block.
            physicsBody.UserData = this;
            // Position is in screen units while the body works in meters, hence the conversion
            // factor.
            physicsBody.SetTransform(position * PhysicsManager.FLAT_REDBALL_TO_METERS, RotationZ);

            // Box of 9.6 by 9.6 centred on the body with density 7; the body is static, so it
            // never moves.
            Fixture physicsFixture = FixtureFactory.AttachRectangle(9.6f, 9.6f, 7, Vector2.Zero, physicsBody);
            physicsFixture.Restitution = 0.1f;
            // Zero friction and low restitution, so contacts neither drag nor bounce much.
            physicsFixture.Friction = 0;

            // State starts as Joined, the enum default, so this call differs and applies the
            // NotJoinedDark visuals; asking for Joined here would be skipped by the guard.
            ChangeState(LoginBlockStates.NotJoinedDark);
        }

        public override void Destroy()
        {
            SpriteManager.RemoveSprite(spriteBase);
            SpriteManager.RemoveSprite(spriteCar);
            SpriteManager.RemoveSprite(spriteDark);

            scrGame.LightEngine_.RemoveLight(light);

            scrGame.PhysicsWorld.RemoveBody(physicsBody);

            base.Destroy();
        }

        public void ChangeState(LoginBlockStates newState)
        {
            if (newState != State)
            {
                // Joined shows only the joined base. NotJoinedDark shows the car under the dimming
                // overlay with the light off. NotJoinedLit drops the overlay and switches the
                // light on.
                switch (newState)
                {
                    case LoginBlockStates.Joined:
                        this.spriteBase.Texture = ContentCentre.texLoginBlockJoined;
                        this.spriteDark.Visible = false;
                        this.spriteCar.Visible = false;
                        this.light.IsOn = false;
                        break;
                    case LoginBlockStates.NotJoinedDark:
                        this.spriteBase.Texture = ContentCentre.texLoginBlockNotJoined;
                        this.spriteDark.Visible = true;
                        this.spriteCar.Visible = true;
                        this.light.IsOn = false;
                        break;
                    case LoginBlockStates.NotJoinedLit:
                        this.spriteBase.Texture = ContentCentre.texLoginBlockNotJoined;
                        this.spriteDark.Visible = false;
                        this.spriteCar.Visible = true;
                        this.light.IsOn = true;
                        break;
                    default:
                        break;
                }
                // Recorded after the visuals, so a repeated request for the same state leaves
                // everything untouched.
                State = newState;
            }
        }
    }
}
