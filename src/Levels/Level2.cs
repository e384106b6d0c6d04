/*
 * Second arena layout. BuildLevel places walls, two collectors, six empty cars and two turbo spots
 * on the level grid. GetSpawnPoint puts players 0 to 3 on the four cells around (9, 5), and any
 * other player number gets a random free cell and a random heading.
 */
using System;
using Microsoft.Xna.Framework;
using StickyBump.Controllers;
using StickyBump.Interface.Gui;
using StickyBump.Others;

namespace StickyBump.Levels
{
    public class Level2 : AbstractLevel
    {
        #region construction

        public Level2(LevelController levelController)
            : base(levelController)
        {
            
        }
        #endregion

        #region methods

        // Method for generating a level.
        public override void BuildLevel()
        {
            //right
            LevelController_.CreateWall(3, 5, false);

            // Walls are placed one grid cell at a time as (column, row).
            LevelController_.CreateWall(4, 2, false);
            LevelController_.CreateWall(4, 8, false);
            LevelController_.CreateWall(6, 6, false);
            LevelController_.CreateWall(7, 4, false);
            LevelController_.CreateWall(7, 6, false);
            LevelController_.CreateWall(8, 3, false);
            LevelController_.CreateWall(8, 7, false);

            //middle
            LevelController_.CreateWall(10, 3, false);
            LevelController_.CreateWall(10, 7, false);
            LevelController_.CreateWall(11, 4, false);
            LevelController_.CreateWall(11, 6, false);
            LevelController_.CreateWall(12, 4, false);

            LevelController_.CreateWall(14, 2, false);
            LevelController_.CreateWall(14, 8, false);

            //left
            LevelController_.CreateWall(15, 5, false);

            //collectors
            LevelController_.CreateCollector(1, 5);
            // The collector cells match the first arena's, at columns 1 and 17 of row 5.
            LevelController_.CreateCollector(17, 5);

            // Three empty cars fill row 1 at columns 8 to 10 with heading pi, and three fill row 9
            // with heading 0, so the two rows face opposite ways. Each car gets a colour from the
            // helper.
            LevelController_.CreateEmptyCar(8, 1, (float)Math.PI, Helper.GetRandomColor(2));
            LevelController_.CreateEmptyCar(9, 1, (float)Math.PI, Helper.GetRandomColor(2));
            LevelController_.CreateEmptyCar(10, 1, (float)Math.PI, Helper.GetRandomColor(2));
            LevelController_.CreateEmptyCar(8, 9, 0, Helper.GetRandomColor(2));
            LevelController_.CreateEmptyCar(9, 9, 0, Helper.GetRandomColor(2));
            LevelController_.CreateEmptyCar(10, 9, 0, Helper.GetRandomColor(2));
            
            //turbo spots
            LevelController_.CreateTurboSpot(6, 5);
            // The turbo spots at columns 6 and 12 on row 5 are equally spaced three columns either
            // side of column 9.
            LevelController_.CreateTurboSpot(12, 5);
        }

        public override SpawnPoint GetSpawnPoint(int playerNumber)
        {
            switch (playerNumber)
            {
                // The fixed spawns are the cells above, below, right of and left of (9, 5), with
                // headings 0, pi, 3pi/2 and pi/2 in that order.
                case 0:
                    return new SpawnPoint(
                        LevelController.GridToPixel(9, 4),
                        (0));

                case 1:
                    return new SpawnPoint(
                        LevelController.GridToPixel(9, 6),
                        (float)Math.PI);

                case 2:
                    return new SpawnPoint(
                        LevelController.GridToPixel(10, 5),
                        (float)(Math.PI * 3f / 2f));


                case 3:
                    return new SpawnPoint(
                        LevelController.GridToPixel(8, 5),
                        (float)(Math.PI * 1f / 2f));

                // Other player numbers use a random free cell and a heading from 0 up to, but not
                // including, 2 pi.
                default:
                    return new SpawnPoint(
                        LevelController.GridToPixel(LevelController_.GetRandomFreeSpot()),
                        (float)(FlatRedBall.FlatRedBallServices.Random.NextDouble() * 2 * Math.PI));
            }
        }

        #endregion
    }
}
