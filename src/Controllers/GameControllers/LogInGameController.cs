/*
 * Runs the join phase before a round starts. The constructor builds level 0 with four login
 * blocks, adds a title sprite, a hidden start prompt with a light, and respawns any players
 * already held in ScrGame_.ArrPlayers. Each Update advances the level, ambience and login blocks.
 * Unless the dark fader is running, it then handles joining and leaving from gamepads and two
 * keyboard schemes, opens the pause menu, and pulses the start prompt. A round starts only through
 * the pause menu's start callback, which checks the player count, stores a level in
 * NextLevelToLoad and asks ScrGame_ to switch. Destroy removes the sprites, the light and the
 * three controllers, and the scoring callbacks do nothing here.
 */
using System;
using System.Linq;
using FlatRedBall;
using Microsoft.Xna.Framework;
using StickyBump.Others;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using StickyBump.Screens;
using StickyBump.Lighting;
using StickyBump.GameObjects;
using StickyBump.Controllers.GameControllers;
using StickyBump.Interface.Gui;
using StickyBump.Interface.Gui.GuiInput;

namespace StickyBump.Controllers.GameControllers
{
    public class LogInGameController : IGameController
    {
        /// <summary>
        /// While logging in, the ride state is always reported as Active.
        /// </summary>
        public ScrGame.RideStates RideState { get { return ScrGame.RideStates.Active; } }

        public ScrGame ScrGame_ { get; private set; }
        public LevelController LevelController_ { get; private set; }
        public AmbienceController AmbienceController_ { get; private set; }
        /// <summary>
        /// Assigned only in StartRandomLevel, just before ScrGame_.GameController_SwitchLevel is
        /// called.
        /// </summary>
        public int NextLevelToLoad { get; private set; }

        private LoginBlockController loginBlockController;

        /// <summary>
        /// Static, so it outlives any one controller: the keyboard keys window is shown by the
        /// first Update that runs outside a fade, and never again in the same process, because only
        /// this class can reset it.
        /// </summary>
        private static bool DoShowKeyboardKeys = true;


        #region Image Variables

        private Sprite titleText;
        private Sprite startText;
        private Light startTextLight;

        #endregion

        public LogInGameController(ScrGame scrGame)
        {
            ScrGame_ = scrGame;

            LevelController_ = new LevelController(ScrGame_);
            AmbienceController_ = new AmbienceController(LevelController_, ScrGame_, true);

            // The login screen always uses level index 0.
            LevelController_.BuildLevel(0);

            #region Create LoginBlocks and their lights
            
            // Four login blocks on row 6 at x 3, 7, 11 and 15, indexed 0 to 3; the controller's
            // NrLit count is passed along whenever a new player joins.
            loginBlockController = new LoginBlockController(ScrGame_);
            loginBlockController.AddLoginBlock(LevelController_.CreateLoginBlock(3, 6, 0));
            loginBlockController.AddLoginBlock(LevelController_.CreateLoginBlock(7, 6, 1));
            loginBlockController.AddLoginBlock(LevelController_.CreateLoginBlock(11, 6, 2));
            loginBlockController.AddLoginBlock(LevelController_.CreateLoginBlock(15, 6, 3));

            #endregion
            
            #region Setup images

            // The culture's TextureIndex selects the localized title and prompt textures.
            titleText = SpriteManager.AddSprite(ContentCentre.texLoginMenuTitleText[Info.CurrentCulture.TextureIndex]);
            titleText.PixelSize = 0.5f;
            titleText.Y = 200f;
            titleText.Z = -0.03f;

            startText = SpriteManager.AddSprite(ContentCentre.texLoginMenuStartText[Info.CurrentCulture.TextureIndex]);
            startText.PixelSize = 0.5f;
            startText.Y = -280f;
            startText.Z = 0.2f;
            // The prompt starts hidden, and Update reveals it once at least one player is present.
            startText.Visible = false;

            // The light shares the prompt's texture and height and is created switched off.
            startTextLight = new Light(false, ContentCentre.texLoginMenuStartText[Info.CurrentCulture.TextureIndex]);
            startTextLight.Y = startText.Y;
            startTextLight.IsOn = false;
            ScrGame_.LightEngine_.AddLight(startTextLight);
            
            #endregion

            #region Integrate saved players

            // Players kept from an earlier round stay in their slots, and slot i respawns at spawn
            // point i; null slots are empty and are skipped.
            for (int i = 0; i < ScrGame_.ArrPlayers.Length; i++ )
            {
                if (ScrGame_.ArrPlayers[i] != null)
                {
                    Player player = ScrGame_.ArrPlayers[i];
                    player.Activate(LevelController_.GetSpawnPoint(i));
                    if (!player.IsBully)
                        player.SwitchRole(false);
                }
            }

            #endregion
            
            AmbienceController_.CreateLevel();

            // Game1.errorOnLoadingSettings is cleared after the message is queued, so the settings
            // error is reported only once. Input sources for every device are added so that anyone
            // can dismiss it.
            if (Game1.errorOnLoadingSettings)
            {
                GuiWindow messageWindow = new MessageMenu(Info.CurrentCulture.ErrorLoadingSettings);
                GuiManager.Instance.AddWindow(messageWindow);

                IGuiInputSource[] inputSources = GuiInputSourceFactory.CreateAllPossibleInputSources();
                foreach (IGuiInputSource inputSource in inputSources)
                    GuiManager.Instance.AddInputSource(inputSource);

                Game1.errorOnLoadingSettings = false;
            }
        }

        /// <summary>
        /// Everything created in the constructor is released here, including the light, which is
        /// removed from the shared light engine.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemoveSprite(titleText);
            SpriteManager.RemoveSprite(startText);
            ScrGame_.LightEngine_.RemoveLight(startTextLight);
            LevelController_.Destroy();
            AmbienceController_.Destroy();
            loginBlockController.Destroy();
        }

        public void Update()
        {
            LevelController_.Update();
            AmbienceController_.Update();
            loginBlockController.Update();

            // The level, ambience and login blocks above keep updating during a fade; only player
            // input and the prompt animation pause.
            if (!ScrGame_.DarkFader_.IsFading)
            {
                #region New players / controllers

                Xbox360GamePad gamePad;
                // Pad i maps to the InputTypes value whose integer is i, so the cast ties the
                // first four enum values to pads 0 to 3. The break after a join or leave means at
                // most one pad changes per frame.
                for (int i = 0; i < Math.Min(4, InputManager.Xbox360GamePads.Length); i++)
                {
                    gamePad = InputManager.Xbox360GamePads[i];

                    if (gamePad.ButtonPushed(Xbox360GamePad.Button.A))
                    {
                        // A pad joins only when no existing player already uses it, so pressing A
                        // twice never creates a duplicate.
                        if (ScrGame_.ArrPlayers.Count(o => o != null && (int)o.InputType == i) == 0)
                        {
                            ScrGame_.NewPlayerJoined((ScrGame.InputTypes)i, loginBlockController.NrLit);
                            break;
                        }
                    }
                    else if (gamePad.ButtonPushed(Xbox360GamePad.Button.B))
                    {
                        // B removes a player only if one is bound to this pad; otherwise the press
                        // is ignored and the loop goes on to the next pad.
                        if (ScrGame_.ArrPlayers.Count(o => o != null && (int)o.InputType == i) > 0)
                        {
                            ScrGame_.PlayerLeft((ScrGame.InputTypes)i);
                            break;
                        }
                    }

                }
                // Right Shift and Right Control join and leave for Keyboard0, Left Shift and Left
                // Control for Keyboard1. The else-if chain allows one keyboard action per frame,
                // checked in that order, and it runs even if a pad joined this frame.
                if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.RightShift))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard0) == 0)
                    {
                        ScrGame_.NewPlayerJoined(ScrGame.InputTypes.Keyboard0, loginBlockController.NrLit);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.RightControl))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard0) > 0)
                    {
                        ScrGame_.PlayerLeft(ScrGame.InputTypes.Keyboard0);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.LeftShift))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard1) == 0)
                    {
                        ScrGame_.NewPlayerJoined(ScrGame.InputTypes.Keyboard1, loginBlockController.NrLit);
                    }
                }
                else if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.LeftControl))
                {
                    if (ScrGame_.ArrPlayers.Count(o => o != null && o.InputType == ScrGame.InputTypes.Keyboard1) > 0)
                    {
                        ScrGame_.PlayerLeft(ScrGame.InputTypes.Keyboard1);
                    }
                }
                
                #endregion

                #region Pausing / Going to menu

                // Start on the lowest-numbered pad that pressed it, or Enter or Space, opens the
                // pause menu with the start item selected.
                for (int i = 0; i < Math.Min(4, InputManager.Xbox360GamePads.Length); i++)
                {
                    gamePad = InputManager.Xbox360GamePads[i];

                    if (gamePad.ButtonPushed(Xbox360GamePad.Button.Start))
                    {
                        ShowPauseMenu((ScrGame.InputTypes)i, true);
                        break;
                    }
                }
                if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Enter) || InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Space))
                    ShowPauseMenu(ScrGame.InputTypes.Keyboard0, true);

                // Back on a pad, or Escape or Backspace, opens the same pause menu with item 5
                // selected instead.
                for (int i = 0; i < Math.Min(4, InputManager.Xbox360GamePads.Length); i++)
                {
                    gamePad = InputManager.Xbox360GamePads[i];

                    if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back))
                    {
                        ShowPauseMenu((ScrGame.InputTypes)i, false);
                        break;
                    }
                }
                if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Escape) || InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Back))
                    ShowPauseMenu(ScrGame.InputTypes.Keyboard0, false);

                #endregion

                #region Animate Press Start / A

                // The prompt fades in from alpha 0 with a positive rate when the first player
                // appears.
                if (ScrGame_.GetPlayerCount() > 0)
                {
                    if (!startText.Visible)
                    {
                        startText.Alpha = 0;
                        startText.AlphaRate = 0.8f;
                        startText.Visible = true;
                    }
                }
                else
                {
                    if (startText.Visible)
                    {
                        // When the last player leaves, the rate is also zeroed, so the bounce
                        // logic below does nothing while the prompt is hidden.
                        startText.Alpha = startText.AlphaRate = 0f;
                        startText.Visible = false;
                    }
                }

                // This makes the alpha bounce between 0 and 1: an overshoot is clamped back, and
                // the rate's sign is flipped. For example, 1.02 rising becomes 1 with rate -0.8.
                float desiredAlpha = 1f;
                float minAlpha = 0;
                if (startText.AlphaRate > 0 && startText.Alpha >= desiredAlpha)
                {
                    startText.Alpha = desiredAlpha;
                    startText.AlphaRate *= -1;
                }
                else if (startText.AlphaRate < 0 && startText.Alpha <= minAlpha)
                {
                    startText.Alpha = minAlpha;
                    startText.AlphaRate *= -1;
                }
                #endregion

                if (DoShowKeyboardKeys)
                {
                    // All input sources are replaced by every possible device before the keyboard
                    // keys window is added, so any controller can close it.
                    GuiManager.Instance.RemoveAllInputSources();
                    IGuiInputSource[] inputSources = GuiInputSourceFactory.CreateAllPossibleInputSources();
                    foreach (IGuiInputSource inputSource in inputSources)
                        GuiManager.Instance.AddInputSource(inputSource);

                    GuiManager.Instance.AddWindow(new KeyboardKeysMenu());
                    DoShowKeyboardKeys = false;
                }
            }
        }

        public void NewPlayerJoined(Player player)
        {
            // A player joining mid-screen spawns at the point for its InternalPlayerIndex, whereas
            // the constructor uses the array slot.
            player.Activate(LevelController_.GetSpawnPoint(player.InternalPlayerIndex));
        }

        public void PlayerDisconnected(Player player)
        {
        }

        public void BullyBumpsSticky(Player cat, Player mouse, bool byBomb)
        {
        }
        
        public bool BullyBumpsCollector(Player cat, Collector collector)
        {
            return false;
        }
        
        public void StickyCollectsPylon(Player sticky, Pylon pylon)
        {
        }
        
        public void StickyBumpsCollector(Player mouse, Collector collector)
        {
        }
        
        public void FadeInDone()
        {
        }

        /// <summary>
        /// Index 0 or 5 selects the initially highlighted item. All input sources are cleared
        /// first, so only the device that opened the menu controls it.
        /// </summary>
        private void ShowPauseMenu(ScrGame.InputTypes inputType, bool selectStartItem = false)
        {
            GuiWindow pauseMenu = new LoginPauseMenu(ScrGame_, PauseMenu_OnStart, PauseMenu_OnExit, selectStartItem ? 0 : 5);
            GuiManager.Instance.AddWindow(pauseMenu);
            GuiManager.Instance.RemoveAllInputSources();
            GuiManager.Instance.AddInputSource(GuiInputSourceFactory.CreateInputSource(inputType));
        }

        /// <summary>
        /// The menu window is removed first. With no players, only a warning message is shown and
        /// the method returns without starting a round.
        /// </summary>
        private void PauseMenu_OnStart(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);

            if (ScrGame_.GetPlayerCount() < 1)
            {
                string message;
                if (ScrGame_.GetPlayerCount() < 1)
                    message = Info.CurrentCulture.AtLeast1Player;
                else
                    message = Info.CurrentCulture.GameStart1Player;

                GuiWindow warningWindow = new MessageMenu(message);
                GuiManager.Instance.AddWindow(warningWindow);

                if (ScrGame_.GetPlayerCount() < 1)
                    return;
            }

            AudioManager.Instance.SoundBank.PlayCue("StartGame");
            StartRandomLevel();
        }

        /// <summary>
        /// Exiting removes the menu, plays the EndGame cue, stops the music, and then hands control
        /// to ScrGame_.ExitGame.
        /// </summary>
        private void PauseMenu_OnExit(GuiWindow window)
        {
            GuiManager.Instance.RemoveWindow(window);
            AudioManager.Instance.SoundBank.PlayCue("EndGame");
            AudioManager.Instance.StopMusic();
            ScrGame_.ExitGame();
        }

        private void StartRandomLevel()
        {
            // GetNewLevel is called with true, and its result is stored in NextLevelToLoad before
            // the switch is requested.
            NextLevelToLoad = LevelController_.GetNewLevel(true);
            ScrGame_.GameController_SwitchLevel();
        }
    }
}
