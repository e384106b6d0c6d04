/*
 * A fixed 700x600 window that shows the localized credits text with an OK item below it. Both the
 * OK item and the back button remove the window from GuiManager and play the "EndGame" cue. Start,
 * focus gain and focus loss do nothing. Dispose removes the text this window added itself.
 */
using FlatRedBall;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Graphics;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    public class CreditsMenu : GuiWindow
    {
        Text text;

        public CreditsMenu()
            :base()
        {
            this.Width = 700;
            this.Height = 600;

            string creditsText = Info.CurrentCulture.CreditsText;

            text = TextManager.AddText(creditsText, ContentCentre.fntMenuText );
            text.AttachTo(this);
            // The text is anchored by its top edge 260 units above the window centre, and the OK
            // item sits 260 units below it, so the two frame the 600-unit height.
            text.RelativePosition = new Vector3(0, 260, 0.1f);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.VerticalAlignment = VerticalAlignment.Top;
            // Scale and Spacing share one value so the letter spacing matches the glyph size.
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23f;
            text.ColorOperation = ColorOperation.ColorTextureAlpha;
            text.SetColor(0.7f, 0.7f, 0.7f);

            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Ok, new Vector2 (0, -260),
                ReturnItemClicked));
        }

        public override void  Dispose()
        {
            TextManager.RemoveText(text);
            base.Dispose(); //OJO: Llamar al final.
        }

        /// <summary>
        /// Back behaves the same as choosing the OK item.
        /// </summary>
        public override void  BackPressed()
        {
            GuiManager.Instance.RemoveWindow(this);

            AudioManager.Instance.SoundBank.PlayCue("EndGame");
        }

        public override void  StartPressed()
        {
        }

        public override void  GainFocus()
        {
        }

        public override void  LoseFocus()
        {
            
        }

        private void ReturnItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.RemoveWindow(this);

            AudioManager.Instance.SoundBank.PlayCue("EndGame");
        }
    }
}
