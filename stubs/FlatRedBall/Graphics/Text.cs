// Stands in for the FlatRedBall engine: Text (a string drawn in the world).
using Microsoft.Xna.Framework;

namespace FlatRedBall.Graphics
{
    public class Text : PositionedObject
    {
        public string DisplayText;
        public BitmapFont Font;
        // about half a line's height in world units
        public float Scale = 10;
        /// <summary>
        /// Spacing is never read when this stub draws text, unlike FlatRedBall, where it sets the
        /// distance between letters.
        /// </summary>
        public float Spacing = 10;
        public float NewLineDistance = 14;
        public float Red = 1;
        public float Green = 1;
        public float Blue = 1;
        public ColorOperation ColorOperation = ColorOperation.Texture;
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Left;
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Center;
        public bool Visible = true;

        private float alpha = 1;

        internal Text(string displayText, BitmapFont font)
        {
            DisplayText = displayText;
            Font = font;
        }

        public float Alpha
        {
            get { return alpha; }
            set { alpha = MathHelper.Clamp(value, 0, 1); }
        }

        public void SetColor(float red, float green, float blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
    }
}
