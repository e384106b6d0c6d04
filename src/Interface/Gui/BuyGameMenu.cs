/*
 * Modal window offering the full version. The constructor picks a message and a width from the
 * option type, then attaches a centred grey text and two menu items. The buy handler plays a cue,
 * closes this window and opens a follow-up message window. The decline handler closes the window
 * and plays a different cue. Back behaves like decline, and start does nothing.
 */
using System;
using FlatRedBall.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using StickyBump.Others;
using StickyBump.Interface.Gui;

namespace StickyBump.Interface.Gui
{
    public class BuyGameMenu : GuiWindow
    {
        /// <summary>
        /// Only the value 2 is named; it reaches the int constructor and selects the single-arena
        /// message.
        /// </summary>
        public enum BuyGameState { NoTrialMode = 2 }

        #region members
        Text text;
        #endregion

        public BuyGameMenu(BuyGameState state)
            : this((int)state)
        {
        }

        /// <summary>
        /// Option 1 widens the window to 940 for the other-arenas message and option 2 narrows it
        /// to 800. Any other value keeps 900 with the generic message. In every case the purchase
        /// question is appended on a second line.
        /// </summary>
        public BuyGameMenu(int optionType)
        {
            Width = 900;
            Height = 280;
            string message;

            if (optionType == 1)
            {
                Width = 940;
                message = "Sorry! Other arenas are only available in the full version.";
            }
            else if (optionType == 2)
            {
                Width = 800;
                message = "This arena is only available in the full version.";
            }
            else
            {
                message = "Sorry! This option is only available in the full version.";
            }
            message += System.Environment.NewLine + "Do you want to buy the full version?";
            

            //buildtext
            text = TextManager.AddText(message, StickyBump.Others.ContentCentre.fntMenuText);
            text.AttachTo(this, false);
            text.RelativePosition = new Microsoft.Xna.Framework.Vector3(0, 70, 0.1f);
            text.HorizontalAlignment = FlatRedBall.Graphics.HorizontalAlignment.Center;
            // Scale and Spacing share one value, and NewLineDistance sets the gap between the
            // message line and the question line.
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23;
            text.ColorOperation = ColorOperation.ColorTextureAlpha;
            text.SetColor(.7f, .7f, .7f);

            //build menu
            AddMenuItem(new GuiMenuItem(
                this,
                "buy game",
                new Microsoft.Xna.Framework.Vector2(0, -20),
                new GuiMenuItem.GuiItemDelegate(BuyItemClicked),
                null, null));

            // The decline item sits 50 units below the buy item, both below the text placed at y
            // 70.
            AddMenuItem(new GuiMenuItem(
                this,
                "don't buy",
                new Microsoft.Xna.Framework.Vector2(0, -70),
                new GuiMenuItem.GuiItemDelegate(BackItemClicked),
                null, null));
        }

        #region methods

        public override void Dispose()
        {
            TextManager.RemoveText(text);
            base.Dispose();
        }

        public override void BackPressed()
        {
            // Back maps to the decline handler; null is passed because the handler never reads its
            // item argument.
            BackItemClicked(null);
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

        void BuyItemClicked(GuiMenuItem item)
        {
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
            // The prompt closes first and a message window takes its place; the message window
            // gets null as its second argument.
            GuiManager.Instance.RemoveWindow(this);
            GuiManager.Instance.AddWindow(new MessageMenu("Great! All you need to do," + System.Environment.NewLine + "is visit Xbox Live Indie Games," + System.Environment.NewLine + "or www.gamestudio.example", null));
        }
        void BackItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.RemoveWindow(this);
            StickyBump.Others.AudioManager.Instance.SoundBank.PlayCue("EndGame");
        }
        void ShowSignIn()
        {
            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
        }


        #endregion
    }
}
