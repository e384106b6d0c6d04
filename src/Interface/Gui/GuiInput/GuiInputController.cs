/*
 * Reads menu navigation from a fixed set of Xbox 360 gamepads and treats them as one shared input
 * source. Each query scans the pads in the order given in controllerIndices and returns on the
 * first match, so a pad listed earlier wins ties. Button checks use ButtonPushed, which reports a
 * press only on the frame the button goes down. WasOKPressed and WasStartPressed also record which
 * pad pressed, so a caller can find that pad afterwards.
 */
using FlatRedBall.Input;

namespace StickyBump.Interface.Gui.GuiInput
{
    public class GuiInputController : IGuiInputSource
    {
        /// <summary>
        /// Used both as the stick dead zone and as the scale of the returned analog value.
        /// </summary>
        const float speedfactor = 0.1f;

        /// <summary>
        /// Each entry is a pad number into InputManager.Xbox360GamePads; with an empty array every
        /// query reports nothing.
        /// </summary>
        int[] controllerIndices;
        public int IndexLastPressedStart
        {
            get; private set;
        }

        public int IndexLastPressedA
        {
            get;
            private set;
        }

        
        public GuiInputController(int[] controllerIndices)
        {
            this.controllerIndices = controllerIndices;
            // Both stay -1 until the first press and change only when a press is found.
            IndexLastPressedStart = IndexLastPressedA = -1;
        }


        /// <summary>
        /// Negative means up. Every pad is checked for up before any pad is checked for down, so up
        /// on one pad wins over down on another in the same frame.
        /// </summary>
        public int GetDigitalVerticalMovement()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                if (InputManager.Xbox360GamePads[controllerIndices[i]].ButtonPushed(Xbox360GamePad.Button.DPadUp))
                {
                    return -1;
                }
            }
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                if (InputManager.Xbox360GamePads[controllerIndices[i]].ButtonPushed(Xbox360GamePad.Button.DPadDown))
                {
                    return 1;
                }
            }

            return 0;
        }

        public float GetAnalogVerticalMovement()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                // Values inside ±0.1 are ignored. The result is scaled and its sign flipped so
                // that stick-up is negative, like DPadUp: a Y of 0.8 returns -0.08. On each pad
                // the left stick is checked before the right.
                if (InputManager.Xbox360GamePads[controllerIndices[i]].LeftStick.Position.Y > speedfactor || InputManager.Xbox360GamePads[controllerIndices[i]].LeftStick.Position.Y < -speedfactor)
                {
                    return InputManager.Xbox360GamePads[controllerIndices[i]].LeftStick.Position.Y * -speedfactor;
                }
                else if (InputManager.Xbox360GamePads[controllerIndices[i]].RightStick.Position.Y > speedfactor || InputManager.Xbox360GamePads[controllerIndices[i]].RightStick.Position.Y < -speedfactor)
                {
                    return InputManager.Xbox360GamePads[controllerIndices[i]].RightStick.Position.Y * -speedfactor;
                }
            }

            return 0;
        }

        public bool WasOKPressed()
        {

            for (int i = 0; i < controllerIndices.Length; i++)
            {
                Xbox360GamePad gamePad = InputManager.Xbox360GamePads[controllerIndices[i]];
                if (gamePad.ButtonPushed(Xbox360GamePad.Button.A))
                {
                    // Stores the pad number from the array, not the loop position.
                    IndexLastPressedA = controllerIndices[i];
                    return true;
                }
            }
            return false;
        }

        public bool WasBackPressed()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                Xbox360GamePad gamePad = InputManager.Xbox360GamePads[controllerIndices[i]];
                // B and Back both count as going back.
                if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.B)
                    || gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.Back))
                    return true;
            }
            return false;
        }

        public bool WasStartPressed()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                Xbox360GamePad gamePad = InputManager.Xbox360GamePads[controllerIndices[i]];
                if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.Start))
                {
                    IndexLastPressedStart = controllerIndices[i];
                    return true;
                }
            }
            return false;
        }

        public bool WasNextPressed()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                Xbox360GamePad gamePad = InputManager.Xbox360GamePads[controllerIndices[i]];
                if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadRight))
                    return true;
            }
            return false;
        }

        public bool WasPrevPressed()
        {
            for (int i = 0; i < controllerIndices.Length; i++)
            {
                Xbox360GamePad gamePad = InputManager.Xbox360GamePads[controllerIndices[i]];
                if (gamePad.ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.DPadLeft))
                    return true;
            }
            return false;
        }
    }
}
