using System;
using System.Collections.Generic;
using StickyBump.Interface.Gui.GuiInput;

namespace StickyBump.Interface.Gui
{
    // Keeps the stack of open windows; the top one takes the input of every input source.
    public class GuiManager
    {
        private static GuiManager instance;
        public static GuiManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GuiManager();
                return instance;
            }
        }

        private List<GuiWindow> windows;
        private List<IGuiInputSource> inputSources;
        private GuiWindow focusedWindow;
        private float analogMovement;

        public bool HasWindows
        {
            get { return windows.Count > 0; }
        }

        // The windows are drawn at the view's size, so the scale (always 1) changes nothing.
        public void Initialize(float scale)
        {
            windows = new List<GuiWindow>();
            inputSources = new List<IGuiInputSource>();
        }

        public void Dispose()
        {
            foreach (GuiWindow window in windows)
                window.Dispose();
            windows.Clear();
            inputSources.Clear();
            focusedWindow = null;
        }

        public void AddWindow(GuiWindow window)
        {
            if (windows.Count > 0)
            {
                windows[windows.Count - 1].LoseFocus();
                window.Z = windows[windows.Count - 1].Z + 1;
            }
            windows.Add(window);

            if (window.ActiveItem == null)
                window.MoveActiveItem(1);
        }

        public void RemoveWindow(GuiWindow window)
        {
            bool wasOnTop = windows.Count > 0 && windows[windows.Count - 1] == window;
            windows.Remove(window);
            window.Dispose();

            if (wasOnTop && windows.Count > 0)
                windows[windows.Count - 1].GainFocus();
        }

        public void AddInputSource(IGuiInputSource inputSource)
        {
            inputSources.Add(inputSource);
        }

        public void RemoveAllInputSources()
        {
            inputSources.Clear();
        }

        public void Update()
        {
            // only a window that was on top at the end of the last frame takes input:
            // the push that opened a window is no input for it
            if (windows.Count > 0 && windows[windows.Count - 1] == focusedWindow)
                HandleInput(focusedWindow);

            foreach (GuiWindow window in windows.ToArray())
            {
                if (windows.Contains(window))
                    window.Update();
            }

            focusedWindow = windows.Count > 0 ? windows[windows.Count - 1] : null;
        }

        private void HandleInput(GuiWindow window)
        {
            int movement = 0;
            float analog = 0;
            bool ok = false, next = false, prev = false, back = false, start = false;
            foreach (IGuiInputSource inputSource in inputSources)
            {
                movement += inputSource.GetDigitalVerticalMovement();
                analog += inputSource.GetAnalogVerticalMovement();
                ok |= inputSource.WasOKPressed();
                next |= inputSource.WasNextPressed();
                prev |= inputSource.WasPrevPressed();
                back |= inputSource.WasBackPressed();
                start |= inputSource.WasStartPressed();
            }

            // a held stick moves the highlight once its movement adds up to one item
            analogMovement = analog == 0 ? 0 : analogMovement + analog;
            if (Math.Abs(analogMovement) >= 1)
            {
                movement += Math.Sign(analogMovement);
                analogMovement = 0;
            }
            if (movement != 0)
                window.MoveActiveItem(Math.Sign(movement));

            // one action a frame: each of them may close or open windows
            if (ok)
                window.ActiveItem.OKPressed();
            else if (next)
                window.ActiveItem.NextPressed();
            else if (prev)
                window.ActiveItem.PrevPressed();
            else if (back)
                window.BackPressed();
            else if (start)
                window.StartPressed();
        }
    }
}
