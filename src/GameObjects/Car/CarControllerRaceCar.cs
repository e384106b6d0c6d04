/*
 * Steers a computer-driven bumper car around a track by chasing one waypoint after another. The
 * constructor builds the BumperCar with this controller attached. GetSpeed moves to the next track
 * section once the car is close to its target and picks a new random waypoint there. GetDirection
 * returns the heading toward the current target.
 */
using System;
using StickyBump.Screens;
using FlatRedBall.Graphics.Particle;
using FlatRedBall;
using Microsoft.Xna.Framework;
using StickyBump.Others;

namespace StickyBump.GameObjects.Car
{
    public class CarControllerRaceCar : ICarController
    {
        BumperCar bumperCar;

		// Race like track has 8 sides with progress lined up with radian
		int progressAtTrack;
		Vector3 targetPosition;


		float currentSpeed;
		double timeSinceLastSpeedChange;


		public bool HasPower
		{
			get { return true; }
		}


		public CarControllerRaceCar(ScrGame scrGame, Vector3 position, float rotation, Color color, int startProgressAtTrack)
		{
			bumperCar = new BumperCar(scrGame, position, rotation, color, this);
			this.progressAtTrack = startProgressAtTrack;
			// Starting the target at the car's own position puts the distance at 0, below the
			// limit of 70, so the first GetSpeed call moves straight on to the next section.
			this.targetPosition = bumperCar.Position;

			this.currentSpeed = 0.0f;
			// 99 is already past the 2-second limit, so the first GetSpeed call picks a speed at
			// once instead of returning 0.
			this.timeSinceLastSpeedChange = 99.0;
		}

		public float GetSpeed()
		{
			// A squared distance under 70 means the car is within about 8.4 units of the target.
			if ((targetPosition - bumperCar.Position).LengthSquared() < 70.0f)
			{
				progressAtTrack++;
				// Sections 2 and 6 are skipped, so the order is 0, 1, 3, 4, 5, 7, 0. For example,
				// 1 becomes 2, which is bumped to 3, and 7 becomes 8, which wraps to 0.
				if (progressAtTrack == 2 || progressAtTrack == 6)
				{
					progressAtTrack++;
				}
				if (progressAtTrack >= 8)
				{
					progressAtTrack = 0;
				}
				this.targetPosition = GetNewTargetPosition();
			}
			this.timeSinceLastSpeedChange += TimeManager.SecondDifference;
			if (timeSinceLastSpeedChange > 2.0)
			{
				// The speed falls between 25 and 50, and it stays the same for the next two
				// seconds.
				currentSpeed = 50.0f * (0.5f + (float)FlatRedBallServices.Random.NextDouble() * 0.5f);
				timeSinceLastSpeedChange = 0.0;
			}
			return currentSpeed;
		}

		public float GetDirection(float carRotation)
		{
			return (float)Math.Atan2((targetPosition.Y - bumperCar.Position.Y), (targetPosition.X - bumperCar.X));
		}

		private Vector3 GetNewTargetPosition()
		{
			Vector2 positionalCenter = Vector2.Zero;
			float carWidth = 47;

            // Each section gets a base point carWidth away from the centre lines, with x at ±431
            // (384 + 47) for the side sections.
            switch (progressAtTrack)
            {
                case 0:
                    positionalCenter += Vector2.UnitY * carWidth;
                    break;
                case 1:
                    positionalCenter += Vector2.UnitX * (384.0f + carWidth) + Vector2.UnitY * carWidth;
                    break;
                case 2:
                    positionalCenter += Vector2.UnitX * (384.0f + carWidth);
                    break;
                case 3:
                    positionalCenter += Vector2.UnitX * (384.0f + carWidth) + Vector2.UnitY * -carWidth;
                    break;
                case 4:
                    positionalCenter += Vector2.UnitY * -carWidth;
                    break;
                case 5:
                    positionalCenter += Vector2.UnitX * (-384.0f - carWidth) + Vector2.UnitY * -carWidth;
                    break;
                case 6:
                    positionalCenter += Vector2.UnitX * (-384.0f - carWidth);
                    break;
                case 7:
                    positionalCenter += Vector2.UnitX * (-384.0f - carWidth) + Vector2.UnitY * carWidth;
                    break;
            }

            float width = 0.0f;
			switch (progressAtTrack)
			{
				case 0:
				case 4:
					width = 256.0f;
					break;
				case 1:
				case 3:
				case 5:
				case 7:
					width = 192.0f;
					break;
				case 2:
				case 6:
					width = 192.0f;
					break;
			}
			// This leaves room for the car on both edges, so 256 becomes 162 and 192 becomes 98.
			width -= carWidth * 2;
			
			Vector2 point = Vector2.Zero + Vector2.UnitY * (float)FlatRedBallServices.Random.NextDouble() * width;
			// The random spread along +Y is turned by -π/4 times the section index, so section 4
			// turns it by -π.
			point = Helper.RotateVectorOverAngle(point, MathHelper.PiOver4 * -progressAtTrack);
			point += positionalCenter;
			
			return Vector3.Zero + Vector3.UnitX * point.X + Vector3.UnitY * point.Y;
		}
    }
}
