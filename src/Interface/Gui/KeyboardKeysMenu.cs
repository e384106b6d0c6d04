/*
 * Informational window that shows a keyboard-layout image under a localized title, with a single
 * OK item. OK, back and start all close it. Dispose removes the title text and the sprite that the
 * constructor added to the global managers.
 */
using FlatRedBall.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using StickyBump.Others;
using StickyBump.Interface.Gui;

using Microsoft.Xna.Framework;
using StickyBump.Localization;

namespace StickyBump.Interface.Gui
{
    // This class sets up a menu that shows the keyboard keys.
    public class KeyboardKeysMenu : GuiWindow
    {
        #region members

        Text titleText;
        FlatRedBall.Sprite sprite;

        #endregion

        #region build object

        public KeyboardKeysMenu()
        {
            Width = 500;
            Height = 450;

            // The title comes from the current culture, so the heading follows the selected
            // language.
            string keysText = Info.CurrentCulture.KeysTitle;
            titleText = TextManager.AddText(keysText, StickyBump.Others.ContentCentre.fntMenuItemBig);
            titleText.AttachTo(this, false);
            titleText.RelativePosition = new Vector3(0, 155, .1f);
            titleText.HorizontalAlignment = FlatRedBall.Graphics.HorizontalAlignment.Center;

            titleText.ColorOperation = ColorOperation.ColorTextureAlpha;
            titleText.SetColor(.7f, .7f, .7f);

            titleText.Scale = titleText.Spacing = 21.5f;
            titleText.NewLineDistance = 32;

            sprite = SpriteManager.AddSprite(ContentCentre.texKeyboardKeys);
            sprite.PixelSize = 0.5f;
            sprite.AttachTo(this, false);
            // The image sits at relative depth 0.2 and the title at 0.1, so the two stay on
            // separate layers within the window.
            sprite.RelativePosition = new Vector3(0, 0, .2f);

            AddMenuItem(new GuiMenuItem(
                            this,
                            Info.CurrentCulture.Ok,
                            new Vector2(0, -155),
                            new GuiMenuItem.GuiItemDelegate(OkItemClicked),
                            null, null));
        }
        #endregion

        #region methods

        public override void Dispose()
        {
            // The constructor added both the text and the image to the global managers, so both
            // must be removed here before the base dispose runs.
            TextManager.RemoveText(titleText);
            SpriteManager.RemoveSprite(sprite);
            base.Dispose();
        }

        public override void BackPressed()
        {
            // Back and start both route to the OK handler with a null item, since that handler
            // only removes the window.
            OkItemClicked(null);
        }

        public override void StartPressed()
        {
            OkItemClicked(null);
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        void OkItemClicked(GuiMenuItem menuItem)
        {
            GuiManager.Instance.RemoveWindow(this);
        }
        #endregion
    }
}
