namespace StickyBump.Screens
{
    public class Screen
    {
        /// <summary>
        /// The screen's content comes from ContentCentre, so the content manager's name is not kept.
        /// </summary>
        public Screen(string contentManagerName)
        {
        }

        internal string NextScreen { get; private set; }

        public virtual void Initialize(bool addToManagers)
        {
        }

        public virtual void Activity(bool firstTimeCalled)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// ScreenManager destroys this screen and starts the given one after the current Activity.
        /// </summary>
        public void MoveToScreen(string screenTypeName)
        {
            NextScreen = screenTypeName;
        }
    }
}
