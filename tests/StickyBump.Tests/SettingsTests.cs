/*
 * Tests settings, sounds, language and exit through the running game. An option changed in the
 * menu is saved to a file in isolated storage and read back by Helper.ReadUserSettings, exactly as
 * the next start does. A cut-off file makes the read fail, and the defaults come back with an
 * error message in the login arena. Other tests check the extended cue callback with sound on and
 * off, the Dutch texts chosen by running Info's static constructor again under nl-NL, and the exit
 * item's fade. Every test saves the Info and Game1 statics it changes and puts them back in
 * finally, and removes the settings file, because those statics and the file carry over to the
 * tests that follow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using StickyBump.Controllers.GameControllers;
using StickyBump.Interface.Gui;
using StickyBump.Localization;
using StickyBump.Others;
using Xunit;

namespace StickyBump.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The file name in the domain's user store that the helpers below write and delete.
        /// </summary>
        const string settingsFile = "StickyBumpSettings.xml";

        [Fact]
        public void AnOptionChangedInTheOptionsMenuIsSavedOnLeavingItAndReadBackAtTheNextStart()
        {
            GameHost.ToLoginArena();
            // The settings instance is kept so it can be put back afterwards, because the read
            // below may replace Info.userSettings.
            UserSettings settings = GameHost.Run(() => Info.userSettings);
            bool rockets = settings.MissilePylons;
            try
            {
                GameHost.Press(Keys.Enter);
                GameHost.Choose(Info.CurrentCulture.Options);
                // The item text is the Rockets label, " - ", and the On or Off word for the
                // current value. Choosing it flips the value.
                GameHost.Choose(Info.CurrentCulture.Rockets + " - " + (rockets ? Info.CurrentCulture.On : Info.CurrentCulture.Off));
                GameHost.Choose(Info.CurrentCulture.Back);
                Assert.IsType<LoginPauseMenu>(GameHost.Run(() => GameHost.TopWindow));

                // what the next start does (Game1's constructor)
                GameHost.Run(() => { Game1.errorOnLoadingSettings = !Helper.ReadUserSettings(); });

                Assert.False(GameHost.Run(() => Game1.errorOnLoadingSettings));
                // The read succeeded and returned the flipped value, so leaving the options menu
                // wrote it to the file.
                Assert.Equal(!rockets, GameHost.Run(() => Info.userSettings.MissilePylons));
            }
            finally
            {
                GameHost.Run(() =>
                {
                    // The kept instance gets its old value back and becomes the settings again.
                    settings.MissilePylons = rockets;
                    Info.userSettings = settings;
                    Game1.errorOnLoadingSettings = false;
                });
                // Deleting the file means later tests do not start from this saved value.
                DeleteSettingsFile();
            }
        }

        [Fact]
        public void ABrokenSettingsFileBringsTheDefaultsAndTheErrorMessageInTheLoginArena()
        {
            GameHost.ToLoginArena();
            UserSettings settings = GameHost.Run(() => Info.userSettings);
            try
            {
                // a file cut off while it was written: what it holds before the cut must not come through
                WriteSettingsFile("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UserSettings>\n  <MusicOn>false</MusicOn>\n"
                    + "  <MissilePylons>true</MissilePylons>\n  <Balancing>fal");
                // The read returns false on the cut-off file, so the error flag is set.
                GameHost.Run(() => { Game1.errorOnLoadingSettings = !Helper.ReadUserSettings(); });

                Assert.True(GameHost.Run(() => Game1.errorOnLoadingSettings));
                UserSettings defaults = new UserSettings();
                // Every public property must equal that of a fresh UserSettings. So MusicOn false
                // and MissilePylons true, written before the cut, are not taken.
                foreach (PropertyInfo property in typeof(UserSettings).GetProperties())
                    Assert.Equal(property.GetValue(defaults), GameHost.Run(() => property.GetValue(Info.userSettings)));

                // Loading the login arena again is where the flag is turned into a message window.
                // The test waits up to 300 frames for it.
                GameHost.Run(() => GameHost.Screen.GameController_SwitchLevel());
                GameHost.FramesUntil(() => GameHost.TopWindow != null, 300);

                GuiWindow window = GameHost.Run(() => GameHost.TopWindow);
                Assert.IsType<MessageMenu>(window);
                Assert.Equal(GameHost.Run(() => Info.CurrentCulture.ErrorLoadingSettings),
                    GameHost.Run(() => ((Text)Field(window, "text")).DisplayText));
                Assert.True(GameHost.Run(() => GameHost.Controller is LogInGameController));
                // Showing the message clears the flag, so it is shown once.
                Assert.False(GameHost.Run(() => Game1.errorOnLoadingSettings));
            }
            finally
            {
                GameHost.Run(() =>
                {
                    Info.userSettings = settings;
                    Game1.errorOnLoadingSettings = false;
                });
                DeleteSettingsFile();
                // the arena's fade-in waits while the message is open: close it, or the next test's Settle waits forever
                GameHost.CloseWindows();
                GameHost.Settle();
            }
        }

        [Fact]
        public void AnExtendedCueCallsBackOnceWhenItHasFinishedAndAlsoWhenTheSoundIsOff()
        {
            GameHost.ToLoginArena();
            bool soundOn = GameHost.Run(() => Info.userSettings.SoundOn);
            try
            {
                // The same check runs with sound on and then with sound off.
                foreach (bool sound in new[] { true, false })
                {
                    int calls = 0;
                    Stopwatch clock = new Stopwatch();
                    double calledAfter = 0;
                    GameHost.Run(() =>
                    {
                        Info.userSettings.SoundOn = sound;
                        clock.Start();
                        AudioManager.Instance.PlayExtendedCue("PlayerIsFirst", () =>
                        {
                            calls++;
                            calledAfter = clock.Elapsed.TotalSeconds;
                        });
                    });
                    // The loop sleeps 20 ms and steps one frame at a time, up to 100 times, until
                    // the callback has run. That allows about two seconds of real time for the
                    // cue.
                    for (int i = 0; i < 100 && GameHost.Run(() => calls) == 0; i++)
                    {
                        Thread.Sleep(20);
                        GameHost.Frames(1);
                    }
                    // Five more frames give the callback a chance to run a second time, which the
                    // count of 1 would catch.
                    GameHost.Frames(5);

                    Assert.Equal(1, GameHost.Run(() => calls));
                    if (sound)
                        Assert.InRange(calledAfter, 0.15, 1.5); // the cue lasts 0.2 s
                    else
                        Assert.InRange(calledAfter, 0, 0.15);
                }
            }
            finally
            {
                GameHost.Run(() => { Info.userSettings.SoundOn = soundOn; });
            }
        }

        [Fact]
        public void TheDutchTextsAreChosenWhenTheSystemsCultureIsDutch()
        {
            GameHost.ToLoginArena();
            // These are the cultures and every Info static this test puts back in finally.
            object[] saved = GameHost.Run(() => new object[] { CultureInfo.CurrentUICulture, CultureInfo.CurrentCulture, Info.CurrentCulture,
                Info.backgroundColor, Info.possibleNumberOfRounds, Info.FirstRideSinceStartUp, Info.userSettings });
            try
            {
                GameHost.Run(() =>
                {
                    // Both cultures are set before the initializer runs again, so Info picks the
                    // Dutch texts.
                    CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
                    RerunTypeInitializer(typeof(Info));
                });
                Assert.IsType<Culture_nlNL>(GameHost.Run(() => Info.CurrentCulture));

                GameHost.Press(Keys.Enter);

                ICulture dutch = new Culture_nlNL();
                Assert.Equal(new[] { dutch.StartGame, dutch.Options, dutch.Keys, dutch.GameGuide, dutch.Credits, dutch.ExitGame },
                    GameHost.Run(() => ((List<GuiMenuItem>)Field(GameHost.TopWindow, "menuItems")).Select(o => o.Text).ToArray()));
                // This makes sure the comparison above can tell Dutch from English at all.
                Assert.NotEqual(new Culture_enUS().StartGame, dutch.StartGame);
            }
            finally
            {
                GameHost.Run(() =>
                {
                    CultureInfo.CurrentUICulture = (CultureInfo)saved[0];
                    CultureInfo.CurrentCulture = (CultureInfo)saved[1];
                    Info.CurrentCulture = (ICulture)saved[2];
                    Info.backgroundColor = (Color)saved[3];
                    Info.possibleNumberOfRounds = (int[])saved[4];
                    Info.FirstRideSinceStartUp = (bool)saved[5];
                    Info.userSettings = (UserSettings)saved[6];
                });
            }
        }

        [Fact]
        public void TheExitItemFadesToBlackAndThenEndsTheGame()
        {
            // MonoGame's Game keeps its exit request in this non-public field, so the test reads
            // it through reflection.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);
            GameHost.ToLoginArena();
            GameHost.Press(Keys.Enter);
            GameHost.Choose(Info.CurrentCulture.ExitGame);

            Assert.True(GameHost.Run(() => GameHost.Screen.DarkFader_.IsFading));
            // Choosing exit first starts the fade; the exit is only requested after the fade ends.
            Assert.False(GameHost.Run(() => (bool)shouldExit.GetValue(FlatRedBallServices.Game)));

            GameHost.FramesUntil(() => !GameHost.Screen.DarkFader_.IsFading, 300, 0.05);

            // When the fade has finished, the fader's sprite is fully opaque, at alpha 1, and only
            // then is the exit requested.
            Assert.Equal(1f, GameHost.Run(() => ((Sprite)Field(GameHost.Screen.DarkFader_, "sprite")).Alpha));
            Assert.True(GameHost.Run(() => (bool)shouldExit.GetValue(FlatRedBallServices.Game)));

            // the shared game goes on: a drawn frame takes the exit to MonoGame's platform, and the login arena comes back
            GameHost.Frames(10);
            GameHost.Run(() => GameHost.Screen.GameController_SwitchLevel());
            GameHost.Settle();
            Assert.True(GameHost.Run(() => GameHost.Controller is LogInGameController));
        }

        static object Field(object target, string name)
        {
            // The loop walks up through the base types, because GetField does not return private
            // fields declared on a base class. If no type has the field, it throws
            // MissingFieldException.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Runs a static constructor again (ConstructorInfo.Invoke no longer does on .NET 10).</summary>
        static void RerunTypeInitializer(Type type)
        {
            // The dynamic method belongs to the type's module and skips visibility checks, which
            // lets it call the type's non-public static constructor directly.
            DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
            ILGenerator il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }

        static void WriteSettingsFile(string content)
        {
            // FileMode.Create replaces any existing file. Encoding.UTF8.GetBytes writes no byte
            // order mark.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
            using (IsolatedStorageFileStream stream = store.OpenFile(settingsFile, FileMode.Create))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        static void DeleteSettingsFile()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
            {
                // The existence check means that calling this when no file was written does
                // nothing.
                if (store.FileExists(settingsFile))
                    store.DeleteFile(settingsFile);
            }
        }
    }
}
