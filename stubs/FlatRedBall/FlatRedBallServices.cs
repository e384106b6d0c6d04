// Stands in for the FlatRedBall engine: FlatRedBallServices (start, update and draw of the engine).
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Input;

namespace FlatRedBall
{
    public static class FlatRedBallServices
    {
        private static Renderer renderer;

        public static Game Game { get; private set; }

        public static GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public static GraphicsOptions GraphicsOptions { get; private set; }

        public static Random Random { get; } = new Random();

        public static void InitializeFlatRedBall(Game game, GraphicsDeviceManager graphics, GraphicsOptions graphicsOptions)
        {
            Game = game;
            GraphicsOptions = graphicsOptions;
            graphicsOptions.Apply(graphics);

            Camera camera = new Camera();
            camera.DestinationRectangle = new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            camera.OrthogonalWidth = camera.DestinationRectangle.Width;
            camera.OrthogonalHeight = camera.DestinationRectangle.Height;
            SpriteManager.Camera = camera;

            InputManager.Initialize();
            renderer = new Renderer(game.GraphicsDevice);
        }

        public static void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            InputManager.Update();
            SpriteManager.Update();
        }

        public static void Draw()
        {
            SpriteManager.UpdateDependencies();
            renderer.Draw(SpriteManager.Camera, GraphicsOptions.BackgroundColor);
        }
    }
}
