/*
 * The in-game pause window. Continue, Back and Start all just close it. Options, Keys and the game
 * guide open another window on top of it. Restart, Switch arena and End game hand this window to
 * callbacks from the caller, which decide what happens and whether it closes.
 */
using Microsoft.Xna.Framework;
using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.Interface.Gui
{
    public class GamePauseMenu : GuiWindow
    {
        private ScrGame scrGame;
        private GuiMenuDelegate onRestartLevel;
        private GuiMenuDelegate onNewLevel;
        private GuiMenuDelegate onBackToStart;

        public GamePauseMenu(ScrGame scrGame, GuiMenuDelegate onRestartLevel, GuiMenuDelegate onNewLevel, GuiMenuDelegate onBackToStart)
        {
            this.scrGame = scrGame;
            this.onRestartLevel = onRestartLevel;
            this.onNewLevel = onNewLevel;
            this.onBackToStart = onBackToStart;

            Width = 420;
            Height = 430;

            // Items are added top to bottom, 50 apart, and MoveActiveItem steps through them in
            // this order. With no item active, GuiManager.AddWindow activates the first one,
            // Continue.
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Continue, new Vector2(0, 150), ContinueItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Restart, new Vector2(0, 100), RestartItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.SwitchArena, new Vector2(0, 50), SwitchArenaItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Options, new Vector2(0, 0), OptionsItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Keys, new Vector2(0, -50), KeysItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.GameGuide, new Vector2(0, -100), GameGuideItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.EndGame, new Vector2(0, -150), EndGameItemClicked));
        }

        /// <summary>
        /// Back and Start both resume; the item argument is never read, so null is fine.
        /// </summary>
        public override void BackPressed()
        {
            ContinueItemClicked(null);
        }

        public override void StartPressed()
        {
            ContinueItemClicked(null);
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        /// <summary>
        /// RemoveWindow disposes this window and, if it was on top, gives focus back to the window
        /// beneath it.
        /// </summary>
        private void ContinueItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.RemoveWindow(this);
        }

        private void RestartItemClicked(GuiMenuItem item)
        {
            // The window is passed on so the callback can remove it; this method leaves it open.
            onRestartLevel(this);
        }

        private void SwitchArenaItemClicked(GuiMenuItem item)
        {
            onNewLevel(this);
        }

        private void OptionsItemClicked(GuiMenuItem item)
        {
            // AddWindow places the new window one Z step above this one and calls LoseFocus here,
            // which is empty, as is the GainFocus that follows when the new window closes.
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

        private void EndGameItemClicked(GuiMenuItem item)
        {
            onBackToStart(this);
        }
    }
}
