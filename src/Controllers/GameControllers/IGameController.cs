/*
 * Contract for a game controller: it exposes the game screen, ride state, level and ambience
 * controllers and the next level to load, and takes per-frame updates, teardown, player joins and
 * leaves, and gameplay events.
 */
using StickyBump.GameObjects;
using StickyBump.Screens;

namespace StickyBump.Controllers.GameControllers
{
    public interface IGameController
    {
        ScrGame ScrGame_
        {
            get;
        }
        ScrGame.RideStates RideState
        {
            get;
        }
        LevelController LevelController_
        {
            get;
        }
        AmbienceController AmbienceController_
        {
            get;
        }
        int NextLevelToLoad
        {
            get;
        }
        void Destroy();
        void Update();
        void NewPlayerJoined(Player player);
        void PlayerDisconnected(Player player);

        /// <summary>
        /// Each collision callback names the roles of the players involved; byBomb separates a bump
        /// caused by a bomb from a direct one.
        /// </summary>
        void BullyBumpsSticky(Player bully, Player sticky, bool byBomb);
        bool BullyBumpsCollector(Player bully, Collector collector);
        void StickyCollectsPylon(Player sticky, Pylon pylon);
        void StickyBumpsCollector(Player mouse, Collector collector);
        void FadeInDone();
    }
}
