/*
 * Turns configurable keyboard key sets into menu commands. Each command counts as given when any
 * of its keys was pushed this frame, using FlatRedBall's KeyPushed, so holding a key fires it only
 * once; an empty key array never fires.
 */
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Input;

namespace StickyBump.Interface.Gui.GuiInput
{
    public class GuiInputKeyboard : IGuiInputSource
    {
        private Keys[] keysBack;
        private Keys[] keysOK;
        private Keys[] keysUp;
        private Keys[] keysDown;
        private Keys[] keysStart;
        private Keys[] keysNext;
        private Keys[] keysPrev;

        /// <summary>
        /// The array references are stored as given, and each must be non-null because every query
        /// loops over it.
        /// </summary>
        public GuiInputKeyboard(Keys[] keysBack, Keys[] keysOK, Keys[] keysUp, Keys[] keysDown, Keys[] keysStart, Keys[] keysNext, Keys[] keysPrev)
        {
            this.keysBack = keysBack;
            this.keysOK = keysOK;
            this.keysUp = keysUp;
            this.keysDown = keysDown;
            this.keysStart = keysStart;
            this.keysNext = keysNext;
            this.keysPrev = keysPrev;
        }

        public int GetDigitalVerticalMovement()
        {
            // Up is checked first, so if up and down are both pushed the result is -1; down alone
            // gives 1 and no key gives 0.
            for (int i = 0; i < keysUp.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysUp[i]))
                    return -1;

            for (int i = 0; i < keysDown.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysDown[i]))
                    return 1;

            return 0;
        }

        /// <summary>
        /// A keyboard has no analog axis, so this is always 0.
        /// </summary>
        public float GetAnalogVerticalMovement()
        {
            return 0;
        }

        /// <summary>
        /// The same any-key-pushed scan is used by every Was...Pressed method.
        /// </summary>
        public bool WasOKPressed()
        {
            for (int i = 0; i < keysOK.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysOK[i]))
                    return true;

            return false;
        }

        public bool WasBackPressed()
        {
            for (int i = 0; i < keysBack.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysBack[i]))
                    return true;

            return false;
        }

        public bool WasStartPressed()
        {
            for (int i = 0; i < keysStart.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysStart[i]))
                    return true;

            return false;
        }

        public bool WasNextPressed()
        {
            for (int i = 0; i < keysNext.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysNext[i]))
                    return true;

            return false;
        }

        public bool WasPrevPressed()
        {
            for (int i = 0; i < keysPrev.Length; i++)
                if (InputManager.Keyboard.KeyPushed(keysPrev[i]))
                    return true;

            return false;
        }
    }
}
