using FlatRedBall;

namespace StickyBump.Screens
{
    public class ZoomedCamera
    {
        private ScrGame scrGame;

        /// <summary>
        /// Looks at the arena: Game1 already set the camera to 1280 x 720 pixel coordinates; centre it on 0,0.
        /// </summary>
        public ZoomedCamera(ScrGame scrGame)
        {
            this.scrGame = scrGame;

            SpriteManager.Camera.X = 0f;
            SpriteManager.Camera.Y = 0f;
        }
    }
}
