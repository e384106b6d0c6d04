// Stands in for the FlatRedBall engine: SpriteManager (the managed sprites, objects and batches, updated each frame).
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;

namespace FlatRedBall
{
    public static class SpriteManager
    {
        // drawn sprites, the objects updated each frame, and the emitters' particles
        internal static List<Sprite> Sprites = new List<Sprite>();
        internal static List<IDrawableBatch> DrawableBatches = new List<IDrawableBatch>();
        private static List<PositionedObject> positionedObjects = new List<PositionedObject>();
        private static List<Sprite> particles = new List<Sprite>();

        public static Camera Camera { get; internal set; }

        public static Sprite AddSprite(Texture2D texture)
        {
            Sprite sprite = new Sprite();
            sprite.Texture = texture;
            return AddSprite(sprite);
        }

        public static Sprite AddSprite(AnimationChainList animationChains)
        {
            Sprite sprite = new Sprite();
            sprite.AnimationChains = animationChains;
            sprite.Animate = true;
            return AddSprite(sprite);
        }

        public static Sprite AddSprite(Sprite sprite)
        {
            Sprites.Add(sprite);
            positionedObjects.Add(sprite);
            return sprite;
        }

        // drawn but not updated each frame
        public static Sprite AddManualSprite(Texture2D texture)
        {
            Sprite sprite = new Sprite();
            sprite.Texture = texture;
            Sprites.Add(sprite);
            return sprite;
        }

        public static void ManualUpdate(Sprite sprite)
        {
            sprite.ForceUpdateDependencies();
        }

        public static void RemoveSprite(Sprite sprite)
        {
            Sprites.Remove(sprite);
            positionedObjects.Remove(sprite);
        }

        public static void AddPositionedObject(PositionedObject positionedObject)
        {
            positionedObjects.Add(positionedObject);
        }

        public static void RemovePositionedObject(PositionedObject positionedObject)
        {
            positionedObjects.Remove(positionedObject);
            if (positionedObject is Sprite)
            {
                Sprites.Remove((Sprite)positionedObject);
            }
        }

        public static void AddDrawableBatch(IDrawableBatch drawableBatch)
        {
            DrawableBatches.Add(drawableBatch);
        }

        public static void RemoveDrawableBatch(IDrawableBatch drawableBatch)
        {
            DrawableBatches.Remove(drawableBatch);
        }

        internal static void AddParticle(Sprite particle)
        {
            particles.Add(particle);
            Sprites.Add(particle);
        }

        internal static void Update()
        {
            float seconds = TimeManager.SecondDifference;
            foreach (PositionedObject positionedObject in positionedObjects.ToArray())
            {
                positionedObject.TimedUpdate(seconds);
            }
            foreach (Sprite particle in particles.ToArray())
            {
                particle.TimedUpdate(seconds);
                if (particle.Alpha <= 0)
                {
                    particles.Remove(particle);
                    Sprites.Remove(particle);
                }
            }
            foreach (Text text in TextManager.Texts)
            {
                text.TimedUpdate(seconds);
            }
            foreach (IDrawableBatch drawableBatch in DrawableBatches)
            {
                if (drawableBatch.UpdateEveryFrame)
                {
                    drawableBatch.Update();
                }
            }
            UpdateDependencies();
        }

        internal static void UpdateDependencies()
        {
            positionedObjects.ForEach(o => o.ForceUpdateDependencies());
            Sprites.ForEach(o => o.ForceUpdateDependencies());
            TextManager.Texts.ForEach(o => o.ForceUpdateDependencies());
        }
    }
}
