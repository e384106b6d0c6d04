/*
 * The menu shown before a game starts. Start game, or the Start button, and Exit game hand this
 * window to the caller's callbacks. Options, Keys, Game guide and Credits each open another window
 * on top, and Back just closes it. The caller chooses the highlighted item by index.
 */
using Microsoft.Xna.Framework;
using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.Interface.Gui
{
    public class LoginPauseMenu : GuiWindow
    {
        private ScrGame scrGame;
        private GuiMenuDelegate onStart;
        private GuiMenuDelegate onExit;

        public LoginPauseMenu(ScrGame scrGame, GuiMenuDelegate onStart, GuiMenuDelegate onExit, int selectedItem)
        {
            this.scrGame = scrGame;
            this.onStart = onStart;
            this.onExit = onExit;

            Width = 420;
            Height = 380;

            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.StartGame, new Vector2(0, 125), StartItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Options, new Vector2(0, 75), OptionsItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Keys, new Vector2(0, 25), KeysItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.GameGuide, new Vector2(0, -25), GameGuideItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Credits, new Vector2(0, -75), CreditsItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.ExitGame, new Vector2(0, -125), ExitItemClicked));

            // Activated before the window reaches AddWindow, so AddWindow finds an ActiveItem and
            // keeps this highlight. selectedItem must be 0 to 5, matching the six items above in
            // order.
            menuItems[selectedItem].Activate();
        }

        /// <summary>
        /// Unlike the in-game pause menu, Back closes this window itself, and no callback hears of
        /// it.
        /// </summary>
        public override void BackPressed()
        {
            GuiManager.Instance.RemoveWindow(this);
        }

        public override void StartPressed()
        {
            StartItemClicked(null);
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        /// <summary>
        /// The window is passed so the callback can close it; nothing here closes it.
        /// </summary>
        private void StartItemClicked(GuiMenuItem item)
        {
            onStart(this);
        }

        private void OptionsItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.AddWindow(new OptionsMenu(scrGame));
        }

        private void KeysItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.AddWindow(new KeyboardKeysMenu());
        }

        private void GameGuideItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.AddWindow(new GameRulesMenu(scrGame));
        }

        private void CreditsItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.AddWindow(new CreditsMenu());
        }

        private void ExitItemClicked(GuiMenuItem item)
        {
            onExit(this);
        }
    }
}
