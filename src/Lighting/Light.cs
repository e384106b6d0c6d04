/*
 * Sprite subclass used as a light. It starts hidden, white and switched on, and joins the sprite
 * manager only when it is not static. It can carry one background sprite, attached at a depth
 * offset, whose visibility mirrors the on state. Destroy removes the light and any background
 * sprite from the sprite manager.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics;

namespace StickyBump.Lighting
{
    public class Light : FlatRedBall.Sprite
    {
        #region backgroundsprite

        public Sprite BackgroundSprite
        {
            get;
            private set;
        }
        #endregion 

        #region members
        public Color color;

        bool isOn;

        bool isStatic;
        #endregion

        #region construction

        public Light(bool isStatic, Texture2D texture = null)
        {
            this.isStatic = isStatic;

            Texture = texture;

            PixelSize = .5f;
            // The light is hidden from ordinary sprite drawing; callers such as the rotating arm
            // and the running light register it with a light engine separately.
            Visible = false;

            color = Color.White;

            // Only dynamic lights are handed to the sprite manager here; setting IsStatic later
            // moves a light out of the manager or back in.
            if (!isStatic)
            {
                SpriteManager.AddSprite(this);
            }

            isOn = true;
        }
        #endregion

        #region methods

        public bool IsOn
        {
            get
            {
                // The light reads as off whenever no texture is set, even if it was switched on,
                // so a light built without a texture stays off until it gets one.
                return isOn && Texture != null;
            }
            set
            {
                isOn = value;
                if (BackgroundSprite != null)
                {
                    BackgroundSprite.Visible = isOn;
                }
            }
        }

        public bool IsStatic
        {
            get
            {
                return isStatic;
            }
            set
            {
                // The setter acts only on a real change, so assigning the same value twice never
                // adds or removes the light twice.
                if (isStatic != value)
                {
                    isStatic = value;

                    if (isStatic)
                    {
                        SpriteManager.RemovePositionedObject(this);
                    }
                    else
                    {
                        SpriteManager.AddPositionedObject(this);
                    }
                }
            }
        }

        public void SetBackgroundSprite(Texture2D texture, float z)
        {
            // Any earlier background sprite is removed first, so at most one exists at a time.
            if (BackgroundSprite != null)
            {
                SpriteManager.RemoveSprite(BackgroundSprite);
            }

            BackgroundSprite = SpriteManager.AddSprite(texture);
            BackgroundSprite.Visible = isOn;

            BackgroundSprite.X = X;
            BackgroundSprite.Y = Y;
            // The relative depth is chosen so the attached sprite ends up at depth z. For example,
            // a light at Z 0.1 with z -0.2 gives a RelativeZ of -0.3.
            BackgroundSprite.RelativeZ = z - Z;
            BackgroundSprite.PixelSize = PixelSize;
            BackgroundSprite.ScaleX = ScaleX;
            BackgroundSprite.ScaleY = ScaleY;

            BackgroundSprite.AttachTo(this, false);
        }

        public void RemoveBackgroundSprite()
        {
            if (BackgroundSprite != null)
            {
                SpriteManager.RemoveSprite(BackgroundSprite);
                // The property is cleared so that IsOn stops touching the removed sprite and later
                // calls find nothing to remove.
                BackgroundSprite = null;
            } 
        }

        public virtual void Destroy()
        {
            SpriteManager.RemoveSprite(this);
            if (BackgroundSprite != null)
            {
                SpriteManager.RemoveSprite(BackgroundSprite);
            }
        }
        #endregion
    }
}
