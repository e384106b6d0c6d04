/*
 * First arena layout. BuildLevel places walls, two collectors and two turbo spots on the level
 * grid through the level controller. GetSpawnPoint gives players 0 to 3 fixed grid cells and
 * headings, and any other player number gets a random free cell and a random heading.
 */
using System;
using Microsoft.Xna.Framework;
using StickyBump.Controllers;
using StickyBump.Others;

namespace StickyBump.Levels
{
    public class Level1 : AbstractLevel
    {
        #region construction

        public Level1(LevelController levelController)
            : base(levelController)
        {
            
        }
        #endregion

        #region methods

        // Method for generating a level.
        public override void BuildLevel()
        {
            //top
            LevelController_.CreateWall(5, 1, false);
            // The row 1 walls come in pairs of neighbouring columns with gaps between the pairs;
            // row 9 does the same along the bottom.
            LevelController_.CreateWall(6, 1, false);

            LevelController_.CreateWall(8, 1, false);
            LevelController_.CreateWall(9, 1, false);

            LevelController_.CreateWall(11, 1, false);
            LevelController_.CreateWall(12, 1, false);

            LevelController_.CreateWall(15, 1, false);
            LevelController_.CreateWall(16, 1, false);

            //left
            LevelController_.CreateWall(2, 3, false);
            // The interior walls of rows 3 to 7 are placed one grid cell at a time as (column,
            // row).
            LevelController_.CreateWall(3, 4, false);
            LevelController_.CreateWall(9, 4, false);
            LevelController_.CreateWall(16, 4, false);

            LevelController_.CreateWall(8, 5, false);
            LevelController_.CreateWall(9, 5, false);
            LevelController_.CreateWall(10, 5, false);
            LevelController_.CreateWall(13, 5, false);

            LevelController_.CreateWall(3, 6, false);
            LevelController_.CreateWall(9, 6, false);
            LevelController_.CreateWall(14, 6, false);
            LevelController_.CreateWall(17, 6, false);

            LevelController_.CreateWall(2, 7, false);
            LevelController_.CreateWall(17, 7, false);

            //bottom
            LevelController_.CreateWall(7, 9, false);
            LevelController_.CreateWall(8, 9, false);

            LevelController_.CreateWall(10, 9, false);
            LevelController_.CreateWall(11, 9, false);

            LevelController_.CreateWall(14, 9, false);
            LevelController_.CreateWall(15, 9, false);

            //collectors
            LevelController_.CreateCollector(1, 5);
            // The collectors sit at columns 1 and 17 on row 5, at the two outer edges of the same
            // row.
            LevelController_.CreateCollector(17, 5);

            //turbo spots
            LevelController_.CreateTurboSpot(9, 2);
            // Both turbo spots are in column 9, one on row 2 and one on row 8.
            LevelController_.CreateTurboSpot(9, 8);
        }

        public override SpawnPoint GetSpawnPoint(int playerNumber)
        {
            switch (playerNumber)
            {
                // Players 0 and 1 take column 10, rows 4 and 6, with player 0 at heading 0 and
                // player 1 at pi so they face opposite ways. Players 2 and 3 repeat this pattern
                // in column 8.
                case 0:
                    return new SpawnPoint(
                        LevelController.GridToPixel(10, 4),
                        (0));

                case 1:
                    return new SpawnPoint(
                        LevelController.GridToPixel(10, 6),
                        (float)Math.PI);

                case 2:
                    return new SpawnPoint(
                        LevelController.GridToPixel(8, 4),
                        (0));

                case 3:
                    return new SpawnPoint(
                        LevelController.GridToPixel(8, 6),
                        (float)Math.PI);
				

                // Any other number, negative ones included, spawns on a random free cell with a
                // heading from 0 up to, but not including, 2 pi, since NextDouble is below 1.
                default:
                    return new SpawnPoint(
                        LevelController.GridToPixel(LevelController_.GetRandomFreeSpot()),
                        (float)(FlatRedBall.FlatRedBallServices.Random.NextDouble() * 2 * Math.PI));
            }
        }

        #endregion
    }
}
