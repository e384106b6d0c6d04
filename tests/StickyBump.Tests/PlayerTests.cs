/*
 * Tests play the game itself: joining and leaving, driving, collecting pylons into a sticky's
 * bumper, turning them in at collectors, bully bumps, bombs, rockets and turbo spots. Rather than
 * steering, most tests place cars and pylons directly on their physics bodies and then step
 * frames. Positions are given in pixels through Grid and converted to physics units with
 * FLAT_REDBALL_TO_METERS. ToRide and TurnIn build the usual starting point: arena 1, the round
 * running, an enabled collector, and optionally one player made a bully. Place also pushes any
 * loose pylon near the target square to the right edge through Park, so the placement itself
 * collects nothing. Park counts its calls in a static field that all tests share.
 */
using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using StickyBump.Controllers;
using StickyBump.GameObjects;
using StickyBump.GameObjects.Car;
using StickyBump.Others;
using StickyBump.Physics;
using StickyBump.Screens;
using Xunit;
using CollectorStates = StickyBump.GameObjects.Collector.CollectorStates;
using PylonStates = StickyBump.GameObjects.Pylon.PylonStates;

namespace StickyBump.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Short names for the two keyboard inputs. In the tests, Keyboard0 uses the Player1 keys
        /// and Keyboard1 uses the Player2 keys.
        /// </summary>
        const ScrGame.InputTypes Keyboard0 = ScrGame.InputTypes.Keyboard0;
        const ScrGame.InputTypes Keyboard1 = ScrGame.InputTypes.Keyboard1;

        [Fact]
        public void JoiningBringsACarInThePlayersColourToItsSpawnPointAndLeavingTakesItAway()
        {
            GameHost.ToLoginArena();
            GameHost.Press(Keys.RightShift);
            GameHost.Press(Keys.LeftShift);

            GameHost.Run(() =>
            {
                Player first = Of(Keyboard0), second = Of(Keyboard1);
                // Players get internal index and colour in the order they join: the first is 0 and
                // red, the second is 1 and blue.
                Assert.Equal(new[] { 0, 1 }, new[] { first.InternalPlayerIndex, second.InternalPlayerIndex });
                Assert.Equal(new[] { Color.Red, Color.Blue }, new[] { first.Color_, second.Color_ });
                foreach (Player player in new[] { first, second })
                {
                    BumperCar car = player.BumperCar_;
                    Assert.Contains(car, GameHost.Screen.Entities);
                    // The car's tint channels are the player's colour bytes scaled to 0..1, so red
                    // 255 becomes 1f.
                    Assert.Equal(new[] { player.Color_.R / 255f, player.Color_.G / 255f, player.Color_.B / 255f }, new[] { car.Red, car.Green, car.Blue });
                    // the login arena's spawn points: the middle of a free square in columns 2 to 16, rows 1 to 3
                    int column = (int)Math.Round((car.X + 576) / 64), row = (int)Math.Round((320 - car.Y) / 64);
                    // Worked example: a car at X = -448, Y = 256 gives column (-448 + 576) / 64 =
                    // 2 and row (320 - 256) / 64 = 1.
                    Assert.True(column >= 2 && column <= 16 && row >= 1 && row <= 3, column + ", " + row);
                    // The car is compared with the centre of its own rounded square, using its own
                    // rotation. This checks that the car sits exactly in the middle, whatever way
                    // it faces.
                    AssertAt(player, Grid(column, row), car.PhysicsBody.Rotation);
                }
            });

            // The car is read before leaving. Afterwards slot 0 is null, and Of(Keyboard0) would
            // throw because First finds no match.
            BumperCar leaving = GameHost.Run(() => Of(Keyboard0).BumperCar_);
            // In the login arena, RightControl removes the Keyboard0 player at once, with no leave
            // window.
            GameHost.Press(Keys.RightControl);
            GameHost.Run(() =>
            {
                // The slot is cleared, not closed up, so the Keyboard1 player stays in slot 1.
                Assert.Null(GameHost.Screen.ArrPlayers[0]);
                Assert.DoesNotContain(leaving, GameHost.Screen.Entities);
                Assert.Contains(Of(Keyboard1).BumperCar_, GameHost.Screen.Entities);
            });

            // in an arena each player starts on the level's own spawn point, as a sticky
            GameHost.ToArena(1, Keyboard0, Keyboard1);
            GameHost.Run(() =>
            {
                AssertAt(Of(Keyboard0), Grid(10, 4), 0);
                // The second player starts two rows further on and turned by pi, facing the other
                // way.
                AssertAt(Of(Keyboard1), Grid(10, 6), MathHelper.Pi);
                Assert.False(Of(Keyboard0).IsBully || Of(Keyboard1).IsBully);
            });
        }

        [Fact]
        public void ThePlayersKeysDriveTheCarForwardAndTurnIt()
        {
            GameHost.ToLoginArena();
            GameHost.Press(Keys.RightShift);
            Place(Keyboard0, Grid(9, 3));
            Vector2 start = GameHost.Run(() => Of(Keyboard0).BumperCar_.PhysicsBody.Position);

            // Facing up at rotation 0, forward drive raises the body's Y in physics units.
            GameHost.Hold(Info.userSettings.KeyPlayer1Up);
            GameHost.Frames(30);
            GameHost.Run(() =>
            {
                Body body = Of(Keyboard0).BumperCar_.PhysicsBody;
                Assert.True(body.Position.Y - start.Y > 0.5f, "forward: " + (body.Position - start));
                Assert.True(Math.Abs(body.Position.X - start.X) < 0.1f && Math.Abs(body.Rotation) < 0.1f);
            });

            GameHost.Hold(Info.userSettings.KeyPlayer1Right);
            GameHost.Frames(30);
            // Hold with no keys releases everything, so the next test starts with nothing held.
            GameHost.Hold();
            GameHost.Run(() =>
            {
                Body body = Of(Keyboard0).BumperCar_.PhysicsBody;
                // Turning right lowers the rotation (clockwise), and the car keeps moving, now
                // towards positive X.
                Assert.True(body.Rotation < -0.3f, "turned right: " + body.Rotation);
                Assert.True(body.LinearVelocity.X > 0.5f, "moving right: " + body.LinearVelocity);
            });
        }

        [Fact]
        public void AStickyCollectsPylonsUntilItsBumperIsFullAndScoresThemOnlyAtAnEnabledCollector()
        {
            ToRide(Keyboard0, Keyboard1);
            Player sticky = GameHost.Run(() => Of(Keyboard0));
            Place(Keyboard0, Grid(5, 4));

            // The neutral pylons are taken once, as an array, so the same objects can still be
            // checked after they leave the Neutral state.
            Pylon[] pylons = GameHost.Run(() => GameHost.Screen.Entities.OfType<Pylon>().Where(o => o.PylonState == PylonStates.Neutral).ToArray());
            Assert.True(pylons.Length >= 9, "pylons in the arena: " + pylons.Length);
            // Nine pylons are pushed against the front. The bumper keeps eight, and the ninth is
            // removed from the entities.
            for (int i = 0; i < 9; i++)
                PylonAgainstTheFront(Keyboard0, pylons[i]);
            GameHost.Run(() =>
            {
                Assert.Equal(8, sticky.BumperCar_.StickyBumper_.PylonCount);
                Assert.All(pylons.Take(8), o => Assert.Equal(PylonStates.CollectedByPlayer, o.PylonState));
                Assert.DoesNotContain(pylons[8], GameHost.Screen.Entities);
            });

            // At a disabled collector, nothing is scored and the bumper keeps its pylons.
            Place(Keyboard0, CollectorSpot(CollectorStates.Disabled));
            GameHost.Run(() =>
            {
                Assert.True(sticky.Score == 0 && sticky.BumperCar_.StickyBumper_.PylonCount == 8 && !sticky.IsBully);
                // the pylons ride along on the bumper
                Assert.All(pylons.Take(8), o => Assert.InRange((o.Position - sticky.BumperCar_.Position).Length(), 0, 50));
            });

            // At the enabled collector, each carried pylon scores one point, so 8. The bumper
            // empties, the pylons start disappearing, and the player becomes a bully.
            Place(Keyboard0, CollectorSpot(CollectorStates.Enabled));
            GameHost.Run(() =>
            {
                Assert.Equal(8, sticky.Score);
                Assert.Equal(0, sticky.BumperCar_.StickyBumper_.PylonCount);
                Assert.All(pylons.Take(8), o => Assert.Equal(PylonStates.Disappearing, o.PylonState));
                // the other sticky is left, so only this one turns bully
                Assert.True(sticky.IsBully && !Of(Keyboard1).IsBully);
            });
        }

        [Fact]
        public void ABullysBumpSwapsTheRolesOnceAndOnlyDuringTheRide()
        {
            ToRide(Keyboard0, Keyboard1);
            // After TurnIn, Keyboard0 is the bully and Keyboard1 is still a sticky.
            TurnIn(Keyboard0);

            // The bump swaps the roles: Keyboard1 is now the bully.
            Bump(Keyboard0, Keyboard1);
            GameHost.Run(() => Assert.True(!Of(Keyboard0).IsBully && Of(Keyboard1).IsBully, "the roles are swapped once"));

            // The test waits up to 400 frames for the round to reach StoppingRound. A bump by the
            // new bully after that leaves the roles as they are.
            GameHost.FramesUntil(() => GameHost.Controller.RideState == ScrGame.RideStates.StoppingRound, 400, 0.5);
            Bump(Keyboard1, Keyboard0);
            GameHost.Run(() => Assert.True(!Of(Keyboard0).IsBully && Of(Keyboard1).IsBully, "no swap after the ride"));
        }

        [Fact]
        public void ABombParalysesTheStickyNotTheBully()
        {
            ToRide(Keyboard0, Keyboard1);
            TurnIn(Keyboard0);
            Player bully = GameHost.Run(() => Of(Keyboard0)), sticky = GameHost.Run(() => Of(Keyboard1));

            GameHost.Run(() =>
            {
                // CollisionWithBomb returns whether the player was hit. The bully is not hit, and
                // the sticky is hit and paralysed.
                Assert.False(bully.CollisionWithBomb(sticky));
                Assert.True(sticky.CollisionWithBomb(bully));
                Assert.True(sticky.IsParalyzed && !bully.IsParalyzed);
            });

            // a paralysed car has no drive, until the paralysis wears off
            GameHost.Hold(Info.userSettings.KeyPlayer2Up);
            // The sticky is the Keyboard1 player, so its up key is KeyPlayer2Up. One frame with it
            // held still gives no drive force.
            GameHost.Frames(1);
            GameHost.Run(() => Assert.Equal(0f, sticky.GetSpeed()));
            // After 200 more frames the paralysis has worn off, and the held key drives the car
            // again.
            GameHost.Frames(200);
            GameHost.Run(() => Assert.True(!sticky.IsParalyzed && sticky.GetSpeed() > 0));
            GameHost.Hold();
        }

        [Fact]
        public void WithRocketsABullysPylonFliesAtTheStickyAndParalysesIt()
        {
            ToRide(Keyboard0, Keyboard1);
            TurnIn(Keyboard0);
            // MissilePylons is shared by all tests, so its value is saved here and put back in
            // finally.
            bool rockets = GameHost.Run(() => Info.userSettings.MissilePylons);
            try
            {
                GameHost.Run(() => Info.userSettings.MissilePylons = true);
                Pylon pylon = null;
                // The condition also stores the found pylon. The test waits up to 300 frames for a
                // neutral pylon to exist.
                GameHost.FramesUntil(() => (pylon = NeutralPylon()) != null, 300);

                // the other pylons out of the way
                GameHost.Run(() => GameHost.Screen.Entities.OfType<Pylon>().Where(o => o != pylon && o.PylonState == PylonStates.Neutral).ToList().ForEach(Park));
                // The sticky stands at row 4 and the bully four rows lower, at row 8. Higher rows
                // have lower pixel Y, so the bully is below the sticky.
                Place(Keyboard1, Grid(5, 4));
                Place(Keyboard0, Grid(5, 8));
                GameHost.Run(() =>
                {
                    Vector2 car = Of(Keyboard0).BumperCar_.PhysicsBody.Position;
                    // The pylon is put 1.5 units above the bully, and the bully moves up into it
                    // at 3 units per second, heading towards the sticky.
                    pylon.PhysicsBody.SetTransform(car + new Vector2(0, 1.5f), 0);
                    pylon.PhysicsBody.LinearVelocity = Vector2.Zero;
                    Of(Keyboard0).BumperCar_.PhysicsBody.LinearVelocity = new Vector2(0, 3);
                });

                // Within 30 frames the touched pylon becomes a bomb aimed at the sticky. Within
                // 180 more frames the sticky is paralysed, while the bully is not paralysed and
                // keeps its role.
                GameHost.FramesUntil(() => pylon.PylonState == PylonStates.PlayerBomb, 30);
                GameHost.Run(() => Assert.Same(Of(Keyboard1), pylon.PlayerTargetedByBomb));
                GameHost.FramesUntil(() => Of(Keyboard1).IsParalyzed, 180);
                GameHost.Run(() => Assert.True(!Of(Keyboard0).IsParalyzed && Of(Keyboard0).IsBully && !Of(Keyboard1).IsBully));
            }
            finally
            {
                GameHost.Run(() => Info.userSettings.MissilePylons = rockets);
            }
        }

        [Fact]
        public void ABullyOnATurboSpotGetsABoostAndAStickyDoesNot()
        {
            ToRide(Keyboard0);
            // On this square a sticky's drive force reads 50 and a bully's reads 100, twice as
            // much.
            Vector2 turboSpot = Grid(9, 2);
            Assert.Equal(50f, SpeedOnTheSpot(turboSpot));

            TurnIn(Keyboard0);
            Assert.Equal(100f, SpeedOnTheSpot(turboSpot));
        }

        // the drive force with the up key held, just after the car was put on the spot
        static float SpeedOnTheSpot(Vector2 spot)
        {
            // Placing the car on another square first means every call moves it onto the spot
            // anew, even when it was already standing there.
            Place(Keyboard0, Grid(5, 4));
            Place(Keyboard0, spot);
            GameHost.Hold(Info.userSettings.KeyPlayer1Up);
            GameHost.Frames(1);
            GameHost.Hold();
            return GameHost.Run(() => Of(Keyboard0).GetSpeed());
        }

        /// <summary>The arena 1 with those players, its round on and a collector enabled.</summary>
        static void ToRide(params ScrGame.InputTypes[] players)
        {
            GameHost.ToArena(1, players);
            GameHost.ToActiveRide();
            // The test waits up to 200 frames for a collector to become enabled, because TurnIn
            // and scoring need one.
            GameHost.FramesUntil(() => CollectorIn(CollectorStates.Enabled) != null, 200, 0.25);
        }

        /// <summary>The sticky collects a pylon and turns it in at the enabled collector: it is a bully then.</summary>
        static void TurnIn(ScrGame.InputTypes input)
        {
            // Grid(5, 4) is used as the open square where the pylon is put against the front.
            Place(input, Grid(5, 4));
            // One neutral pylon is enough: any score at an enabled collector makes the player a
            // bully.
            PylonAgainstTheFront(input, GameHost.Run(() => NeutralPylon()));
            Place(input, CollectorSpot(CollectorStates.Enabled));
            Assert.True(GameHost.Run(() => Of(input).IsBully), "turned in");
        }

        /// <summary>The bully's car drives into the other car from below, in an open column.</summary>
        static void Bump(ScrGame.InputTypes bully, ScrGame.InputTypes other)
        {
            Place(other, Grid(6, 4));
            // The bully starts 60 pixels below the other car, already moving up at 4. Thirty
            // frames give it time to hit.
            Place(bully, Grid(6, 4) - new Vector2(0, 60), 4);
            GameHost.Frames(30);
        }

        static void PylonAgainstTheFront(ScrGame.InputTypes input, Pylon pylon)
        {
            GameHost.Run(() =>
            {
                Body car = Of(input).BumperCar_.PhysicsBody;
                // GetWorldPoint turns the car-local point (0, 1.7) into world coordinates, so the
                // pylon lands 1.7 units ahead of the car's centre whichever way it faces.
                pylon.PhysicsBody.SetTransform(car.GetWorldPoint(new Vector2(0, 1.7f)), 0);
                pylon.PhysicsBody.LinearVelocity = Vector2.Zero;
            });
            // Two frames let the contact happen and be handled.
            GameHost.Frames(2);
        }

        /// <summary>Puts the player's car, facing up, at a place given in pixels, and steps two frames.</summary>
        static void Place(ScrGame.InputTypes input, Vector2 pixels, float speedUp = 0)
        {
            GameHost.Run(() =>
            {
                // a pylon lying on that square would be collected or pushed: it goes to the right edge
                foreach (Pylon pylon in GameHost.Screen.Entities.OfType<Pylon>().Where(o => o.PhysicsBody != null && o.PylonState != PylonStates.CollectedByPlayer))
                    if ((pylon.PhysicsBody.Position / PhysicsManager.FLAT_REDBALL_TO_METERS - pixels).Length() < LevelController.WallSize)
                        Park(pylon);
                Body body = Of(input).BumperCar_.PhysicsBody;
                // Rotation 0 makes the car face up, and angular velocity is zeroed next, so every
                // placement starts the same way.
                body.SetTransform(pixels * PhysicsManager.FLAT_REDBALL_TO_METERS, 0);
                // speedUp is the upward velocity Bump uses. The default of 0 leaves the car
                // standing still.
                body.LinearVelocity = new Vector2(0, speedUp);
                body.AngularVelocity = 0;
            });
            GameHost.Frames(2);
        }

        /// <summary>
        /// Counts parked pylons across all tests in this class and is never reset. Taken modulo the
        /// level height, it spreads pylons over the rows of column 18 and wraps once every row has
        /// been used.
        /// </summary>
        static int parked;

        static void Park(Pylon pylon)
        {
            pylon.PhysicsBody.SetTransform(Grid(18, parked++ % LevelController.LevelHeight) * PhysicsManager.FLAT_REDBALL_TO_METERS, 0);
            pylon.PhysicsBody.LinearVelocity = Vector2.Zero;
        }

        static void AssertAt(Player player, Vector2 pixels, float rotation)
        {
            Body body = player.BumperCar_.PhysicsBody;
            // The car must be within 1 pixel of the spot and within 0.01 radians of the rotation.
            Assert.True((body.Position / PhysicsManager.FLAT_REDBALL_TO_METERS - pixels).Length() < 1 && Math.Abs(body.Rotation - rotation) < 0.01f,
                player.GetName() + " at " + body.Position / PhysicsManager.FLAT_REDBALL_TO_METERS + ", " + body.Rotation);
        }

        static Vector2 Grid(int column, int row)
        {
            return LevelController.GridToPixel(column, row);
        }

        static Vector2 CollectorSpot(CollectorStates state)
        {
            return GameHost.Run(() => new Vector2(CollectorIn(state).X, CollectorIn(state).Y));
        }

        static Player Of(ScrGame.InputTypes input)
        {
            // First throws when no player uses that input, so the player must have joined.
            return GameHost.Screen.ArrPlayers.First(o => o != null && o.InputType == input);
        }

        static Pylon NeutralPylon()
        {
            // Returns null when no pylon is neutral. FramesUntil waits on that.
            return GameHost.Screen.Entities.OfType<Pylon>().FirstOrDefault(o => o.PylonState == PylonStates.Neutral);
        }

        static Collector CollectorIn(CollectorStates state)
        {
            // Returns null when no collector is in that state. ToRide waits on that.
            return GameHost.Screen.Entities.OfType<Collector>().FirstOrDefault(o => o.CollectorState == state);
        }
    }
}
