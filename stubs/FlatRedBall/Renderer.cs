// Stands in for the FlatRedBall engine: its renderer (sprites, drawable batches and texts by ascending Z).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FontStashSharp;
using FlatRedBall.Graphics;

namespace FlatRedBall
{
    internal class Renderer
    {
        private GraphicsDevice graphicsDevice;
        private SpriteBatch spriteBatch;
        private SamplerState openSampler;
        // white copies of textures, keeping their alpha, for ColorOperation.Color and ColorTextureAlpha
        private Dictionary<Texture2D, Texture2D> silhouettes = new Dictionary<Texture2D, Texture2D>();

        public Renderer(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public void Draw(Camera camera, Color backgroundColor)
        {
            Viewport fullViewport = graphicsDevice.Viewport;
            graphicsDevice.Clear(backgroundColor);
            graphicsDevice.Viewport = new Viewport(camera.DestinationRectangle);

            IEnumerable<KeyValuePair<float, object>> items =
                SpriteManager.Sprites.Where(s => s.Visible && s.Texture != null && s.Alpha > 0).Select(s => new KeyValuePair<float, object>(s.Z, s))
                .Concat(SpriteManager.DrawableBatches.Select(b => new KeyValuePair<float, object>(b.Z, b)))
                .Concat(TextManager.Texts.Where(t => t.Visible && t.Font != null && !string.IsNullOrEmpty(t.DisplayText)).Select(t => new KeyValuePair<float, object>(t.Z, t)));

            foreach (KeyValuePair<float, object> item in items.OrderBy(i => i.Key).ToList())
            {
                if (item.Value is Sprite)
                {
                    DrawSprite((Sprite)item.Value, camera);
                }
                else if (item.Value is Text)
                {
                    DrawText((Text)item.Value, camera);
                }
                else
                {
                    End();
                    ((IDrawableBatch)item.Value).Draw(camera);
                }
            }
            End();
            graphicsDevice.Viewport = fullViewport;
        }

        private void Begin(SamplerState sampler)
        {
            if (openSampler != sampler)
            {
                End();
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, sampler, DepthStencilState.None, RasterizerState.CullNone);
                openSampler = sampler;
            }
        }

        private void End()
        {
            if (openSampler != null)
            {
                spriteBatch.End();
                openSampler = null;
            }
        }

        private void DrawSprite(Sprite sprite, Camera camera)
        {
            bool wrap = sprite.TextureAddressMode == TextureAddressMode.Wrap;
            Begin(wrap ? SamplerState.LinearWrap : SamplerState.LinearClamp);

            Texture2D texture = sprite.Texture;
            Color color = new Color(1f, 1f, 1f, sprite.Alpha);
            if (sprite.ColorOperation != ColorOperation.Texture)
            {
                color = new Color(sprite.Red, sprite.Green, sprite.Blue, sprite.Alpha);
            }
            if (sprite.ColorOperation == ColorOperation.Color || sprite.ColorOperation == ColorOperation.ColorTextureAlpha)
            {
                texture = GetSilhouette(texture);
            }

            Rectangle source = new Rectangle(0, 0,
                Math.Max(1, (int)Math.Round(texture.Width * sprite.RightTextureCoordinate)),
                Math.Max(1, (int)Math.Round(texture.Height * sprite.BottomTextureCoordinate)));
            // Sizes follow the orthogonal width and height alone, and Z only sets the draw order,
            // so this stub draws flat even when camera.Orthogonal is false, unlike FlatRedBall,
            // which then draws in perspective.
            Vector2 pixelsPerUnit = new Vector2(camera.DestinationRectangle.Width / camera.OrthogonalWidth,
                camera.DestinationRectangle.Height / camera.OrthogonalHeight);
            Vector2 scale = new Vector2(sprite.ScaleX * 2 / source.Width, sprite.ScaleY * 2 / source.Height) * pixelsPerUnit;
            SpriteEffects effects = (sprite.FlipHorizontal ? SpriteEffects.FlipHorizontally : SpriteEffects.None) |
                (sprite.FlipVertical ? SpriteEffects.FlipVertically : SpriteEffects.None);

            spriteBatch.Draw(texture, camera.WorldToScreen(sprite.Position), source, color, -sprite.RotationZ,
                new Vector2(source.Width * 0.5f, source.Height * 0.5f), scale, effects, 0);
        }

        private Texture2D GetSilhouette(Texture2D texture)
        {
            Texture2D silhouette;
            if (!silhouettes.TryGetValue(texture, out silhouette))
            {
                Color[] data = new Color[texture.Width * texture.Height];
                texture.GetData(data);
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = new Color((byte)255, (byte)255, (byte)255, data[i].A);
                }
                silhouette = new Texture2D(graphicsDevice, texture.Width, texture.Height);
                silhouette.SetData(data);
                silhouettes[texture] = silhouette;
            }
            return silhouette;
        }

        private void DrawText(Text text, Camera camera)
        {
            Begin(SamplerState.LinearClamp);

            float pixelsPerUnit = camera.DestinationRectangle.Height / camera.OrthogonalHeight;
            SpriteFontBase font = text.Font.FontSystem_.GetFont(Math.Max(1, text.Scale * 1.3f * pixelsPerUnit));
            Color color = text.ColorOperation == ColorOperation.Texture ? Color.White : new Color(text.Red, text.Green, text.Blue);
            color.A = (byte)(text.Alpha * 255);

            string[] lines = text.DisplayText.Replace("\r", "").Split('\n');
            float lineDistance = text.NewLineDistance * pixelsPerUnit;
            float height = (lines.Length - 1) * lineDistance + font.LineHeight;
            Vector2 anchor = camera.WorldToScreen(text.Position);
            float top = anchor.Y;
            if (text.VerticalAlignment == VerticalAlignment.Center)
            {
                top -= height * 0.5f;
            }
            else if (text.VerticalAlignment == VerticalAlignment.Bottom)
            {
                top -= height;
            }

            for (int i = 0; i < lines.Length; i++)
            {
                float width = font.MeasureString(lines[i]).X;
                float left = anchor.X;
                if (text.HorizontalAlignment == HorizontalAlignment.Center)
                {
                    left -= width * 0.5f;
                }
                else if (text.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    left -= width;
                }
                font.DrawText(spriteBatch, lines[i], new Vector2((float)Math.Round(left), (float)Math.Round(top + i * lineDistance)), color);
            }
        }
    }
}
