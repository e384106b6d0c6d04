// Stands in for the FlatRedBall engine: InputManager (keyboard, four pads, pad connection events).
using System;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Input
{
    public static class InputManager
    {
        public delegate void ControllerConnectionHandler(object sender, ControllerConnectionEventArgs e);

        public class ControllerConnectionEventArgs : EventArgs
        {
            public int PlayerIndex { get; private set; }
            public bool Connected { get; private set; }

            internal ControllerConnectionEventArgs(int playerIndex, bool connected)
            {
                PlayerIndex = playerIndex;
                Connected = connected;
            }
        }

        public static event ControllerConnectionHandler ControllerConnectionEvent;

        public static Keyboard Keyboard { get; private set; }

        public static Xbox360GamePad[] Xbox360GamePads { get; private set; }

        internal static void Initialize()
        {
            Keyboard = new Keyboard();
            Xbox360GamePads = new Xbox360GamePad[4];
            for (int i = 0; i < Xbox360GamePads.Length; i++)
            {
                Xbox360GamePads[i] = new Xbox360GamePad((PlayerIndex)i);
            }
        }

        internal static void Update()
        {
            Keyboard.Update();
            for (int i = 0; i < Xbox360GamePads.Length; i++)
            {
                bool wasConnected = Xbox360GamePads[i].IsConnected;
                Xbox360GamePads[i].Update();
                if (wasConnected != Xbox360GamePads[i].IsConnected && ControllerConnectionEvent != null)
                {
                    ControllerConnectionEvent(null, new ControllerConnectionEventArgs(i, !wasConnected));
                }
            }
        }
    }
}
