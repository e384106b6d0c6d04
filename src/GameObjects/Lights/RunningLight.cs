/*
 * Animated, non-static light that takes its frames from a shared animation list. It registers
 * itself with the game screen's light engine when constructed and unregisters when destroyed, and
 * callers choose or reverse its animation chain.
 */
using System;
using StickyBump.Controllers;
using StickyBump.Lighting;
using FlatRedBall.Graphics.Animation;
using Microsoft.Xna.Framework.Graphics;
using StickyBump.Others;
using Microsoft.Xna;
using FlatRedBall;
using FlatRedBall.Graphics;
using StickyBump.Controllers.Lights;

namespace StickyBump.GameObjects.Lights
{
    public class RunningLight : Light
    {
        #region members
        private AmbienceController ambienceController;
        private RunningLightController runningLightController;

        #endregion

        #region build object

        public RunningLight(RunningLightController runningLightController, Microsoft.Xna.Framework.Vector3 position, float rotation) :
            base(false)
        {
            this.runningLightController = runningLightController;

            Position = position;
            RotationZ = rotation;

            ambienceController = runningLightController.AmbienceController_;
            
            Alpha = 1;

            AnimationChains = StickyBump.Others.ContentCentre.anilistRunningLights;
            
            Animate = true;
            
            ambienceController.ScrGame_.LightEngine_.AddLight(this);
            
        } 

        #endregion

        #region methods

        /// <summary>
        /// An index outside the chain list parks the light on chain 0, frame 0, at speed 0, which
        /// freezes it. A valid index switches chain and plays forward at speed 1.
        /// </summary>
        public void SetAnimation(int animationIndex)
        {
            if (animationIndex < 0 || animationIndex >= AnimationChains.Count)
            {
                CurrentChainIndex = CurrentFrameIndex = 0;
                AnimationSpeed = 0;
            }
            else
            {
                CurrentChainIndex = animationIndex;
                AnimationSpeed = 1;
            }
        }

        public void ReverseDirection()
        {
            // Flips the sign of the speed, so 1 becomes -1 and back again; a frozen light at speed
            // 0 stays frozen.
            AnimationSpeed *= -1;
        }

        public override void Destroy()
        {
            // Leaves the light engine first, through the ambience controller cached at
            // construction, and then lets the base remove the sprite.
            ambienceController.ScrGame_.LightEngine_.RemoveLight(this);
            base.Destroy();
        }
        #endregion
    }
}
