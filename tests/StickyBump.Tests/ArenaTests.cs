/*
 * Drives the real game through GameHost to check the login blocks, the flow of rounds, how each
 * arena is built, when the collectors switch on and how a score lights the arena. Each test first
 * brings the game to a known place with ToLoginArena or ToArena, then steps frames and reads state
 * on the game's thread through GameHost.Run. Private fields are reached by reflection through
 * Field. Score moves a car and a pylon by hand so that the physics does the pickup and the
 * turn-in, and several tests use it to end rounds. GameHost keeps one game alive for the whole
 * run, so each test must set up its own starting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FlatRedBall.Graphics;
using StickyBump.Controllers;
using StickyBump.Controllers.GameControllers;
using StickyBump.GameObjects;
using StickyBump.GameObjects.Car;
using StickyBump.Interface.Gui;
using StickyBump.Lighting;
using StickyBump.Others;
using StickyBump.Physics;
using StickyBump.Screens;
using Xunit;

namespace StickyBump.Tests
{
    public class ArenaTests
    {
        const ScrGame.InputTypes Keyboard0 = ScrGame.InputTypes.Keyboard0;
        const ScrGame.InputTypes Keyboard1 = ScrGame.InputTypes.Keyboard1;

        static ScrGame Screen { get { return GameHost.Screen; } }

        [Fact]
        public void LoginBlocksLightTheLowestFreeSlotAndShowTheJoinedOnesAsPlayersComeAndGo()
        {
            GameHost.ToLoginArena();
            // Builds a string such as "2:Joined,Joined,Lit,Dark": the controller's NrLit, then
            // each block's state in block-number order, with the text NotJoined cut out of each
            // state name.
            Func<string> blocks = () => GameHost.Run(() => Blocks().NrLit + ":" + string.Join(",", Screen.Entities.OfType<LoginBlock>()
                .OrderBy(o => o.LoginBlockNr).Select(o => o.State.ToString().Replace("NotJoined", ""))));
            Assert.Equal("0:Lit,Dark,Dark,Dark", blocks());

            // Each shift press joins one keyboard player into the lowest free block, so after two
            // presses blocks 0 and 1 are joined and block 2 is lit.
            GameHost.Press(Keys.RightShift);
            GameHost.Press(Keys.LeftShift);
            Assert.Equal("2:Joined,Joined,Lit,Dark", blocks());

            // The controllers are joined by calling NewPlayerJoined directly with the lit block,
            // because GameHost only simulates keys.
            foreach (ScrGame.InputTypes pad in new[] { ScrGame.InputTypes.Controller0, ScrGame.InputTypes.Controller1 })
                GameHost.Run(() => Screen.NewPlayerJoined(pad, Blocks().NrLit));
            GameHost.Frames(1);
            // With all four blocks taken, no block is lit and NrLit reads -1.
            Assert.Equal("-1:Joined,Joined,Joined,Joined", blocks());

            // The two control presses make the keyboard players leave, so blocks 0 and 1 come free
            // and the lower one, 0, is lit.
            GameHost.Press(Keys.LeftControl);
            GameHost.Press(Keys.RightControl);
            Assert.Equal("0:Lit,Dark,Joined,Joined", blocks());

            // The rejoining player takes block 0, leaving block 1 lit, and the assert after it
            // shows that slot 0 holds Keyboard0.
            GameHost.Press(Keys.RightShift);
            Assert.Equal("1:Joined,Lit,Joined,Joined", blocks());
            Assert.Equal(Keyboard0, GameHost.Run(() => Screen.ArrPlayers[0].InputType));
        }

        /// <summary>
        /// Rounds 1 and 2 are each won by a different player, which leaves the score at 1:1 going
        /// into round 3.
        /// </summary>
        [Fact]
        public void RoundsEndByTimeThroughTheScoresIntoTheNextAndTheLastTiedRoundGets15SecondsMoreBeforeTheScoresMenuNamesItsWinner()
        {
            GameHost.ToArena(1, Keyboard0, Keyboard1);
            Player first = GameHost.Run(() => Screen.ArrPlayers[0]), second = GameHost.Run(() => Screen.ArrPlayers[1]);
            // Reads the position of the private score Text on the player's HUD, used to follow
            // where that text is laid out.
            Func<Player, Vector3> hud = player => GameHost.Run(() => Field<Text>(player.PlayerHUD_, "textPlayerScore").Position);

            for (int round = 1; round <= 2; round++)
            {
                // Quarter-second frames speed the wait, so 100 frames allow 25 game seconds.
                GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Active), 100, 0.25);
                Score(round == 1 ? second : first);
                // No one scores again in this round, so it ends by its clock, and 400 frames of
                // 0.25 s give 100 s against the 90 s round.
                GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Inactive), 400, 0.25);
                // Four more quarter-second frames let the intermezzo between rounds show its
                // texts.
                GameHost.Frames(4, 0.25);

                Text roundText = GameHost.Run(() => Field<Text>(Field<IntermezzoController>(GameHost.Controller, "intermezzoController"), "roundText"));
                Assert.Equal(string.Format(Info.CurrentCulture.RoundNumber, round, 3), roundText.DisplayText);
                // Between rounds the score texts stand at x 0. After round 1, which second won,
                // second is at y 40 and first at -15. After round 2 they swap.
                Assert.Equal(new Vector2(0, round == 1 ? -15 : 40), Flat(hud(first)));
                Assert.Equal(new Vector2(0, round == 1 ? 40 : -15), Flat(hud(second)));
                // No window opens between rounds, and a round that ends on time before the last
                // has no time added.
                Assert.Null(GameHost.TopWindow);
                Assert.Equal(0d, GameHost.Run(() => Field<double>(GameHost.Controller, "timeAddedToRound")));
            }

            GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Active), 100, 0.25);
            // Once a round is on, the score texts go back to the corners at (-590, 310) and (590,
            // 310).
            Assert.Equal(new Vector2(-590, 310), Flat(hud(first)));
            Assert.Equal(new Vector2(590, 310), Flat(hud(second)));
            // The last round, tied 1:1, does not end at 90 s. Waiting past 91 s shows the 15 s
            // added to it.
            GameHost.FramesUntil(() => RoundTime() > 91, 400, 0.25);
            Assert.Equal(15d, GameHost.Run(() => Field<double>(GameHost.Controller, "timeAddedToRound")));
            // The score in the added time gives second the game, which opens the scores menu.
            Score(second);
            GameHost.FramesUntil(() => GameHost.TopWindow is GameScoresMenu, 100, 0.25);

            Assert.Equal(string.Format(Info.CurrentCulture.PlayerWins, second.GetName()).ToUpper(),
                GameHost.Run(() => Field<Text>(GameHost.TopWindow, "scoreText").DisplayText));
            // Play again keeps both players, resets their scores to 0 and loads a level other than
            // 1.
            GameHost.Choose(Info.CurrentCulture.PlayAgain);
            GameHost.Settle();
            Assert.True(GameHost.Run(() => GameHost.Controller is MainGameController && GameHost.Controller.LevelController_.LoadedLevel != 1));
            Assert.Equal(2, GameHost.Run(() => Screen.GetPlayerCount()));
            Assert.Equal(new[] { 0, 0 }, GameHost.Run(() => new[] { first.Score, second.Score }));
        }

        [Fact]
        public void AOnePlayerGameEndsAfterItsLastRoundInTheScoresMenuWhoseEndGameLeadsBackToTheLoginArena()
        {
            // One-second frames let the rounds run out by their clocks, with no score, within the
            // 400-frame bound.
            GameHost.ToArena(2, Keyboard0);
            GameHost.FramesUntil(() => GameHost.TopWindow is GameScoresMenu, 400, 1);

            // The game stops in the scores menu after the third round, and the only player is
            // named as the winner.
            Assert.Equal(3, GameHost.Run(() => Field<int>(GameHost.Controller, "roundNumber")));
            Assert.Equal(string.Format(Info.CurrentCulture.PlayerWins, Info.CurrentCulture.Player + " 1").ToUpper(),
                GameHost.Run(() => Field<Text>(GameHost.TopWindow, "scoreText").DisplayText));
            // End game returns to the login controller with the player still in slot 0.
            GameHost.Choose(Info.CurrentCulture.EndGame);
            GameHost.Settle();
            Assert.True(GameHost.Run(() => GameHost.Controller is LogInGameController));
            Assert.Equal(Keyboard0, GameHost.Run(() => Screen.ArrPlayers[0].InputType));
        }

        [Fact]
        public void EachArenaBuildsItsWallsCollectorsAndCarsAndPlaysARoundsStart()
        {
            // Indexed by level, so entry 0 is unused and levels 1 to 4 read 28, 16, 11 and 13
            // walls.
            int[] walls = { 0, 28, 16, 11, 13 };
            GameHost.ToArena(1, Keyboard0, Keyboard1);
            for (int level = 1; level <= 4; level++)
            {
                // Switch arena from the escape menu loads the next level, which the assert checks,
                // so the loop visits levels 1 to 4 in order.
                if (level > 1)
                {
                    GameHost.Press(Keys.Escape);
                    GameHost.Choose(Info.CurrentCulture.SwitchArena);
                    GameHost.Settle();
                    Assert.Equal(level, GameHost.Run(() => GameHost.Controller.LevelController_.LoadedLevel));
                }
                Assert.Equal(walls[level], GameHost.Run(() => Screen.Entities.OfType<Wall>().Count()));
                Assert.Equal(2, GameHost.Run(() => Screen.Entities.OfType<Collector>().Count()));
                // Both players' cars, rounded by Flat, stand exactly on their spawn points.
                Assert.True(GameHost.Run(() => Screen.ArrPlayers.Take(2).All(o =>
                    Flat(o.BumperCar_.Position) == GameHost.Controller.LevelController_.GetSpawnPoint(o.InternalPlayerIndex).position)));
                // Cars with no controlling player are the arena's own cars. Their start positions
                // are kept so that later movement can be measured.
                List<BumperCar> others = GameHost.Run(() => Screen.Entities.OfType<BumperCar>().Where(o => o.controllingPlayer == null).ToList());
                Vector2[] start = GameHost.Run(() => others.Select(o => new Vector2(o.X, o.Y)).ToArray());
                List<RotatingArm> arms = GameHost.Run(() => Screen.Entities.OfType<RotatingArm>().ToList());
                List<SirenLight> sirens = GameHost.Run(() => Screen.Entities.OfType<SirenLight>().ToList());

                GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Active), 40, 0.25);
                // Arenas 3 and 4 run 180 frames of 1/60 s, three game seconds, so that their
                // moving parts have moved.
                GameHost.Frames(level > 2 ? 180 : 1);

                Vector2[] now = GameHost.Run(() => others.Select(o => new Vector2(o.X, o.Y)).ToArray());
                Assert.Equal(level == 2 ? 6 : level == 4 ? 4 : 0, others.Count);
                Assert.Equal(level == 3 ? 2 : 0, arms.Count);
                Assert.Equal(level == 3 ? 4 : 0, sirens.Count);
                if (level == 3)
                {
                    float[] speeds = GameHost.Run(() => arms.Select(o => Field<Body>(o, "body").AngularVelocity).ToArray());
                    // The two arms turn in opposite directions, since the product of their speeds
                    // is negative, and the first turns faster than 1 radian per second.
                    Assert.True(speeds[0] * speeds[1] < 0 && Math.Abs(speeds[0]) > 1, string.Join(" ", speeds));
                    foreach (SirenLight siren in sirens)
                    {
                        RotatingArm arm = GameHost.Run(() => Field<RotatingArm>(siren, "parent"));
                        Vector2 tip = GameHost.Run(() => new Vector2(siren.X - arm.X, siren.Y - arm.Y));
                        float angle = GameHost.Run(() => arm.RotationZ);
                        // Each siren sits 184 units from its arm's centre along the arm's angle,
                        // at either end, so one of tip - along or tip + along is within 1 unit of
                        // zero.
                        Vector2 along = 184 * new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                        Assert.True(Math.Min((tip - along).Length(), (tip + along).Length()) < 1, tip + " at " + angle);
                        Assert.NotEqual(0f, GameHost.Run(() => Field<Light>(siren, "beam").RelativeRotationZVelocity));
                    }
                }
                if (level == 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // Each of the four arena cars has moved more than 64 units in the three
                        // seconds and lies outside the box where |Y| ≤ 32 and |X| ≤ 416.
                        Assert.True((now[i] - start[i]).Length() > 64, start[i] + " -> " + now[i]);
                        Assert.True(Math.Abs(now[i].Y) > 32 || Math.Abs(now[i].X) > 416, "on the walls: " + now[i]);
                    }
                }
            }
        }

        [Fact]
        public void ARoundSpawnsPylonsAndLetsTheCollectorsAppearAndActivateOneByOne()
        {
            GameHost.ToArena(1, Keyboard0, Keyboard1);
            // Does not call Run itself, so it is used through GameHost.Run or as a FramesUntil
            // condition. Sorting the state names makes the string independent of entity order.
            Func<string> collectors = () => string.Join(",", Screen.Entities.OfType<Collector>().Select(o => o.CollectorState).OrderBy(o => o));
            Func<int> pylons = () => GameHost.Run(() => Screen.Entities.OfType<Pylon>().Count(o => o.PylonState == Pylon.PylonStates.Neutral));

            GameHost.FramesUntil(() => Ride(ScrGame.RideStates.StartingNewRound), 40, 0.25);
            GameHost.Frames(2, 0.25);
            // Two frames into StartingNewRound there are no neutral pylons yet. One frame after
            // Active begins there are 9.
            Assert.Equal(0, pylons());
            GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Active), 40, 0.25);
            GameHost.Frames(1, 0.25);
            Assert.Equal(9, pylons());
            Assert.Equal("CompletelyOff,CompletelyOff", GameHost.Run(collectors));
            GameHost.FramesUntil(() => collectors() != "CompletelyOff,CompletelyOff", 40, 0.25);
            // Sorted, "Disabled,Enabled" means one collector is on and the other is not. This
            // happens 5 to 7 s into the round.
            Assert.Equal("Disabled,Enabled", GameHost.Run(collectors));
            Assert.InRange(GameHost.Run(RoundTime), 5, 7);
            GameHost.FramesUntil(() => collectors() != "Disabled,Enabled", 200, 0.25);
            // The second collector comes on 35 to 37 s into the round.
            Assert.InRange(GameHost.Run(RoundTime), 35, 37);
            Assert.Equal("Enabled,Enabled", GameHost.Run(collectors));
        }

        [Fact]
        public void AScoreFlashesAllTheColouredLightsInTheScorersColour()
        {
            GameHost.ToArena(1, Keyboard0, Keyboard1);
            Player scorer = GameHost.Run(() => Screen.ArrPlayers[1]);
            Func<List<Light>> coloured = () => GameHost.Run(() =>
            {
                // Only the colored lights that are also in the light engine's list are counted,
                // which is 6 on arena 1, all dark before the round.
                object controller = Field<object>(GameHost.Controller.AmbienceController_, "coloredLightController");
                List<Light> inEngine = Field<List<Light>>(Screen.LightEngine_, "lstLights");
                return Field<List<Light>>(controller, "lights").Where(inEngine.Contains).ToList();
            });
            Assert.Equal(6, coloured().Count);
            Assert.All(coloured(), o => Assert.Equal(0f, o.Alpha));

            GameHost.FramesUntil(() => Ride(ScrGame.RideStates.Active), 40, 0.25);
            Assert.Contains(coloured(), o => o.Alpha > 0);
            Score(scorer);

            // After the score, every colored light takes the scorer's color at an alpha between
            // 0.5 and 0.6.
            Assert.All(coloured(), o => Assert.Equal(scorer.Color_, o.color));
            Assert.All(coloured(), o => Assert.InRange(o.Alpha, 0.5f, 0.6f));
        }

        /// <summary>The sticky, put back on its spawn point, takes a pylon and turns it in at an enabled collector, through the physics.</summary>
        static void Score(Player sticky)
        {
            // Waits until an enabled collector and a neutral pylon both exist, because the pickup
            // and the turn-in need both.
            GameHost.FramesUntil(() => Screen.Entities.OfType<Collector>().Any(o => o.CollectorState == Collector.CollectorStates.Enabled)
                && Screen.Entities.OfType<Pylon>().Any(o => o.PylonState == Pylon.PylonStates.Neutral), 100, 0.25);
            int score = GameHost.Run(() => sticky.Score);
            GameHost.Run(() =>
            {
                Body car = sticky.BumperCar_.PhysicsBody;
                // The spawn point is in FlatRedBall units and is converted to physics metres for
                // the body.
                car.SetTransform(GameHost.Controller.LevelController_.GetSpawnPoint(sticky.InternalPlayerIndex).position * PhysicsManager.FLAT_REDBALL_TO_METERS, 0);
                Pylon pylon = Screen.Entities.OfType<Pylon>().First(o => o.PylonState == Pylon.PylonStates.Neutral);
                // Places the pylon 1.2 m from the car on the side toward the origin, where the car
                // can take it.
                pylon.PhysicsBody.SetTransform(car.Position - Vector2.Normalize(car.Position) * 1.2f, 0);
            });
            // One-sixtieth-second frames keep each physics step short while the pickup happens. Up
            // to 60 frames, one game second, are allowed.
            GameHost.FramesUntil(() => sticky.BumperCar_.StickyBumper_.PylonCount > 0, 60);
            GameHost.Run(() =>
            {
                Collector collector = Screen.Entities.OfType<Collector>().First(o => o.CollectorState == Collector.CollectorStates.Enabled);
                // Moves the car onto the enabled collector, and the next loop waits for its score
                // to rise.
                sticky.BumperCar_.PhysicsBody.SetTransform(new Vector2(collector.X, collector.Y) * PhysicsManager.FLAT_REDBALL_TO_METERS, 0);
            });
            GameHost.FramesUntil(() => sticky.Score > score, 60);
        }

        static bool Ride(ScrGame.RideStates state)
        {
            return GameHost.Controller.RideState == state;
        }

        static LoginBlockController Blocks()
        {
            return Field<LoginBlockController>(GameHost.Controller, "loginBlockController");
        }

        /// <summary>The seconds since the round started (its clock counts down from 90 s plus any time added).</summary>
        static double RoundTime()
        {
            return Field<double>(GameHost.Controller, "timeSinceRoundStart");
        }

        static Vector2 Flat(Vector3 position)
        {
            // Rounds to whole units so positions can be compared exactly. For example, (-589.6,
            // 310.2) becomes (-590, 310).
            return new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
        }

        static T Field<T>(object owner, string name)
        {
            // Walks up the base types because GetField on a derived type does not return private
            // fields declared in a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            // Reached only when no type in the chain declares the name. A field of another type
            // than T fails at the cast instead.
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
