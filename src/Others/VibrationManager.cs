/*
 * Runs gamepad rumble for a set time. Vibrate turns both motors of one pad on at the same strength
 * and records an end time on a stopwatch. Update, which has to be called regularly, switches off
 * each pad whose end time has passed. An end time of zero marks a pad that is not vibrating.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StickyBump.Others
{
    public class VibrationManager
    {
        const int padCount = 4;

        static VibrationManager instance;
        public static VibrationManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new VibrationManager();
                return instance;
            }
        }

        // real time, so that vibrations end while the game is paused too
        Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// Indexed by controller number, so only indices 0 to 3 fit this array.
        /// </summary>
        double[] endTimes = new double[padCount];

        public void Vibrate(int controllerIndex, float strength, float seconds)
        {
            GamePad.SetVibration((PlayerIndex)controllerIndex, strength, strength);
            // Example: Vibrate(1, 0.5f, 0.2f) with the stopwatch at 10 s stores 10.2, and the
            // first Update at or after 10.2 s stops pad 1. A new call before then replaces the end
            // time.
            endTimes[controllerIndex] = clock.Elapsed.TotalSeconds + seconds;
        }

        public void Update()
        {
            for (int i = 0; i < padCount; i++)
            {
                if (endTimes[i] > 0 && clock.Elapsed.TotalSeconds >= endTimes[i])
                    Stop(i);
            }
        }

        public void StopAllVibration()
        {
            for (int i = 0; i < padCount; i++)
                Stop(i);
        }

        void Stop(int controllerIndex)
        {
            GamePad.SetVibration((PlayerIndex)controllerIndex, 0f, 0f);
            endTimes[controllerIndex] = 0;
        }
    }
}
