/*
 * Asks a player to confirm leaving the game, in a window tinted with that player's color. The
 * constructor builds a prompt naming the player, an item that leaves, and a Cancel item. Choosing
 * leave hands control to a delegate supplied by the caller. Cancel and the back button only remove
 * the window.
 */
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using StickyBump.GameObjects;
using StickyBump.Others;
using StickyBump.Screens;
using StickyBump.Interface.Gui.GuiInput;
using Microsoft.Xna.Framework.Input.Touch;
namespace StickyBump.Interface.Gui
{
    public class GameLogoutMenu : GuiWindow
    {
        /// <summary>
        /// Callbacks receive the input type given at construction and this window, so a handler can
        /// tell whose input answered and close the right window.
        /// </summary>
        public delegate void GameLogoutMenuDelegate(ScrGame.InputTypes playerInputType, GuiWindow window);

        ScrGame.InputTypes playerInputType;
        GameLogoutMenuDelegate onContinueClicked;
        GameLogoutMenuDelegate onRestartClicked = null;
        GameLogoutMenuDelegate onBackClicked;

        #region GUI

         Text text;

        
        #endregion
        

        public GameLogoutMenu(ScrGame.InputTypes playerInputType, Player player, bool canContinue, GameLogoutMenuDelegate onContinueClicked, GameLogoutMenuDelegate onRestartClicked, GameLogoutMenuDelegate onBackClicked) : base (player.Color_)
        {
            this.playerInputType = playerInputType;
            this.onContinueClicked = onContinueClicked;
            this.onRestartClicked =  onRestartClicked;
            this.onBackClicked = onBackClicked;

            Width = 480;
            Height = 280;

            
            // The culture's LeavingPlayer string is a format pattern, and the player's name fills
            // argument {0}.
            text = TextManager.AddText(string.Format(Info.CurrentCulture.LeavingPlayer, player.GetName()), ContentCentre.fntMenuText);
            text.AttachTo(this, false);
            text.RelativePosition = new Vector3(0, 0, 0.1f);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.ColorOperation = FlatRedBall.Graphics.ColorOperation.ColorTextureAlpha;
            text.SetColor(0.7f, 0.7f, 0.7f);
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23;

            // If the game can continue, the leave item calls onContinueClicked. Otherwise the
            // prompt gains a GameWillEnd line, and the item calls onBackClicked.
            if (canContinue)
            {
                text.RelativeY = 70;
                AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.LeaveGame, new Vector2(0, -20), ContinueItemClicked));
            }
            else
            {
                text.DisplayText += System.Environment.NewLine + Info.CurrentCulture.GameWillEnd;
                text.RelativeY = 70;
                AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.LeaveAndEnd, new Vector2(0, -20), BackItemClicked));
            }


            // Cancel sits 50 units below the leave item and appears in both cases.
            AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Cancel, new Vector2(0, -70), CancelItemClicked));   
        }

        public override void Dispose()
        {
           TextManager.RemoveText(text);

           base.Dispose();
        }

        /// <summary>
        /// The back button acts like Cancel: the window is removed and no delegate is called.
        /// </summary>
        public override void BackPressed()
        {
            CancelItemClicked();
        }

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
            if(onContinueClicked != null)
                onContinueClicked(playerInputType, this);
        }
        private void RestartItemClicked(GuiMenuItem item)
        {
            if (onRestartClicked != null)
                onRestartClicked(playerInputType, this);
        }
        private void BackItemClicked(GuiMenuItem item)
        {
            if (onBackClicked != null)
                onBackClicked(playerInputType, this);
        }      
        /// <summary>
        /// The default null lets BackPressed call this without a menu item.
        /// </summary>
        private void CancelItemClicked(GuiMenuItem item = null)
        {
            GuiManager.Instance.RemoveWindow(this);
            
        }

    }
}
