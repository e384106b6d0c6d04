/*
 * Places running lights on the open cells next to the wall ring just outside the level grid, then
 * cycles all of them through timed animation patterns. CreateLights must run before Update. Update
 * counts down one of two timers, where -1 means off, and when it expires either reverses every
 * light or switches all of them to a new random pattern. PlayerScored breaks in with pattern 0 in
 * the scorer's colour. lastSetIndex, kept by SetAnimationAllLights, decides both the colour reset
 * and whether a reversal may follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FlatRedBall;
using Microsoft.Xna.Framework;

using StickyBump.GameObjects;
using StickyBump.GameObjects.Lights;
using StickyBump.Others;

namespace StickyBump.Controllers.Lights
{
    public class RunningLightController
    {
        /// <summary>
        /// ResetTimers never schedules a timed reversal for patterns with an index up to this
        /// value; only index 3 and above can get one.
        /// </summary>
        private const int indexUntilSymmetricAnimations = 2;

        public AmbienceController AmbienceController_ { get; private set; }
        private LevelController levelController;

        List<RunningLight> runningLights;

        /// <summary>
        /// Colour the lights return to once the scoring pattern is replaced.
        /// </summary>
        readonly Color standardColor = Color.Orange;

        /// <summary>
        /// Countdowns in seconds, where -1 means inactive; after CreateLights, ResetTimers or
        /// PlayerScored, at most one of the two is above -1.
        /// </summary>
        double timeUntilNewPattern;
        double timeUntilChangeDirection;

        /// <summary>
        /// Index last passed to SetAnimationAllLights: -1 after setup, 0 for the scoring pattern, 1
        /// and up for random patterns.
        /// </summary>
        int lastSetIndex;

        public RunningLightController(AmbienceController ambienceController, LevelController levelController)
        {
            this.AmbienceController_ = ambienceController;
            this.levelController = levelController;

            runningLights = new List<RunningLight>();
        }

        public void CreateLights()
        {
            // Walks one cell past each edge, so for a 10 by 8 grid i runs from -1 to 10 and j from
            // -1 to 8.
            for (int i = -1; i < levelController.ArrLevel.GetLength(0) + 1; i++)
                for (int j = -1; j < levelController.ArrLevel.GetLength(1) + 1; j++)
                {
                    // Only wall cells on that outer ring go on; every cell inside the grid is
                    // skipped.
                    if (!levelController.IsWallAtPosition(i, j))
                        continue;
                    else if (i != -1 && j != -1 && i != levelController.ArrLevel.GetLength(0) && j != levelController.ArrLevel.GetLength(1))
                        continue;

                    RunningLight runningLight = null;

                    // Each open neighbour builds a light on that neighbour with rotation 0, π/2, π
                    // or 3π/2. Later tests overwrite earlier ones, so only the light from the last
                    // passing test (order +x, -y, -x, +y) is kept for this cell.
                    if (!levelController.IsWallAtPosition(i + 1, j))
                        runningLight = new RunningLight(this, new Vector3(LevelController.GridToPixel(i + 1, j), 0), 0);
                    
                    if (!levelController.IsWallAtPosition(i, j - 1))
                        runningLight = new RunningLight(this, new Vector3(LevelController.GridToPixel(i, j - 1), 0), MathHelper.PiOver2);
                    
                    if (!levelController.IsWallAtPosition(i - 1, j))
                        runningLight = new RunningLight(this, new Vector3(LevelController.GridToPixel(i - 1, j), 0), MathHelper.Pi);
                    
                    if (!levelController.IsWallAtPosition(i, j + 1))
                        runningLight = new RunningLight(this, new Vector3(LevelController.GridToPixel(i, j + 1), 0), MathHelper.Pi * 3 / 2);

                    // A ring wall with no open neighbour adds nothing.
                    if (runningLight != null)
                        runningLights.Add(runningLight);
                }

            //Change to animation "All Off"
            SetColorAllLights(standardColor);
            SetAnimationAllLights(-1);

            // The first random pattern starts one second after setup, and no reversal is pending.
            timeUntilNewPattern = 1;
            timeUntilChangeDirection = -1;
        }

        public void Destroy()
        {
            foreach (RunningLight light in runningLights)
                light.Destroy();
        }

        public void Update()
        {
            // A pending reversal takes precedence, so the pattern timer only counts while the
            // reversal timer is off.
            if (timeUntilChangeDirection > -1)
            {
                timeUntilChangeDirection -= TimeManager.SecondDifference;
                if (timeUntilChangeDirection < 0)
                {
                    ReverseAllLights();
                    ResetTimers();
                }
            }
            else if (timeUntilNewPattern > -1)
            {
                timeUntilNewPattern -= TimeManager.SecondDifference;
                if (timeUntilNewPattern < 0)
                {
                    // Index 0 was the scoring pattern in the scorer's colour, so the standard
                    // colour comes back before the new pattern.
                    if (lastSetIndex == 0)
                        SetColorAllLights(standardColor);

                    int index;
                    do
                    {
                        // Random.Next excludes its upper bound, so candidates run from 1 to
                        // Count-1 and index 0 is never picked here. Redrawing on a match makes
                        // sure the pattern really changes.
                        index = FlatRedBallServices.Random.Next(1, ContentCentre.anilistRunningLights.Count);
                    } while (index == lastSetIndex);
                    SetAnimationAllLights(index);

                    // Uses the index just set to choose between a reversal countdown and the next
                    // pattern countdown.
                    ResetTimers();
                }
            }
        }

        public void PlayerScored(Player player)
        {
            // The colour stays until Update sees lastSetIndex 0 after three seconds and restores
            // the standard colour.
            SetAnimationAllLights(0);
            SetColorAllLights(player.Color_);

            timeUntilChangeDirection = -1;
            timeUntilNewPattern = 3;
        }

        /// <summary>
        /// Example: with lastSetIndex 4 and a draw of 0.7, a reversal comes after 0.2 to 4.2
        /// seconds. Otherwise (about 40% of the time for indices above 2, and always for 0 to 2),
        /// the next pattern comes after 2 to 9 seconds.
        /// </summary>
        private void ResetTimers()
        {
            if (lastSetIndex > indexUntilSymmetricAnimations && FlatRedBallServices.Random.NextDouble() > 0.4f)
            {
                timeUntilChangeDirection = FlatRedBallServices.Random.NextDouble() * 4 + 0.2f;
                timeUntilNewPattern = -1;
            }
            else
            {
                timeUntilChangeDirection = -1;
                timeUntilNewPattern = FlatRedBallServices.Random.NextDouble() * 7 + 2;
            }
        }

        private void SetAnimationAllLights(int animationIndex)
        {
            runningLights.ForEach(o => o.SetAnimation(animationIndex));
            // Stored because Update and ResetTimers both branch on the current pattern index.
            this.lastSetIndex = animationIndex;
        }

        private void ReverseAllLights()
        {
            runningLights.ForEach(o => o.ReverseDirection());
        }

        private void SetColorAllLights(Color color)
        {
            runningLights.ForEach(o => o.color = color);
        }
    }

}
