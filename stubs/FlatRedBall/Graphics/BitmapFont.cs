// Stands in for the FlatRedBall engine: BitmapFont, here a TTF file drawn through FontStashSharp.
using System.IO;
using FontStashSharp;

namespace FlatRedBall.Graphics
{
    public class BitmapFont
    {
        internal FontSystem FontSystem_ { get; private set; }

        public BitmapFont(string fontFilePath)
        {
            FontSystem_ = new FontSystem(new FontSystemSettings { PremultiplyAlpha = false });
            FontSystem_.AddFont(File.ReadAllBytes(fontFilePath));
        }
    }
}
