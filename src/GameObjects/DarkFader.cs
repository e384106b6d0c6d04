using FlatRedBall;
using Microsoft.Xna.Framework;
using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.GameObjects
{
    /// <summary>
    /// A black sprite over the whole arena that fades in and out.
    /// </summary>
    public class DarkFader : Entity
    {
        private const float transparentSpeed = 1f;

        private Sprite sprite;
        private float speed;
        private Helper.VoidNoArgs onDone;

        public bool IsFading { get; private set; }

        public DarkFader(ScrGame scrGame)
            : base(scrGame)
        {
            sprite = SpriteManager.AddSprite(ContentCentre.texSinglePixel);
            sprite.ScaleX = 640f;
            sprite.ScaleY = 360f;
            sprite.Z = 0.5f; // over the arena, under the menus (GuiWindow is at 1)
            sprite.Alpha = 1f;
        }

        public override void Destroy()
        {
            SpriteManager.RemoveSprite(sprite);
            base.Destroy();
        }

        /// <summary>
        /// Fades out the black in a second.
        /// </summary>
        public void FadeToTransparent(Helper.VoidNoArgs onDone)
        {
            Fade(onDone, -transparentSpeed);
        }

        /// <summary>
        /// Fades to black; speed is the alpha per second.
        /// </summary>
        public void FadeToBlack(Helper.VoidNoArgs onDone, float speed)
        {
            Fade(onDone, speed);
        }

        public override void Update()
        {
            if (IsFading)
            {
                sprite.Alpha = MathHelper.Clamp(sprite.Alpha + speed * TimeManager.SecondDifference, 0f, 1f);
                if (sprite.Alpha == (speed < 0 ? 0f : 1f))
                {
                    IsFading = false;
                    if (onDone != null)
                        onDone();
                }
            }
        }

        private void Fade(Helper.VoidNoArgs onDone, float speed)
        {
            this.onDone = onDone;
            this.speed = speed;
            IsFading = true;
        }
    }
}
