// Stands in for the FlatRedBall engine: animation chains of texture frames.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall.Graphics.Animation
{
    public class AnimationChainList : List<AnimationChain>
    {
    }

    public class AnimationChain : List<AnimationFrame>
    {
    }

    public class AnimationFrame
    {
        public Texture2D Texture;
        public float FrameLength;

        public AnimationFrame(Texture2D texture, float frameLength)
        {
            Texture = texture;
            FrameLength = frameLength;
        }
    }
}
