/*
 * Runs the game screen: a zero-gravity physics world, a list of entities, up to four players in
 * fixed slots, a light layer and the current game controller. Each frame Activity steps physics,
 * updates entities and then players, destroys flagged entities and, while Active, updates the
 * controller. A level switch fades to black; the fade callback destroys the controller,
 * deactivates players and flags entities. The next Activity builds a login or main controller from
 * NextLevelToLoad and fades back in. Bump and collection events are passed straight to the
 * controller.
 */
#region Using Statements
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
using AnimationChainList = FlatRedBall.Graphics.Animation.AnimationChainList;
using FlatRedBall.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using StickyBump.GameObjects;
using StickyBump.Others;
using static StickyBump.Others.Helper;
using StickyBump.Lighting;
#endregion

namespace StickyBump.Screens
{
	public class ScrGame : Screen
	{
        private enum GameStates { StartingUp, Active, InTransition }
        public enum RideStates { StartingNewRound, Active, StoppingRound, Inactive }
        public enum InputTypes { Controller0, Controller1, Controller2, Controller3, Keyboard0, Keyboard1 }

        #region Fields

        /// <summary>
        /// InTransition lasts one frame: from the fade-out callback until the next Activity builds
        /// the new controller.
        /// </summary>
        private GameStates gameState;

        public bool startedOffAsTrial;

        private ZoomedCamera zoomedCamera;
        #endregion

        #region Properties
        public Controllers.GameControllers.IGameController GameController { get; private set; }
        public DarkFader DarkFader_ { get; private set; }
        public World PhysicsWorld { get; private set; }
        public LightEngine LightEngine_ { get; private set; }
        public Player[] ArrPlayers { get; private set; }

        public List<Entity> Entities { get; private set; }
        #endregion

        #region Constructor

        public ScrGame()
            : base("GameScreenContentManager")
		{
            gameState = GameStates.StartingUp;
            Entities = new List<Entity>();
            // The slot index equals the player's InternalPlayerIndex, which PlayerLeft uses to
            // clear the slot.
            ArrPlayers = new Player[4];
            PhysicsWorld = new World(Vector2.Zero);
        }

		#endregion

        #region Methods
        #region Eventhandler


		public override void Initialize(bool addToManagers)
		{
            base.Initialize(addToManagers);

            zoomedCamera = new ZoomedCamera(this);

            ScaleScreen(Info.userSettings.ImageSize);

            LightEngine_ = new LightEngine(SpriteManager.Camera, Color.White * 0.5f);
            LightEngine_.Z = 0.1f;
            SpriteManager.AddDrawableBatch(LightEngine_);

            InputManager.ControllerConnectionEvent += new InputManager.ControllerConnectionHandler(InputManager_ControllerConnectionEvent);

            DarkFader_ = new DarkFader(this);
            DarkFader_.FadeToTransparent(null);

            GameController = new Controllers.GameControllers.LogInGameController(this);
            // Set only once a controller exists, since Activity calls GameController.Update while
            // Active.
            gameState = GameStates.Active;
        }

		public override void Activity(bool firstTimeCalled)
		{
            base.Activity(firstTimeCalled);
            if (gameState == GameStates.Active || gameState == GameStates.InTransition)
            {
                // Physics advances a fixed 1/60 s per call, regardless of the frame's real
                // duration.
                PhysicsWorld.Step(1f / 60f);
                PhysicsWorld.ClearForces();

                Entities.ForEach(o => { o.Update(); });
                foreach (Player player in ArrPlayers)
                {
                    if (player != null) player.Update();
                }

                // Flagged entities are copied to a separate list first, so Entities is not being
                // enumerated while Destroy runs.
                Entities.Where(o => o.DestroyMe).ToList().ForEach(o => { o.Destroy(); });
            }

            if (gameState == GameStates.Active)
            {
                GameController.Update();
            }
            else if (gameState == GameStates.InTransition)
            {
                // Read before GameController is replaced; it tells the main controller whether it
                // follows the login controller.
                bool isLogin = GameController is Controllers.GameControllers.LogInGameController;
                // Zero returns to the login controller; any other value is handed to the main
                // controller as the level to load.
                if (GameController.NextLevelToLoad == 0)
                {
                    GameController = new Controllers.GameControllers.LogInGameController(this);
                }
                else
                {
                    GameController = new Controllers.GameControllers.MainGameController(this, GameController.NextLevelToLoad, isLogin);
                }
                // The new controller's FadeInDone runs once the fade back in ends.
                DarkFader_.FadeToTransparent(new VoidNoArgs(GameController.FadeInDone));
                gameState = GameStates.Active;
            }
        }


		public override void Destroy()
		{
            Entities.ToList().ForEach(o => { o.Destroy(); });

            SpriteManager.RemoveDrawableBatch(LightEngine_);
            LightEngine_.Destroy();

            // A new delegate for the same handler still removes the earlier subscription, because
            // C# delegate equality compares target and method.
            InputManager.ControllerConnectionEvent -= new InputManager.ControllerConnectionHandler(InputManager_ControllerConnectionEvent);

            GameController.Destroy();
            base.Destroy();
        }
        
        public void GameController_SwitchLevel()
        {
            // When the fade to black ends, FadingDone_SwitchLevel tears down the current level.
            DarkFader_.FadeToBlack(FadingDone_SwitchLevel,3);
        }

        #endregion

        #region Others

        // LevelController's pylon search reads the entities on a thread of its own
        public void AddEntity(Entity entity)
        {
            lock (Entities)
                Entities.Add(entity);
        }

        public void RemoveEntity(Entity entity)
        {
            lock (Entities)
                Entities.Remove(entity);
        }

        public void BullyBumpsSticky(Player sticky, Player bully, bool byBomb)
        {
            GameController.BullyBumpsSticky(bully, sticky, byBomb);
        }

        public bool BullyBumpsCollector(Player bully, Collector collector)
        {
            return GameController.BullyBumpsCollector(bully, collector);
        }

        public void StickyCollectsPylon(Player sticky, Pylon pylon)
        {
            GameController.StickyCollectsPylon(sticky, pylon);
        }

        public void StickyBumpsCollector(Player sticky, Collector collector)
        {
            GameController.StickyBumpsCollector(sticky, collector);
        }

        /// <summary>
        /// Returns the first empty slot from 0 to 3. The loop stops at the first null or at the
        /// array length, so with all four taken it reaches 4 and returns -1.
        /// </summary>
        public int GetNextPlayerNumber()
        {
            int playerNr = 0;
            for (; playerNr < 5; playerNr++)
            {
                if (this.ArrPlayers.Length == playerNr || ArrPlayers[playerNr] == null) break;
            }
            return playerNr < ArrPlayers.Length ? playerNr : -1;
        }

        public void NewPlayerJoined(InputTypes inputType, int suggestedPlayerNr = -1)
        {
            // A non-negative suggestion is used as the slot directly; otherwise the first free
            // slot is taken, and with no free slot no player is created.
            int playerNr = suggestedPlayerNr;
            if (playerNr < 0) playerNr = GetNextPlayerNumber();
            if (playerNr >= 0)
            {
                Player newPlayer = new Player(this, playerNr, inputType);
                ArrPlayers[playerNr] = newPlayer;
                GameController.NewPlayerJoined(newPlayer);
            }
        }

        public void PlayerLeft(InputTypes inputType)
        {
            // First throws InvalidOperationException when no player uses this input type; the
            // controller handler below checks this before calling.
            Player player = ArrPlayers.First(o => o != null && o.InputType == inputType);
            ArrPlayers[player.InternalPlayerIndex] = null;
            player.Destroy();
            GameController.PlayerDisconnected(player);
        }

        public int GetPlayerCount()
        {
            int count = 0;
            for (int i = 0; i < ArrPlayers.Length; i++)
            {
                if (ArrPlayers[i] != null) count++;
            }
            return count;
        }

        /// <summary>
        /// Sticky players are the players present who are not bullies.
        /// </summary>
        public int GetStickyCount()
        {
            int count = 0;
            for (int i = 0; i < ArrPlayers.Length; i++)
            {
                if (ArrPlayers[i] != null && !ArrPlayers[i].IsBully) count++;
            }
            return count;
        }

        public List<Player> GetScoreBoard()
        {
            List<Player> result = new List<Player>();
            for (int i = 0; i < ArrPlayers.Length; i++)
            {
                if (ArrPlayers[i] != null) result.Add(ArrPlayers[i]);
            }
            // Highest score first; OrderByDescending is stable, so tied players keep their slot
            // order.
            result = result.OrderByDescending(o => o.Score).ToList();
            return result;
        }

        /// <summary>
        /// Tests for any fixture whose bounding box overlaps the box of this fixture's child 0;
        /// only boxes are compared, not exact shapes. The callback returns false to end the query
        /// at the first hit.
        /// </summary>
        public bool IsInCollision(Fixture fixture)
        {
            bool hasCollision = false;
            AABB aabbForObject;
            fixture.GetAABB(out aabbForObject, 0);
            PhysicsWorld.QueryAABB(target =>
            {
                hasCollision = true;
                return false;
            }, ref aabbForObject);
            return hasCollision;
        }

        public void ScaleScreen(float scale)
        {
        }


        private bool AABBQueryCallback(Fixture target)
        {
            return false;
        }
        
        public void ExitGame()
        {
            DarkFader_.FadeToBlack(FadingDone_ExitGame, 1);
        }
        #endregion

        #region Eventhandler
        private void InputManager_ControllerConnectionEvent(object sender, InputManager.ControllerConnectionEventArgs e)
        {
            // Gamepad indices 0 to 3 match Controller0 to Controller3, so a disconnected pad
            // removes only the player on that pad, and keyboard players never match.
            if (!e.Connected && ArrPlayers.Count(o => o != null && (int)o.InputType == e.PlayerIndex) > 0)
            {
                PlayerLeft((InputTypes)e.PlayerIndex);
            }
        }

        private void FadingDone_SwitchLevel()
        {
            GameController.Destroy();
            for (int i = 0; i < ArrPlayers.Length; i++)
            {
                if (ArrPlayers[i] != null) ArrPlayers[i].DeActivate();
            }

            foreach (Entity entity in Entities)
            {
                // The fader is kept, because Activity fades it back in after the new controller is
                // created.
                if (!(entity is DarkFader))
                {
                    entity.SetDestroyMe(true);
                }
            }
            // The next Activity still destroys the flagged entities before it builds the new
            // controller.
            gameState = GameStates.InTransition;
        }

        private void FadingDone_ExitGame()
        {
            FlatRedBallServices.Game.Exit();
        }
		#endregion
		#endregion
    }
}
