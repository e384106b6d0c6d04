/*
 * Lays out a 19 by 11 grid of cells for the arena, records what occupies each cell in ArrLevel,
 * and builds the four static physics edges and the tiled floor sprite around it, while the level
 * objects in availableLevels place walls, collectors and other items through the Create methods.
 * Round events clear the pylon cells and start a worker thread that picks weighted random free
 * cells for new pylons; Update, on the game side, waits until that thread has stopped and then
 * spawns the pylons. BuildLevel must run before Update does any work and before ClearLevel, and
 * GridToPixel converts every grid cell to the pixel position of its centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using StickyBump.Levels;
using StickyBump.GameObjects;
using StickyBump.GameObjects.Car;
using StickyBump.Physics;
using System.Threading;

namespace StickyBump.Controllers
{
    public class LevelController
    {
        public Screens.ScrGame ScrGame_ { get; private set; }
        /// <summary>
        /// Index 0 holds the login level; GetNewLevel only ever returns indices from 1 upward, so
        /// play levels start at 1.
        /// </summary>
        AbstractLevel[] availableLevels;

        public const int WallSize = 64;
        public const int LevelWidth = 19;
        public const int LevelHeight = 11;
        public int LoadedLevel { get; private set; }
        /// <summary>
        /// Set by BuildLevel and cleared by ClearLevel; while false, Update returns at once and
        /// Destroy skips ClearLevel.
        /// </summary>
        bool isLevelBuilt;

        /// <summary>
        /// Bounds in pixels of the ring around each player in which balancing shifts pylon chances:
        /// from one cell (64) out to 200. Cells closer than 64 are left alone, and IsPlaceFree
        /// rejects them anyway.
        /// </summary>
        const float InnerRadius = WallSize;
        const float OuterRadius = 200f;

        /// <summary>
        /// Cell codes indexed [x, y] with x in 0..18 and y in 0..10: 0 free, 1 wall, 2 collector, 3
        /// login block area, 4 turbo spot, 5 rotating arm, 10 pylon. Only 0 counts as free for
        /// pylons and random spots.
        /// </summary>
        public int[,] ArrLevel { get; private set; }

        CollectorController collectorController;
        FlatRedBall.Sprite background;

        Body rightEdge, topEdge, leftEdge, bottomEdge;

        /// <summary>
        /// Handshake with the worker thread: AddPylons sets addingPylons and starts the thread, the
        /// thread fills newPylonPositions, and Update consumes the array once the thread has
        /// stopped, then resets both.
        /// </summary>
        bool addingPylons;
        Thread findingPylonPositionsThread;
        Vector2?[] newPylonPositions;

        public LevelController(Screens.ScrGame scrGame)
        {
            this.ScrGame_ = scrGame;
            this.collectorController = new CollectorController(this);

            int maxLevelIndex = 4;// Change this if one more level is added
            availableLevels = new AbstractLevel[maxLevelIndex + 1];
            availableLevels[0] = new LoginLevel(this);
            availableLevels[1] = new Level1(this);
            availableLevels[2] = new Level2(this);
            availableLevels[3] = new Level3(this);
            availableLevels[4] = new Level4(this);

            this.ArrLevel = new int[LevelWidth, LevelHeight];

            this.isLevelBuilt = false;
            this.LoadedLevel = 0;

            this.addingPylons = false;
            this.newPylonPositions = null;
        }

        public void BuildLevel(int levelToLoad)
        {
            // Edges sit 0.54 of a cell (34.56 px) out from the outer cell centres, 2.56 px beyond
            // the 32 px half cell, so they close off the grid just past its border.
            float edgeOffset = 0.54f;

            // Build outer edges
            this.rightEdge = BodyFactory.CreateBody(this.ScrGame_.PhysicsWorld);
            this.rightEdge.BodyType = BodyType.Static;
            this.rightEdge.UserData = this;
            // Right edge: GridToPixel(18, 0) = (576, 320) shifted to (610.56, 354.56), down to
            // (610.56, -354.56), then scaled from pixels to physics meters.
            Fixture fixture = FixtureFactory.AttachEdge((GridToPixel(18, 0) + new Vector2(WallSize * edgeOffset, +WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS,
                                                        (GridToPixel(18, 10) + new Vector2(WallSize * edgeOffset, -WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS, this.rightEdge);
            // Low bounce and zero friction on every edge, so cars glance off the border rather
            // than grip it.
            fixture.Restitution = 0.1f;
            fixture.Friction = 0f;

            this.topEdge = BodyFactory.CreateBody(this.ScrGame_.PhysicsWorld);
            this.topEdge.BodyType = BodyType.Static;
            this.topEdge.UserData = this;
            fixture = FixtureFactory.AttachEdge((GridToPixel(0, 10) + new Vector2(-WallSize * edgeOffset, -WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS,
                                                (GridToPixel(18, 10) + new Vector2(WallSize * edgeOffset, -WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS, this.topEdge);
            fixture.Restitution = 0.1f;
            fixture.Friction = 0f;

            this.leftEdge = BodyFactory.CreateBody(this.ScrGame_.PhysicsWorld);
            this.leftEdge.BodyType = BodyType.Static;
            this.leftEdge.UserData = this;
            fixture = FixtureFactory.AttachEdge((GridToPixel(0, 0) + new Vector2(-WallSize * edgeOffset, WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS,
                                                (GridToPixel(0, 10) + new Vector2(-WallSize * edgeOffset, -WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS, this.leftEdge);
            fixture.Restitution = 0.1f;
            fixture.Friction = 0f;

            this.bottomEdge = BodyFactory.CreateBody(this.ScrGame_.PhysicsWorld);
            this.bottomEdge.BodyType = BodyType.Static;
            this.bottomEdge.UserData = this;
            fixture = FixtureFactory.AttachEdge((GridToPixel(0, 0) + new Vector2(-WallSize * edgeOffset, WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS,
                                                (GridToPixel(18, 0) + new Vector2(WallSize * edgeOffset, WallSize * edgeOffset)) * PhysicsManager.FLAT_REDBALL_TO_METERS, this.bottomEdge);
            fixture.Restitution = 0.1f;
            fixture.Friction = 0f;

            // Load new Level
            this.availableLevels[levelToLoad].BuildLevel();

            // Adding a background
            this.background = FlatRedBall.SpriteManager.AddManualSprite(Others.ContentCentre.texFloor);
            // Z of -0.1 keeps the floor behind collectors (-0.03) and cars (0.01).
            this.background.Z = -0.1f;
            this.background.PixelSize = 0.5f;
            this.background.TextureAddressMode = TextureAddressMode.Wrap;
            // 1216 = 19 × 64 and 704 = 11 × 64 are the level width and height in pixels; with Wrap
            // addressing these coordinates repeat the floor texture across the whole grid.
            this.background.BottomTextureCoordinate = 704f / background.Texture.Height;
            this.background.RightTextureCoordinate = 1216f / background.Texture.Width;
            FlatRedBall.SpriteManager.ManualUpdate(background);

            this.isLevelBuilt = true;
            // Set only after the level has been built, so GetSpawnPoint and GetNewLevel keep
            // seeing the previous index until then.
            LoadedLevel = levelToLoad;
        }
        public void CreateWall(int x, int y, bool isSolidWall = false)
        {
            // Code 1 is the only one IsWallAtPosition reports as a wall.
            this.ArrLevel[x, y] = 1;
            new Wall(this.ScrGame_, GridToPixel(x, y), isSolidWall);
        }

        /// <summary>
        /// Tells the game to create a Collector at the grid-coordinates within the arrLevel array
        /// </summary>
        /// <param name="x">The x-Coordinate of the Collector within the arrLevel array</param>
        /// <param name="y">The y-Coordinate of the Collector within the arrLevel array</param>
        public void CreateCollector(int x, int y)
        {
            this.ArrLevel[x, y] = 2;
            Collector collector = new Collector(this.ScrGame_, GridToPixel(x, y));
            this.collectorController.AddCollectorPoint(collector);
        }

        /// <summary>
        /// Tells the game to create a LoginBlock at the grid-coordinates within the arrLevel array
        /// </summary>
        /// <param name="x">The x-Coordinate of the LoginBlock within the arrLevel array</param>
        /// <param name="y">The y-Coordinate of the LoginBlock within the arrLevel array</param>
        public LoginBlock CreateLoginBlock(int x, int y, int LoginBlockIndex)
        {
            // Marks the 3 × 3 block centred on (x, y) as code 3. Clamping folds neighbours outside
            // the grid onto the border, so for x = 0 the i = -1 column rewrites column 0 again
            // instead of throwing.
            for (int i = -1; i <= 1; i++)
                for (int j = -1; j <= 1; j++)
                    this.ArrLevel[(int)MathHelper.Clamp(x + i, 0, LevelWidth - 1), (int)MathHelper.Clamp(y + j, 0, LevelHeight - 1)] = 3;

            return new LoginBlock(this.ScrGame_, GridToPixel(x, y), LoginBlockIndex);
        }
        public void CreateTurboSpot(int x, int y)
        {
            this.ArrLevel[x, y] = 4;
            new TurboSpot(this.ScrGame_, GridToPixel(x, y));
        }
        public void CreateRotatingArm(int x, int y, int rotatorNr)
        {
            this.ArrLevel[x, y] = 5;
            new RotatingArm(this.ScrGame_, GridToPixel(x, y), rotatorNr);
        }

        public void CreateEmptyCar(int x, int y, float rotation, Color color)
        {
            // Cars are not written to ArrLevel; IsPlaceFree keeps spots clear of them by measuring
            // distance instead.
            new BumperCar(this.ScrGame_, new Vector3(GridToPixel(x, y), 0.01f), rotation, color, new CarControllerEmptyCar());
        }
        public void CreateRaceCar(int x, int y, float rotation, Color color, int startProgressAtTrack)
        {
            new CarControllerRaceCar(this.ScrGame_, new Vector3(GridToPixel(x, y), 0.01f), rotation, color, startProgressAtTrack);
        }

        public Levels.SpawnPoint GetSpawnPoint(int playerNumber)
        {
            // Uses the level index recorded by the last BuildLevel; before any build this is 0,
            // the login level.
            return availableLevels[LoadedLevel].GetSpawnPoint(playerNumber);
        }

        public void Update()
        {
            if (this.isLevelBuilt == false)
                return;

            this.collectorController.Update();

            // The thread state check ensures the worker has finished writing before the array is
            // read; a null array means the worker published no result.
            if (addingPylons && findingPylonPositionsThread.ThreadState == ThreadState.Stopped && newPylonPositions != null)
            {
                Vector2 pos = Vector2.Zero;
                for (int i = 0; i < newPylonPositions.Length; i++)
                {
                    // Slots stay null when the worker found fewer free cells than it wanted.
                    if (newPylonPositions[i] != null)
                    {
                        pos = newPylonPositions[i].Value;
                        CreatePylon((int)pos.X, (int)pos.Y);
                    }
                }
                newPylonPositions = null;
                addingPylons = false;
            }
        }

        public void Destroy()
        {
            // ClearLevel also resets isLevelBuilt, so a later Update returns before touching the
            // collector controller nulled below.
            if (this.isLevelBuilt)
                this.ClearLevel();

            this.collectorController = null;
            
            this.addingPylons = false;
        }

        public void ClearLevel()
        {

            // Removing Body's
            this.ScrGame_.PhysicsWorld.RemoveBody(this.rightEdge);
            this.ScrGame_.PhysicsWorld.RemoveBody(this.topEdge);
            this.ScrGame_.PhysicsWorld.RemoveBody(this.leftEdge);
            this.ScrGame_.PhysicsWorld.RemoveBody(this.bottomEdge);

            // Removing Background
            FlatRedBall.SpriteManager.RemoveSprite(this.background);

            this.isLevelBuilt = false;
        }
        public int GetNewLevel(bool random)
        {
            // Default used when there are two or fewer levels, that is, a single play level
            // besides the login level.
            int randomNumber = 1;
            if (availableLevels.Length > 2)
                if (random)
                    do
                    {
                        // On the first ride since start-up the pick is level 1 in trial mode,
                        // otherwise 1 or 2 (Next's upper bound is exclusive); later rides draw
                        // from 1 to Length - 1. The loop redraws until the pick differs from
                        // LoadedLevel.
                        if (Others.Info.FirstRideSinceStartUp)
                        {
                            // First ride in trial mode is trial map else this is random
                            if (Others.Helper.IsTrialMode()) randomNumber = 1;
                            else randomNumber = FlatRedBallServices.Random.Next(1, 3);
                        }
                        else
                            randomNumber = FlatRedBallServices.Random.Next(1, availableLevels.Length);
                    } while (randomNumber == this.LoadedLevel);
                else
                {
                    // Sequential order wraps past the login level: with levels 0 to 4 and 4
                    // loaded, 5 is out of range and 1 is chosen.
                    randomNumber = this.LoadedLevel + 1;
                    if (randomNumber >= availableLevels.Length)
                        randomNumber = 1;
                }

            return randomNumber;
        }

        public Vector2 GetRandomFreeSpot()
        {
            // Tries up to 1000 random cells; the result is a grid coordinate, not a pixel
            // position.
            for (int i = 0; i < 1000; i++)
            {
                int newX = FlatRedBallServices.Random.Next(LevelController.LevelWidth);
                int newY = FlatRedBallServices.Random.Next(LevelController.LevelHeight);

                if (IsPlaceFree(newX, newY))
                    return new Vector2(newX, newY);
            }

            // Falls back to grid cell (0, 0) when no free cell turned up, without checking that
            // cell.
            return Vector2.Zero;
        }
        /// <summary>
        /// Callers must pass x in 0..18 and y in 0..10, since the grid lookup indexes ArrLevel
        /// directly.
        /// </summary>
        public bool IsPlaceFree(int x, int y)
        {
            // Test whether grid is free 
            if (this.ArrLevel[x, y] != 0)
                return false;

            // Cell centre in pixels, compared against car positions in the same pixel space.
            Vector2 pos = GridToPixel(x, y);
            // The entity list is locked below because this method also runs on the pylon worker
            // thread, and the same lock guards the worker's own pylon count.
            float distance = 0f;

            // Test whether no bumper car is too close
            lock (ScrGame_.Entities)
                foreach (Entity e in ScrGame_.Entities)
                {
                    if (e is BumperCar)
                    {
                        distance = (new Vector2(e.Position.X, e.Position.Y) - pos).Length();
                        // 64 pixels distance 
                        if (distance < LevelController.WallSize)
                            return false;
                    }
                }

            return true;
        }

        public void BullyBumpsSticky()
        {
            // Pylon cells are cleared first so the worker started by AddPylons sees them as free
            // again.
            RemovePylonsFromArray();
            AddPylons();
        }
        public bool BullyBumpsCollector(Collector collector)
        {
            return this.collectorController.CatBumpsCollector(collector);
        }
        public void StickyTurnsIn(Collector collector, bool allRolesSwitched, bool endOfRound)
        {
            RemovePylonsFromArray();
            this.collectorController.StickyBumpsCollector(collector, allRolesSwitched, endOfRound);
            // At the end of a round no new pylons are placed; StartNewRound adds them later.
            if (!endOfRound)
                AddPylons();
        }
        public void EndRoundByTime()
        {
            // Clears pylon cells and stops any pending spawn without starting a new search.
            RemovePylonsFromArray();
            this.collectorController.EndRoundByTime();
        }
        public void StartNewRound()
        {
            AddPylons();
            this.collectorController.StartNewRound();
        }

        public bool IsWallAtPosition(int x, int y)
        {
            // Anything outside the grid counts as wall, so callers can probe neighbours of border
            // cells without their own range checks.
            if (x < 0 || x > LevelController.LevelWidth - 1 || y < 0 || y > LevelController.LevelHeight - 1)
                return true;

            return (this.ArrLevel[x, y] == 1);
        }

        public static Vector2 GridToPixel(Vector2 gridPos)
        {
            return LevelController.GridToPixel((int)gridPos.X, (int)gridPos.Y);
        }
        public static Vector2 GridToPixel(int gridX, int gridY)
        {
            // Cell (0, 0) maps to (-576, 320) and (18, 10) to (576, -320): the grid is centred on
            // the origin with 64 px cells, and grid y grows downward while pixel y grows upward.
            return new Vector2(gridX * WallSize - 608, -gridY * WallSize + 352) + new Vector2(LevelController.WallSize / 2, -LevelController.WallSize / 2);
        }

        #region Background Thread

        void RemovePylonsFromArray()
        {
            // Clearing the flag first keeps Update from spawning a result a worker may still
            // deliver for the old layout. Only ArrLevel codes change here; Pylon entities are not
            // touched.
            this.addingPylons = false;
            for (int i = 0; i < this.ArrLevel.GetLength(0); i++)
                for (int j = 0; j < this.ArrLevel.GetLength(1); j++)
                {
                    int t = this.ArrLevel[i, j];
                    if (t == 10)
                        this.ArrLevel[i, j] = 0;
                }
        }

        void AddPylons()
        {
            // Waits for the previous worker so two threads never write newPylonPositions at once;
            // this blocks the caller until that thread ends.
            if (findingPylonPositionsThread != null)
                findingPylonPositionsThread.Join();
            
            // The worker only publishes into a null field, so resetting it here lets the new
            // thread's result through.
            this.newPylonPositions = null;
            findingPylonPositionsThread = new Thread(GetNewPylonPositions);
            findingPylonPositionsThread.Start();
            
            this.addingPylons = true;
        }

        void GetNewPylonPositions()
        {
            // Runs on the worker thread. Every exception is swallowed, including Last throwing on
            // an empty scoreboard; the field then stays null and Update spawns nothing.
            try
            {
                // Five pylons plus two per non-bully player, minus pylons already collected, never
                // fewer than five: 3 non-bullies give 11, and with 2 collected, 9.
                int nrOfPylons = 5
                                + ScrGame_.ArrPlayers.Count(o => o != null && o.IsBully == false) * 2;
                lock (ScrGame_.Entities)
                    nrOfPylons -= ScrGame_.Entities.Count(o => o is Pylon && ((Pylon)o).PylonState == Pylon.PylonStates.CollectedByPlayer);

                nrOfPylons = Math.Max(nrOfPylons, 5);

                Vector2?[] newPylonPositions = new Vector2?[nrOfPylons];

                List<Player> scoreBoard = this.ScrGame_.GetScoreBoard();
                // Midpoint between the scores of the first and last scoreboard entries: scores 20
                // and 4 give 4 + (20 - 4) / 2 = 12.
                float MinScoreForReduction = scoreBoard.Last().Score + (scoreBoard.First().Score - scoreBoard.Last().Score) / 2;
                
                float chanceMod = 0f;
                int nrOfPlayers = scoreBoard.Count;
                Vector2[] playerPosition = new Vector2[nrOfPlayers];
                for (int i = 0; i < nrOfPlayers; i++)
                    playerPosition[i] = new Vector2(scoreBoard[i].BumperCar_.Position.X, scoreBoard[i].BumperCar_.Position.Y);

                float distance;
                float[,] newPylonPositionChances = new float[LevelWidth, LevelHeight];
                double newPylonPositionChancesTotal = 0d;
                for (int i = 0; i < LevelWidth; i++)
                {
                    for (int j = 0; j < LevelHeight; j++)
                        if (ArrLevel[i, j] != 0)
                            newPylonPositionChances[i, j] = 0f;
                        else
                        {
                            // Every free cell starts at weight 0.1; occupied cells get 0 and are
                            // never drawn.
                            chanceMod = 0.1f;// 0.1f is a good minimum

                            // Balancing with fewer pylons near players that have more points than Averaged Points
                            if (StickyBump.Others.Info.userSettings.Balancing)
                                for (int q = 0; q < nrOfPlayers; q++)
                                {
                                    // Squared distance avoids a square root; the radii are squared
                                    // below to match.
                                    distance = (GridToPixel(i, j) - playerPosition[q]).LengthSquared();

                                    // Reducing Spawnrate near players between the inner and the outer radius
                                    if (distance <= (OuterRadius * OuterRadius)
                                        && distance >= (InnerRadius * InnerRadius)) // inner radius
                                    {
                                        // Falloff runs from 1 at the inner radius to 0 at the
                                        // outer, scaled by how far the player is below the
                                        // midpoint in units of 15 points. With midpoint 12 at 64
                                        // px, a player on 4 adds 8/15 ≈ 0.53 (weight 0.63); a
                                        // player on 27 adds -1, which the clamp turns into weight
                                        // 0.
                                        chanceMod += 1 * (1 - (distance - (InnerRadius * InnerRadius)) / ((OuterRadius * OuterRadius) - (InnerRadius * InnerRadius)))
                                                     * ((MinScoreForReduction - scoreBoard[q].Score - 0) / 15f);
                                    }
                                }

                            chanceMod = MathHelper.Clamp(chanceMod, 0f, 1f);
                            
                            newPylonPositionChances[i, j] = chanceMod;
                            newPylonPositionChancesTotal += chanceMod;
                        }
                }

                int tries = 0, positionsFound = 0;

                float pos;
                Vector2 vecPos = Vector2.Zero;
                bool notAssigned;
                while (positionsFound < nrOfPylons && tries < 1000)
                {
                    /// New random Positions
                    pos = (float)(FlatRedBallServices.Random.NextDouble() * newPylonPositionChancesTotal);
                    // Roulette selection: a value drawn in [0, total) is reduced by each cell
                    // weight in column order until it goes negative, so a cell is hit with
                    // probability weight/total. If total is 0, no cell is ever picked and all 1000
                    // tries pass without a result.
                    for (int i = 0; i < LevelWidth; i++)
                    {
                        for (int j = 0; j < LevelHeight; j++)
                        {
                            pos -= newPylonPositionChances[i, j];
                            if (pos < 0)
                            {
                                vecPos.X = i; vecPos.Y = j;

                                notAssigned = true;
                                // Rejects a cell already chosen in this run.
                                for (int q = 0; q < newPylonPositions.Length; q++)
                                {
                                    if (newPylonPositions[q] != null)
                                        if (newPylonPositions[q] == vecPos)
                                        {
                                            notAssigned = false;
                                            break;
                                        }
                                }

                                // Rechecks the grid and nearby cars; a rejected draw still uses up
                                // one of the 1000 tries, so fewer than nrOfPylons slots may be
                                // filled.
                                if (notAssigned && IsPlaceFree(i, j))
                                {
                                    newPylonPositions[positionsFound] = new Vector2(i, j);
                                    positionsFound++;
                                }

                                // Pushing both indices to their bounds ends both loops after the
                                // first selected cell.
                                i = LevelWidth;
                                j = LevelHeight;
                            }
                        }
                    }
                    tries++;
                }

                // Publishes the local array only if the field is still null, which AddPylons
                // ensures before starting the thread.
                if (this.newPylonPositions == null)
                    this.newPylonPositions = newPylonPositions;

            }
            catch (ThreadAbortException) { }
            catch (Exception) { }
        }

        void CreatePylon(int x, int y)
        {
            // Code 10 is what RemovePylonsFromArray clears before the next placement.
            ArrLevel[x, y] = 10;
            new Pylon(this.ScrGame_, GridToPixel(x, y));
        }

        #endregion
    }
}
