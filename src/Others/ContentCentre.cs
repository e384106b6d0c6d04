/*
 * Loads the game's textures, animation chains, particle emitters and fonts into public static
 * fields that the rest of the program reads directly. LoadContent has to run before any of these
 * fields are used, and only once FlatRedBallServices has a game and a graphics device, because
 * Load reads PNG files from the content root's Textures folder through that device. The emitters
 * are given texSinglePixelWhite, so that texture must be loaded before CreateEmitter runs; the
 * order of the steps inside LoadContent keeps this. Fonts come from two fixed TrueType file paths,
 * not from the content folder.
 */
using System;
using System.IO;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using Microsoft.Xna.Framework.Graphics;
using StickyBump.Lighting;

namespace StickyBump.Others
{
    public static class ContentCentre
    {
        #region textures
        public static Texture2D texFloor, texWall, texSinglePixel, texSinglePixelWhite;
        public static Texture2D texCarBase, texCarColorize, texCarBumper, texCarLights, texCarLightsBack, texCarMouseBumperLight, texCarBodyLight;
        public static Texture2D texCollectorHatchOff, texCollectorHatchEn, texCollectorOffLight;
        public static Texture2D texPylon, texPylonColorize, texPylonLight;
        public static Texture2D texTurboSpot, texRotatingArm, texRotatingArmLights;
        public static Texture2D texLoginBlockNotJoined, texLoginBlockJoined, texLoginBlockDark;
        /// <summary>
        /// texLoginBlockCars ends up with four textures, LoginBlockCar0 to LoginBlockCar3; each of
        /// the two menu-text arrays holds one texture per culture, at index 0 or 1.
        /// </summary>
        public static Texture2D[] texLoginBlockCars, texLoginMenuTitleText, texLoginMenuStartText;
        /// <summary>
        /// The first index is the rules page, from 0 to gameRulesPages - 1; the second is the
        /// culture, 0 or 1.
        /// </summary>
        public static Texture2D[,] texGameRules;
        public static Texture2D texKeyboardKeys, texAJoin, texLogoPoweredBy, texLogoObraNia;
        #endregion

        #region animations, particles, brushes, fonts
        public static AnimationChainList aniCollectorPylon, anilistRunningLights;
        public static EmitterList parGameParticles;
        public static BrushFactory BrushFactory;
        public static BitmapFont fntHUDScore, fntMenuItem, fntMenuItemBig, fntMenuText, fntMenuTextBig;
        #endregion

        /// <summary>
        /// Each page needs one file per culture, so 5 pages means 10 files, GameRules0_0 to
        /// GameRules4_1; raising this number without adding the files makes LoadContent fail on the
        /// first missing one.
        /// </summary>
        const int gameRulesPages = 5;
        /// <summary>
        /// Absolute paths on the file system, which do not depend on the content root that Load
        /// uses.
        /// </summary>
        const string fontRegular = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        const string fontBold = "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf";

        public static void LoadContent()
        {
            texFloor = Load("Floor");
            texWall = Load("Wall");
            texSinglePixel = Load("SinglePixel");
            texSinglePixelWhite = Load("SinglePixelWhite");

            texCarBase = Load("CarBase");
            texCarColorize = Load("CarColorize");
            texCarBumper = Load("CarBumper");
            texCarLights = Load("CarLights");
            texCarLightsBack = Load("CarLightsBack");
            texCarMouseBumperLight = Load("CarMouseBumperLight");
            texCarBodyLight = Load("CarBodyLight");

            texCollectorHatchOff = Load("CollectorHatchOff");
            texCollectorHatchEn = Load("CollectorHatchEn");
            texCollectorOffLight = Load("CollectorOffLight");

            texPylon = Load("Pylon");
            texPylonColorize = Load("PylonColorize");
            texPylonLight = Load("PylonLight");

            texTurboSpot = Load("TurboSpot");
            texRotatingArm = Load("RotatingArm");
            texRotatingArmLights = Load("RotatingArmLights");

            texLoginBlockNotJoined = Load("LoginBlockNotJoined");
            texLoginBlockJoined = Load("LoginBlockJoined");
            texLoginBlockDark = Load("LoginBlockDark");
            // The length of this array alone decides how many LoginBlockCar files the loop below
            // loads.
            texLoginBlockCars = new Texture2D[4];
            for (int i = 0; i < texLoginBlockCars.Length; i++)
                texLoginBlockCars[i] = Load("LoginBlockCar" + i);

            // one a culture: ICulture.TextureIndex
            texLoginMenuTitleText = new Texture2D[] { Load("LoginMenuTitleText0"), Load("LoginMenuTitleText1") };
            texLoginMenuStartText = new Texture2D[] { Load("LoginMenuStartText0"), Load("LoginMenuStartText1") };
            // The file name is built as "GameRules" + page + "_" + culture, so page 2 in culture 1
            // reads GameRules2_1.png.
            texGameRules = new Texture2D[gameRulesPages, 2];
            for (int page = 0; page < gameRulesPages; page++)
                for (int culture = 0; culture < 2; culture++)
                    texGameRules[page, culture] = Load("GameRules" + page + "_" + culture);

            texKeyboardKeys = Load("KeyboardKeys");
            texAJoin = Load("AJoin");
            texLogoPoweredBy = Load("LogoPoweredBy");
            texLogoObraNia = Load("LogoObraNia");

            // frame 0 off, frames 1 and 2 lit, the last one disabled
            aniCollectorPylon = new AnimationChainList();
            // All four frames last 0.25 seconds, so one full pass of the chain takes one second.
            aniCollectorPylon.Add(Chain(0.25f, Load("CollectorPylon0"), Load("CollectorPylon1"), Load("CollectorPylon2"), Load("CollectorPylon3")));

            // chain 0 flashes when a player scores, the others are patterns; those above index 2 get reversed
            Texture2D on = Load("RunningLightOn"), half = Load("RunningLightHalf"), off = Load("RunningLightOff");
            // Chain indices follow the order of the Add calls. Chain 0 switches on and off every
            // 0.1 seconds and chain 1 every 0.5 seconds. Chain 2 repeats every 4 × 0.25 = 1
            // second, and chain 4 every 5 × 0.15 = 0.75 seconds.
            anilistRunningLights = new AnimationChainList();
            anilistRunningLights.Add(Chain(0.1f, on, off));
            anilistRunningLights.Add(Chain(0.5f, on, off));
            anilistRunningLights.Add(Chain(0.25f, on, half, on, off));
            anilistRunningLights.Add(Chain(0.2f, on, half, off));
            anilistRunningLights.Add(Chain(0.15f, on, on, half, off, off));

            // Emitters are stored in this order, the track at index 0 and the missile trail at
            // index 1, and each one also carries its name.
            parGameParticles = new EmitterList();
            parGameParticles.Add(CreateEmitter("emiTrack", 0.5f, -0.5f, 1f, 1f, 1f, 2f));
            // The trail starts fully opaque and loses 2 alpha per second, so it reaches zero after
            // 0.5 seconds. The track starts at 0.5 and loses 0.5 per second, which also takes one
            // second to reach zero.
            Emitter missileTrail = CreateEmitter("emiMissileTrail", 1f, -2f, 1f, 0.6f, 0.2f, 3f);
            // Sets the time between emissions to 0.03 seconds.
            missileTrail.SecondFrequency = 0.03f;
            parGameParticles.Add(missileTrail);

            BrushFactory = new BrushFactory(FlatRedBallServices.Game.Services);

            // Each normal and Big variant is made from the same file with the same argument.
            // ScrStory sets its own Scale and Spacing on the text it draws with fntMenuTextBig.
            fntHUDScore = new BitmapFont(fontBold);
            fntMenuItem = new BitmapFont(fontBold);
            fntMenuItemBig = new BitmapFont(fontBold);
            fntMenuText = new BitmapFont(fontRegular);
            fntMenuTextBig = new BitmapFont(fontRegular);
        }

        /// <summary>
        /// Reads the PNG straight from disk rather than through the content pipeline. For example,
        /// Load("Floor") reads BaseDirectory/RootDirectory/Textures/Floor.png. Path.Combine drops
        /// the parts before any rooted part, so an absolute RootDirectory replaces the base
        /// directory.
        /// </summary>
        static Texture2D Load(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, FlatRedBallServices.Game.Content.RootDirectory, "Textures", name + ".png");
            return Texture2D.FromFile(FlatRedBallServices.GraphicsDevice, path);
        }

        /// <summary>
        /// Every frame gets the same length, so a texture listed twice in a row stays on screen
        /// twice as long. Chain 4 uses this to hold "on" for 0.3 seconds.
        /// </summary>
        static AnimationChain Chain(float frameLength, params Texture2D[] textures)
        {
            AnimationChain chain = new AnimationChain();
            foreach (Texture2D texture in textures)
                chain.Add(new AnimationFrame(texture, frameLength));
            return chain;
        }

        /// <summary>
        /// Particles use the white pixel, so the red, green and blue settings decide their colour.
        /// The same value goes into ScaleX and ScaleY, which makes them square. If this runs before
        /// texSinglePixelWhite is loaded, the emitter gets no texture.
        /// </summary>
        static Emitter CreateEmitter(string name, float alpha, float alphaRate, float red, float green, float blue, float scale)
        {
            Emitter emitter = new Emitter();
            emitter.Name = name;
            emitter.Texture = texSinglePixelWhite;
            emitter.EmissionSettings.Alpha = alpha;
            emitter.EmissionSettings.AlphaRate = alphaRate;
            emitter.EmissionSettings.Red = red;
            emitter.EmissionSettings.Green = green;
            emitter.EmissionSettings.Blue = blue;
            emitter.EmissionSettings.ScaleX = emitter.EmissionSettings.ScaleY = scale;
            return emitter;
        }
    }
}
