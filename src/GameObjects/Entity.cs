using Microsoft.Xna.Framework;

using StickyBump.Screens;
using StickyBump.Lighting;
using FlatRedBall;

namespace StickyBump.GameObjects
{
    /// <summary>
    /// This object serves as a base class and may never be instantiated.
    /// </summary>
    public abstract class Entity : PositionedObject
    {
        /// <summary>
        /// Only a flag. Setting it does not call Destroy.
        /// </summary>
        public bool DestroyMe { get; protected set; }
        public ScrGame scrGame { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scrGame">The screen to put this entity on.</param>
        public Entity(ScrGame scrGame)
        {
            this.scrGame = scrGame;
            DestroyMe = false;
            
            // Registers with the sprite manager and the screen. Destroy undoes both, so overrides
            // must call base.Destroy.
            SpriteManager.AddPositionedObject(this);

            scrGame.AddEntity(this);
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            scrGame.RemoveEntity(this);
        }

        public virtual void Update()
        { }

        public virtual void SetDestroyMe(bool destroyMe)
        {
            this.DestroyMe = destroyMe;
        }
    }
}
