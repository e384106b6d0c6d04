// Stands in for the FlatRedBall engine: Keyboard (pushes and holds from XNA's keyboard).
using Microsoft.Xna.Framework.Input;

namespace FlatRedBall.Input
{
    public class Keyboard
    {
        private KeyboardState current;
        private KeyboardState last;

        // down this frame, up the last
        public bool KeyPushed(Keys key)
        {
            return current.IsKeyDown(key) && last.IsKeyUp(key);
        }

        public bool KeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        internal void Update()
        {
            last = current;
            current = Microsoft.Xna.Framework.Input.Keyboard.GetState();
        }
    }
}
