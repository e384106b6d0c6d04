/*
 * Places a point-symmetric arena through LevelController_ and tells each player where to start and
 * which way to face. BuildLevel lays walls along row 5 from column 3 to 15, centred on column 9,
 * then places collectors and race cars in pairs that mirror each other through cell (9,5).
 * GetSpawnPoint converts grid cells to pixels with LevelController.GridToPixel.
 */
using System;
using Microsoft.Xna.Framework;
using StickyBump.Controllers;
using StickyBump.Others;

namespace StickyBump.Levels
{
    public class Level4 : AbstractLevel
    {
        #region construction

        public Level4(LevelController levelController)
            : base(levelController)
        {
            
        }
        #endregion

        #region methods

        // Method for generating a level: race cars driving round a line of walls through the middle
        public override void BuildLevel()
        {
            //middle
            LevelController_.CreateWall(3, 5, true);
            LevelController_.CreateWall(4, 5, true);
            LevelController_.CreateWall(5, 5, true);
            LevelController_.CreateWall(6, 5, true);
            LevelController_.CreateWall(7, 5, true);
            LevelController_.CreateWall(8, 5, true);
            LevelController_.CreateWall(9, 5, true);
            LevelController_.CreateWall(10, 5, true);
            LevelController_.CreateWall(11, 5, true);
            LevelController_.CreateWall(12, 5, true);
            LevelController_.CreateWall(13, 5, true);
            LevelController_.CreateWall(14, 5, true);
            LevelController_.CreateWall(15, 5, true);

            //collectors
            LevelController_.CreateCollector(1, 1);
            // The two collectors sit in opposite corners, (1,1) and (17,9), which mirror each
            // other through the middle of the wall row at (9,5).
            LevelController_.CreateCollector(17, 9);

            //race cars, each starting on another side of the track
            LevelController_.CreateRaceCar(9, 2, (float)(Math.PI * 3f / 2f), Helper.GetRandomColor(2), 0);
            // Headings step a quarter turn from car to car (3π/2, π, π/2, 0), and the cells pair
            // up through (9,5): (9,2) with (9,8), and (16,4) with (2,6).
            LevelController_.CreateRaceCar(16, 4, (float)Math.PI, Helper.GetRandomColor(2), 1);
            LevelController_.CreateRaceCar(9, 8, (float)(Math.PI * 1f / 2f), Helper.GetRandomColor(2), 4);
            LevelController_.CreateRaceCar(2, 6, 0, Helper.GetRandomColor(2), 5);
        }

        public override SpawnPoint GetSpawnPoint(int playerNumber)
        {
            // Players 0 to 3 get fixed cells that also mirror through (9,5), two on row 1 and two
            // on row 9, so they start on both sides of the wall row; for example, player 1 at
            // (13,9) faces π/2, the opposite heading to player 0 at (5,1).
            switch (playerNumber)
            {
                case 0:
                    return new SpawnPoint(
                        LevelController.GridToPixel(5, 1),
                        (float)(Math.PI * 3f / 2f));

                case 1:
                    return new SpawnPoint(
                        LevelController.GridToPixel(13, 9),
                        (float)(Math.PI * 1f / 2f));

                case 2:
                    return new SpawnPoint(
                        LevelController.GridToPixel(13, 1),
                        (float)(Math.PI * 1f / 2f));

                case 3:
                    return new SpawnPoint(
                        LevelController.GridToPixel(5, 9),
                        (float)(Math.PI * 3f / 2f));

                // Any other number, negative ones included, gets a random free cell and a heading
                // of NextDouble() × 2π, which lies in [0, 2π), so repeated calls can give
                // different spawns.
                default:
                    return new SpawnPoint(
                        LevelController.GridToPixel(LevelController_.GetRandomFreeSpot()),
                        (float)(FlatRedBall.FlatRedBallServices.Random.NextDouble() * 2 * Math.PI));
            }
        }

        #endregion
    }
}
