/*
 * Runs the break between rounds as a timer advanced by Update. ShowScores adds the round title,
 * slides each player's HUD to a slot by rank and starts the clock at zero. Update then removes the
 * title and slides the HUDs back after slideTime + showTime, and raises FinishedShowingScores
 * after one more slideTime. A negative timeShowing means idle, and a null roundText marks that the
 * slide back has begun.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using FlatRedBall;
using FlatRedBall.Graphics;
using StickyBump.Screens;
using StickyBump.GameObjects;
using StickyBump.Others;

namespace StickyBump.Controllers
{
    // Between two rounds: the players' HUDs slide to the middle, ranked by score, under the round's number
    public class IntermezzoController
    {
        private const double slideTime = 0.6d;
        /// <summary>
        /// With these values the HUDs arrive at 0.6 s, start sliding back past 3.6 s, and the event
        /// fires past 4.2 s.
        /// </summary>
        private const double showTime = 3.0d;
        private const float titleY = 110f;
        private const float firstHUDY = 40f;
        /// <summary>
        /// Rank i goes to firstHUDY - hudYDiff * i: 40, -15, -70 and -125 for the first four
        /// places.
        /// </summary>
        private const float hudYDiff = 55f;

        private ScrGame scrGame;

        private Text roundText;

        private double timeShowing;

        public event Helper.VoidNoArgs FinishedShowingScores;

        public IntermezzoController(ScrGame scrGame)
        {
            this.scrGame = scrGame;
            timeShowing = -1;
        }

        public void ShowScores(int roundNumber)
        {
            roundText = TextManager.AddText(string.Format(Info.CurrentCulture.RoundNumber, roundNumber, Info.possibleNumberOfRounds[1]), ContentCentre.fntMenuItemBig);
            roundText.Scale = roundText.Spacing = 21.5f;
            roundText.NewLineDistance = 32f;
            roundText.HorizontalAlignment = HorizontalAlignment.Center;
            roundText.ColorOperation = ColorOperation.ColorTextureAlpha;
            roundText.SetColor(0.7f, 0.7f, 0.7f);
            roundText.Position = new Vector3(0, titleY, 0.2f);

            // Ranks follow the order GetScoreBoard returns, so index 0 takes the top slot.
            List<Player> scoreBoard = scrGame.GetScoreBoard();
            for (int i = 0; i < scoreBoard.Count; i++)
            {
                scoreBoard[i].PlayerHUD_.SlideToCenter(firstHUDY - hudYDiff * i, slideTime);
            }

            timeShowing = 0;
        }

        public void Update()
        {
            if (timeShowing < 0)
                return;

            timeShowing += TimeManager.SecondDifference;
            // Once SlideBack clears roundText this branch is skipped, so later frames fall through
            // and wait out the return slide.
            if (roundText != null && timeShowing > slideTime + showTime)
            {
                SlideBack();
            }
            else if (timeShowing > slideTime * 2 + showTime)
            {
                // Reset before the event is raised, so a handler that calls ShowScores again is
                // not undone by this line.
                timeShowing = -1;
                if (FinishedShowingScores != null)
                    FinishedShowingScores();
            }
        }

        public void Destroy()
        {
            if (roundText != null)
                TextManager.RemoveText(roundText);
        }

        private void SlideBack()
        {
            TextManager.RemoveText(roundText);
            roundText = null;

            foreach (Player player in scrGame.GetScoreBoard())
            {
                player.PlayerHUD_.SlideBackToOriginalPos(slideTime);
            }
        }
    }
}
