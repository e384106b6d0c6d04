// Stands in for the FlatRedBall engine: GraphicsOptions (resolution, full screen, clear colour).
using Microsoft.Xna.Framework;

namespace FlatRedBall.Graphics
{
    public class GraphicsOptions
    {
        public Color BackgroundColor = Color.Black;
        public bool IsFullScreen;

        private int width = 1280;
        private int height = 720;
        private bool suspended;
        private GraphicsDeviceManager graphicsDeviceManager;

        public void SuspendDeviceReset()
        {
            suspended = true;
        }

        public void ResumeDeviceReset()
        {
            suspended = false;
            Apply();
        }

        public void SetResolution(int width, int height)
        {
            this.width = width;
            this.height = height;
            Apply();
        }

        public void SetFullScreen(int width, int height)
        {
            IsFullScreen = true;
            SetResolution(width, height);
        }

        internal void Apply(GraphicsDeviceManager graphicsDeviceManager)
        {
            this.graphicsDeviceManager = graphicsDeviceManager;
            Apply();
        }

        private void Apply()
        {
            if (suspended || graphicsDeviceManager == null)
            {
                return;
            }
            graphicsDeviceManager.PreferredBackBufferWidth = width;
            graphicsDeviceManager.PreferredBackBufferHeight = height;
            graphicsDeviceManager.ApplyChanges();
            // full screen is a borderless window over the display: X servers without a window manager (Xvfb) resize no real full screen window
            if (IsFullScreen)
            {
                FlatRedBallServices.Game.Window.IsBorderless = true;
                FlatRedBallServices.Game.Window.Position = Point.Zero;
            }
        }
    }
}
