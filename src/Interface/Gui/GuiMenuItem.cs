/*
 * A selectable menu entry: a text object attached to its parent window, plus optional callbacks
 * for OK, next and previous. The owner calls Activate and Deactivate to move the highlight.
 * Activate switches to the big font, a larger scale and a cyan tint. Deactivate restores the
 * default font, a scale of 19 and white. The IsActive checks make repeated calls harmless. Dispose
 * removes the text from TextManager.
 */
using System;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    public class GuiMenuItem: IDisposable
    {
        public delegate void GuiItemDelegate(GuiMenuItem item);

        Text textSprite;
        /// <summary>
        /// True while the item is highlighted, changed only by Activate and Deactivate.
        /// </summary>
        public bool IsActive { get; private set; }
        /// <summary>
        /// Offset from the parent window's centre, used as the text's relative X and Y.
        /// </summary>
        Vector2 position;

        public string Text
        {
            get
            {
                return textSprite.DisplayText;
            }
            // Replaces the shown string but keeps the current font and style.
            set
            {
                textSprite.DisplayText = value;
            }
        }

        GuiItemDelegate onOkPressed;
        GuiItemDelegate onNextPressed;
        GuiItemDelegate onPrevPressed;

        /// <summary>
        /// Only onOkPressed is required. The next and previous callbacks default to null, and the
        /// matching Pressed methods then do nothing.
        /// </summary>
        public GuiMenuItem(GuiWindow parentWindow, string text, Vector2 position, GuiItemDelegate onOkPressed, 
            GuiItemDelegate onNextPressed = null, GuiItemDelegate onPrevPressed = null)
        {
            this.position = position;
            textSprite = FlatRedBall.Graphics.TextManager.AddText(text, ContentCentre.fntMenuItem);
            textSprite.AttachTo(parentWindow);
            // Z of 0.1 puts the text in front of the window it is attached to.
            textSprite.RelativePosition = new Vector3(this.position, 0.1f);

            textSprite.HorizontalAlignment = HorizontalAlignment.Center;
            textSprite.VerticalAlignment = VerticalAlignment.Center;
            textSprite.ColorOperation = ColorOperation.ColorTextureAlpha;

            textSprite.Scale = textSprite.Spacing = 19f;
            textSprite.NewLineDistance = 28f;
            this.onOkPressed = onOkPressed;
            this.onNextPressed = onNextPressed;
            this.onPrevPressed = onPrevPressed;

            IsActive = false;
        }

        public virtual void Dispose()
        {
            FlatRedBall.Graphics.TextManager.RemoveText(textSprite);
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Passes the item itself, so one handler can serve several items.
        /// </summary>
        public virtual void OKPressed()
        {
            if (onOkPressed != null)
            {
                onOkPressed(this);
            }
        }

        public virtual void NextPressed()
        {
            if (onNextPressed != null)
            {
                onNextPressed(this);
            }
        }

        public virtual void PrevPressed()
        {
            if (onPrevPressed != null)
            {
                onPrevPressed(this);
            }
        }

        public virtual void Activate()
        {
            if (!IsActive)
            {
                textSprite.Font = ContentCentre.fntMenuItemBig;
                // 21.5 and 32 scale up from the inactive 19 and 28 in step with the bigger font.
                textSprite.Scale = textSprite.Spacing = 21.5f;
                textSprite.NewLineDistance = 32f;
                textSprite.Red = 0.3f;
                textSprite.Green = 1f;
                textSprite.Blue = 1f;

                IsActive = true;
            }
        }

        public virtual void Deactivate()
        {
            if (IsActive)
            {
                textSprite.Font = ContentCentre.fntMenuItem;
                textSprite.Scale = textSprite.Spacing = 19f;
                textSprite.NewLineDistance = 28f;
                // Restores the default white tint after the cyan set by Activate.
                textSprite.Red = textSprite.Green = textSprite.Blue = 1f;

                IsActive = false;
            }
        }
    }
}
