using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using StickyBump.Controllers.GameControllers;
using StickyBump.Interface.Gui;
using StickyBump.Interface.Gui.GuiInput;
using StickyBump.Others;
using StickyBump.GameObjects;
using StickyBump.Screens;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace StickyBump.Tests
{
    /// <summary>
    /// Boots the real Game1 once for the whole run, on a thread of its own (MonoGame keeps to the thread
    /// that made the window), and steps it frame by frame through its own Update and Draw.
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// Work for the game thread, run in the order it was queued. The queue is never completed,
        /// so the loop in Start waits on it for as long as the process lives.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        /// <summary>
        /// Game.Update is protected. Calling it through reflection lets each step pass its own
        /// GameTime instead of the real clock, so a frame lasts exactly the seconds asked for.
        /// </summary>
        static readonly MethodInfo update = typeof(Game).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// Keyboard.SetKeys is not public. The list it is given becomes the keys that
        /// Keyboard.GetState reports as down until the next call.
        /// </summary>
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);
        static readonly FieldInfo windows = typeof(GuiManager).GetField("windows", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// Start runs once, on the first Run from any test, and every later Run reuses that one
        /// game and thread.
        /// </summary>
        static readonly Lazy<bool> started = new Lazy<bool>(Start);
        static Thread gameThread;
        static Game1 game;
        static TimeSpan totalTime;

        static bool Start()
        {
            ManualResetEventSlim ready = new ManualResetEventSlim();
            gameThread = new Thread(() =>
            {
                game = new Game1();
                // The first RunOneFrame initialises the game and loads its content. After that,
                // Update is driven by hand through StepOneFrame.
                game.RunOneFrame();
                object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
                // The window has no focus under a test runner. Setting IsActive keeps the platform
                // reporting the game as active.
                platform.GetType().GetProperty("IsActive").SetValue(platform, true);
                // This runs before ready is set, so the first test finds the start screens already
                // passed.
                StepThroughTheStart();
                ready.Set();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            // A background thread, so its endless wait on the queue does not keep the test process
            // alive.
            gameThread.IsBackground = true;
            gameThread.Start();
            ready.Wait();
            return true;
        }

        /// <summary>The screens that the start went through by itself, each with the seconds it lasted.</summary>
        public static readonly List<KeyValuePair<Type, double>> StartLog = new List<KeyValuePair<Type, double>>();

        static void StepThroughTheStart()
        {
            Type shown = ScreenManager.CurrentScreen.GetType();
            double seconds = 0;
            // At most 3000 frames of 1/60 s, that is 50 s of game time. If ScrGame never comes,
            // the loop just ends and Screen is null.
            for (int i = 0; i < 3000 && !(ScreenManager.CurrentScreen is ScrGame); i++)
            {
                StepOneFrame(1d / 60d);
                seconds += 1d / 60d;
                // A screen is logged when the one after it appears. ScrGame itself is never
                // logged.
                if (ScreenManager.CurrentScreen.GetType() != shown)
                {
                    StartLog.Add(new KeyValuePair<Type, double>(shown, seconds));
                    shown = ScreenManager.CurrentScreen.GetType();
                    seconds = 0;
                }
            }
        }

        static void StepOneFrame(double seconds)
        {
            TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
            // totalTime only grows and is shared by every frame of every test, so
            // GameTime.TotalGameTime never goes back.
            totalTime += elapsed;
            update.Invoke(game, new object[] { new GameTime(totalTime, elapsed) });
        }

        public static ScrGame Screen { get { return ScreenManager.CurrentScreen as ScrGame; } }

        public static IGameController Controller { get { return Screen.GameController; } }

        /// <summary>The window on top of GuiManager's stack, or null.</summary>
        public static GuiWindow TopWindow
        {
            get
            {
                // GuiManager's private window list, with the last entry on top. A null list counts
                // as no window.
                List<GuiWindow> list = (List<GuiWindow>)windows.GetValue(GuiManager.Instance);
                return list == null || list.Count == 0 ? null : list[list.Count - 1];
            }
        }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public static void Run(Action action)
        {
            _ = started.Value;
            // Run may be called from inside another Run's action. Queueing it then would wait on
            // the very thread that must run it, so it runs directly.
            if (Thread.CurrentThread == gameThread)
            {
                action();
                return;
            }
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                // The exception is caught so the game thread's loop survives it. It is rethrown on
                // the caller with its own stack trace.
                try { action(); }
                catch (Exception e) { error = e; }
                // This is set after the catch, so the caller wakes whether the action threw or
                // not.
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> function)
        {
            // The result is written on the game thread and read only after Run has waited for it.
            T result = default(T);
            Run(() => { result = function(); });
            return result;
        }

        /// <summary>Steps the game: its Update with the given seconds a frame, and a Draw every tenth frame.</summary>
        public static void Frames(int count, double seconds = 1d / 60d)
        {
            Run(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    StepOneFrame(seconds);
                    // Draws come after the 10th, 20th, … frame of this call. The counter restarts
                    // with every call, so Frames with a count below 10 never draws.
                    if (i % 10 == 9)
                        game.RunOneFrame();
                }
            });
        }

        /// <summary>Steps until the condition holds; fails after the given number of frames.</summary>
        public static void FramesUntil(Func<bool> condition, int maxFrames = 3000, double seconds = 1d / 60d)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                // The condition is checked before each step, so one already true costs no frame.
                if (Run(condition))
                    return;
                Frames(1, seconds);
            }
            throw new Xunit.Sdk.XunitException("condition not reached in " + maxFrames + " frames");
        }

        /// <summary>Holds a key down for one frame, then lets it go for one.</summary>
        public static void Press(Keys key)
        {
            // One frame down and one up, so the game sees the key go down and come up again.
            Hold(key);
            Frames(1);
            Hold();
            Frames(1);
        }

        /// <summary>Sets the keys that XNA's keyboard reports as down (MonoGame's SDL loop would set them).</summary>
        public static void Hold(params Keys[] keys)
        {
            // A fresh list each call. Hold() with no keys releases them all.
            Run(() => setKeys.Invoke(null, new object[] { new List<Keys>(keys) }));
        }

        /// <summary>Gives the top window one frame of input from a source of the test's own.</summary>
        public static void Menu(Action<TestInput> press)
        {
            Frames(1);
            Run(() =>
            {
                TestInput input = new TestInput();
                press(input);
                // Added on the game thread between frames, so the next frame reads it. TestInput
                // clears each push as it is read.
                GuiManager.Instance.AddInputSource(input);
            });
            Frames(1);
        }

        /// <summary>Moves the top window's highlight to the item whose text starts with itemText and presses OK.</summary>
        public static void Choose(string itemText)
        {
            Frames(1);
            // At most 10 moves of one item down before the check fails.
            for (int i = 0; i < 10 && !Run(() => TopWindow.ActiveItem.Text).StartsWith(itemText); i++)
                Menu(input => input.Movement = 1);
            Assert(Run(() => TopWindow.ActiveItem.Text).StartsWith(itemText), "no item " + itemText);
            Menu(input => input.Ok = true);
        }

        public static void CloseWindows()
        {
            // Back up to 10 times, one window closed per frame of input at most.
            for (int i = 0; i < 10 && Run(() => GuiManager.Instance.HasWindows); i++)
                Menu(input => input.Back = true);
            Assert(!Run(() => GuiManager.Instance.HasWindows), "a window stays open");
        }

        /// <summary>Waits for the fades to end and closes what windows are open.</summary>
        public static void Settle()
        {
            // a fade stands still while a window is open
            for (int i = 0; i < 100 && !Run(() => Screen != null && !Screen.DarkFader_.IsFading); i++)
            {
                // Closing the windows lets a stalled fade go on.
                CloseWindows();
                Frames(10);
            }
            Frames(40);
            CloseWindows();
        }

        /// <summary>The login arena with nobody joined and no window open.</summary>
        public static void ToLoginArena()
        {
            Settle();
            // The pause menu ends the game only when a game is running. In the login arena it is
            // skipped.
            if (!Run(() => Controller is LogInGameController))
            {
                Press(Keys.Escape);
                Choose(Info.CurrentCulture.EndGame);
                Settle();
            }
            // Everyone leaves, so each test starts with an empty login arena whatever the last one
            // left behind.
            Run(() =>
            {
                foreach (Player player in Screen.ArrPlayers)
                    if (player != null)
                        Screen.PlayerLeft(player.InputType);
            });
            Frames(1);
        }

        /// <summary>The given arena (1 to 4) with the keyboard players joined, waiting for its first round.</summary>
        public static void ToArena(int level, params ScrGame.InputTypes[] players)
        {
            ToLoginArena();
            foreach (ScrGame.InputTypes player in players)
                Run(() => Screen.NewPlayerJoined(player, -1));
            Press(Keys.Enter);
            Choose(Info.CurrentCulture.StartGame);
            Settle();
            // Each switch loads another arena. Switching goes on until the loaded one is the level
            // asked for.
            while (Run(() => Controller.LevelController_.LoadedLevel) != level)
            {
                Press(Keys.Escape);
                Choose(Info.CurrentCulture.SwitchArena);
                Settle();
            }
        }

        /// <summary>Steps until the round is on.</summary>
        public static void ToActiveRide()
        {
            FramesUntil(() => Controller.RideState == ScrGame.RideStates.Active);
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Xunit.Sdk.XunitException(message);
        }
    }

    /// <summary>A menu input of the test's own: each push is read once.</summary>
    public class TestInput : IGuiInputSource
    {
        public int Movement;
        public bool Ok, Back, Start, Next, Prev;

        /// <summary>
        /// Each read hands out what was pushed and then clears it, so one push acts on one read
        /// only.
        /// </summary>
        public int GetDigitalVerticalMovement() { int movement = Movement; Movement = 0; return movement; }
        public float GetAnalogVerticalMovement() { return 0; }
        public bool WasOKPressed() { return Take(ref Ok); }
        public bool WasBackPressed() { return Take(ref Back); }
        public bool WasStartPressed() { return Take(ref Start); }
        public bool WasNextPressed() { return Take(ref Next); }
        public bool WasPrevPressed() { return Take(ref Prev); }

        /// <summary>
        /// This returns the flag and clears it, so a second read is false.
        /// </summary>
        static bool Take(ref bool pushed)
        {
            bool result = pushed;
            pushed = false;
            return result;
        }
    }
}
