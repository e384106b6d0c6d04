/*
 * Builds the input sources that menus read from: one keyboard source with a fixed key layout and
 * one gamepad source per controller index.
 */
using StickyBump.Others;
using Microsoft.Xna.Framework.Input;
using StickyBump.Screens;

namespace StickyBump.Interface.Gui.GuiInput
{
    public static class GuiInputSourceFactory
    {
        /// <summary>
        /// Index 0 is the keyboard; indices 1 to 4 come from casting 0 to 3, which are Controller0
        /// to Controller3 in InputTypes.
        /// </summary>
        public static IGuiInputSource[] CreateAllPossibleInputSources()
        {
            IGuiInputSource[] arrResult = new IGuiInputSource[5];
            arrResult[0] = CreateInputSource(ScrGame.InputTypes.Keyboard0);
            for (int i = 0; i < arrResult.Length - 1; i++)
            {
                arrResult[i + 1] = CreateInputSource((ScrGame.InputTypes)i);
            }
            return arrResult;
        }

        public static IGuiInputSource CreateInputSource(ScrGame.InputTypes inputType)
        {
            switch (inputType)
            {
                case ScrGame.InputTypes.Keyboard0:
                case ScrGame.InputTypes.Keyboard1:
                    // Both keyboard types get the same layout; the Up and Down groups hold the
                    // arrow key plus each player's configured key from the user settings.
                    return new GuiInputKeyboard(
                        new Keys[] { Keys.Escape, Keys.Back },
                        new Keys[] { Keys.Enter, Keys.Space },
                        new Keys[] { Keys.Up, Info.userSettings.KeyPlayer1Up, Info.userSettings.KeyPlayer2Up },
                        new Keys[] { Keys.Down, Info.userSettings.KeyPlayer1Down, Info.userSettings.KeyPlayer2Down },
                        new Keys[] {},
                        new Keys[] { Keys.Right },
                        new Keys[] { Keys.Left });
                case ScrGame.InputTypes.Controller0:
                case ScrGame.InputTypes.Controller1:
                case ScrGame.InputTypes.Controller2:
                case ScrGame.InputTypes.Controller3:
                    // The enum value serves as the gamepad index, which works because Controller0
                    // to Controller3 are the first four members, 0 to 3.
                    return new GuiInputController(new int[] { (int)inputType });
            }
            // Reached only for values outside the six InputTypes members.
            return null;
        }
    }
}
