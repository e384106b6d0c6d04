/*
 * Holds the player's options with their defaults: audio, display size and full screen, two
 * gameplay toggles (Balancing is read when pylon positions are weighted) and key bindings for two
 * keyboard players, arrows for the first and E, S, D, F for the second.
 */
using FlatRedBall;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StickyBump.Others
{
    public class UserSettings
    {
        public bool MusicOn { get; set; }
        public float MusicVolume { get; set; }
        public bool SoundOn { get; set; }
        public float ImageSize { get; set; }
        public bool Fullscreen { get; set; }

        public bool MissilePylons { get; set; }
        public bool Balancing { get; set; }

        // Keys
        public Keys KeyPlayer1Up { get; set; }
        public Keys KeyPlayer1Down { get; set; }
        public Keys KeyPlayer1Right { get; set; }
        public Keys KeyPlayer1Left { get; set; }

        public Keys KeyPlayer2Up { get; set; }
        public Keys KeyPlayer2Down { get; set; }
        public Keys KeyPlayer2Right { get; set; }
        public Keys KeyPlayer2Left { get; set; }

        public UserSettings()
        {
            MusicOn = true;
            MusicVolume = 0.8f;
            SoundOn = true;
            ImageSize = 1f;
            Fullscreen = true;

            MissilePylons = false;
            Balancing = true;

            KeyPlayer1Up = Keys.Up;
            KeyPlayer1Down = Keys.Down;
            KeyPlayer1Right = Keys.Right;
            KeyPlayer1Left = Keys.Left;

            KeyPlayer2Up = Keys.E;
            KeyPlayer2Down = Keys.D;
            KeyPlayer2Right = Keys.F;
            KeyPlayer2Left = Keys.S;
        }

        /// <summary>
        /// Clamps only the two numeric values into range, for example a volume of 1.3 to 1 or an
        /// image size of 0.3 to 0.5; flags and keys are left as they are.
        /// </summary>
        public void ValidateAndChange()
        {
            MusicVolume = MathHelper.Clamp(MusicVolume, 0, 1);
            ImageSize = MathHelper.Clamp(ImageSize, 0.5f, 1f);
        }
    }
}
