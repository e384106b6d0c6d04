// Stands in for the FlatRedBall engine: TimeManager (the frame's seconds).
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public static class TimeManager
    {
        public static double TimeFactor = 1;

        public static float SecondDifference { get; private set; }

        internal static double CurrentTime { get; private set; }

        internal static void Update(GameTime gameTime)
        {
            SecondDifference = (float)(gameTime.ElapsedGameTime.TotalSeconds * TimeFactor);
            CurrentTime += SecondDifference;
        }
    }
}
