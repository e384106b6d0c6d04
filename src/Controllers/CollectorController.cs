/*
 * Decides which collector points are lit during a round and moves them around as they are bumped.
 * Collectors are registered once and start completely off. A round start arms an eight-second
 * countdown. When it ends, Update turns every collector to Disabled and enables them one at a
 * time: the first straight away, then one every 30 seconds until all are on. The bump handlers
 * trade which collectors are lit, and the round-ending calls switch every collector off and stop
 * both timers.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using AnimationChainList= FlatRedBall.Graphics.Animation.AnimationChainList;
using StickyBump.GameObjects;
using StickyBump.Others;
#endregion

namespace StickyBump.Controllers
{
	public class CollectorController
	{
		#region Fields

        /// <summary>
        /// Gives access to the screen's player counts, scoreboard and ambience controller.
        /// </summary>
        private LevelController levelController;

        private List<Collector> lstCollectors;

        /// <summary>
        /// Counts collectors switched to Enabled by this class; Update compares it with the list
        /// size to stop activating once every collector is on.
        /// </summary>
        private int activeCollectorsCount;

        /// <summary>
        /// Seconds left before a round's collectors appear; any negative value means this countdown
        /// is not running.
        /// </summary>
        private double timeUntilCollectorsAppearing;

        /// <summary>
        /// Seconds until another collector is enabled; any negative value means the timer is
        /// stopped.
        /// </summary>
        private double timeUntilNextActivation;

		#endregion

        #region Constructor

        public CollectorController(LevelController levelController)
        {
            this.levelController = levelController;
            lstCollectors = new List<Collector>(3);
            activeCollectorsCount = 0;
            timeUntilCollectorsAppearing = -1.0;
            timeUntilNextActivation = -1.0;
        }

        #endregion

        #region Methods
        #region Eventhandler

        /// <summary>
        /// Called every frame; both countdowns use TimeManager's frame time, and the first block
        /// can start the second one in the same call.
        /// </summary>
        public void Update()
        {
            if (timeUntilCollectorsAppearing >= 0.0)
            {
                timeUntilCollectorsAppearing -= TimeManager.SecondDifference;
                if (timeUntilCollectorsAppearing < 0.0)
                {
                    foreach (Collector collector in lstCollectors)
                    {
                        collector.SwitchState(Collector.CollectorStates.Disabled);
                    }
                    // Zero lets the block below run in this same frame: subtracting the frame time
                    // makes it negative, so the first collector is enabled at once.
                    timeUntilNextActivation = 0.0;
                    timeUntilCollectorsAppearing = -1.0;
                }
            }

            if (timeUntilNextActivation >= 0.0)
            {
                timeUntilNextActivation -= TimeManager.SecondDifference;
                if (timeUntilNextActivation < 0.0)
                {
                    // Once every collector is active the timer stays negative, so this block is
                    // skipped until a sticky bump or a new round sets it again.
                    if (activeCollectorsCount < lstCollectors.Count)
                    {
                        ActivateNewCollector();
                        timeUntilNextActivation = 30.0;
                    }
                }
                else if (this.levelController.ScrGame_.GetStickyCount() == 1
                    && this.levelController.ScrGame_.GetPlayerCount() > 2
                    && timeUntilCollectorsAppearing < 0.0 && timeUntilNextActivation > 3.0)
                {
                    // With one sticky player left among three or more players, a long wait is cut
                    // short: 25 s left becomes 3 s, while 2 s left is kept.
                    timeUntilNextActivation = 3.0;
                }
            }
        }

        /// <summary>
        /// Only a Disabled collector reacts, and only while not every collector is active; returns
        /// true when the lit set changed.
        /// </summary>
        public bool CatBumpsCollector(Collector bumpedCollector)
        {
            if (activeCollectorsCount < lstCollectors.Count && bumpedCollector.CollectorState == Collector.CollectorStates.Disabled)
            {
                // With exactly half lit, e.g. 2 of 4, every lit and unlit collector swap roles and
                // the count stays the same; with 3 collectors, 3 / 2.0 = 1.5 never matches.
                if (activeCollectorsCount == (lstCollectors.Count / 2.0f))
                {
                    SwitchCollectorStates();
                }
                else
                {
                    int i = 0;
                    for (i = 0; i < lstCollectors.Count; i++)
                    {
                        if (lstCollectors[i].Equals(bumpedCollector))
                        {
                            break;
                        }
                    }
                    // If the bumped collector is not in the list, the search below starts after
                    // index 0.
                    if (i >= lstCollectors.Count)
                    {
                        i = 0;
                    }
                    bool bumpedWasEnabled = bumpedCollector.CollectorState == Collector.CollectorStates.Enabled;

                    // Walks forward in list order, wrapping at the end, to the next collector
                    // whose state differs from the bumped one; at least one such collector must
                    // exist for the loop to stop.
                    do
                    {
                        i++;
                        if (i >= lstCollectors.Count)
                        {
                            i = 0;
                        }
                    }
                    while (lstCollectors[i].CollectorState == bumpedCollector.CollectorState);
                    // The two collectors trade states, so the lit count stays the same: with [A
                    // lit, B, C] and C bumped, the walk wraps to A, C becomes Enabled and A
                    // becomes Disabled.
                    bumpedCollector.SwitchState(bumpedWasEnabled
                        ? Collector.CollectorStates.Disabled
                        : Collector.CollectorStates.Enabled);

                    lstCollectors[i].SwitchState(bumpedWasEnabled
                        ? Collector.CollectorStates.Enabled
                        : Collector.CollectorStates.Disabled);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// At round end every collector goes off; otherwise the activation timer restarts at 30 s,
        /// even if it had stopped because all collectors were lit.
        /// </summary>
        public void StickyBumpsCollector(Collector collector, bool allRolesSwitched, bool endOfRound)
        {
            if (endOfRound)
            {
                DeactivateAllCollectors();
            }
            else
            {
                // When all roles were switched and more than one collector is lit, every other lit
                // collector is disabled, so only the touched one can stay lit.
                if (activeCollectorsCount > 1)
                {
                    if (allRolesSwitched)
                    {
                        foreach (Collector colle in lstCollectors)
                        {
                            if (!colle.Equals(collector) && colle.CollectorState == Collector.CollectorStates.Enabled)
                            {
                                colle.SwitchState(Collector.CollectorStates.Disabled);
                                activeCollectorsCount--;
                            }
                        }
                    }
                }

                timeUntilNextActivation = 30.0;
            }
        }

        public void EndRoundByTime()
        {
            DeactivateAllCollectors();
        }

        public void StartNewRound()
        {
            DeactivateAllCollectors();
            // Must follow DeactivateAllCollectors, which resets this countdown to -1.
            timeUntilCollectorsAppearing = 8.0;
        }

        public void AddCollectorPoint(Collector collector)
        {
            collector.SwitchState(Collector.CollectorStates.CompletelyOff);
            // The list order is the wrap-around order that CatBumpsCollector walks.
            lstCollectors.Add(collector);
        }

        #endregion

        #region Others

        /// <summary>
        /// Also stops both countdowns, so Update does nothing until a timer is armed again.
        /// </summary>
        private void DeactivateAllCollectors()
        {
            lstCollectors.ForEach(
                o => { o.SwitchState(Collector.CollectorStates.CompletelyOff); });
            activeCollectorsCount = 0;
            timeUntilCollectorsAppearing = -1.0;
            timeUntilNextActivation = -1.0;
        }

        /// <summary>
        /// Enables one Disabled collector, favouring trailing players when balancing is on and
        /// scores differ; at least one Disabled collector must exist.
        /// </summary>
        private void ActivateNewCollector()
        {
            List<Collector> lstDisabledColles = lstCollectors
                .Where(o => o.CollectorState == Collector.CollectorStates.Disabled).ToList();
            Collector collectorToActivate = null;

            List<Player> scoreBoard = levelController.ScrGame_.GetScoreBoard();
            if (Info.userSettings.Balancing && (scoreBoard.Count > 0 && !scoreBoard.All(o => o.Score == scoreBoard[0].Score)))
            {
                // The scoreboard is sorted best first, so this tries the lowest-ranked player
                // first and never index 0, the leader.
                for (int i = scoreBoard.Count - 1; i > 0; i--)
                {
                    Player sticky = scoreBoard[i];
                    float shortestDistance = -1f;

                    bool isClosestToThisPlayer;
                    float distanceToThisPlayer;
                    foreach (Collector disColle in lstDisabledColles)
                    {
                        isClosestToThisPlayer = true;

                        distanceToThisPlayer = (disColle.Position - sticky.BumperCar_.Position).LengthSquared();

                        // A collector counts for this player only if no higher-ranked car is
                        // strictly closer, and squared lengths keep the same order as distances.
                        // For scores [A 5, B 3, C 1], C is tested against A and B, then B against
                        // A alone.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (scoreBoard[j] != sticky)
                            {
                                if ((disColle.Position - scoreBoard[j].BumperCar_.Position).LengthSquared() < distanceToThisPlayer)
                                {
                                    isClosestToThisPlayer = false;
                                    break;
                                }
                            }
                        }

                        if (isClosestToThisPlayer)
                        {
                            // Among the qualifying collectors, the one nearest this player wins;
                            // the null check covers the -1 starting distance.
                            if (collectorToActivate == null || distanceToThisPlayer < shortestDistance)
                            {
                                collectorToActivate = disColle;
                                shortestDistance = distanceToThisPlayer;
                            }
                        }
                    }
                    // Stops at the first player, counting up from the bottom, who has a qualifying
                    // collector.
                    if (collectorToActivate != null)
                    {
                        break;
                    }
                }
            }

            if (collectorToActivate == null)
            {
                // Falls back to a uniformly random Disabled collector when balancing is off,
                // scores are tied, or no player got a candidate.
                collectorToActivate = lstDisabledColles[FlatRedBallServices.Random.Next(lstDisabledColles.Count)];
            }
            collectorToActivate.SwitchState(Collector.CollectorStates.Enabled);
            activeCollectorsCount++;
            levelController.ScrGame_.GameController.AmbienceController_.CollectorActivated();
        }

        /// <summary>
        /// Flips Enabled to Disabled and Disabled to Enabled, leaves CompletelyOff collectors alone
        /// and adjusts the count per flip.
        /// </summary>
        private void SwitchCollectorStates()
        {
            foreach (Collector collector in lstCollectors)
            {
                if (collector.CollectorState == Collector.CollectorStates.Enabled)
                {
                    collector.SwitchState(Collector.CollectorStates.Disabled);
                    activeCollectorsCount--;
                }
                else if (collector.CollectorState == Collector.CollectorStates.Disabled)
                {
                    collector.SwitchState(Collector.CollectorStates.Enabled);
                    activeCollectorsCount++;
                }
            }
        }
		#endregion
		#endregion
	}
}
