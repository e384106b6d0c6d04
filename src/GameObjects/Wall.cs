/*
 * A square wall entity backed by a Farseer physics body. The sprite is attached to the entity, and
 * for movable walls Update copies the dynamic body's position and rotation back every frame,
 * converting metres to world units. Solid walls get a static body and are never synced.
 */
using StickyBump.Screens;
using Microsoft.Xna.Framework;
using StickyBump.Others;
using StickyBump.Controllers;
using StickyBump.Physics;

namespace StickyBump.GameObjects
{
    public class Wall : Entity
    {
        private bool isSolidWall;

        private FlatRedBall.Sprite sprite;
        private FarseerPhysics.Dynamics.Body physicsBody;

        public Wall(ScrGame scrGame, Vector2 position, bool isSolidWall = false)
            : base(scrGame)
        {
            Position = new Vector3(position, -0.01f);
            this.isSolidWall = isSolidWall;

            float size = LevelController.WallSize;

            sprite = FlatRedBall.SpriteManager.AddSprite(ContentCentre.texWall);
            sprite.PixelSize = 0.5f;
            // FlatRedBall scale runs from the centre to an edge, so half the wall size gives a
            // sprite as wide as WallSize.
            sprite.ScaleX = sprite.ScaleY = size * 0.5f;
            sprite.AttachTo(this, false);

            // The collision box is 95% of the drawn size, slightly smaller than the sprite.
            size *= 0.95f;

            physicsBody = FarseerPhysics.Factories.BodyFactory.CreateBody(scrGame.PhysicsWorld);
            physicsBody.BodyType = isSolidWall ? FarseerPhysics.Dynamics.BodyType.Static : FarseerPhysics.Dynamics.BodyType.Dynamic;
            // High damping makes a pushed wall slow down and stop turning quickly.
            physicsBody.LinearDamping = 5f;
            physicsBody.AngularDamping = 5f;
            // Lets code that holds the body get back to this wall.
            physicsBody.UserData = this;
            physicsBody.SetTransform(position * PhysicsManager.FLAT_REDBALL_TO_METERS, RotationZ);

            FarseerPhysics.Dynamics.Fixture fixture = FarseerPhysics.Factories.FixtureFactory.AttachRectangle(size * PhysicsManager.FLAT_REDBALL_TO_METERS, size * PhysicsManager.FLAT_REDBALL_TO_METERS, 7.0f, Vector2.Zero, physicsBody);
            fixture.Restitution = 0.1f;
            fixture.Friction = 0;
        }

        public override void Destroy()
        {
            FlatRedBall.SpriteManager.RemoveSprite(sprite);
            // Both the sprite and the body are removed before the base entity is destroyed.
            scrGame.PhysicsWorld.RemoveBody(physicsBody);

            base.Destroy();
        }

        public override void Update()
        {
            base.Update();

            if (!isSolidWall)
            {
                Position = new Vector3(physicsBody.Position / PhysicsManager.FLAT_REDBALL_TO_METERS, Z);
                RotationZ = physicsBody.Rotation;
            }
        }
    }
}
