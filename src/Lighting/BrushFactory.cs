/*
 * Creates round brush textures on the graphics device and caches them, so asking twice for the
 * same size, fuzz and three colours returns the same Texture2D. The device comes from the
 * IGraphicsDeviceManager service given to the constructor. Each pixel's colour depends on its
 * distance from the centre: core inside the fuzz fraction of the radius, a blend towards rim up to
 * the radius, and outside beyond it, with edge pixels averaged for smoothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StickyBump.Lighting
{
    public class BrushFactory
    {
        GraphicsDeviceManager graphics;

        /// <summary>
        /// The cache is searched in order and entries are never removed, so the textures live as
        /// long as the factory.
        /// </summary>
        List<Brush> brushes = new List<Brush>();

        public BrushFactory(IServiceProvider services)
        {
            this.graphics = (GraphicsDeviceManager)services.GetService(typeof(IGraphicsDeviceManager));
        }

        public Texture2D GetRoundBrush(int size)
        {
            return GetRoundBrush(size, 0f);
        }

        public Texture2D GetRoundBrush(int size, float fuzz)
        {
            // By default the brush is white at the core and fades to transparent at the edge.
            return GetRoundBrush(size, fuzz, Color.White, Color.Transparent, Color.Transparent);
        }

        public Texture2D GetRoundBrush(int size, float fuzz, Color core, Color rim, Color outside)
        {
            // A brush is reused only when all five values match exactly, including the float fuzz.
            var brush = brushes.FirstOrDefault(b => (b.size == size && b.fuzz == fuzz && b.core == core && b.rim == rim && b.outside == outside));
            if (brush == null)
            {
                brush = Brush.Create(graphics.GraphicsDevice, size, fuzz, core, rim, outside);
                brushes.Add(brush);
            }
            return brush.texture;
        }

        class Brush
        {
            public Color core;
            public Color rim;
            public Color outside;

            public int size;
            public float fuzz;

            public Texture2D texture;

            public static Brush Create(GraphicsDevice graphics, int size, float fuzz, Color core, Color rim, Color outside)
            {
                var radius = size / 2f;
                // Moving the centre back by half a pixel places it between pixel centres: size 4
                // gives radius 2 and centre (1.5, 1.5).
                var center = new Vector2(radius) - new Vector2(0.5f);
                var fillData = new Color[size * size];

                for (var x = 0; x < size; x++)
                {
                    for (var y = 0; y < size; y++)
                    {
                        var vector = new Vector2(x, y) - center;

                        // Each pixel is sampled twice, once shifted half a pixel towards the
                        // centre and once away from it. For size 4, pixel (0, 0) gives (-1.5,
                        // -1.5), a nearer sample of length 1.41 and a farther one of length 2.83;
                        // with fuzz 0 the first blends core to rim at 0.71, the second is outside,
                        // and the pixel gets their average.
                        var vectorOuter = new Vector2(vector.X < 0 ? vector.X + 0.5f : vector.X - 0.5f, vector.Y < 0 ? vector.Y + 0.5f : vector.Y - 0.5f);
                        var lengthOuter = Math.Abs(vectorOuter.Length());
                        
                        var vectorInner = new Vector2(vector.X < 0 ? vector.X - 0.5f : vector.X + 0.5f, vector.Y < 0 ? vector.Y - 0.5f : vector.Y + 0.5f);
                        var lengthInner = Math.Abs(vectorInner.Length());


                        Color c1 = GetColor(radius, fuzz, core, rim, outside, lengthOuter);
                        Color c2 = GetColor(radius, fuzz, core, rim, outside, lengthInner);

                        // Row-major indexing, which is the layout SetData expects for a size by
                        // size texture.
                        fillData[x + size * y] = Color.Lerp(c1, c2, 0.5f);
                    }
                }

                Texture2D texture = new Texture2D(graphics, size, size);
                texture.SetData(fillData);

                return new Brush { size = size, core = core, fuzz = fuzz, outside = outside, rim = rim, texture = texture };
            }

            private static Color GetColor(float radius, float fuzz, Color core, Color rim, Color outside, float length)
            {
                if (length < (fuzz * radius))
                    return core;

                if (length <= radius)
                {
                    float ridgeLength = radius - (fuzz * radius);
                    // With fuzz 1 the ridge has zero length; using 0.01 avoids a division by zero.
                    if (ridgeLength == 0) ridgeLength = 0.01f;
                    float position = (length - (fuzz * radius));
                    float lerp = position / ridgeLength;
                    return Color.Lerp(core, rim, lerp);
                }

                return outside;
            }
        }

    }
}
