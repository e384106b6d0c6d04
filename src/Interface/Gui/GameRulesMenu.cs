/*
 * Pages through the game rules, one texture per page from ContentCentre.texGameRules. The first
 * dimension of that array is the page index and the second is the culture's texture index. Next
 * shows the following page; on the last page it is relabelled Done, and pressing it once more
 * finishes. The skip item, Back and Start all finish at once, which calls the optional onDone
 * callback and then removes the window.
 */
using FlatRedBall.Graphics;
using StickyBump.GameObjects;
using StickyBump.Screens;
using Microsoft.Xna.Framework;
using FlatRedBall;
using StickyBump.Lighting;
using StickyBump.Others;
using StickyBump.Interface.Gui.GuiInput;

namespace StickyBump.Interface.Gui
{
    public class GameRulesMenu : GuiWindow
    {
        private GuiWindow.GuiMenuDelegate onDone;
        private Text titleText;
        private Sprite rulesSprite;
        /// <summary>
        /// Zero-based index into the first dimension of texGameRules.
        /// </summary>
        private int screenNumber;


        public GameRulesMenu(ScrGame scrGame, GuiMenuDelegate onDone = null)
        {
            this.onDone = onDone;

            this.Width = 500;
            this.Height = 500;

            titleText = TextManager.AddText(Info.CurrentCulture.GameGuide, ContentCentre.fntMenuItemBig);
            titleText.AttachTo(this);
            titleText.RelativePosition = new Vector3(0, 180, 0.1f);
            titleText.HorizontalAlignment = HorizontalAlignment.Center;
            titleText.ColorOperation = ColorOperation.Modulate;
            titleText.SetColor(0.7f, 0.7f, 0.7f);
            titleText.Scale = titleText.Spacing = 21.5f;
            titleText.NewLineDistance = 32f;

            rulesSprite = new Sprite();
            rulesSprite.AttachTo(this);
            rulesSprite.RelativePosition = new Vector3(0, 25, 0.2f);
            SpriteManager.AddSprite(rulesSprite);

            this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Next, new Vector2(0, -130), NextItemClicked));
            this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.ExitGuide, new Vector2(0, -180), SkipAllItemClicked));

            screenNumber = 0;
            ShowNewRules();
        }

        public override void Dispose()
        {
            TextManager.RemoveText(titleText);
            SpriteManager.RemoveSprite(rulesSprite);
            base.Dispose();
        }

        public override void BackPressed()
        {
            SkipAllItemClicked(null);
        }

        public override void StartPressed()
        {
            SkipAllItemClicked(null);
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        private string ReturnTitleText(int screenNumber)
        {
            // Fills GameGuidePage with the current index and the last index. For example, with 4
            // pages, page 2 passes 2 and 3. Page 0 never calls this, so it keeps the GameGuide
            // title.
            return string.Format(Info.CurrentCulture.GameGuidePage, screenNumber, ContentCentre.texGameRules.GetLength(0) - 1);
        }

        private void ShowNewRules()
        {
            rulesSprite.Texture = ContentCentre.texGameRules[screenNumber, Info.CurrentCulture.TextureIndex];
            if (screenNumber > 0)
            {
                titleText.DisplayText = ReturnTitleText(screenNumber);
            }

            // On the last page the first item is removed, renamed Done and activated again. Its
            // callback is still NextItemClicked, so the next press moves screenNumber past the end
            // and finishes.
            if (screenNumber == ContentCentre.texGameRules.GetLength(0) - 1)
            {
                RemoveMenuItem(menuItems[0]);
                menuItems[0].Text = Info.CurrentCulture.Done;
                menuItems[0].Activate();
            }

            // The scale is recomputed for each page from that page's texture, as half its pixel
            // width and height.
            rulesSprite.ScaleX = rulesSprite.Texture.Width * 0.5f;
            rulesSprite.ScaleY = rulesSprite.Texture.Height * 0.5f;
        }

        private void FinishRulesMenu()
        {
            // onDone runs while the window is still registered, and it is removed afterwards.
            if (onDone != null)
                onDone(this);

            GuiManager.Instance.RemoveWindow(this);
        }

        private void NextItemClicked(GuiMenuItem item)
        {
            screenNumber++;

            // Stepping past the last index finishes instead of indexing out of range.
            if (screenNumber < ContentCentre.texGameRules.GetLength(0))
            {
                ShowNewRules();
            }
            else
            {
                FinishRulesMenu();
            }
        }

        private void SkipAllItemClicked(GuiMenuItem item)
        {
            FinishRulesMenu();
        }

    }
}
