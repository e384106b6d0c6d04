// Stands in for the FlatRedBall engine: Xbox360GamePad (pushes and sticks from XNA's GamePad).
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FlatRedBall.Input
{
    public class Xbox360GamePad
    {
        /// <summary>
        /// Only eight buttons are defined here, while FlatRedBall's enum also has X, Y, the
        /// shoulders, the triggers and the stick clicks among others.
        /// </summary>
        public enum Button
        {
            A,
            B,
            Back,
            Start,
            DPadUp,
            DPadDown,
            DPadLeft,
            DPadRight
        }

        private static readonly Buttons[] xnaButtons =
        {
            Buttons.A, Buttons.B, Buttons.Back, Buttons.Start,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        private PlayerIndex playerIndex;
        private GamePadState current;
        private GamePadState last;

        public AnalogStick LeftStick { get; private set; }
        public AnalogStick RightStick { get; private set; }

        internal bool IsConnected
        {
            get { return current.IsConnected; }
        }

        internal Xbox360GamePad(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            LeftStick = new AnalogStick();
            RightStick = new AnalogStick();
            current = GamePad.GetState(playerIndex);
        }

        public bool ButtonPushed(Button button)
        {
            Buttons xnaButton = xnaButtons[(int)button];
            return current.IsButtonDown(xnaButton) && last.IsButtonUp(xnaButton);
        }

        public bool AnyButtonPushed()
        {
            foreach (Buttons button in Enum.GetValues<Buttons>())
            {
                if (current.IsButtonDown(button) && last.IsButtonUp(button))
                {
                    return true;
                }
            }
            return false;
        }

        internal void Update()
        {
            last = current;
            current = GamePad.GetState(playerIndex);
            LeftStick.Position = current.ThumbSticks.Left;
            RightStick.Position = current.ThumbSticks.Right;
        }
    }

    public class AnalogStick
    {
        public Vector2 Position { get; internal set; }
    }
}
