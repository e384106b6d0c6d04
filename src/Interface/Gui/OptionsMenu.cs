/*
 * Lets the player toggle music, sound, fullscreen, rockets and balancing in Info.userSettings.
 * Each toggle item gets the same handler for all three of its callbacks, so any of its actions
 * flips the setting. Update rebuilds every label from the settings each frame, so a change shows
 * on the next frame. Settings are written out only by ReturnItemClicked, which both the Back item
 * and the Back press reach.
 */
using System;
using System.Linq;
using FlatRedBall.Graphics;
using StickyBump.GameObjects;
using StickyBump.Screens;
using Microsoft.Xna.Framework;
using FlatRedBall;
using StickyBump.Lighting;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    public class OptionsMenu : GuiWindow
    {
        private ScrGame scrGame;
        private GuiMenuItem musicItem, soundItem, videoItem, missilePylonsItem, balancingItem;
        private Text text;

        public OptionsMenu(ScrGame scrGame)
        {
            this.scrGame = scrGame;

            this.Width = 420;
            this.Height = 560;

            text = TextManager.AddText(Info.CurrentCulture.Options, ContentCentre.fntMenuText);
            text.AttachTo(this);
            text.RelativePosition = new Vector3(0, 210, 0.1f);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.ColorOperation = ColorOperation.Modulate;
            text.SetColor(0.7f, 0.7f, 0.7f);
            text.Scale = text.Spacing = 15.5f;
            text.NewLineDistance = 23f;

            // Passing the handler three times means every action on the item flips the value;
            // there are no separate next and previous behaviours.
            musicItem = new GuiMenuItem(this, Info.CurrentCulture.Music, new Vector2(0, 120), MusicItemClicked, MusicItemClicked, MusicItemClicked);
            this.AddMenuItem(musicItem);
            soundItem = new GuiMenuItem(this, Info.CurrentCulture.Sound, new Vector2(0, 70), SoundItemClicked, SoundItemClicked, SoundItemClicked);
            this.AddMenuItem(soundItem);
            videoItem = new GuiMenuItem(this, Info.CurrentCulture.Screen, new Vector2(0, 20), VideoItemOKClicked, VideoItemOKClicked, VideoItemOKClicked);
            this.AddMenuItem(videoItem);
            missilePylonsItem = new GuiMenuItem(this, Info.CurrentCulture.Rockets, new Vector2(0, -70), MissilePylonsItemClicked, MissilePylonsItemClicked, MissilePylonsItemClicked);
            this.AddMenuItem(missilePylonsItem);
            balancingItem = new GuiMenuItem(this, Info.CurrentCulture.Balancing, new Vector2(0, -120), BalancingItemClicked, BalancingItemClicked, BalancingItemClicked);
            this.AddMenuItem(balancingItem);

            this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Back, new Vector2(0, -210), ReturnItemClicked));
        }

        public override void Update()
        {
            base.Update();

            // The labels are rebuilt every frame instead of in each handler, so they also reflect
            // settings changed elsewhere.
            musicItem.Text = Info.CurrentCulture.Music + " - " + (Info.userSettings.MusicOn ? Info.CurrentCulture.On : Info.CurrentCulture.Off);
            soundItem.Text = Info.CurrentCulture.Sound + " - " + (Info.userSettings.SoundOn ? Info.CurrentCulture.On : Info.CurrentCulture.Off);
            videoItem.Text = Info.CurrentCulture.Screen + ": " + (Info.userSettings.Fullscreen ? Info.CurrentCulture.Full : Info.CurrentCulture.Window);
            missilePylonsItem.Text = Info.CurrentCulture.Rockets + " - " + (Info.userSettings.MissilePylons ? Info.CurrentCulture.On : Info.CurrentCulture.Off);
            balancingItem.Text = Info.CurrentCulture.Balancing + " - " + (Info.userSettings.Balancing ? Info.CurrentCulture.On : Info.CurrentCulture.Off);
        }

        public override void Dispose()
        {
            TextManager.RemoveText(text);
            base.Dispose();
        }

        public override void BackPressed()
        {
            ReturnItemClicked(null);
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

        private void MusicItemClicked(GuiMenuItem item)
        {
            Info.userSettings.MusicOn = !Info.userSettings.MusicOn;
        }

        private void SoundItemClicked(GuiMenuItem item)
        {
            Info.userSettings.SoundOn = !Info.userSettings.SoundOn;
        }

        /// <summary>
        /// ImageSize moves in steps of 0.05 and is clamped to the range 0.5 to 1. For example, 0.98
        /// becomes 1 here, and 0.52 becomes 0.5 in VideoItemPrevClicked.
        /// </summary>
        private void VideoItemNextClicked(GuiMenuItem item)
        {
            Info.userSettings.ImageSize = Math.Min(1f, Info.userSettings.ImageSize + 0.05f);
            scrGame.ScaleScreen(Info.userSettings.ImageSize);
        }

        private void VideoItemPrevClicked(GuiMenuItem item)
        {
            Info.userSettings.ImageSize = Math.Max(0.5f, Info.userSettings.ImageSize - 0.05f);
            scrGame.ScaleScreen(Info.userSettings.ImageSize);
        }

        /// <summary>
        /// After the resolution changes, the camera's destination rectangle is recomputed from
        /// Game1 so that rendering matches the new mode.
        /// </summary>
        private void VideoItemOKClicked(GuiMenuItem item)
        {
            Info.userSettings.Fullscreen = !Info.userSettings.Fullscreen;
            ((Game1)FlatRedBallServices.Game).UpdateScreenResolution(Info.userSettings.Fullscreen);

            SpriteManager.Camera.DestinationRectangle = ((Game1)FlatRedBallServices.Game).GetProperDestinationRectangle();

            // The light engine may be null on this screen, so the lighted area is refreshed only
            // when it exists.
            if (scrGame.LightEngine_ != null)
                scrGame.LightEngine_.UpdateLightedArea();
        }

        private void MissilePylonsItemClicked(GuiMenuItem item)
        {
            // In trial mode the setting is left unchanged and a BuyGameMenu opens instead;
            // balancing behaves the same way.
            if (!Others.Helper.IsTrialMode())
                Info.userSettings.MissilePylons = !Info.userSettings.MissilePylons;
            else
                GuiManager.Instance.AddWindow(new BuyGameMenu(0));
        }

        private void BalancingItemClicked(GuiMenuItem item)
        {
            if (!Others.Helper.IsTrialMode())
                Info.userSettings.Balancing = !Info.userSettings.Balancing;
            else
                GuiManager.Instance.AddWindow(new BuyGameMenu(0));
        }

        private void ReturnItemClicked(GuiMenuItem item)
        {
            // Settings are saved before the window closes, so every toggle made in this menu is
            // persisted at once on leaving.
            Others.Helper.WriteUserSettings();
            GuiManager.Instance.RemoveWindow(this);
        }

    }
}
