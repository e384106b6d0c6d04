/*
 * Asks a player who is about to join whether to join the game, restart, or cancel. The join and
 * restart callbacks receive the player's input type and this window, so the caller decides what
 * happens and whether to close it. Cancel and the back button remove the window directly through
 * GuiManager.
 */
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using StickyBump.Others;
using StickyBump.Screens;

namespace StickyBump.Interface.Gui
{
    public class GameLoginMenu : GuiWindow
    {
        public delegate void GameLoginMenuDelegate(ScrGame.InputTypes playerInputType, GuiWindow window);

        ScrGame.InputTypes playerInputType;
        GameLoginMenuDelegate onContinueClicked;
        GameLoginMenuDelegate onRestartClicked;

        Text text;

        public GameLoginMenu(ScrGame.InputTypes playerInputType, int playerNumber, int controllerNumber, GameLoginMenuDelegate onContinueClicked, GameLoginMenuDelegate onRestartClicked)
        {
            this.playerInputType = playerInputType;
            this.onContinueClicked = onContinueClicked;
            this.onRestartClicked = onRestartClicked;

            Width = 480;
            Height = 320;

            // playerNumber is zero-based here, so slot 0 is welcomed as player 1.
            text = TextManager.AddText(string.Format(Info.CurrentCulture.WelcomePlayer, playerNumber + 1), ContentCentre.fntMenuText);
            text.AttachTo(this, false);
            // A relative Z of 0.1 keeps the text in front of the panel, which sits at the window's
            // own Z.
            text.RelativePosition = new Vector3(0, 90, 0.1f);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.ColorOperation = ColorOperation.ColorTextureAlpha;
            text.SetColor(0.7f, 0.7f, 0.7f);
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23;

            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.JoinGame, new Vector2(0, 10), ContinueItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Restart, new Vector2(0, -40), RestartItemClicked));
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Cancel, new Vector2(0, -90), CancelItemClicked));
        }

        /// <summary>
        /// The text was added to TextManager on its own, so the base Dispose, which clears items,
        /// panel and this object, would leave it behind.
        /// </summary>
        public override void Dispose()
        {
            TextManager.RemoveText(text);
            base.Dispose();
        }

        /// <summary>
        /// Back acts like Cancel; the item argument is never read, so null is fine.
        /// </summary>
        public override void BackPressed()
        {
            CancelItemClicked(null);
        }

        /// <summary>
        /// Start has no effect in this window, unlike the pause menus, where it continues.
        /// </summary>
        public override void StartPressed()
        {
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        private void ContinueItemClicked(GuiMenuItem item)
        {
            onContinueClicked(playerInputType, this);
        }

        private void RestartItemClicked(GuiMenuItem item)
        {
            onRestartClicked(playerInputType, this);
        }

        private void CancelItemClicked(GuiMenuItem item)
        {
            // RemoveWindow also disposes this window, so nothing of it should be used after this
            // call.
            GuiManager.Instance.RemoveWindow(this);
        }
    }
}
