/*
 * Keeps one on-screen label for a player in the player's colour, placed in a corner picked by its
 * HUD index. It shows the zero-padded score during the main game or the name during login.
 * SlideToCenter and SlideBackToOriginalPos start a timed move by giving the text a velocity that
 * covers the distance in the given time. Update counts the elapsed time and, once it passes, snaps
 * the text to targetPosition and stops it. Destroy removes the text from TextManager.
 */
using System.Globalization;

using Microsoft.Xna.Framework;

using StickyBump.Screens;
using StickyBump.GameObjects;
using FlatRedBall.Graphics;
using FlatRedBall;
using StickyBump.Controllers.GameControllers;
using StickyBump.Others;

namespace StickyBump.Interface
{
    public class PlayerHUD
    {
        ScrGame scrGame;

        Player player;

        Text textPlayerScore;

        int playerIndexToUse;
       
        double timeSliding;
        double timeToSlide;

        public PlayerHUD(ScrGame scrGame, Player player)
        {
            this.scrGame = scrGame;
            this.player = player;

            // Even indices are the left corners and odd ones the right, which also sets the text
            // alignment.
            this.playerIndexToUse = player.GetHUDPlayerIndex();

            textPlayerScore = TextManager.AddText("", ContentCentre.fntHUDScore);
            textPlayerScore.Scale = textPlayerScore.Spacing = 23f;
            textPlayerScore.NewLineDistance = 34f;
            textPlayerScore.ColorOperation = ColorOperation.ColorTextureAlpha;
            textPlayerScore.SetColor(player.Color_.R / 255f, player.Color_.G / 255f, player.Color_.B / 255f);
            textPlayerScore.Alpha = 0.7f;
            textPlayerScore.HorizontalAlignment = (playerIndexToUse % 2 == 0) ? HorizontalAlignment.Left : HorizontalAlignment.Right;

            textPlayerScore.Position = GetPositionPerPlayer(playerIndexToUse);
            textPlayerScore.Visible = true;

            targetPosition = textPlayerScore.Position;
            // -1 means no slide is running.
            timeSliding = -1;
            timeToSlide = 0;
        }

        public void Update()
        {
            if (scrGame.GameController is MainGameController)
                textPlayerScore.DisplayText = player.Score.ToString("000", CultureInfo.InvariantCulture);
            else if (scrGame.GameController is LogInGameController)
                textPlayerScore.DisplayText = player.GetName();

            if (timeSliding >= 0)
            {
                timeSliding += TimeManager.SecondDifference;
                if (timeSliding > timeToSlide)
                {
                    // Snapping removes any overshoot left by the last frame's step.
                    textPlayerScore.Position = targetPosition;
                    textPlayerScore.Velocity = Vector3.Zero;

                    timeSliding = -1;
                }
            }
        }

        public void Destroy()
        {
            TextManager.RemoveText(textPlayerScore);
        }

        Vector3 targetPosition;

        public void SlideToCenter(float y, double timeToSlide)
        {
            targetPosition = new Vector3(0, y, textPlayerScore.Position.Z);
            // Example: from (-590, 310) to y 100 in 0.5 seconds gives a velocity of (1180, -420,
            // 0) per second; Z is kept, so there is no Z motion.
            textPlayerScore.Velocity = (targetPosition - textPlayerScore.Position) / (float)timeToSlide;
            timeSliding = 0;
            this.timeToSlide = timeToSlide;
            textPlayerScore.HorizontalAlignment = HorizontalAlignment.Center;
        }

        public void SlideBackToOriginalPos(double timeToSlide)
        {
            targetPosition = GetPositionPerPlayer(playerIndexToUse);
            textPlayerScore.Velocity = (targetPosition - textPlayerScore.Position) / (float)timeToSlide;
            timeSliding = 0;
            this.timeToSlide = timeToSlide;
            // The corner alignment comes back at the start of the slide, not when it ends.
            textPlayerScore.HorizontalAlignment = (playerIndexToUse % 2 == 0) ? HorizontalAlignment.Left : HorizontalAlignment.Right;
        }

        public static Vector3 GetPositionPerPlayer(int playerIndex)
        {
            // Any index outside 0 to 3 gets the screen origin.
            if (playerIndex == 0) //top left
                return new Vector3(-590, 310, 0.2f);
            else if (playerIndex == 1) //top right
                return new Vector3(590, 310, 0.2f);
            else if (playerIndex == 2) //bottom left
                return new Vector3(-590, -310, 0.2f);
            else if (playerIndex == 3) //bottom right
                return new Vector3(590, -310, 0.2f);
            else
                return Vector3.Zero;
        }
    }
}
