// Stands in for the FlatRedBall engine: Sprite (a textured, tinted, animated quad).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;

namespace FlatRedBall
{
    public class Sprite : PositionedObject
    {
        public float ScaleX = 1;
        public float ScaleY = 1;
        public float AlphaRate;
        public float Red = 1;
        public float Green = 1;
        public float Blue = 1;
        public float RedRate;
        public float GreenRate;
        public float BlueRate;
        public ColorOperation ColorOperation = ColorOperation.Texture;
        public bool Visible = true;
        public bool FlipHorizontal;
        public bool FlipVertical;
        public TextureAddressMode TextureAddressMode = TextureAddressMode.Clamp;
        public bool Animate;
        public float AnimationSpeed = 1;

        private Texture2D texture;
        private float pixelSize = -1;
        private float alpha = 1;
        private float rightTextureCoordinate = 1;
        private float bottomTextureCoordinate = 1;
        private AnimationChainList animationChains;
        private int currentChainIndex;
        private int currentFrameIndex;
        private float timeIntoAnimation;

        public Texture2D Texture
        {
            get { return texture; }
            set
            {
                texture = value;
                UpdateScale();
            }
        }

        // scale = the shown part of the texture x PixelSize; negative: scale is set by hand
        public float PixelSize
        {
            get { return pixelSize; }
            set
            {
                pixelSize = value;
                UpdateScale();
            }
        }

        public float Alpha
        {
            get { return alpha; }
            set { alpha = MathHelper.Clamp(value, 0, 1); }
        }

        /// <summary>
        /// The shown region always starts at the texture's top-left corner here, because this stub
        /// has no left or top texture coordinate, unlike FlatRedBall's Sprite.
        /// </summary>
        public float RightTextureCoordinate
        {
            get { return rightTextureCoordinate; }
            set
            {
                rightTextureCoordinate = value;
                UpdateScale();
            }
        }

        public float BottomTextureCoordinate
        {
            get { return bottomTextureCoordinate; }
            set
            {
                bottomTextureCoordinate = value;
                UpdateScale();
            }
        }

        public AnimationChainList AnimationChains
        {
            get { return animationChains; }
            set
            {
                animationChains = value;
                CurrentChainIndex = 0;
            }
        }

        public int CurrentChainIndex
        {
            get { return currentChainIndex; }
            set
            {
                currentChainIndex = value;
                CurrentFrameIndex = 0;
            }
        }

        public int CurrentFrameIndex
        {
            get { return currentFrameIndex; }
            set
            {
                AnimationChain chain = CurrentChain;
                if (chain == null || value < 0 || value >= chain.Count)
                {
                    return;
                }
                float time = 0;
                for (int i = 0; i < value; i++)
                {
                    time += chain[i].FrameLength;
                }
                TimeIntoAnimation = time;
            }
        }

        public float TimeIntoAnimation
        {
            get { return timeIntoAnimation; }
            set
            {
                AnimationChain chain = CurrentChain;
                if (chain == null || chain.Count == 0)
                {
                    return;
                }
                float length = 0;
                foreach (AnimationFrame frame in chain)
                {
                    length += frame.FrameLength;
                }
                timeIntoAnimation = length > 0 ? ((value % length) + length) % length : 0;
                float time = timeIntoAnimation;
                currentFrameIndex = 0;
                while (currentFrameIndex < chain.Count - 1 && time >= chain[currentFrameIndex].FrameLength)
                {
                    time -= chain[currentFrameIndex].FrameLength;
                    currentFrameIndex++;
                }
                // Only the texture follows the frame in this stub; FlatRedBall's animation frames
                // also set texture coordinates and flipping.
                Texture = chain[currentFrameIndex].Texture;
            }
        }

        private AnimationChain CurrentChain
        {
            get
            {
                if (animationChains == null || currentChainIndex < 0 || currentChainIndex >= animationChains.Count)
                {
                    return null;
                }
                return animationChains[currentChainIndex];
            }
        }

        private void UpdateScale()
        {
            if (pixelSize > 0 && texture != null)
            {
                ScaleX = texture.Width * rightTextureCoordinate * pixelSize;
                ScaleY = texture.Height * bottomTextureCoordinate * pixelSize;
            }
        }

        internal override void TimedUpdate(float seconds)
        {
            base.TimedUpdate(seconds);
            Alpha += AlphaRate * seconds;
            Red += RedRate * seconds;
            Green += GreenRate * seconds;
            Blue += BlueRate * seconds;
            if (Animate)
            {
                TimeIntoAnimation += AnimationSpeed * seconds;
            }
        }
    }
}
