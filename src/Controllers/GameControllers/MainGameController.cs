/*
 * Runs one level of play. The constructor builds the level, places each non-null player at a spawn
 * point, and sets up the round clock and the join hint sprites; Update then does the per-frame
 * work until Destroy releases it all. Rounds move through RideState on a single countdown:
 * FadeInDone starts it, PrepareNewRound and StartRound follow 2.5 seconds apart, a 90-second round
 * (lengthened on a final-round tie) ends in StopRound, and 3 seconds later either intermezzo
 * scores or the final scores menu appear. Public methods such as BullyBumpsSticky and
 * StickyBumpsCollector switch player roles and pass the event on to LevelController_ and
 * AmbienceController_. Pad and keyboard presses open login, logout and pause windows, whose
 * handlers set nextLevelToLoad before asking ScrGame_ to switch level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall.Graphics;
using StickyBump.GameObjects;
using FlatRedBall;
using StickyBump.Screens;
using FlatRedBall.Input;
using StickyBump.Interface;
using Microsoft.Xna.Framework.Input;
using StickyBump.Others;
using StickyBump.Interface.Gui;
using StickyBump.Interface.Gui.GuiInput;
using FlatRedBall.Graphics.Particle;

namespace StickyBump.Controllers.GameControllers
{
    public class MainGameController : IGameController
    {
        /// <summary>
        /// Steps of the trial check run by CheckTrailModeState: AskToBuy opens the buy window and
        /// moves to QuitLevel, and QuitLevel either leaves the level or falls back to
        /// AllowedToContinue.
        /// </summary>
        private enum TrialModeStates { AllowedToContinue, AskToBuy, QuitLevel }


        Clock clock;

        /// <summary>
        /// Shows the between-round scores; its FinishedShowingScores event restarts the ride
        /// countdown through IntermezzoController_Finished.
        /// </summary>
        IntermezzoController intermezzoController;

        /// <summary>
        /// One hint sprite per HUD slot 0..3, shown only where no player occupies that slot.
        /// </summary>
        Sprite[] aToJoinSprites;

        /// <summary>
        /// All countdown and elapsed timers here use -1 to mean off; they are compared with exact
        /// equality, so each one is set back to exactly -1 when it has done its work.
        /// </summary>
        double timeUntilChangeRideState;
        /// <summary>
        /// Seconds since StartRound, or -1 outside a round. The round ends once it passes 90 plus
        /// timeAddedToRound.
        /// </summary>
        double timeSinceRoundStart;
        double timeAddedToRound;

        /// <summary>
        /// Counts started rounds, because StartRound increments it. Once it reaches
        /// Info.possibleNumberOfRounds[1], the round that just ended is treated as the last.
        /// </summary>
        int roundNumber;
        int nextLevelToLoad;

        double timeUntilShowGuide;

        TrialModeStates trialModeState;
        double timeUntilTrialModeCheck;

        #region properties

        public ScrGame.RideStates RideState { get; private set; }
        public ScrGame ScrGame_ { get; private set; }

        #region Controllers

        public LevelController LevelController_ { get; private set; }
        public AmbienceController AmbienceController_ { get; private set; }

        #endregion

        /// <summary>
        /// Every call to GameController_SwitchLevel in this class is preceded by setting this
        /// value: 0 to leave play, 1 from the trial check, the loaded level to reload, or a level
        /// from GetNewLevel.
        /// </summary>
        public int NextLevelToLoad { get { return nextLevelToLoad; } }

        #endregion

        #region constructor
        public MainGameController(ScrGame scrGame, int levelToLoad, bool comingFromMenu)
        {
            this.ScrGame_ = scrGame;

            // The rules window opens half a second after entering from the menu; any other entry
            // leaves it off.
            timeUntilShowGuide = comingFromMenu ? 0.5f : -1f;

            LevelController_ = new LevelController(ScrGame_);
            AmbienceController_ = new AmbienceController(this.LevelController_, this.ScrGame_, false);
            
            // The level must be built before GetSpawnPoint is asked for positions below.
            LevelController_.BuildLevel(levelToLoad);

            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
            {
                if (ScrGame_.ArrPlayers[i] != null)
                {
                    ScrGame_.ArrPlayers[i].Activate(LevelController_.GetSpawnPoint(i));
                }
            }

            // Every player that starts out as a bully is switched with SwitchRole(false), the same
            // reset PrepareNewRound applies at each new round.
            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
            {
                if (ScrGame_.ArrPlayers[i] != null && ScrGame_.ArrPlayers[i].IsBully)
                {
                    ScrGame_.ArrPlayers[i].SwitchRole(false);
                }
            }
            // Runs after the players are placed and their roles reset.
            this.AmbienceController_.CreateLevel();

            clock = new Clock();

            intermezzoController = new IntermezzoController(this.ScrGame_);
            // Unsubscribed in Destroy before the intermezzo controller is destroyed.
            intermezzoController.FinishedShowingScores += IntermezzoController_Finished;

            aToJoinSprites = new Sprite[4];
            for (int i = 0; i < 4; ++i)
            {
                aToJoinSprites[i] = SpriteManager.AddSprite(ContentCentre.texAJoin);
                aToJoinSprites[i].PixelSize = 0.5f;
                aToJoinSprites[i].Alpha = 0.49f;
            }

            // Called after ArrPlayers has been activated, so slots already held by a player get no
            // hint.
            UpdateAToJoinSprites();

            RideState = ScrGame.RideStates.Inactive;

            timeUntilChangeRideState = -1f;
            timeSinceRoundStart = -1f;
            timeAddedToRound = 0f;
            nextLevelToLoad = 0;
            roundNumber = 0;

            Info.FirstRideSinceStartUp = false;

            // In trial mode, any level above 1 is marked AskToBuy. The buy window itself only
            // opens 1 second after the first round starts, when StartRound arms
            // timeUntilTrialModeCheck.
            if (Helper.IsTrialMode() && LevelController_.LoadedLevel > 1)
            {
                trialModeState = TrialModeStates.AskToBuy;
            }
            else
            {
                trialModeState = TrialModeStates.AllowedToContinue;
            }
            timeUntilTrialModeCheck = -1f;
        }
        #endregion
        #region destructor
        /// <summary>
        /// Tears down everything the constructor created. The four sprite removals match the four
        /// sprites added there.
        /// </summary>
        public void Destroy()
        {
            LevelController_.Destroy();
            AmbienceController_.Destroy();

            clock.Destroy();

            intermezzoController.FinishedShowingScores -= IntermezzoController_Finished;
            intermezzoController.Destroy();

            for (int i = 0; i < 4; ++i)
            {
                SpriteManager.RemoveSprite(aToJoinSprites[i]);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// AmbienceController_ updates on every frame. All other work, including every timer, is
        /// frozen while DarkFader_ is fading, so no countdown runs down during a fade.
        /// </summary>
        public void Update()
        {
            AmbienceController_.Update();

            if (!ScrGame_.DarkFader_.IsFading)
            {
                //trial mode state
                if (timeUntilTrialModeCheck != -1f)
                {
                    timeUntilTrialModeCheck -= TimeManager.SecondDifference;
                    if (timeUntilTrialModeCheck < 0)
                    {
                        CheckTrailModeState();
                    }
                }

                //rules
                if (timeUntilShowGuide != -1f)
                {
                    timeUntilShowGuide -= TimeManager.SecondDifference;
                    if (timeUntilShowGuide < 0)
                    {
                        GameRulesMenu windowGameRules = new GameRulesMenu(this.ScrGame_, null);
                        GuiManager.Instance.AddWindow(windowGameRules);
                        timeUntilShowGuide = -1f;
                    }
                }

                //RideState
                if (timeUntilChangeRideState != -1f)
                {
                    timeUntilChangeRideState -= TimeManager.SecondDifference;
                    if (timeUntilChangeRideState < 0)
                    {
                        // Moves the ride one step forward each time the countdown expires:
                        // Inactive leads to PrepareNewRound, StartingNewRound leads to StartRound,
                        // and StoppingRound goes back to Inactive and shows scores. Active has no
                        // case here, because StartRound turns this countdown off and the round
                        // clock below ends the round instead.
                        switch (RideState)
                        {
                            case ScrGame.RideStates.Inactive:
                                PrepareNewRound();
                                break;
                            case ScrGame.RideStates.StartingNewRound:
                                StartRound();
                                break;
                            case ScrGame.RideStates.StoppingRound:
                                RideState = ScrGame.RideStates.Inactive;
                                // After the last round the full scores menu opens. Otherwise the
                                // intermezzo shows scores, and its finished event sets the
                                // countdown to 0 so that the next frame calls PrepareNewRound.
                                if (roundNumber >= Info.possibleNumberOfRounds[1])
                                {
                                    ShowScoresMenu();
                                }
                                else
                                {
                                    intermezzoController.ShowScores(roundNumber);
                                }

                                clock.SetVisibility(false);
                                timeUntilChangeRideState = -1f;
                                break;
                        }
                    }
                }

                LevelController_.Update();

                intermezzoController.Update();

                // With no players left, play returns to level 0.
                if (ScrGame_.ArrPlayers.Count(o => o != null) < 1)
                {
                    nextLevelToLoad = 0;
                    this.ScrGame_.GameController_SwitchLevel();
                    return; // matters to abort the call
                }

                if (timeSinceRoundStart > -1f)
                {
                    timeSinceRoundStart += TimeManager.SecondDifference;
                    // The shown time counts down from 90 plus any overtime and is clamped at 0.
                    // For example, with 15 seconds added and 100 elapsed, it shows 5.
                    clock.Update(Math.Max(90.0 - timeSinceRoundStart + timeAddedToRound, 0f));

                    if (timeSinceRoundStart > 90d + timeAddedToRound)
                    {
                        bool endOfGame = (roundNumber >= Info.possibleNumberOfRounds[1]);
                        List<Player> scorePlayers = ScrGame_.GetScoreBoard();
                        // A final round that ends with the top two scoreboard entries tied gets 15
                        // more seconds instead of ending. Flickering is stopped so that it starts
                        // again 10 seconds before the new end, for example at 95 elapsed when the
                        // end moves to 105. Any later tie adds another 15.
                        if (endOfGame && scorePlayers.Count > 1 && scorePlayers[0].Score == scorePlayers[1].Score)
                        {
                            timeAddedToRound += 15f;
                            clock.StopFlickering();
                        }
                        else
                        {
                            RemovePylonsFromLevel();
                            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
                            {
                                if (ScrGame_.ArrPlayers[i] != null)
                                {
                                    ScrGame_.ArrPlayers[i].RoundEndedByTime();
                                }
                            }
                            LevelController_.EndRoundByTime();

                            clock.StopFlickering();
                            // The first argument to StopRound is always false when the round ends
                            // on time.
                            StopRound(false, endOfGame);

                            timeSinceRoundStart = -1f;
                        }
                    }
                    else if (!clock.IsFlickering && timeSinceRoundStart > (90d + timeAddedToRound - 10d))
                    {
                        clock.StartFlickering(-1d);
                    }
                }

                // Pad index i is cast straight to ScrGame.InputTypes, so pad i matches the input
                // type whose value is i. The break means at most one login or logout window comes
                // from the pads in a frame.
                for (int i = 0; i < Math.Min(4, InputManager.Xbox360GamePads.Length); ++i)
                {
                    Xbox360GamePad inputDevice = InputManager.Xbox360GamePads[i];
                    if (inputDevice.ButtonPushed(Xbox360GamePad.Button.A))
                    {
                        // A only opens login for a pad that no player uses yet, and B below only
                        // opens logout for a pad that some player uses. This keeps
                        // ShowLogoutMenu's First call from failing to find a player.
                        if (ScrGame_.ArrPlayers.Count(o => o != null && (int)o.InputType == i) == 0)
                        {
                            ShowLoginMenu((ScrGame.InputTypes)i);
                            break;
                        }
                    }
                    else if (inputDevice.ButtonPushed(Xbox360GamePad.Button.B))
                    {
                        if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == (ScrGame.InputTypes)i) > 0)
                        {
                            ShowLogoutMenu((ScrGame.InputTypes)i);
                            break;
                        }
                    }
                }

                // Right Shift and Right Control handle join and leave for Keyboard0, and the left
                // keys handle Keyboard1. Because of the else-if chain, only the first key in this
                // order is acted on in a frame.
                if (InputManager.Keyboard.KeyPushed(Keys.RightShift))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard0) == 0)
                    {
                        ShowLoginMenu(ScrGame.InputTypes.Keyboard0);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Keys.RightControl))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard0) > 0)
                    {
                        ShowLogoutMenu(ScrGame.InputTypes.Keyboard0);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Keys.LeftShift))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard1) == 0)
                    {
                        ShowLoginMenu(ScrGame.InputTypes.Keyboard1);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Keys.LeftControl))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard1) > 0)
                    {
                        ShowLogoutMenu(ScrGame.InputTypes.Keyboard1);
                    }
                }

                // Back or Start on any of the first four pads opens the pause window for that pad.
                // Escape or Backspace opens it for Keyboard0.
                for (int i = 0; i < Math.Min(4, InputManager.Xbox360GamePads.Length); ++i)
                {
                    Xbox360GamePad inputDevice = InputManager.Xbox360GamePads[i];
                    if (inputDevice.ButtonPushed(Xbox360GamePad.Button.Back) ||
                        inputDevice.ButtonPushed(Xbox360GamePad.Button.Start))
                    {
                        ShowPauseMenu((ScrGame.InputTypes)i);
                        break;
                    }
                }
                if (InputManager.Keyboard.KeyPushed(Keys.Escape) ||
                    InputManager.Keyboard.KeyPushed(Keys.Back))
                {
                    ShowPauseMenu(ScrGame.InputTypes.Keyboard0);
                }
            }
        }
        #endregion

        /// <summary>
        /// Places the joining player at the spawn point for its InternalPlayerIndex and applies the
        /// same SwitchRole(false) reset as at level start, then hides that slot's join hint.
        /// </summary>
        public void NewPlayerJoined(Player player)
        {
            player.Activate(LevelController_.GetSpawnPoint(player.InternalPlayerIndex));
            player.SwitchRole(false);

            UpdateAToJoinSprites();
        }

        /// <summary>
        /// The leaving player is passed as the one to ignore, so its HUD slot gets the join hint
        /// back even while it is still in ArrPlayers.
        /// </summary>
        public void PlayerDisconnected(Player player)
        {
            UpdateAToJoinSprites(player);
        }

        /// <summary>
        /// A direct bump switches both players with SwitchRole(true) and clears the loose pylons. A
        /// bomb hit only paralyzes the sticky player, with no role change and no pylon removal.
        /// </summary>
        public void BullyBumpsSticky(Player bully, Player sticky, bool byBomb)
        {
            if (!byBomb)
            {
                bully.SwitchRole(true);
                sticky.SwitchRole(true);
                RemovePylonsFromLevel();
                LevelController_.BullyBumpsSticky();

                AmbienceController_.BullyBumpedSticky();
            }
            else
            {
                sticky.Paralyze();

                AmbienceController_.BombHitsSticky();
            }
        }

        /// <summary>
        /// Returns LevelController_'s result. Ambience reacts only when that result is true.
        /// </summary>
        public bool BullyBumpsCollector(Player bully, Collector collector)
        {
            if (LevelController_.BullyBumpsCollector(collector))
            {
                AmbienceController_.BullyBumpedCollector();
                return true;
            }

            return false;
        }

        public void StickyCollectsPylon(Player sticky, Pylon pylon)
        {
            AmbienceController_.StickyCollectedPylon();
        }

        /// <summary>
        /// Handles the sticky player bumping a collector: records whether it leads, clears pylons,
        /// switches roles, then tells the level and ambience controllers.
        /// </summary>
        public void StickyBumpsCollector(Player sticky, Collector collector)
        {
            // A tie counts as not highest. If the sticky player has 5 and any other player also
            // has 5, the flag becomes false.
            bool stickyHighestScore = true;
            for (int i = 0; i < this.ScrGame_.ArrPlayers.Length; ++i)
            {
                if (this.ScrGame_.ArrPlayers[i] != null && this.ScrGame_.ArrPlayers[i] != sticky &&
                    this.ScrGame_.ArrPlayers[i].Score >= sticky.Score)
                {
                    stickyHighestScore = false;
                    break;
                }
            }

            RemovePylonsFromLevel();
            

            // If at most one non-bully player remains, every player is switched with
            // SwitchAllRoles(false); otherwise only the sticky player is switched. The same flag
            // is passed to StickyTurnsIn.
            bool mouseWasKilled = this.ScrGame_.ArrPlayers.Count(o => o != null && o.IsBully == false) <= 1;
            if (mouseWasKilled)
            {
                SwitchAllRoles(false);
            }
            else
            {
                sticky.SwitchRole(false);
            }

            LevelController_.StickyTurnsIn(collector, mouseWasKilled, false);

            AmbienceController_.StickyBumpedCollector(stickyHighestScore, sticky);
        }

        /// <summary>
        /// Starts the first round 2.5 seconds after the fade-in ends, by way of the Inactive case
        /// in Update.
        /// </summary>
        public void FadeInDone()
        {
            timeUntilChangeRideState = 2.5d;
        }

        #region private methods

        #region round management
        /// <summary>
        /// Resets bullies with SwitchRole(false), resets the level and shows a full 90-second
        /// clock. StartRound follows 2.5 seconds later.
        /// </summary>
        private void PrepareNewRound()
        {
            RideState = ScrGame.RideStates.StartingNewRound;

            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
            {
                if (ScrGame_.ArrPlayers[i] != null && ScrGame_.ArrPlayers[i].IsBully)
                {
                    ScrGame_.ArrPlayers[i].SwitchRole(false);
                }
            }

            LevelController_.StartNewRound();

            AmbienceController_.StartingRide();

            clock.SetVisibility(true);
            clock.Update(90.0);

            timeUntilChangeRideState = 2.5d;
        }

        /// <summary>
        /// Turns off the state countdown so that the round clock in Update takes over, and clears
        /// overtime left from a previous round.
        /// </summary>
        private void StartRound()
        {
            RideState = ScrGame.RideStates.Active;

            AmbienceController_.StartRide();

            timeUntilChangeRideState = -1f;
            timeSinceRoundStart = 0f;
            timeAddedToRound = 0f;

            roundNumber++;
            // The trial check runs 1 second into each round.
            timeUntilTrialModeCheck = 1f;
        }

        /// <summary>
        /// Runs when timeUntilTrialModeCheck drops below zero. With AllowedToContinue it just turns
        /// the check off.
        /// </summary>
        private void CheckTrailModeState()
        {
            if (trialModeState == TrialModeStates.AllowedToContinue)
            {
                timeUntilTrialModeCheck = -1f;
                return;
            }

            // Every possible input source is attached so that any device can answer the buy
            // window. The state then moves to QuitLevel, which is checked one second later.
            if (trialModeState == TrialModeStates.AskToBuy)
            {
                GuiManager.Instance.RemoveAllInputSources();
                IGuiInputSource[] inputSources = GuiInputSourceFactory.CreateAllPossibleInputSources();
                foreach (IGuiInputSource i in inputSources)
                {
                    GuiManager.Instance.AddInputSource(i);
                }
                GuiManager.Instance.AddWindow(new BuyGameMenu(BuyGameMenu.BuyGameState.NoTrialMode));

                timeUntilTrialModeCheck = 1.0f;
                trialModeState = TrialModeStates.QuitLevel;
                return;
            }

            if (trialModeState == TrialModeStates.QuitLevel)
            {
                // If the game is still in trial mode, play switches to level 1. Otherwise the
                // state becomes AllowedToContinue but the timer stays negative, so the next frame
                // calls this method again and that call turns the check off.
                if (Helper.IsTrialMode())
                {
                    nextLevelToLoad = 1;
                    this.ScrGame_.GameController_SwitchLevel();
                    timeUntilTrialModeCheck = -1f;
                }
                else
                {
                    trialModeState = TrialModeStates.AllowedToContinue;
                }
            }
        }

        /// <summary>
        /// Changes RideState to StoppingRound and tells the ambience controller how the round
        /// ended. Update handles the stop case 3 seconds later.
        /// </summary>
        private void StopRound(bool playerFirst, bool endOfGame)
        {
            RideState = ScrGame.RideStates.StoppingRound;

            AmbienceController_.StoppingRide(playerFirst, endOfGame);

            timeUntilChangeRideState = 3.0f;
        }
        #endregion

        /// <summary>
        /// Reacts only when the ride is Inactive. A zero countdown expires on the next unfaded
        /// frame and starts PrepareNewRound.
        /// </summary>
        private void IntermezzoController_Finished()
        {
            if (RideState == ScrGame.RideStates.Inactive)
            {
                timeUntilChangeRideState = 0d;
            }
        }

        #region Various helper Methods

        /// <summary>
        /// The argument is passed unchanged to SwitchRole for every non-null player.
        /// </summary>
        private void SwitchAllRoles(bool mouseWasKilled)
        {
            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
            {
                if (ScrGame_.ArrPlayers[i] != null)
                {
                    ScrGame_.ArrPlayers[i].SwitchRole(mouseWasKilled);
                }
            }
        }

        /// <summary>
        /// Pylons that are already collected or already disappearing are skipped, so Disappear is
        /// only started on pylons still in play.
        /// </summary>
        private void RemovePylonsFromLevel()
        {
            foreach (Entity e in ScrGame_.Entities)
            {
                if (e is Pylon && ((Pylon)e).PylonState != Pylon.PylonStates.CollectedByPlayer &&
                    ((Pylon)e).PylonState != Pylon.PylonStates.Disappearing)
                {
                    ((Pylon)e).Disappear();
                }
            }
        }

        private int AdviseAboutRoles(bool onlyIfNecessary, Player playerToIgnore = null)
        {
            int bullyCount = 0, stickyCount = 0;
            for (int i = 0; i < ScrGame_.ArrPlayers.Length; ++i)
            {
                if (ScrGame_.ArrPlayers[i] != null && ScrGame_.ArrPlayers[i] != playerToIgnore)
                {
                    if (ScrGame_.ArrPlayers[i].IsBully)
                    {
                        bullyCount++;
                    }
                    else
                    {
                        stickyCount++;
                    }
                }
            }

            if ((onlyIfNecessary && bullyCount > 0 && stickyCount > 0 && Math.Abs(bullyCount - stickyCount) < 2) ||
                (stickyCount == bullyCount)) // No need to advise
            {
                return 0;
            }
            else if (stickyCount - 1 > bullyCount) // More Stickies
            {
                return 1;
            }
            else if (stickyCount - 1 < bullyCount) // More Bullies
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// For each HUD slot, the local named visible is true when a player other than
        /// playerToIgnore holds that slot, and in that case the hint sprite is hidden. A free slot
        /// gets the sprite at the HUD position, moved by ScaleX toward X = 0. For example, X = -20
        /// with ScaleX 3 becomes -17, and X = 20 becomes 17.
        /// </summary>
        private void UpdateAToJoinSprites(Player playerToIgnore = null)
        {
            for (int i = 0; i < 4; ++i)
            {
                Sprite s = aToJoinSprites[i];

                bool visible = false;
                for (int j = 0; j < ScrGame_.ArrPlayers.Length; ++j)
                {
                    Player p = ScrGame_.ArrPlayers[j];
                    if( p != null )
                    {
                        if (p.GetHUDPlayerIndex() == i)
                        {
                            if (playerToIgnore == null || !playerToIgnore.Equals(p))
                            {
                                visible = true;
                                break;
                            }
                        }
                    }
                }

                if (visible)
                {
                    s.Visible = false;
                }
                else
                {
                    s.Position = PlayerHUD.GetPositionPerPlayer(i);

                    if (s.X < 0)
                    {
                        s.X += s.ScaleX;
                    }
                    else
                    {
                        s.X -= s.ScaleX;
                    }

                    s.Visible = true;
                }
            }
        }
        #endregion

        #region Show and handle various Menus

        /// <summary>
        /// Every possible input source is attached, so any device can use the final scores menu.
        /// </summary>
        private void ShowScoresMenu()
        {
            GuiWindow windowScores = new GameScoresMenu(roundNumber, ScrGame_.GetScoreBoard(),
                new GuiWindow.GuiMenuDelegate(ScoresMenu_OnRestartLevel),
                new GuiWindow.GuiMenuDelegate(ScoresMenu_OnGameEnd),
                new GuiWindow.GuiMenuDelegate(ScoresMenu_OnOk));

            GuiManager.Instance.AddWindow(windowScores);

            GuiManager.Instance.RemoveAllInputSources();
            IGuiInputSource[] inputSources = GuiInputSourceFactory.CreateAllPossibleInputSources();
            foreach (IGuiInputSource i in inputSources)
            {
                GuiManager.Instance.AddInputSource(i);
            }
        }

        /// <summary>
        /// The next level comes from LevelController_.GetNewLevel, told whether the game is in
        /// trial mode.
        /// </summary>
        private void ScoresMenu_OnRestartLevel(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);

            bool trialMode = false;
            if (Helper.IsTrialMode())
            {
                trialMode = true;
            }

            nextLevelToLoad = LevelController_.GetNewLevel(trialMode);
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
        }

        private void ScoresMenu_OnGameEnd(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);

            nextLevelToLoad = 0;
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("EndGame");
        }

        private void ScoresMenu_OnOk(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
        }



        /// <summary>
        /// Only the device that asked for the pause is attached as a GUI input source while the
        /// window is open.
        /// </summary>
        private void ShowPauseMenu(ScrGame.InputTypes inputType)
        {
            GuiWindow windowPause = new GamePauseMenu(this.ScrGame_,
                new GuiWindow.GuiMenuDelegate(PauseMenu_OnRestartLevel),
                new GuiWindow.GuiMenuDelegate(PauseMenu_OnNewLevel),
                new GuiWindow.GuiMenuDelegate(PauseMenu_OnBackToStart)
                );
            GuiManager.Instance.AddWindow(windowPause);

            GuiManager.Instance.RemoveAllInputSources();
            GuiManager.Instance.AddInputSource(GuiInputSourceFactory.CreateInputSource(inputType));
        }

        private void PauseMenu_OnRestartLevel(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            // Reloads the level that is currently loaded.
            nextLevelToLoad = LevelController_.LoadedLevel;
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
        }

        private void PauseMenu_OnNewLevel(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            // GetNewLevel is always called with false here, unlike ScoresMenu_OnRestartLevel,
            // which passes the trial mode flag.
            nextLevelToLoad = LevelController_.GetNewLevel(false);
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
        }

        private void PauseMenu_OnBackToStart(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);

            nextLevelToLoad = 0;
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("EndGame");
        }






        /// <summary>
        /// Opens the join window for the next player number. Only the joining device is attached as
        /// a GUI input source.
        /// </summary>
        private void ShowLoginMenu(ScrGame.InputTypes inputType)
        {
            int playerNumber = ScrGame_.GetNextPlayerNumber();
            GuiWindow windowLogin = new GameLoginMenu(inputType, playerNumber, (int)inputType + 1,
                new GameLoginMenu.GameLoginMenuDelegate(LoginMenu_OnContinueClicked),
                new GameLoginMenu.GameLoginMenuDelegate(LoginMenu_OnRestartClicked));
            GuiManager.Instance.AddWindow(windowLogin);

            GuiManager.Instance.RemoveAllInputSources();
            GuiManager.Instance.AddInputSource(GuiInputSourceFactory.CreateInputSource(inputType));

            AudioManager.Instance.SoundBank.PlayCue("PlayerJoinOrLeave");
        }

        private void LoginMenu_OnContinueClicked(ScrGame.InputTypes playerInput, GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            // The -1 argument is passed unchanged to ScrGame_.NewPlayerJoined.
            this.ScrGame_.NewPlayerJoined(playerInput, -1);
        }

        /// <summary>
        /// Adds the player first, then reloads the current level so the new player is part of the
        /// rebuilt level.
        /// </summary>
        private void LoginMenu_OnRestartClicked(ScrGame.InputTypes playerInput, GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            this.ScrGame_.NewPlayerJoined(playerInput, -1);

            nextLevelToLoad = LevelController_.LoadedLevel;
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
        }




        /// <summary>
        /// First throws if no player uses this input type. Update only calls this after checking
        /// that such a player exists. The GetPlayerCount() &gt; 1 flag tells the window whether
        /// other players would remain.
        /// </summary>
        private void ShowLogoutMenu(ScrGame.InputTypes inputType)
        {
            Player player = ScrGame_.ArrPlayers.First(o => o != null && o.InputType == inputType);
            GuiWindow windowLogout = new GameLogoutMenu(inputType, player, ScrGame_.GetPlayerCount() > 1,
                new GameLogoutMenu.GameLogoutMenuDelegate(LogoutMenu_OnContinueClicked),
                new GameLogoutMenu.GameLogoutMenuDelegate(LogoutMenu_OnRestartClicked),
                new GameLogoutMenu.GameLogoutMenuDelegate(LogoutMenu_OnBackClicked));
            GuiManager.Instance.AddWindow(windowLogout);

            GuiManager.Instance.RemoveAllInputSources();
            GuiManager.Instance.AddInputSource(GuiInputSourceFactory.CreateInputSource(inputType));

            AudioManager.Instance.SoundBank.PlayCue("PlayerJoinOrLeave");
        }

        private void LogoutMenu_OnContinueClicked(ScrGame.InputTypes playerInput, GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            this.ScrGame_.PlayerLeft(playerInput);
        }

        /// <summary>
        /// Removes the player, then reloads the current level without them.
        /// </summary>
        private void LogoutMenu_OnRestartClicked(ScrGame.InputTypes playerInput, GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            this.ScrGame_.PlayerLeft(playerInput);
            nextLevelToLoad = LevelController_.LoadedLevel;
            this.ScrGame_.GameController_SwitchLevel();
            AudioManager.Instance.SoundBank.PlayCue("StartGame");
        }

        /// <summary>
        /// Removes the player and leaves play by switching to level 0.
        /// </summary>
        private void LogoutMenu_OnBackClicked(ScrGame.InputTypes playerInput, GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            this.ScrGame_.PlayerLeft(playerInput);
            nextLevelToLoad = 0;
            this.ScrGame_.GameController_SwitchLevel();
        }
        #endregion

        #endregion
    }
}
