/*
 * Runs one screen at a time. Start builds a screen from its type name by reflection and
 * initializes it. Activity runs the current screen and, once the screen has called MoveToScreen,
 * destroys it and starts the screen it asked for.
 */
using System;

namespace StickyBump.Screens
{
    public static class ScreenManager
    {
        public static bool DEBUG_ShowWheels = false;

        private static bool firstTimeCalled;

        public static Screen CurrentScreen { get; private set; }

        public static void Start(string screenTypeName)
        {
            // Type.GetType needs a name it can resolve, such as "StickyBump.Screens.ScrStory";
            // otherwise it returns null and CreateInstance throws.
            CurrentScreen = (Screen)Activator.CreateInstance(Type.GetType(screenTypeName));
            CurrentScreen.Initialize(true);
            firstTimeCalled = true;
        }

        public static void Activity()
        {
            CurrentScreen.Activity(firstTimeCalled);
            firstTimeCalled = false;

            if (CurrentScreen.NextScreen != null)
            {
                CurrentScreen.Destroy();
                Start(CurrentScreen.NextScreen);
            }
        }
    }
}
