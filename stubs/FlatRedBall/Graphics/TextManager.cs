// Stands in for the FlatRedBall engine: TextManager (the texts that are drawn).
using System.Collections.Generic;

namespace FlatRedBall.Graphics
{
    public static class TextManager
    {
        private const string defaultFontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        private static BitmapFont defaultFont;

        internal static List<Text> Texts = new List<Text>();

        public static Text AddText(string displayText)
        {
            // The font is loaded from a fixed system font file on first use, where FlatRedBall
            // falls back to its own built-in default font.
            if (defaultFont == null)
            {
                defaultFont = new BitmapFont(defaultFontFile);
            }
            return AddText(displayText, defaultFont);
        }

        public static Text AddText(string displayText, BitmapFont font)
        {
            Text text = new Text(displayText, font);
            Texts.Add(text);
            return text;
        }

        public static void RemoveText(Text text)
        {
            Texts.Remove(text);
        }
    }
}
