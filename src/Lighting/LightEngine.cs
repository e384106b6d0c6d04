/*
 * Builds a screen-sized lightmap and multiplies it over the rendered scene, so unlit areas take on
 * the ambient colour. PrepareLightmap must run before Draw. It redraws static lights into their
 * own target only when UpdateStaticLights has flagged them, then clears the main target to ambient
 * and adds each visible dynamic light plus the cached static layer. Draw, called as an
 * IDrawableBatch, stretches the lightmap over the screen with a multiplying blend and restores the
 * device's blend and sampler states. UpdateLightedArea sizes both targets from the camera.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

using FlatRedBall;
using FlatRedBall.Graphics;
#endregion

namespace StickyBump.Lighting
{
    // More of a visibility mask rather than a strict lighting engine. draws a storm of lights
    // with an ambient colour and lighted objects are drawn normally
    public class LightEngine : PositionedObject, IDrawableBatch
    {
        public Color ambientLight;
        public bool isEnabled;
        public bool drawStaticLights;

        private Camera camera;
        private RenderTarget2D renderTarget;
        private RenderTarget2D renderTargetStatic;
        private SpriteBatch spriteBatch;

        private BlendState blendState;

        private List<Light> lstLights;

        private bool redrawStaticLights;

        private Rectangle lightedArea;
        private Vector2 standardPositionOffset;
        private Vector2 resolutionScale;

        public LightEngine(Camera mainCamera, Color ambientLight)
        {
            camera = mainCamera;
            UpdateLightedArea();

            spriteBatch = new SpriteBatch(FlatRedBallServices.GraphicsDevice);

            blendState = new BlendState();
            // Result = source × destination + destination × source, i.e. twice their product. A
            // lightmap texel of 0.5 leaves the scene unchanged, and an ambient grey of 0.3 darkens
            // it to 0.6 of its brightness.
            blendState.AlphaSourceBlend =
            blendState.ColorSourceBlend = Blend.DestinationColor;
            blendState.AlphaDestinationBlend =
            blendState.ColorDestinationBlend = Blend.SourceColor;
            blendState.AlphaBlendFunction =
            blendState.ColorBlendFunction = BlendFunction.Add;

            lstLights = new List<Light>();

            this.ambientLight = ambientLight;
            drawStaticLights = true;
            redrawStaticLights = true;
            isEnabled = true;
        }

        public void UpdateLightedArea()
        {
            int width;
            int height;

            if (camera.Orthogonal)
            {
                width = (int)System.Math.Round(camera.OrthogonalWidth);
                height = (int)System.Math.Round(camera.OrthogonalHeight);
            }
            else
            {
                width = camera.DestinationRectangle.Width;
                height = camera.DestinationRectangle.Height;
            }
            // Maps lightmap pixels onto the viewport. For example, an orthogonal width of 800 on a
            // 1600-pixel-wide destination gives a scale of 2. This reads SpriteManager.Camera
            // rather than the camera field.
            resolutionScale = new Vector2((float)SpriteManager.Camera.DestinationRectangle.Width / width, (float)SpriteManager.Camera.DestinationRectangle.Height / height);
            lightedArea = new Rectangle(0, 0, width, height);
            // Half the area, added in GameToScreenCoordinates so that game origin lands at the
            // lightmap's centre when the camera is at the origin.
            standardPositionOffset = new Vector2(lightedArea.Width * 0.5f, lightedArea.Height * 0.5f);

            // On the first call from the constructor no targets exist yet; on later calls the old
            // ones are disposed before being replaced.
            if (renderTarget != null)
            {
                renderTarget.Dispose();
                renderTargetStatic.Dispose();
            }
            renderTarget = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, lightedArea.Width, lightedArea.Height);
            renderTargetStatic = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, lightedArea.Width, lightedArea.Height);
        }

        public void Destroy()
        {
            renderTarget.Dispose();
            renderTargetStatic.Dispose();
            spriteBatch.Dispose();
            blendState.Dispose();
        }

        public void Draw(Camera camera)
        {
            if (!isEnabled) { return; }

            // Saved because spriteBatch.Begin overwrites the device's blend and sampler state,
            // which the rest of the frame still relies on.
            SamplerState oldSampler = FlatRedBallServices.GraphicsDevice.SamplerStates[0];
            BlendState oldBlendState = FlatRedBallServices.GraphicsDevice.BlendState;

            spriteBatch.Begin(SpriteSortMode.Immediate, blendState, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise);
            spriteBatch.Draw(renderTarget, Vector2.Zero, null, Color.White, 0, Vector2.Zero, resolutionScale, SpriteEffects.None, 1);
            spriteBatch.End();

            if (oldBlendState != null)
            {
                FlatRedBallServices.GraphicsDevice.BlendState = oldBlendState;
            }
            if (oldSampler != null)
            {
                FlatRedBallServices.GraphicsDevice.SamplerStates[0] = oldSampler;
            }
        }

        // draws static lights to the static lightmap if needed or does nothing,
        // draws all lights to the lightmap
        public void PrepareLightmap()
        {
            if (!isEnabled) { return; }

            // Refreshes camera.X and camera.Y before lights are placed relative to them.
            camera.ForceUpdateDependencies();

            // save original states
            SamplerState oldSamplerState = FlatRedBallServices.GraphicsDevice.SamplerStates[0];
            BlendState oldBlendState = FlatRedBallServices.GraphicsDevice.BlendState;

            // in case old render target was !null
            RenderTargetBinding[] oldRenderTarget = FlatRedBallServices.GraphicsDevice.GetRenderTargets();

            // prepare static lightmap if it can be reused
            if (redrawStaticLights)
            {
                FlatRedBallServices.GraphicsDevice.SetRenderTarget(renderTargetStatic);
                // Cleared to transparent so that additive static lights start from zero.
                FlatRedBallServices.GraphicsDevice.Clear(Color.Transparent);

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                foreach (Light light in lstLights)
                {
                    if (!light.IsOn || light.Alpha <= 0 || !light.IsStatic) { continue; }

                    // ScaleX and ScaleY are half extents, so 2 × ScaleX / texture width gives the
                    // draw scale; ScaleX 64 on a 128-pixel texture draws at 1. Rotation is negated
                    // because screen Y points down.
                    spriteBatch.Draw(light.Texture, GameToScreenCoordinates(ref light.Position), null, light.color * light.Alpha,
                        -light.RotationZ, new Vector2(light.Texture.Width * 0.5f, light.Texture.Height * 0.5f),
                        new Vector2((light.ScaleX * 2) / light.Texture.Width, (light.ScaleY * 2) / light.Texture.Height),
                        (light.FlipHorizontal ? SpriteEffects.FlipHorizontally : SpriteEffects.None) |
                        (light.FlipVertical ? SpriteEffects.FlipVertically : SpriteEffects.None), 1);
                }
                spriteBatch.End();

                // The static layer is reused every frame until UpdateStaticLights sets the flag
                // again.
                redrawStaticLights = false;
            }

            // on to the main lightmap
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(renderTarget);
            // Lights are added on top of the ambient colour, so pixels no light reaches keep
            // exactly the ambient value.
            FlatRedBallServices.GraphicsDevice.Clear(ambientLight);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            foreach (Light light in lstLights)
            {
                if (!light.IsOn || light.Alpha <= 0 || light.IsStatic) { continue; }

                // Refreshes the light's position from any parent it is attached to, such as a
                // pylon, before it is drawn.
                light.ForceUpdateDependencies();
                spriteBatch.Draw(light.Texture, GameToScreenCoordinates(ref light.Position), null, light.color * light.Alpha,
                    -light.RotationZ, new Vector2(light.Texture.Width * 0.5f, light.Texture.Height * 0.5f),
                    new Vector2((light.ScaleX * 2) / light.Texture.Width, (light.ScaleY * 2) / light.Texture.Height),
                    (light.FlipHorizontal ? SpriteEffects.FlipHorizontally : SpriteEffects.None) |
                    (light.FlipVertical ? SpriteEffects.FlipVertically : SpriteEffects.None), 1);
            }

            if (drawStaticLights)
            {
                // The cached static layer is added on top, stretched over the whole lighted area.
                spriteBatch.Draw(renderTargetStatic, lightedArea, Color.White);
            }
            spriteBatch.End();

            // reset
            FlatRedBallServices.GraphicsDevice.SetRenderTargets(oldRenderTarget);
            FlatRedBallServices.GraphicsDevice.BlendState = oldBlendState;
            FlatRedBallServices.GraphicsDevice.SamplerStates[0] = oldSamplerState;
            FlatRedBallServices.GraphicsDevice.Clear(Color.Transparent);// the flatredball standard clear colour
        }

        public void AddLight(Light light)
        {
            lstLights.Add(light);
        }

        public Light AddLight(bool isStatic, Texture2D texture = null)
        {
            lstLights.Add(new Light(isStatic, texture));
            // Returns the light just appended, which is the last element of the list.
            return lstLights[lstLights.Count - 1];
        }

        public void RemoveLight(Light light)
        {
            if (lstLights.Contains(light))
            {
                lstLights.Remove(light);
            }
        }

        public void UpdateStaticLights()
        {
            redrawStaticLights = true;
        }

        public void Update()
        {
        }

        public bool UpdateEveryFrame
        {
            get { return false; }// for IDrawableBatch, just used to rerender the lightmap, or not, when paused
        }

        private Vector2 GameToScreenCoordinates(ref Vector3 gamePosition)
        {
            // Y is flipped for the screen. For an 800×600 area, a camera at (0,0) and a game
            // position of (100,50), this gives (100+400, -50+300) = (500, 250).
            return Vector2.Zero +
                Vector2.UnitX * (gamePosition.X + standardPositionOffset.X - camera.X) +
                Vector2.UnitY * (-gamePosition.Y + standardPositionOffset.Y + camera.Y);
        }
    }
}
