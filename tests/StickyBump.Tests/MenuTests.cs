/*
 * Tests drive the menus as a player would: they press keys and choose items by their text in the
 * current culture, then read the top window, the game controller or the screen through
 * GameHost.Run. Each test starts from the login arena or from a numbered arena. After any choice
 * that loads a level, the test calls Settle before it asserts on the controller, because the new
 * controller is only in place once loading has finished. Clone takes snapshots of the settings so
 * that the options test can compare values before and after the shared settings object is changed.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using StickyBump.Controllers.GameControllers;
using StickyBump.GameObjects;
using StickyBump.Interface.Gui;
using StickyBump.Others;
using StickyBump.Screens;
using Xunit;

namespace StickyBump.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartGameIsRefusedWithAMessageWhenNobodyJoinedAndLoadsAnArenaWithAPlayer()
        {
            GameHost.ToLoginArena();

            // With nobody joined, Enter opens the login pause menu.
            GameHost.Press(Keys.Enter);
            Assert.IsType<LoginPauseMenu>(GameHost.Run(() => GameHost.TopWindow));
            // Starting with no players is refused: a message window opens on top, and the login
            // controller stays in charge.
            GameHost.Choose(Info.CurrentCulture.StartGame);
            Assert.IsType<MessageMenu>(GameHost.Run(() => GameHost.TopWindow));
            Assert.IsType<LogInGameController>(GameHost.Run(() => GameHost.Controller));

            GameHost.CloseWindows();
            // RightShift joins one player in the login arena, so the same StartGame choice now
            // loads the main game.
            GameHost.Press(Keys.RightShift);
            GameHost.Press(Keys.Enter);
            GameHost.Choose(Info.CurrentCulture.StartGame);
            GameHost.Settle();
            Assert.IsType<MainGameController>(GameHost.Run(() => GameHost.Controller));
            // The joined player is carried into the arena, so the count is 1 and not 0.
            Assert.Equal(1, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));
        }

        [Fact]
        public void EachLoginMenuItemOpensItsWindowAndBackReturnsToTheMenu()
        {
            GameHost.ToLoginArena();
            // Space opens the login pause menu here, where the other tests press Enter. The loop's
            // first Choose relies on the menu already being open.
            GameHost.Press(Keys.Space);

            foreach (var item in new[] {
                new { Text = Info.CurrentCulture.Options, Window = typeof(OptionsMenu) },
                new { Text = Info.CurrentCulture.Keys, Window = typeof(KeyboardKeysMenu) },
                new { Text = Info.CurrentCulture.GameGuide, Window = typeof(GameRulesMenu) },
                new { Text = Info.CurrentCulture.Credits, Window = typeof(CreditsMenu) } })
            {
                GameHost.Choose(item.Text);
                Assert.IsType(item.Window, GameHost.Run(() => GameHost.TopWindow));
                // Setting the Back flag on the menu input closes only the child window, so the
                // pause menu is on top again for the next item.
                GameHost.Menu(input => input.Back = true);
                Assert.IsType<LoginPauseMenu>(GameHost.Run(() => GameHost.TopWindow));
            }

            // One more Back closes the pause menu itself, which leaves no window at all.
            GameHost.Menu(input => input.Back = true);
            Assert.Null(GameHost.Run(() => GameHost.TopWindow));
        }

        [Fact]
        public void TheGameGuideTurnsItsPagesAndEndsOnTheLast()
        {
            GameHost.ToLoginArena();
            GameHost.Press(Keys.Enter);
            GameHost.Choose(Info.CurrentCulture.GameGuide);

            // The first dimension of the rules texture array is the page count. The loop presses
            // Next once fewer times than there are pages, so with 4 pages it presses Next 3 times
            // and ends on the last page.
            int pages = ContentCentre.texGameRules.GetLength(0);
            for (int page = 1; page < pages; page++)
                GameHost.Choose(Info.CurrentCulture.Next);
            // On the last page the active item reads Done, not Next.
            Assert.Equal(Info.CurrentCulture.Done, GameHost.Run(() => GameHost.TopWindow.ActiveItem.Text));

            GameHost.Menu(input => input.Ok = true);
            Assert.IsType<LoginPauseMenu>(GameHost.Run(() => GameHost.TopWindow));
        }

        [Fact]
        public void EachOptionTogglesItsSetting()
        {
            GameHost.ToLoginArena();
            GameHost.Press(Keys.Enter);
            GameHost.Choose(Info.CurrentCulture.Options);
            // A shallow copy is needed because Choose changes the live settings object in place.
            // Without the copy, before and after would be the same instance and every NotEqual
            // would fail.
            UserSettings before = GameHost.Run(() => Clone(Info.userSettings));

            // Screen toggles Fullscreen and Rockets toggles MissilePylons. Each item is chosen
            // once.
            foreach (string item in new[] { Info.CurrentCulture.Music, Info.CurrentCulture.Sound, Info.CurrentCulture.Screen,
                Info.CurrentCulture.Rockets, Info.CurrentCulture.Balancing })
                GameHost.Choose(item);

            UserSettings after = GameHost.Run(() => Clone(Info.userSettings));
            Assert.NotEqual(before.MusicOn, after.MusicOn);
            Assert.NotEqual(before.SoundOn, after.SoundOn);
            Assert.NotEqual(before.Fullscreen, after.Fullscreen);
            Assert.NotEqual(before.MissilePylons, after.MissilePylons);
            Assert.NotEqual(before.Balancing, after.Balancing);

            // Choosing each item a second time flips it back, so later tests see the original
            // settings.
            foreach (string item in new[] { Info.CurrentCulture.Music, Info.CurrentCulture.Sound, Info.CurrentCulture.Screen,
                Info.CurrentCulture.Rockets, Info.CurrentCulture.Balancing })
                GameHost.Choose(item);
            // Back leaves the options menu, which also saves the settings (see SettingsTests).
            GameHost.Menu(input => input.Back = true);
        }

        [Fact]
        public void TheGamePauseMenuContinuesRestartsSwitchesArenaAndEndsTheGame()
        {
            GameHost.ToArena(1, ScrGame.InputTypes.Keyboard0);
            // The controller instance is kept so the test can prove that Restart builds a new one
            // rather than reusing it.
            IGameController first = GameHost.Run(() => GameHost.Controller);

            GameHost.Press(Keys.Escape);
            Assert.IsType<GamePauseMenu>(GameHost.Run(() => GameHost.TopWindow));
            GameHost.Choose(Info.CurrentCulture.Continue);
            Assert.Null(GameHost.Run(() => GameHost.TopWindow));

            GameHost.Press(Keys.Escape);
            GameHost.Choose(Info.CurrentCulture.Restart);
            GameHost.Settle();
            Assert.NotSame(first, GameHost.Run(() => GameHost.Controller));
            // Restart keeps the same level number, 1.
            Assert.Equal(1, GameHost.Run(() => GameHost.Controller.LevelController_.LoadedLevel));

            GameHost.Press(Keys.Escape);
            GameHost.Choose(Info.CurrentCulture.SwitchArena);
            GameHost.Settle();
            // SwitchArena moves from arena 1 to arena 2 and keeps the joined player.
            Assert.Equal(2, GameHost.Run(() => GameHost.Controller.LevelController_.LoadedLevel));
            Assert.Equal(1, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));

            GameHost.Press(Keys.Escape);
            GameHost.Choose(Info.CurrentCulture.EndGame);
            GameHost.Settle();
            // EndGame returns to the login arena with the player still joined.
            Assert.IsType<LogInGameController>(GameHost.Run(() => GameHost.Controller));
            Assert.Equal(1, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));
        }

        [Fact]
        public void APlayerJoinsMidGameThroughTheWelcomeWindowOrCancels()
        {
            GameHost.ToArena(1, ScrGame.InputTypes.Keyboard0);

            // Mid-game, LeftShift opens the join window for the second keyboard player.
            GameHost.Press(Keys.LeftShift);
            Assert.IsType<GameLoginMenu>(GameHost.Run(() => GameHost.TopWindow));
            GameHost.Choose(Info.CurrentCulture.Cancel);
            Assert.Equal(1, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));

            GameHost.Press(Keys.LeftShift);
            GameHost.Choose(Info.CurrentCulture.JoinGame);
            // The new player takes slot 1, next to the Keyboard0 player in slot 0, and joins as a
            // sticky rather than a bully.
            Player joined = GameHost.Run(() => GameHost.Screen.ArrPlayers[1]);
            Assert.Equal(ScrGame.InputTypes.Keyboard1, joined.InputType);
            Assert.True(GameHost.Run(() => joined.IsActive && !joined.IsBully));
            Assert.Null(GameHost.Run(() => GameHost.TopWindow));
        }

        [Fact]
        public void JoiningAndRestartingRestartsTheArenaWithTheNewPlayer()
        {
            GameHost.ToArena(1, ScrGame.InputTypes.Keyboard0);
            IGameController first = GameHost.Run(() => GameHost.Controller);

            GameHost.Press(Keys.LeftShift);
            // Choosing Restart from the join window both joins the player and reloads arena 1. So
            // two active players are expected in a new controller.
            GameHost.Choose(Info.CurrentCulture.Restart);
            GameHost.Settle();

            Assert.NotSame(first, GameHost.Run(() => GameHost.Controller));
            Assert.Equal(1, GameHost.Run(() => GameHost.Controller.LevelController_.LoadedLevel));
            // Empty slots in ArrPlayers are null, so the count skips them.
            Assert.Equal(2, GameHost.Run(() => GameHost.Screen.ArrPlayers.Count(o => o != null && o.IsActive)));
        }

        [Fact]
        public void APlayerLeavesMidGameOrLeavesAndEndsTheGame()
        {
            GameHost.ToArena(1, ScrGame.InputTypes.Keyboard0, ScrGame.InputTypes.Keyboard1);

            // LeftControl opens the leave window for the Keyboard1 player. Leaving removes both
            // the player and that player's bumper car.
            GameHost.Press(Keys.LeftControl);
            Assert.IsType<GameLogoutMenu>(GameHost.Run(() => GameHost.TopWindow));
            GameHost.Choose(Info.CurrentCulture.LeaveGame);
            Assert.Equal(1, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));
            Assert.Empty(GameHost.Run(() => GameHost.Screen.Entities.OfType<GameObjects.Car.BumperCar>()
                .Where(o => o.controllingPlayer != null && o.controllingPlayer.InputType == ScrGame.InputTypes.Keyboard1).ToList()));

            // RightControl does the same for the Keyboard0 player. LeaveAndEnd also ends the game,
            // so the login arena comes back with no players.
            GameHost.Press(Keys.RightControl);
            GameHost.Choose(Info.CurrentCulture.LeaveAndEnd);
            GameHost.Settle();
            Assert.IsType<LogInGameController>(GameHost.Run(() => GameHost.Controller));
            Assert.Equal(0, GameHost.Run(() => GameHost.Screen.GetPlayerCount()));
        }

        static UserSettings Clone(UserSettings settings)
        {
            // MemberwiseClone is protected on object, so it is called through reflection. It
            // copies fields shallowly, which is enough here because only the bool settings are
            // compared.
            return (UserSettings)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(settings, null);
        }
    }
}
