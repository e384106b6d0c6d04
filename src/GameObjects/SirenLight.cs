/*
 * A beam from the light engine, attached to a positioned entity, that spins only while
 * SetRotation(true) holds. Destroy takes the beam out of the light engine before destroying it.
 * OrderDestroy only sets the entity's destroy flag and leaves the actual removal to whatever acts
 * on that flag.
 */
using System;
using Microsoft.Xna.Framework;

using FlatRedBall;
using StickyBump.Screens;
using StickyBump.Lighting;
using StickyBump.Others;

namespace StickyBump.GameObjects
{
    // A siren at the tip of a rotating arm: a beam turning about its centre
    public class SirenLight : Entity
    {
        #region members
        private const float rotationSpeed = 7f;

        private Light beam;
        #endregion

        #region construction

        public SirenLight(ScrGame scrGame, Vector2 position)
            : base(scrGame)
        {
            Position = new Vector3(position, -0.005f);

            beam = new Light(false, ContentCentre.BrushFactory.GetRoundBrush(64, 0f));
            beam.ScaleX = 90f;
            beam.ScaleY = 16f;
            beam.color = Color.Orange;
            // Each siren starts at a random angle between 0 and π, so sirens made together don't
            // turn in step.
            beam.RelativeRotationZ = (float)(FlatRedBallServices.Random.NextDouble() * Math.PI);
            // False keeps the relative rotation set just above instead of recomputing it from the
            // beam's current world values.
            beam.AttachTo(this, false);
            scrGame.LightEngine_.AddLight(beam);
        }
        #endregion

        #region methods

        public void SetRotation(bool isRotating)
        {
            // A zero velocity freezes the beam at whatever angle it has reached.
            beam.RelativeRotationZVelocity = isRotating ? rotationSpeed : 0;
        }

        public void OrderDestroy()
        {
            SetDestroyMe(true);
        }

        public override void Destroy()
        {
            scrGame.LightEngine_.RemoveLight(beam);
            beam.Destroy();

            base.Destroy();
        }
        #endregion
    }
}
