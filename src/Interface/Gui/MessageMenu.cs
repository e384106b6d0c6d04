/*
 * Shows a message with a single OK item. OK removes the window, plays the EndGame cue and then
 * runs the optional callOnOK action. Back also closes the window and plays the cue but never runs
 * the action, and Start is ignored.
 */
using System;
using FlatRedBall.Graphics;
using StickyBump.GameObjects;
using StickyBump.Screens;
using Microsoft.Xna.Framework;
using FlatRedBall;
using StickyBump.Lighting;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    public class MessageMenu : GuiWindow
    {
        private Text text;
        private System.Action callOnOK;

        /// <summary>
        /// callOnOK may be null, in which case OK only closes the window.
        /// </summary>
        public MessageMenu(string message, System.Action callOnOK = null)
        {
            this.callOnOK = callOnOK;

            this.Width = 600;
            this.Height = 230;

            text = TextManager.AddText(message, ContentCentre.fntMenuText);
            text.AttachTo(this);
            text.RelativePosition = new Vector3(0, 45, 0.1f);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23f;
            text.ColorOperation = ColorOperation.Modulate;
            text.SetColor(0.7f, 0.7f, 0.7f);

            this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Ok, new Vector2(0, -45), OKItemClicked));
        }

        public override void Dispose()
        {
            TextManager.RemoveText(text);
            base.Dispose();
        }

        /// <summary>
        /// Closing with Back skips callOnOK, so code waiting on that action does not run on this
        /// path.
        /// </summary>
        public override void BackPressed()
        {
            GuiManager.Instance.RemoveWindow(this);
            AudioManager.Instance.SoundBank.PlayCue("EndGame");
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

        private void OKItemClicked(GuiMenuItem item)
        {
            GuiManager.Instance.RemoveWindow(this);
            AudioManager.Instance.SoundBank.PlayCue("EndGame");
            // The action runs after the window is already removed, so it can safely open another
            // window.
            if (callOnOK != null)
                callOnOK();
        }
        
    }
}
