/*
 * Base for every menu window. Construction centres it on the camera at Z 1, registers it with
 * SpriteManager, and adds a colour-operated panel sized through Width and Height. ActiveItem is
 * the first item flagged active, and MoveActiveItem moves that flag. Update forwards to the items
 * and eases the panel colour towards a target. The parameterless constructor also picks a new
 * random target whenever the colour gets close, so the panel keeps drifting.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    // A window in the middle of the view: a coloured panel that carries the menu's texts, sprites and items.
    public abstract class GuiWindow : PositionedObject
    {
        public delegate void GuiMenuDelegate(GuiWindow window);

        const float panelBrightness = 0.4f;
        /// <summary>
        /// Each Update moves the colour 3% of the remaining distance to the target, so it slows
        /// down and never quite arrives; a new target is therefore picked at distance 0.05 rather
        /// than zero.
        /// </summary>
        const float fadeSpeed = 0.03f;

        protected List<GuiMenuItem> menuItems = new List<GuiMenuItem>();
        protected Color colorTarget;
        protected bool colorFadingEnabled;

        private Sprite panel;
        private Vector3 color;

        /// <summary>
        /// The panel's ScaleX is half its width, so Width 420 sets ScaleX to 210.
        /// </summary>
        public float Width
        {
            get { return panel.ScaleX * 2; }
            set { panel.ScaleX = value / 2; }
        }

        public float Height
        {
            get { return panel.ScaleY * 2; }
            set { panel.ScaleY = value / 2; }
        }

        public GuiMenuItem ActiveItem
        {
            // This is a search, so it is null when no item is active, and if several items are
            // active the first one wins.
            get { return menuItems.Find(o => o.IsActive); }
        }

        /// <summary>
        /// Chains to the other constructor with a random colour and then turns drifting on; a
        /// window built with a given colour settles on it and stays.
        /// </summary>
        protected GuiWindow()
            : this(Helper.GetRandomColor(1))
        {
            colorFadingEnabled = true;
        }

        protected GuiWindow(Color color)
        {
            colorTarget = color;
            this.color = color.ToVector3();

            X = SpriteManager.Camera.X;
            Y = SpriteManager.Camera.Y;
            Z = 1f;
            SpriteManager.AddPositionedObject(this);

            panel = SpriteManager.AddSprite(ContentCentre.texSinglePixelWhite);
            panel.AttachTo(this);
            panel.ColorOperation = ColorOperation.Color;
        }

        public void AddMenuItem(GuiMenuItem item)
        {
            menuItems.Add(item);
        }

        public void RemoveMenuItem(GuiMenuItem item)
        {
            menuItems.Remove(item);
            item.Dispose();
        }

        // Moves the highlight by step items, wrapping; with no active item, step 1 activates the first.
        public void MoveActiveItem(int step)
        {
            GuiMenuItem activeItem = ActiveItem;
            // With no active item IndexOf gives -1, so step 1 lands on 0, the first item. With 4
            // items, active at 0 and step -1: index -1, (-1 % 4 + 4) % 4 = 3, the last item. The
            // double modulo keeps C#'s negative remainder in range, and it needs at least one
            // item, since zero items would divide by zero.
            int index = menuItems.IndexOf(activeItem) + step;
            if (activeItem != null)
                activeItem.Deactivate();
            menuItems[(index % menuItems.Count + menuItems.Count) % menuItems.Count].Activate();
        }

        /// <summary>
        /// Subclasses that add their own texts or sprites override this and call it after removing
        /// them.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (GuiMenuItem item in menuItems)
                item.Dispose();
            SpriteManager.RemoveSprite(panel);
            SpriteManager.RemovePositionedObject(this);
        }

        public virtual void Update()
        {
            foreach (GuiMenuItem item in menuItems)
                item.Update();

            color = Vector3.Lerp(color, colorTarget.ToVector3(), fadeSpeed);
            if (colorFadingEnabled && Vector3.Distance(color, colorTarget.ToVector3()) < 0.05f)
                colorTarget = Helper.GetRandomColor(1);

            // Brightness 0.4 caps every channel at 0.4, so even a white target gives a dim panel.
            panel.Red = color.X * panelBrightness;
            panel.Green = color.Y * panelBrightness;
            panel.Blue = color.Z * panelBrightness;
        }

        public abstract void BackPressed();
        public abstract void StartPressed();
        public abstract void GainFocus();
        public abstract void LoseFocus();
    }
}
