// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox sign-in service),
// which MonoGame does not have. It holds only what Sticky Bump calls, and signs nobody in.

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }
}
