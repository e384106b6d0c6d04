using FlatRedBall;
using FlatRedBall.Graphics;

#if XBOX360
using Microsoft.Xna.Framework.Input.Touch;
using FlatRedBall.Input;
#endif

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using StickyBump.Others;
using StickyBump.Screens;
using StickyBump.Interface.Gui;
using Microsoft.Xna.Framework.GamerServices;

namespace StickyBump
{
	public class Game1 : Microsoft.Xna.Framework.Game
	{
        #region members

        public enum ProgramStates
        {
            Loading,
            Playing
        }

        public static bool errorOnLoadingSettings;

        ProgramStates programState;

		GraphicsDeviceManager graphicsDeviceMan;

        #endregion

        #region game functions

        public Game1()
        {
            errorOnLoadingSettings = !Helper.ReadUserSettings();

            graphicsDeviceMan = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";


            programState = ProgramStates.Loading;
        }
		/// <summary>
		/// Initialize will be called once per game and is the place to initialize
		/// all of your non-graphics related content.
		/// </summary>
        protected override void Initialize()
        {
            // A GraphicsOptions object is how we can modify the window's width,
            // height, or fullscreen state.
            GraphicsOptions graphicsOptions = new GraphicsOptions();

            // When we call SetResolution, the game window will actually be resized.
            // because we're setting the resolution multiple times and sometimes with the
            // SetFullscreen method, it's best to use the SuspendDeviceReset method to suppress
            // these changes (which allows for very fast changes of resolution).
            graphicsOptions.SuspendDeviceReset();

            // Fullscreen uses the display's resolution, windowed mode uses 1280x720.
            if( Info.userSettings.Fullscreen )
            {
                graphicsOptions.SetFullScreen(GraphicsDevice.Adapter.CurrentDisplayMode.Width, GraphicsDevice.Adapter.CurrentDisplayMode.Height);
            }
            else
            {
                graphicsOptions.SetResolution(1280, 720);
            }

            graphicsOptions.ResumeDeviceReset();

            // This call sets everything up to make our game function.  Notice that
            // we are actually passing in a reference to the graphicsDeviceMan.
            FlatRedBallServices.InitializeFlatRedBall(this, graphicsDeviceMan, graphicsOptions);

            graphicsOptions.BackgroundColor = Info.backgroundColor;


            Rectangle dRect = GetProperDestinationRectangle();

            IsMouseVisible = false;
            
            // don't show window borders
#if WINDOWS
            System.Windows.Forms.Form gameForm = (System.Windows.Forms.Form)FlatRedBallServices.Owner;
            gameForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
#else
            Window.IsBorderless = true;
#endif

            // The camera controls how we look at our game.  So let's just configure it to 
            // use pixel coordinates.
            SpriteManager.Camera.UsePixelCoordinates(false, 1280, 720);
            

            // Fill the window using the calculated destination rectangle
            SpriteManager.Camera.DestinationRectangle = dRect;

            ScreenManager.Start(typeof(ScrLoad).FullName);

            // XNA's Initialize will try to initialize all of our components.
            base.Initialize();

            
        }

        protected override void Dispose(bool disposing)
        {
            // we have some stuff created here that can lead to resource leaks 
            if (programState != ProgramStates.Loading )
            {  
                // delete GUI windows
                GuiManager.Instance.Dispose();
            }
            
            // stop vibration
            VibrationManager.Instance.StopAllVibration();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Update will be called once per frame and is the heart of the Game loop
        /// where most of the game logic resides.
        /// </summary>
        /// <param name="gameTime">Used in frame-rate independent games to determine
        /// the amount of elapsed time since the last call to update.</param>
        protected override void Update(GameTime gameTime)
        {
            
            VibrationManager.Instance.Update();

            if(base.IsActive)
            {
                FlatRedBallServices.Update(gameTime);

                if (programState != ProgramStates.Loading)
                {
                   AudioManager.Instance.Update();

                   if(!GuiManager.Instance.HasWindows)
                   {
                       ScreenManager.Activity();
                       TimeManager.TimeFactor = 1;
                   }
                   else
                   {
                       TimeManager.TimeFactor = 0;
                   }
                    
                    GuiManager.Instance.Update();
                }
                else
                {
                    ScreenManager.Activity();
                }
            }
            base.Update(gameTime);
        }

        public void LoadScreenFinished()
        {
            // move to first flashscreen
            ScreenManager.CurrentScreen.MoveToScreen(typeof(ScrSplashPoweredBy).FullName);
        }

        public void FlashPoweredByScreenFinished()
        {
            // move to second flashscreen
            ScreenManager.CurrentScreen.MoveToScreen(typeof(ScrSplashObraNia).FullName);
        }

        public void FlashObraNiaScreenFinished()
        {
            // go to story screen
            ScreenManager.CurrentScreen.MoveToScreen(typeof(ScrStory).FullName);
        }

        public void StoryScreenFinished()
        {
            // initialize user interface
            GuiManager.Instance.Initialize(1f);

            // start new screen
            ScreenManager.CurrentScreen.MoveToScreen(typeof(ScrGame).FullName);


            programState = ProgramStates.Playing;
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values used by
        /// XNA to determine when draws should take place.</param>
        protected override void Draw(GameTime gameTime)
        {
            // do some things before the drawing - with spritebatch open
            if (ScreenManager.CurrentScreen is ScrGame)
            {
                ((ScrGame)ScreenManager.CurrentScreen).LightEngine_.PrepareLightmap();
            }

            FlatRedBallServices.Draw();
            base.Draw(gameTime);
        }
        #endregion

        #region methods

        public Rectangle GetProperDestinationRectangle()
        {
            // the source rectangle: hard-coded to our 1280 x 720 default resolution
            Rectangle sourceRect = new Rectangle(0, 0, 1280, 720);

            int displayWidth = GraphicsDevice.Adapter.CurrentDisplayMode.Width;
            int displayHeight = GraphicsDevice.Adapter.CurrentDisplayMode.Height;
            Rectangle dRect = sourceRect;

            // Calculate Destination Rectangle
            if (Info.userSettings.Fullscreen || displayWidth < 1280 || displayHeight < 720)
            {
                // get aspect ratio
                float aspectSource = 1280f / 720f;
                float aspectDisplay = (float)displayWidth / displayHeight;

                // horizontal black bars
                if (aspectDisplay < aspectSource)
                {
                    float height = displayWidth / aspectSource;
                    dRect = new Rectangle(0, (int)(displayHeight - height) / 2, displayWidth, (int)height);
                }
                // vertical black bars
                else if (aspectDisplay > aspectSource)
                {
                    float width = displayHeight * aspectSource;
                    dRect = new Rectangle((int)(displayWidth - width) / 2, 0, (int)width, displayHeight);
                }
                else
                {
                    dRect = new Rectangle(0, 0, displayWidth, displayHeight);
                }
            }
            return dRect;
        }

        public void UpdateScreenResolution(bool fullscreen)
        {
            if (fullscreen)
            {
                FlatRedBallServices.GraphicsOptions.SetFullScreen(GraphicsDevice.Adapter.CurrentDisplayMode.Width, GraphicsDevice.Adapter.CurrentDisplayMode.Height);
            }
            else
            {
                FlatRedBallServices.GraphicsOptions.IsFullScreen = false;
                FlatRedBallServices.GraphicsOptions.SetResolution(1280, 720);
#if WINDOWS
                ((System.Windows.Forms.Form)FlatRedBallServices.Owner).FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
#else
                Window.IsBorderless = true;
#endif
            }
        }
        #endregion
	}
}
