/*
 * Keeps program-wide settings in static fields. The culture is chosen once, when the class is
 * first used: Dutch if either the UI culture or the formatting culture has the language code "nl",
 * English otherwise.
 */
using System.Globalization;
using Microsoft.Xna.Framework;
using StickyBump.Localization;

namespace StickyBump.Others
{
    public static class Info
    {
        public static UserSettings userSettings;

        public static ICulture CurrentCulture = IsDutch(CultureInfo.CurrentUICulture) || IsDutch(CultureInfo.CurrentCulture) ? (ICulture)new Culture_nlNL() : new Culture_enUS();

        public static Color backgroundColor = Color.Black;

        public static int[] possibleNumberOfRounds = { 1, 3, 5 };

        public static bool FirstRideSinceStartUp = true;

        static bool IsDutch(CultureInfo culture)
        {
            return culture.TwoLetterISOLanguageName == "nl";
        }
    }
}
