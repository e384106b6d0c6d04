/*
 * Lays out the third arena on the level grid: walls, arms and collectors are mirrored left to
 * right about column 9 and top to bottom about row 5, with fixed starting places for the first
 * four players.
 */
using System;
using Microsoft.Xna.Framework;
using StickyBump.Controllers;
using StickyBump.Others;

namespace StickyBump.Levels
{
    public class Level3 : AbstractLevel
    {
        #region construction

        public Level3(LevelController levelController)
            : base(levelController)
        {
            
        }
        #endregion

        #region methods

        // Method for generating a level: two rotating arms, no wall within their sweep (192 px about their centres)
        public override void BuildLevel()
        {
            //top
            LevelController_.CreateWall(4, 1, false);
            LevelController_.CreateWall(5, 1, false);

            LevelController_.CreateWall(13, 1, false);
            LevelController_.CreateWall(14, 1, false);

            //middle
            LevelController_.CreateWall(9, 4, false);
            // Column 9, rows 4 to 6, is the centre of the arena, midway between the two arms in
            // columns 5 and 13.
            LevelController_.CreateWall(9, 5, false);
            LevelController_.CreateWall(9, 6, false);

            //bottom
            LevelController_.CreateWall(4, 9, false);
            LevelController_.CreateWall(5, 9, false);

            LevelController_.CreateWall(13, 9, false);
            LevelController_.CreateWall(14, 9, false);

            //rotating arms
            LevelController_.CreateRotatingArm(5, 5, 0);
            LevelController_.CreateRotatingArm(13, 5, 1);

            //collectors
            LevelController_.CreateCollector(1, 5);
            // Collectors sit at the two side ends of row 5, in line with the arms.
            LevelController_.CreateCollector(17, 5);
        }

        public override SpawnPoint GetSpawnPoint(int playerNumber)
        {
            // The four fixed spots mirror each other through the grid centre (9, 5): player 0 at
            // (7, 1) against player 1 at (11, 9), and player 2 at (11, 1) against player 3 at (7,
            // 9). In each pair the two cars get opposite rotations, 3π/2 against π/2.
            switch (playerNumber)
            {
                case 0:
                    return new SpawnPoint(
                        LevelController.GridToPixel(7, 1),
                        (float)(Math.PI * 3f / 2f));

                case 1:
                    return new SpawnPoint(
                        LevelController.GridToPixel(11, 9),
                        (float)(Math.PI * 1f / 2f));

                case 2:
                    return new SpawnPoint(
                        LevelController.GridToPixel(11, 1),
                        (float)(Math.PI * 1f / 2f));

                case 3:
                    return new SpawnPoint(
                        LevelController.GridToPixel(7, 9),
                        (float)(Math.PI * 3f / 2f));

                // Any other player number gets a random free grid spot and a random rotation
                // between 0 and 2π.
                default:
                    return new SpawnPoint(
                        LevelController.GridToPixel(LevelController_.GetRandomFreeSpot()),
                        (float)(FlatRedBall.FlatRedBallServices.Random.NextDouble() * 2 * Math.PI));
            }
        }

        #endregion
    }
}
