/*
 * A level with no walls to build. Players spawn at random free grid cells inside a small band,
 * each facing a random direction.
 */
using System;
using StickyBump.Controllers;
using FlatRedBall;
using Microsoft.Xna.Framework;

namespace StickyBump.Levels
{
    public class LoginLevel: AbstractLevel
    {
        private const int spaceFromBorderH = 2;
        private const int spaceFromBorderV = 1;

        public LoginLevel(LevelController levelController): base( levelController)
        {
        }

        public override void BuildLevel()
        {
            //nothing to do, no walls, etc, etc...
        }

        public override SpawnPoint GetSpawnPoint(int playerNumber)
        {
            // This value is overwritten before it is read.
            Vector2 sp = new Vector2( 0, 0);

            // The loop keeps drawing free cells until one has X from 2 to 16 and Y from 1 to 3.
            // For example, (1, 2) is rejected because X is below 2. The loop has no attempt limit.
            do
            {
                sp = LevelController_.GetRandomFreeSpot();   
            }while( sp.X < spaceFromBorderH || sp.X > 16 || sp.Y < spaceFromBorderV || sp.Y > 3);

            //spawns get a random angle
            return new SpawnPoint(LevelController.GridToPixel( sp), (float)(FlatRedBallServices.Random.NextDouble() * 2 * Math.PI));
        }
    }
}
