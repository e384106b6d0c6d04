/*
 * Score window shown between rounds, with a title, one name and score row per scoreBoard entry in
 * list order, and buttons that forward to three callbacks. The constructor sets gameEnded from
 * roundNumber and Info.possibleNumberOfRounds[1]. That flag chooses the title, the buttons (play
 * again and end game, or continue) and what Back and Start do. scoreBoard[0] sets the window
 * colour and names the winner. Every text added to TextManager here is removed again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;

using FlatRedBall;
using FlatRedBall.Graphics;
using StickyBump.GameObjects;
using StickyBump.Others;

namespace StickyBump.Interface.Gui
{
    public class GameScoresMenu : GuiWindow
    {
        private GuiMenuDelegate onOkClicked;
        private GuiMenuDelegate onRestartClicked;
        private GuiMenuDelegate onEndGameClicked;

        bool gameEnded;

        Text scoreText;
        Text finalRoundText;
        List<Text> playerNameTexts;
        List<Text> playerScoreTexts;

        public GameScoresMenu(int roundNumber, List<Player> scoreBoard, GuiMenuDelegate onRestartClicked, GuiMenuDelegate onEndGameClicked, GuiMenuDelegate onOkClicked)
        {
            // Example: if the last round number is 5, round 5 ends the game, round 4 also shows
            // the final round note, and earlier rounds just continue.
            gameEnded = (roundNumber >= Info.possibleNumberOfRounds[1]);

            this.onRestartClicked = onRestartClicked;
            this.onEndGameClicked = onEndGameClicked;
            this.onOkClicked = onOkClicked;

            Width = 450;
            Height = 500;
            // Reading scoreBoard[0] throws for an empty list, so at least one player is required.
            colorTarget = scoreBoard[0].Color_;
            colorFadingEnabled = false;

            //Title
            string scoreString;
            if (gameEnded)
                scoreString = string.Format(Info.CurrentCulture.PlayerWins, scoreBoard[0].GetName()).ToUpper();
            else
                scoreString = string.Format(Info.CurrentCulture.RoundNumber, roundNumber, Info.possibleNumberOfRounds[1]);

            scoreText = TextManager.AddText(scoreString, ContentCentre.fntMenuItemBig);
            scoreText.AttachTo(this, false);
            scoreText.RelativePosition = new Vector3(0, 180, 0.1f);
            scoreText.HorizontalAlignment = HorizontalAlignment.Center;
            scoreText.ColorOperation = ColorOperation.ColorTextureAlpha;
            scoreText.SetColor(0.7f,0.7f,0.7f);
            scoreText.Scale = scoreText.Spacing = 21.5f;
            scoreText.NewLineDistance = 32.0f;

            //Overview
            playerNameTexts = new List<Text>();
            playerScoreTexts = new List<Text>();

            // Rows start at y 90 and step down 40, so row 0 sits at 90, row 1 at 50 and row 3 at
            // -30.
            int textsYStart = 90;
            int textsYDiff = 40;

            for (int i = 0; i < scoreBoard.Count; i++)
            {
                Player player = scoreBoard[i];

                // Names end right-aligned at x 0 and scores start left-aligned at x -7, so each
                // row meets near the centre. The trailing spaces and the leading dash pad the gap.
                Text playerNameText = TextManager.AddText(player.GetName() + "   ", ContentCentre.fntMenuTextBig);
                playerNameText.AttachTo(this, false);
                playerNameText.RelativePosition = new Vector3(0, textsYStart + textsYDiff * -i, 0.1f);
                playerNameText.HorizontalAlignment = HorizontalAlignment.Right;

                playerNameText.Scale = playerNameText.Spacing = 18.0f;
                playerNameText.NewLineDistance = 27.0f;
                playerNameText.ColorOperation = ColorOperation.ColorTextureAlpha;
                // Byte colour channels are scaled into the 0 to 1 range that SetColor takes.
                playerNameText.SetColor(player.Color_.R / 255.0f, player.Color_.G / 255.0f, player.Color_.B / 255.0f);

                playerNameTexts.Add(playerNameText);

                // Invariant culture keeps the digits independent of the system locale.
                Text playerScoreText = TextManager.AddText("-   " + player.Score.ToString(CultureInfo.InvariantCulture), ContentCentre.fntMenuTextBig);
                playerScoreText.AttachTo(this, false);
                playerScoreText.RelativePosition = new Vector3(-7, textsYStart + textsYDiff * -i, 0.1f);

                playerScoreText.Scale = playerScoreText.Spacing = 18.0f;
                playerScoreText.NewLineDistance = 27.0f;
                playerScoreText.HorizontalAlignment = HorizontalAlignment.Left;
                playerScoreText.ColorOperation = ColorOperation.ColorTextureAlpha;
                playerScoreText.SetColor(1f, 1f, 1f);

                playerScoreTexts.Add(playerScoreText);

            }

            //Button(s)
            if (gameEnded)
            {
                this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.PlayAgain, new Vector2(0, -130), RestartItemClicked, null, null));
                this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.EndGame, new Vector2(0, -180), EndGameItemClicked, null, null));
            }
            else
            {
                // The note is created only in the round just before the last; in every other case
                // finalRoundText stays null.
                if (roundNumber == Info.possibleNumberOfRounds[1] - 1)
                {
                    finalRoundText = TextManager.AddText(Info.CurrentCulture.FinalRound, ContentCentre.fntMenuText);
                    finalRoundText.AttachTo(this, false);
                    finalRoundText.RelativePosition = new Vector3(0, -130, 0.1f);
                    finalRoundText.HorizontalAlignment = HorizontalAlignment.Center;
                    finalRoundText.ColorOperation = ColorOperation.ColorTextureAlpha;

                    finalRoundText.Scale = finalRoundText.Spacing = 15.5f;
                    finalRoundText.NewLineDistance = 23.0f;
                    finalRoundText.SetColor(0.7f, 0.7f, 0.7f);

                }
                // Continue is the only button before the last round and shares the y of the end
                // game button.
                this.AddMenuItem(new GuiMenuItem(this, Info.CurrentCulture.Continue, new Vector2(0, -180), OkItemClicked, null, null));
            }
        }

        public override void Dispose()
        {
            TextManager.RemoveText(scoreText);
            // Null unless the final round note was created.
            if (finalRoundText != null)
                TextManager.RemoveText(finalRoundText);
            foreach (Text playerNameText in playerNameTexts)
                TextManager.RemoveText(playerNameText);
            foreach (Text playerScoreText in playerScoreTexts)
                TextManager.RemoveText(playerScoreText);

            base.Dispose();
        }

        public override void Update()
        {
            base.Update();
        }

         //GUI Control

        public override void BackPressed()
        {
            // Back acts as end game after the last round and as continue before it.
            if (gameEnded)
                EndGameItemClicked(null);
            else
                OkItemClicked(null);
        }

        public override void StartPressed()
        {
            // Start acts as play again after the last round and as continue before it.
            if (gameEnded)
                RestartItemClicked(null);
            else
                OkItemClicked(null);
        }

        public override void GainFocus()
        {
        }

        public override void LoseFocus()
        {
        }

        //Button Clicks

        private void RestartItemClicked(GuiMenuItem item)
        {
            // A null callback makes the click do nothing; otherwise the menu passes itself as the
            // argument.
            if (onRestartClicked != null)
                onRestartClicked(this);
        }

        private void EndGameItemClicked(GuiMenuItem item)
        {
            if (onEndGameClicked != null)
                onEndGameClicked(this);
        }

        private void OkItemClicked(GuiMenuItem item)
        {
            if (onOkClicked != null)
                onOkClicked(this);
        }
    }
}
